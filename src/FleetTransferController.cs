using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for moving units between two adjacent fleets: left is the acting fleet, right the
/// target.
/// </summary>
public class FleetTransferController : MonoBehaviour
{
    public Fleet left;

    public Fleet right;

    /// <summary>
    /// Confirms (after a move) or cancels; carries a RightUIButton.
    /// </summary>
    public Button actButton;

    public Button toRightButton;

    public Button toLeftButton;

    /// <summary>
    /// Shows both fleets with unit leftOrder and rightOrder selected; -1 selects none.
    /// </summary>
    public void Show(int leftOrder, int rightOrder)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Moves the selected unit of left into right.
    /// </summary>
    public void ToRight()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Moves the selected unit of right into left.
    /// </summary>
    public void ToLeft()
    {
        throw new NotImplementedException();
    }
}
