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
    public int currentPage = 1;

    /// <summary>
    /// Index in the player's fleets list of the selected fleet head.
    /// </summary>
    public int selectPlayerFleet = -1;

    /// <summary>
    /// Data panel of the selected fleet; slides up from below.
    /// </summary>
    public RectTransform selectFleetDataBack;

    /// <summary>
    /// Marker linking the data panel to the fleet heads, shown only for a player fleet.
    /// </summary>
    public GameObject link;

    /// <summary>
    /// Parent of the fleet heads.
    /// </summary>
    public Transform fleetHeadBack;

    /// <summary>
    /// Texts of the data panel.
    /// </summary>
    public Text fleetCommander;
    public Text fleetFaction;
    public Text fleetPower;
    public Text fleetEnergy;
    public Text fleetAssault;
    public Text fleetBombing;

    /// <summary>
    /// Rebuilds the fleet heads of currentPage and the arrows' enabled state.
    /// </summary>
    public void Show()
    {
        for (int i = fleetHeadBack.childCount - 1; i >= 0; i--)
        {
            Destroy(fleetHeadBack.GetChild(i).gameObject);
        }
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        fleetButtons = new Button[player.fleets.Count];
        for (int i = 0; i < player.fleets.Count; i++)
        {
            GameObject head = (GameObject)Instantiate(Resources.Load("Prefabs/UI/FleetHead/fleetHead"));
            head.transform.SetParent(fleetHeadBack, false);
            head.name = "fleetHead" + i;
            fleetButtons[i] = head.GetComponent<Button>();
            fleetButtons[i].interactable = player.fleets[i].lost == 0;
            head.GetComponent<FleetHeadButton>().Show(player.fleets[i]);
        }
        CheckFleetHead();
        ShowPage();
    }

    /// <summary>
    /// Fills the data panel with fleet.
    /// </summary>
    public void ShowSelectFleet(Fleet fleet)
    {
        fleetCommander.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(fleet.commander).name);
        fleetFaction.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(fleet.faction).name);
        fleetPower.text = fleet.TotalPower + "/" + fleet.TotalPowerMax;
        fleetEnergy.text = fleet.TotalEnergy + "/" + fleet.TotalEnergyMax;
        fleetAssault.text = fleet.TotalAssault.ToString();
        fleetBombing.text = fleet.TotalBombing.ToString();
    }

    /// <summary>
    /// Refreshes every fleet head's selected and acted marks.
    /// </summary>
    public void CheckFleetHead()
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        for (int i = 0; i < fleetButtons.Length; i++)
        {
            FleetHeadButton head = fleetButtons[i].GetComponent<FleetHeadButton>();
            head.selectMark.SetActive(i == selectPlayerFleet);
            head.actOverMark.SetActive(player.fleets[i].actOver);
        }
    }

    /// <summary>
    /// Turns to the previous page of fleet heads.
    /// </summary>
    public IEnumerator IPageUp()
    {
        if (currentPage > 1)
        {
            currentPage--;
            ShowPage();
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Turns to the next page of fleet heads.
    /// </summary>
    public IEnumerator IPageDown()
    {
        if (currentPage * 9 < fleetButtons.Length)
        {
            currentPage++;
            ShowPage();
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Shows the heads of currentPage only and enables the arrows that lead to another page.
    /// </summary>
    private void ShowPage()
    {
        currentPage = Mathf.Clamp(currentPage, 1, Mathf.Max(1, (fleetButtons.Length + 8) / 9));
        for (int i = 0; i < fleetButtons.Length; i++)
        {
            fleetButtons[i].gameObject.SetActive(i / 9 + 1 == currentPage);
        }
        leftArrow.enabled = currentPage > 1;
        rightArrow.enabled = currentPage * 9 < fleetButtons.Length;
    }
}
