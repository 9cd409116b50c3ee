using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for appointing a planet's governor: a paged list of candidate commanders, the chosen
/// candidate's skill and story tabs, and the appoint and back buttons.
/// </summary>
public class SelectGovernorController : MonoBehaviour
{
    /// <summary>
    /// Planet whose governor is being chosen.
    /// </summary>
    public Planet planet;

    /// <summary>
    /// Candidate buttons of the current page; each carries a GovernorButton naming its candidate
    /// and a ChooseOption.
    /// </summary>
    public List<Button> govButtons;

    /// <summary>
    /// Index in govButtons of the selected candidate.
    /// </summary>
    public int order;

    public Button backButton;

    public Button appointButton;

    public Button pageUp;

    public Button pageDown;

    public Button skillButton;

    public Button storyButton;

    public GameObject skillUI;

    public GameObject storyUI;

    /// <summary>
    /// The selected candidate's details.
    /// </summary>
    public FleetInfoController.CommanderInfo coInfo;

    /// <summary>
    /// The planet and its current governor.
    /// </summary>
    public Text planetText;

    public Text governorText;

    /// <summary>
    /// 1-based page of candidates shown.
    /// </summary>
    public int page;

    private List<int> candidates = new List<int>();

    /// <summary>
    /// Fills the candidate list for planet: the commanders of the player's deployed fleets who
    /// govern no planet, best administrators first.
    /// </summary>
    public void Show()
    {
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        candidates.Clear();
        foreach (Fleet fleet in faction.fleets)
        {
            if (fleet.lost == 0 && !faction.planets.Exists(p => Informations.Instance.GetPlanet(p).governor == fleet.commander))
            {
                candidates.Add(fleet.commander);
            }
        }
        candidates.Sort((a, b) => Informations.Instance.GetCommander(b).administer.CompareTo(Informations.Instance.GetCommander(a).administer));
        planetText.text = LanguageCollect.Instance.GetMenuName(planet.name);
        governorText.text = planet.governor > 0 ? LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(planet.governor).name) : "";
        page = 1;
        ShowPage();
    }

    /// <summary>
    /// Selects candidate button order and shows that commander's details.
    /// </summary>
    public void SelectGov(int order)
    {
        this.order = order;
        FleetRecruitController.Select(govButtons, order);
        coInfo.Show(govButtons[order].GetComponent<GovernorButton>().candidate);
        skillUI.SetActive(true);
        storyUI.SetActive(false);
    }

    public IEnumerator IPageUp()
    {
        if (page > 1)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.1f);
            page--;
            ShowPage();
        }
    }

    public IEnumerator IPageDown()
    {
        if (page * govButtons.Count < candidates.Count)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.1f);
            page++;
            ShowPage();
        }
    }

    /// <summary>
    /// Shows the candidates of page and selects the first; with none the appoint button is off and
    /// no candidate's details are shown.
    /// </summary>
    private void ShowPage()
    {
        int first = (page - 1) * govButtons.Count;
        for (int i = 0; i < govButtons.Count; i++)
        {
            govButtons[i].gameObject.SetActive(first + i < candidates.Count);
            if (first + i < candidates.Count)
            {
                govButtons[i].GetComponent<GovernorButton>().Show(candidates[first + i]);
            }
        }
        pageUp.interactable = page > 1;
        pageDown.interactable = page * govButtons.Count < candidates.Count;
        appointButton.interactable = first < candidates.Count;
        coInfo.gameObject.SetActive(first < candidates.Count);
        if (first < candidates.Count)
        {
            SelectGov(0);
        }
    }
}
