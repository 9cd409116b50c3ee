using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Banner naming the commander tactic being used.
/// </summary>
public class TacticsShow : MonoBehaviour
{
    public Text tacticsName;
    public Text tacticsInfo;

    /// <summary>
    /// Shows the tactic with the given id (Commander.tactics).
    /// </summary>
    public void Show(int tactics)
    {
        CommanderTactics tactic = Informations.Instance.GetCommanderTactics(tactics);
        tacticsName.text = LanguageCollect.Instance.GetMenuName(tactic.name);
        tacticsInfo.text = LanguageCollect.Instance.GetMenuName(tactic.info);
    }
}
