using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle panel showing the commanders of the sides in the battle, one side button per side,
/// with the selected commander's story and skills.
/// </summary>
public class BattleCommanderInfoController : MonoBehaviour
{
    /// <summary>The sides shown, filled by Show; sideButtons[i] selects sides[i].</summary>
    public List<Sides> sides;
    public Button[] sideButtons;
    public Button backButton;
    /// <summary>Commander detail panel with its story and skill buttons.</summary>
    public PrisonerController commanderInfoCtrl;

    public void Show()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Shows the commander of sides[order].
    /// </summary>
    public void SelectSide(int order)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Switches the detail panel to the commander's story.
    /// </summary>
    public void OnStory()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Switches the detail panel to the commander's skills.
    /// </summary>
    public void OnSkill()
    {
        throw new System.NotImplementedException();
    }
}
