using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recruit panel of a fleet: the faction's buildable units (recruitButtons) on one side and the
/// fleet's own units (unitButtons) on the other. actButton recruits or discards the selected unit.
/// </summary>
public class FleetRecruitController : MonoBehaviour
{
    /// <summary>
    /// One button per buildable unit, indexed like the faction's buildableUnits list.
    /// </summary>
    public List<Button> recruitButtons;

    /// <summary>
    /// One button per unit of the fleet, indexed like its units.
    /// </summary>
    public List<Button> unitButtons;

    public Button actButton;

    /// <summary>
    /// Carries a RightUIButton.
    /// </summary>
    public Button backButton;

    public Button pageUp;

    public Button pageDown;

    /// <summary>
    /// 1-based page shown; the panel opens on page 1.
    /// </summary>
    public int currentPage;

    /// <summary>
    /// Shows fleet's units and the buildable units on the given page.
    /// </summary>
    public void Show(Fleet fleet, int page)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Selects buildable unit id and shows its cost.
    /// </summary>
    public void SelectRecruitUnit(Fleet fleet, int id)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Selects the fleet's unit id; -1 selects none.
    /// </summary>
    public void SelectFleetUnit(Fleet fleet, int id)
    {
        throw new NotImplementedException();
    }

    public IEnumerator IPageUp()
    {
        throw new NotImplementedException();
    }

    public IEnumerator IPageDown()
    {
        throw new NotImplementedException();
    }
}
