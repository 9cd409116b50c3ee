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
    /// Buildable units shown on a page.
    /// </summary>
    public const int pageSize = 6;

    /// <summary>
    /// Most units a fleet holds.
    /// </summary>
    public const int unitMax = 10;

    /// <summary>
    /// One button per buildable unit, indexed like the faction's buildableUnits list; a page shows
    /// pageSize of them. Each carries a ChooseOption.
    /// </summary>
    public List<Button> recruitButtons;

    /// <summary>
    /// One button per unit of the fleet, indexed like its units; each carries a ChooseOption.
    /// </summary>
    public List<Button> unitButtons;

    public Button actButton;

    public Button backButton;

    public Button pageUp;

    public Button pageDown;

    /// <summary>
    /// 1-based page shown; the panel opens on page 1.
    /// </summary>
    public int currentPage;

    /// <summary>
    /// Command points used by the fleet over its commander's military, and its unit count.
    /// </summary>
    public Text costText;

    public Text countText;

    /// <summary>
    /// Details of the selected unit or buildable unit.
    /// </summary>
    public Text detailText;

    private Fleet shownFleet;

    /// <summary>
    /// Shows fleet's units and the buildable units on the given page.
    /// </summary>
    public void Show(Fleet fleet, int page)
    {
        shownFleet = fleet;
        currentPage = page;
        Faction faction = Informations.Instance.GetFaction(fleet.faction);
        for (int i = 0; i < recruitButtons.Count; i++)
        {
            bool shown = i < faction.buildableUnits.Count && i / pageSize == page - 1;
            recruitButtons[i].gameObject.SetActive(shown);
            if (shown)
            {
                recruitButtons[i].GetComponent<ChooseOption>().buttonText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(faction.buildableUnits[i]).name);
            }
        }
        ShowUnitButtons(unitButtons, fleet);
        pageUp.interactable = page > 1;
        pageDown.interactable = page * pageSize < faction.buildableUnits.Count;
        costText.text = fleet.TotalCost + "/" + Informations.Instance.GetCommander(fleet.commander).military;
        countText.text = fleet.units.Count + "/" + unitMax;
    }

    /// <summary>
    /// Selects buildable unit id and shows its cost.
    /// </summary>
    public void SelectRecruitUnit(Fleet fleet, int id)
    {
        Select(recruitButtons, id);
        Select(unitButtons, -1);
        UnitTypeData data = Informations.Instance.GetUnitTypeData(Informations.Instance.GetFaction(fleet.faction).buildableUnits[id]);
        detailText.text = LanguageCollect.Instance.GetMenuName(data.name) + "\n" + data.cost + "\n" + data.BuildGold(fleet) + "\n" + data.BuildSupply(fleet);
        actButton.interactable = CanRecruit(fleet, data);
    }

    /// <summary>
    /// Selects the fleet's unit id; -1 selects none.
    /// </summary>
    public void SelectFleetUnit(Fleet fleet, int id)
    {
        Select(recruitButtons, -1);
        Select(unitButtons, id);
        detailText.text = id >= 0 ? FleetInfoController.UnitLine(fleet.units[id]) : "";
        // The flagship never leaves its fleet.
        actButton.interactable = id >= 0 && !fleet.units[id].flagShip;
    }

    /// <summary>
    /// Whether the fleet's faction can pay for a unit of that type and the fleet has room and
    /// command points for it.
    /// </summary>
    public static bool CanRecruit(Fleet fleet, UnitTypeData data)
    {
        Faction faction = Informations.Instance.GetFaction(fleet.faction);
        int sameType = fleet.units.FindAll(u => u.Mold == data.id).Count;
        return faction.gold >= data.BuildGold(fleet) && faction.supply >= data.BuildSupply(fleet)
            && fleet.units.Count < unitMax && fleet.TotalCost + data.cost <= Informations.Instance.GetCommander(fleet.commander).military
            && (data.limit == 0 || sameType < data.limit);
    }

    /// <summary>
    /// Shows one button per unit of fleet, labelled with the unit's name; the disband panel lists
    /// a fleet the same way.
    /// </summary>
    public static void ShowUnitButtons(List<Button> buttons, Fleet fleet)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].gameObject.SetActive(i < fleet.units.Count);
            if (i < fleet.units.Count)
            {
                buttons[i].GetComponent<ChooseOption>().buttonText.text = fleet.units[i].Name;
            }
        }
    }

    /// <summary>
    /// Highlights button id of the list; -1 highlights none.
    /// </summary>
    public static void Select(List<Button> buttons, int id)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].GetComponent<ChooseOption>().Select(i == id);
        }
    }

    public IEnumerator IPageUp()
    {
        if (currentPage > 1)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.1f);
            Show(shownFleet, currentPage - 1);
        }
    }

    public IEnumerator IPageDown()
    {
        if (currentPage * pageSize < Informations.Instance.GetFaction(shownFleet.faction).buildableUnits.Count)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.1f);
            Show(shownFleet, currentPage + 1);
        }
    }
}
