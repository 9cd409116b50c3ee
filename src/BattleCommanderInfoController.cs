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
    public List<Sides> sides = new List<Sides>();
    public Button[] sideButtons;
    public Button backButton;
    /// <summary>Commander detail panel with its story and skill buttons.</summary>
    public PrisonerController commanderInfoCtrl;

    public BattleController bCtrl;

    /// <summary>The commander of each entry of sides.</summary>
    private List<int> commanders = new List<int>();

    public void Show()
    {
        sides = new List<Sides>();
        commanders.Clear();
        AddSide(Sides.Player, bCtrl.playerFleet);
        AddSide(Sides.PlayerAid, bCtrl.playerAidFleet);
        AddSide(Sides.Enemy, bCtrl.enemyFleet);
        AddSide(Sides.EnemyAid, bCtrl.enemyAidFleet);
        for (int i = 0; i < sideButtons.Length; i++)
        {
            sideButtons[i].gameObject.SetActive(i < sides.Count);
            if (i < sides.Count)
            {
                sideButtons[i].GetComponentInChildren<Text>().text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(commanders[i]).name);
            }
        }
        SelectSide(0);
    }

    /// <summary>
    /// Lists a side that has a fleet, and so a commander; a planet's garrison has none.
    /// </summary>
    private void AddSide(Sides side, Fleet fleet)
    {
        if (fleet != null && fleet.commander > 0)
        {
            sides.Add(side);
            commanders.Add(fleet.commander);
        }
    }

    /// <summary>
    /// Shows the commander of sides[order].
    /// </summary>
    public void SelectSide(int order)
    {
        commanderInfoCtrl.Show(commanders[order], false);
        // In battle the panel only informs: the prisoner choices stay hidden.
        commanderInfoCtrl.recruitButton.gameObject.SetActive(false);
        commanderInfoCtrl.executeButton.gameObject.SetActive(false);
        commanderInfoCtrl.releaseButton.gameObject.SetActive(false);
        OnStory();
    }

    /// <summary>
    /// Switches the detail panel to the commander's story.
    /// </summary>
    public void OnStory()
    {
        commanderInfoCtrl.storyUI.SetActive(true);
        commanderInfoCtrl.skillUI.SetActive(false);
    }

    /// <summary>
    /// Switches the detail panel to the commander's skills.
    /// </summary>
    public void OnSkill()
    {
        commanderInfoCtrl.storyUI.SetActive(false);
        commanderInfoCtrl.skillUI.SetActive(true);
    }
}
