using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bottom panel describing a battle map tile and the troop on it.
/// </summary>
public class TileInfoController : MonoBehaviour
{
    public void Show(Point point)
    {
        throw new System.NotImplementedException();
    }
}
