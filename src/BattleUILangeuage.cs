/*
 * Fills the nine battle menu labels with LanguageCollect texts by fixed menu ids; the labels
 * change only when MainMenuShow runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the battle UI texts to the selected language.
/// </summary>
public class BattleUILangeuage : MonoBehaviour
{
    public Text command;
    public Text info;
    public Text mission;
    public Text option;
    public Text tactics;
    public Text turnEnd;
    public Text counterFight;
    public Text grid;
    public Text fightView;

    /// <summary>
    /// Each label reads its own id from 2350 to 2360, with 2352 and 2355 left out.
    /// </summary>
    public void MainMenuShow()
    {
        command.text = LanguageCollect.Instance.GetMenuName(2350);
        info.text = LanguageCollect.Instance.GetMenuName(2351);
        mission.text = LanguageCollect.Instance.GetMenuName(2353);
        option.text = LanguageCollect.Instance.GetMenuName(2354);
        tactics.text = LanguageCollect.Instance.GetMenuName(2356);
        turnEnd.text = LanguageCollect.Instance.GetMenuName(2357);
        counterFight.text = LanguageCollect.Instance.GetMenuName(2358);
        grid.text = LanguageCollect.Instance.GetMenuName(2359);
        fightView.text = LanguageCollect.Instance.GetMenuName(2360);
    }
}
