using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Disband panel of a fleet away from the player's planets: the fleet's units (unitButtons), the
/// selected unit's details, and actButton, which discards the selected unit.
/// </summary>
public class FleetDisbandController : MonoBehaviour
{
    /// <summary>
    /// One button per unit of the fleet, indexed like its units; each carries a ChooseOption.
    /// </summary>
    public List<Button> unitButtons;

    public Button actButton;

    public Button backButton;

    public Text countText;

    public Text detailText;

    /// <summary>
    /// Index in the fleet's units of the selected unit; -1 for none.
    /// </summary>
    public int order;

    public void Show(Fleet fleet)
    {
        FleetRecruitController.ShowUnitButtons(unitButtons, fleet);
        countText.text = fleet.units.Count + "/" + FleetRecruitController.unitMax;
    }

    /// <summary>
    /// Selects the fleet's unit id; -1 selects none. The flagship can't be discarded.
    /// </summary>
    public void SelectUnit(Fleet fleet, int id)
    {
        order = id;
        FleetRecruitController.Select(unitButtons, id);
        detailText.text = id >= 0 ? FleetInfoController.UnitLine(fleet.units[id]) : "";
        actButton.interactable = id >= 0 && !fleet.units[id].flagShip;
    }
}
