using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level-up panel of a commander: the new level's gains and a choice of one of three new skills.
/// </summary>
public class CommanderLevelUpController : MonoBehaviour
{
    /// <summary>
    /// One button per offered skill; three entries, matching report.newSkills.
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

    public void Show(CommanderLevelUpReport report)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Highlights skill button select.
    /// </summary>
    public void ShowSelectSkill()
    {
        throw new NotImplementedException();
    }
}
