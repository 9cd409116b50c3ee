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
    /// The strategy goal: its name, deadline, progress (Mission.Progress of Mission.Goal), what it
    /// asks, and its reward and penalty.
    /// </summary>
    public Text strategyNameText;

    public Text strategyLimitText;

    public Text strategyProgressText;

    public Text strategyTargetText;

    public Text strategySuccessText;

    public Text strategyFailText;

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
        strategyProgressText.text = mission != null ? mission.Progress() + "/" + mission.Goal() : "";
        strategyTargetText.text = mission != null ? TargetText(mission) : "";
        strategySuccessText.text = mission != null ? ResultText(mission.successType, mission.successCount) : "";
        strategyFailText.text = mission != null ? ResultText(mission.failType, mission.failCount) : "";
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
    /// What the goal asks, in the council's words for it (StrategyAdviseUIController.Show).
    /// </summary>
    private static string TargetText(Mission mission)
    {
        Informations info = Informations.Instance;
        LanguageCollect language = LanguageCollect.Instance;
        string count = mission.targetCount.ToString();
        string count2 = mission.targetCount2.ToString();
        switch (mission.target)
        {
            case 0:
                return language.GetMenuName(1604);
            case 1:
                return language.GetMenuName(1605, language.GetMenuName(info.GetFaction(mission.targetCount).name));
            case 2:
                return language.GetMenuName(mission.targetCount > 1 ? 1607 : 1606, count);
            case 3:
                return language.GetMenuName(mission.targetCount2 > 1 ? 1609 : 1608, count2, language.GetMenuName(info.GetFaction(mission.targetCount).name));
            case 4:
                return language.GetMenuName(1610, language.GetMenuName(info.GetPlanet(mission.targetCount).name));
            case 5:
                return language.GetMenuName(1611, count);
            case 11:
                return language.GetMenuName(1617, count2, language.GetMenuName(info.GetUnitTypeData(mission.targetCount).name));
            case 17:
                return language.GetMenuName(1623, language.GetMenuName(info.GetPolicy(info.GetFaction(Controller.playFaction).policyId, mission.targetCount).name));
        }
        // 6 to 10 and 12 to 16 are counts; 18 to 22 a planet and its count.
        return mission.target < 18 ? language.GetMenuName(1606 + mission.target, count) : language.GetMenuName(1924 + mission.target, language.GetMenuName(info.GetPlanet(mission.targetCount).name), count2);
    }

    /// <summary>
    /// A reward or penalty of a type and amount, in the council's words for it
    /// (StrategyAdviseUIController.Show): prestige, gold or supply (0 to 2), a gain or a loss by
    /// the amount's sign; a tie with the faction the amount names (3 to 5); the player's fall (6);
    /// none (-1).
    /// </summary>
    private static string ResultText(int type, int count)
    {
        if (type >= 0 && type <= 2)
        {
            return LanguageCollect.Instance.GetMenuName(2183 + type * 2 + (count > 0 ? 0 : 1), Mathf.Abs(count).ToString());
        }
        if (type >= 3 && type <= 5)
        {
            return LanguageCollect.Instance.GetMenuName(2186 + type, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(count).name));
        }
        return LanguageCollect.Instance.GetMenuName(type == 6 ? 2193 : 1842);
    }

    /// <summary>
    /// A month count since the start as a date (text 1927), as the advise panel shows deadlines.
    /// </summary>
    private static string MonthText(int month)
    {
        int monthOfYear = month % 12 == 0 ? 12 : month % 12;
        return LanguageCollect.Instance.GetMenuName(1927, ((month - 1) / 12 + Informations.beginYear).ToString(), monthOfYear.ToString());
    }
}
