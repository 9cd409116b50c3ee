using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a troop's effect (buff) list.
/// </summary>
public class BuffShow : MonoBehaviour
{
    public void Show(TroopEffect troopEffect, bool flag)
    {
        throw new System.NotImplementedException();
    }
}
