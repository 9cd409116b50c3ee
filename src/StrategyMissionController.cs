using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mission panels of the strategy map: the strategy (current goals) panel and the history
/// (story events) panel, opened from their top-bar buttons.
/// </summary>
public class StrategyMissionController : MonoBehaviour
{
    /// <summary>
    /// Opens the history panel; carries an ArrowLeftRightButton and a HoverTipController.
    /// </summary>
    public Button historyButton;

    /// <summary>
    /// Opens the strategy panel; carries an ArrowLeftRightButton and a HoverTipController.
    /// </summary>
    public Button strategyButton;

    /// <summary>
    /// Closes the history panel; carries a TalkUIButton.
    /// </summary>
    public Button historyOKButton;

    /// <summary>
    /// Closes the strategy panel; carries a TalkUIButton.
    /// </summary>
    public Button strategyOKButton;

    public RectTransform strategyUI;

    /// <summary>
    /// The strategy goal: its name, deadline and progress since it was chosen.
    /// </summary>
    public Text strategyNameText;

    public Text strategyLimitText;

    public Text strategyProgressText;

    public RectTransform historyUI;

    /// <summary>
    /// The story's goal under way, the conquest of planet 40 while towerHeavenTime runs, and its
    /// deadline.
    /// </summary>
    public Text historyNameText;

    public Text historyLimitText;

    private Vector2 menuTransformCenter = new Vector2(0f, 0f);
    private Vector2 menuTransformRight = new Vector2(1200f, 0f);

    /// <summary>
    /// Checks the player's strategy goal after an event that may settle it: a goal met is
    /// announced (the council rewards it at the month's start), and a goal against a faction that
    /// has fallen can't be met, so it is announced and dropped.
    /// </summary>
    public IEnumerator CheckMission()
    {
        Mission mission = Informations.Instance.strategyMission;
        if (mission == null)
        {
            yield break;
        }
        DialogueController dialogueCtrl = FindObjectOfType<StrategyController>().dialogueCtrl;
        string name = LanguageCollect.Instance.GetMenuName(mission.missionName);
        if ((mission.target == 1 || mission.target == 3) && Informations.Instance.GetFaction(mission.targetCount).active != 1)
        {
            Informations.Instance.strategyMission = null;
            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(1941) + " " + name));
        }
        else if (mission.CheckSuccess())
        {
            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(1940) + " " + name));
        }
    }

    /// <summary>
    /// Fills and slides in the strategy panel.
    /// </summary>
    public IEnumerator StrategyUIIn()
    {
        Mission mission = Informations.Instance.strategyMission;
        strategyNameText.text = LanguageCollect.Instance.GetMenuName(mission != null ? mission.missionName : 1842);
        strategyLimitText.text = mission != null ? MonthText(mission.monthLimit) : "";
        strategyProgressText.text = mission != null ? Informations.Instance.strategyMissionCurrentCount.ToString() : "";
        yield return StartCoroutine(UIIn(strategyUI));
    }

    /// <summary>
    /// Fills and slides in the history panel.
    /// </summary>
    public IEnumerator HistoryUIIn()
    {
        int time = Informations.Instance.towerHeavenTime;
        historyNameText.text = time > 0 ? LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(40).name) : LanguageCollect.Instance.GetMenuName(1842);
        historyLimitText.text = time > 0 ? MonthText(time) : "";
        yield return StartCoroutine(UIIn(historyUI));
    }

    /// <summary>
    /// Slides out whichever mission panel is open.
    /// </summary>
    public IEnumerator UIOut()
    {
        bool strategy = strategyUI.gameObject.activeSelf;
        bool history = historyUI.gameObject.activeSelf;
        if (strategy)
        {
            strategyUI.AnchorTo(menuTransformRight, 0.2f);
        }
        if (history)
        {
            historyUI.AnchorTo(menuTransformRight, 0.2f);
        }
        if (strategy || history)
        {
            yield return new WaitForSeconds(0.2f);
            strategyUI.gameObject.SetActive(false);
            historyUI.gameObject.SetActive(false);
        }
    }

    private IEnumerator UIIn(RectTransform ui)
    {
        ui.anchoredPosition = menuTransformRight;
        ui.gameObject.SetActive(true);
        ui.AnchorTo(menuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// A month count since the start as a date (text 1927), as the advise panel shows deadlines.
    /// </summary>
    private static string MonthText(int month)
    {
        int m = month % 12 == 0 ? 12 : month % 12;
        return LanguageCollect.Instance.GetMenuName(1927, (month / 12 + Informations.beginYear).ToString(), m.ToString());
    }
}
