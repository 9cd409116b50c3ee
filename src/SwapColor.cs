using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recolours a fight-view sprite to a faction's colours.
/// </summary>
public class SwapColor : MonoBehaviour
{
    public void Show(int faction)
    {
        throw new System.NotImplementedException();
    }
}
