using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for moving units between two adjacent fleets: left is the acting fleet, right the
/// target. A click on a unit button selects that unit on its side.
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
    /// One button per unit of each fleet, indexed like its units; each carries a ChooseOption.
    /// </summary>
    public List<Button> leftButtons;

    public List<Button> rightButtons;

    /// <summary>
    /// Each side's power and energy totals, and its command points used over its commander's
    /// military.
    /// </summary>
    public Text leftPowerText;

    public Text leftEnergyText;

    public Text leftLeadText;

    public Text rightPowerText;

    public Text rightEnergyText;

    public Text rightLeadText;

    /// <summary>
    /// Selected unit of each side; -1 for none.
    /// </summary>
    public int leftOrder;

    public int rightOrder;

    void Awake()
    {
        for (int i = 0; i < leftButtons.Count; i++)
        {
            int order = i;
            leftButtons[i].onClick.AddListener(delegate { Show(order, rightOrder); });
        }
        for (int i = 0; i < rightButtons.Count; i++)
        {
            int order = i;
            rightButtons[i].onClick.AddListener(delegate { Show(leftOrder, order); });
        }
    }

    /// <summary>
    /// Shows both fleets with unit leftOrder and rightOrder selected; -1 selects none.
    /// </summary>
    public void Show(int leftOrder, int rightOrder)
    {
        this.leftOrder = leftOrder;
        this.rightOrder = rightOrder;
        FleetRecruitController.ShowUnitButtons(leftButtons, left);
        FleetRecruitController.ShowUnitButtons(rightButtons, right);
        FleetRecruitController.Select(leftButtons, leftOrder);
        FleetRecruitController.Select(rightButtons, rightOrder);
        ShowSide(left, leftPowerText, leftEnergyText, leftLeadText);
        ShowSide(right, rightPowerText, rightEnergyText, rightLeadText);
        toRightButton.interactable = CanMove(left, leftOrder, right);
        toLeftButton.interactable = CanMove(right, rightOrder, left);
    }

    /// <summary>
    /// Moves the selected unit of left into right.
    /// </summary>
    public void ToRight()
    {
        if (CanMove(left, leftOrder, right))
        {
            Move(left, leftOrder, right);
            Show(-1, -1);
        }
    }

    /// <summary>
    /// Moves the selected unit of right into left.
    /// </summary>
    public void ToLeft()
    {
        if (CanMove(right, rightOrder, left))
        {
            Move(right, rightOrder, left);
            Show(-1, -1);
        }
    }

    private static void ShowSide(Fleet fleet, Text power, Text energy, Text lead)
    {
        power.text = fleet.TotalPower + "/" + fleet.TotalPowerMax;
        energy.text = fleet.TotalEnergy + "/" + fleet.TotalEnergyMax;
        lead.text = fleet.TotalCost + "/" + Informations.Instance.GetCommander(fleet.commander).military;
    }

    /// <summary>
    /// A unit other than the flagship moves when the target fleet has room and command points
    /// for it.
    /// </summary>
    private static bool CanMove(Fleet from, int order, Fleet to)
    {
        if (order < 0 || order >= from.units.Count || from.units[order].flagShip)
        {
            return false;
        }
        int cost = Informations.Instance.GetUnitTypeData(from.units[order].Mold).cost;
        return to.units.Count < FleetRecruitController.unitMax && to.TotalCost + cost <= Informations.Instance.GetCommander(to.commander).military;
    }

    /// <summary>
    /// The unit joins the other fleet as a new unit of that fleet, with its experience, power and
    /// energy.
    /// </summary>
    private static void Move(Fleet from, int order, Fleet to)
    {
        Unit unit = from.units[order];
        from.units.RemoveAt(order);
        Unit moved = new Unit(unit.Mold, unit.Exp, to, false);
        moved.power = unit.power;
        moved.energy = unit.energy;
        to.units.Add(moved);
    }
}
