using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bottom bar of the strategy map: the player's fleet heads in pages of nine, the page arrows,
/// the end-month button and the data panel of the selected fleet.
/// </summary>
public class StrategyDownController : MonoBehaviour
{
    /// <summary>
    /// One head button per player fleet, indexed like the faction's fleets list; each carries a
    /// FleetHeadButton.
    /// </summary>
    public Button[] fleetButtons;

    public Button leftArrow;

    public Button rightArrow;

    /// <summary>
    /// Carries a RightUIButton.
    /// </summary>
    public Button endMonthButton;

    /// <summary>
    /// 1-based page of fleet heads shown; page p shows fleets (p - 1) * 9 to (p - 1) * 9 + 8.
    /// </summary>
    public int currentPage;

    /// <summary>
    /// Index in the player's fleets list of the selected fleet head.
    /// </summary>
    public int selectPlayerFleet;

    /// <summary>
    /// Data panel of the selected fleet; slides up from below.
    /// </summary>
    public RectTransform selectFleetDataBack;

    /// <summary>
    /// Marker linking the data panel to the fleet heads, shown only for a player fleet.
    /// </summary>
    public GameObject link;

    /// <summary>
    /// Rebuilds the fleet heads of currentPage and the arrows' enabled state.
    /// </summary>
    public void Show()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Fills the data panel with fleet.
    /// </summary>
    public void ShowSelectFleet(Fleet fleet)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Refreshes every fleet head's selected and acted marks.
    /// </summary>
    public void CheckFleetHead()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Turns to the previous page of fleet heads.
    /// </summary>
    public IEnumerator IPageUp()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Turns to the next page of fleet heads.
    /// </summary>
    public IEnumerator IPageDown()
    {
        throw new NotImplementedException();
    }
}
