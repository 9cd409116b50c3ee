using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Planet management panel: a paged list of the player's planets and the shown planet's
/// governor, development (trade, industry, loyalty and defence, each with its act button) and
/// forts (one build button per fort type the faction can build). A foreign planet is shown
/// without its buttons.
/// </summary>
public class PlanetManageController : MonoBehaviour
{
    /// <summary>
    /// Id plus one of the planet the panel should reopen on, stored before returning to it.
    /// </summary>
    public int recordPlanetId;

    /// <summary>
    /// Planet buttons of the current page; each carries a ChooseOption.
    /// </summary>
    public List<Button> planetButtons;

    public Button pageUp;

    public Button pageDown;

    public Button backButton;

    /// <summary>
    /// Opens the governor selection: appoints one, or replaces the one in office.
    /// </summary>
    public Button governorButton;

    /// <summary>
    /// Dismisses the governor.
    /// </summary>
    public Button displaceButton;

    public Button tradeButton;

    public Button industryButton;

    public Button loyaltyButton;

    public Button defenceButton;

    /// <summary>
    /// One button per fort type the faction can build, indexed like its buildableForts; each
    /// builds that fort in the first empty slot.
    /// </summary>
    public List<Button> fortButtons;

    public Text nameText;

    public Text governorText;

    /// <summary>
    /// Each value over its maximum, with its monthly change.
    /// </summary>
    public Text tradeText;

    public Text industryText;

    public Text loyaltyText;

    public Text defenceText;

    /// <summary>
    /// The fort slots' units, one a line.
    /// </summary>
    public Text fortsText;

    public Planet planet;

    /// <summary>
    /// 1-based page of the planet list.
    /// </summary>
    public int page;

    /// <summary>
    /// Fills the page of the player's planets.
    /// </summary>
    public void ShowList()
    {
        List<int> planets = Informations.Instance.GetFaction(Controller.playFaction).planets;
        int first = (page - 1) * planetButtons.Count;
        for (int i = 0; i < planetButtons.Count; i++)
        {
            planetButtons[i].gameObject.SetActive(first + i < planets.Count);
            if (first + i < planets.Count)
            {
                Planet p = Informations.Instance.GetPlanet(planets[first + i]);
                planetButtons[i].GetComponent<ChooseOption>().buttonText.text = LanguageCollect.Instance.GetMenuName(p.name);
                planetButtons[i].GetComponent<ChooseOption>().Select(p == planet);
            }
        }
        pageUp.interactable = page > 1;
        pageDown.interactable = page * planetButtons.Count < planets.Count;
    }

    /// <summary>
    /// Shows planet p. Its acts need the planet to be the player's, the act not done this month,
    /// room to grow and the gold; a fort needs an empty slot, no siege and the gold.
    /// </summary>
    public void Show(Planet p)
    {
        planet = p;
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        bool own = p.faction == Controller.playFaction;
        nameText.text = LanguageCollect.Instance.GetMenuName(p.name);
        governorText.text = p.governor > 0 ? LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(p.governor).name) : "";
        tradeText.text = p.trade + "/" + p.tradeMax + " " + Change(own ? p.GetTradeChange() : 0);
        industryText.text = p.industry + "/" + p.industryMax + " " + Change(own ? p.GetIndustryChange() : 0);
        loyaltyText.text = p.loyalty + "/100 " + Change(own ? p.GetLoyaltyChange() : 0);
        defenceText.text = p.defence + "/" + p.defenceMax + " " + Change(own ? p.GetDefenceChange() : 0);
        string forts = "";
        foreach (int fort in p.forts)
        {
            if (fort > 0)
            {
                forts += (forts.Length > 0 ? "\n" : "") + LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(fort).name);
            }
        }
        fortsText.text = forts;
        governorButton.gameObject.SetActive(own);
        displaceButton.gameObject.SetActive(own && p.governor > 0);
        tradeButton.interactable = own && !p.tradeActOver && p.trade < p.tradeMax && faction.gold >= faction.GetTradeCost();
        industryButton.interactable = own && !p.industryActOver && p.industry < p.industryMax && faction.gold >= faction.GetIndustryCost();
        loyaltyButton.interactable = own && !p.discontentActOver && p.loyalty < 100 && faction.gold >= faction.GetLoyaltyCost();
        defenceButton.interactable = own && !p.defenceActOver && p.defence < p.defenceMax && faction.gold >= faction.GetDefenceCost();
        bool canBuild = own && p.FortCount() < p.forts.Length && FindObjectOfType<StrategyController>().CheckSeige(p) == -1;
        for (int i = 0; i < fortButtons.Count; i++)
        {
            fortButtons[i].gameObject.SetActive(own && i < faction.buildableForts.Count);
            if (own && i < faction.buildableForts.Count)
            {
                int fort = faction.buildableForts[i];
                fortButtons[i].GetComponent<ChooseOption>().buttonText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(fort).name) + " " + faction.GetFortCost(fort, p.id);
                fortButtons[i].interactable = canBuild && faction.gold >= faction.GetFortCost(fort, p.id);
            }
        }
        ShowList();
    }

    /// <summary>
    /// Builds fort type buildableForts[index] in the planet's first empty slot, as the computer
    /// factions build theirs.
    /// </summary>
    public void BuildFort(int index)
    {
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        int fort = faction.buildableForts[index];
        faction.gold -= faction.GetFortCost(fort, planet.id);
        planet.forts[System.Array.IndexOf(planet.forts, 0)] = fort;
    }

    private static string Change(int change)
    {
        return change >= 0 ? "+" + change : change.ToString();
    }
}
