using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level-up panel of a commander: the new level's gains and a choice of one of three new skills.
/// </summary>
public class CommanderLevelUpController : MonoBehaviour
{
    /// <summary>
    /// One button per offered skill; three entries, matching report.newSkills. Each carries a
    /// ChooseOption with the skill's name.
    /// </summary>
    public Button[] skillButtons;

    /// <summary>
    /// Confirms the selected skill.
    /// </summary>
    public Button okButton;

    /// <summary>
    /// Index of the selected skill in report.newSkills.
    /// </summary>
    public int select;

    public Text nameText;

    public Text starText;

    /// <summary>
    /// Military and administer, old and new.
    /// </summary>
    public Text militaryText;

    public Text administerText;

    /// <summary>
    /// What the selected skill does.
    /// </summary>
    public Text skillInfoText;

    private CommanderLevelUpReport report;

    public void Show(CommanderLevelUpReport report)
    {
        this.report = report;
        Commander commander = Informations.Instance.GetCommander(report.commanderId);
        nameText.text = LanguageCollect.Instance.GetMenuName(commander.name);
        starText.text = commander.star.ToString();
        militaryText.text = report.oldMilitary + " > " + commander.military;
        administerText.text = report.oldAdminister + " > " + commander.administer;
        for (int i = 0; i < skillButtons.Length; i++)
        {
            skillButtons[i].GetComponent<ChooseOption>().buttonText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderSkill(report.newSkills[i]).name);
        }
        select = 0;
        ShowSelectSkill();
    }

    public void ShowSelectSkill()
    {
        for (int i = 0; i < skillButtons.Length; i++)
        {
            skillButtons[i].GetComponent<ChooseOption>().Select(i == select);
        }
        skillInfoText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderSkill(report.newSkills[select]).info);
    }
}
