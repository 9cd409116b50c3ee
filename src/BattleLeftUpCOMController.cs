using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Upper-left panel shown during a computer-controlled side's turn: that side and its tactics
/// points.
/// </summary>
public class BattleLeftUpCOMController : MonoBehaviour
{
    /// <summary>
    /// Shows the side whose turn it is.
    /// </summary>
    public void Show(Sides side)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Refreshes the tactics points display.
    /// </summary>
    public void ShowTP()
    {
        throw new System.NotImplementedException();
    }
}
