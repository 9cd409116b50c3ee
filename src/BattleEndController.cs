using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle result panel, with exit, refight and retreat buttons.
/// </summary>
public class BattleEndController : MonoBehaviour
{
    public Button exitButton;
    public Button refightButton;
    public Button retreatButton;
    /// <summary>Won, lost or drawn, from the player's view.</summary>
    public Text resultText;
    public Text battleName;
    public Text turnText;
    /// <summary>The player's troops lost in the battle, one a line.</summary>
    public Text destroyText;

    public BattleController bCtrl;

    public void Show(BattleReport report)
    {
        // Result 0 is an attacker's win, 1 (also the turn limit) and 2 the defender's.
        bool win = bCtrl.playerAttack ? report.result == 0 : report.result != 0;
        int tip = win ? 2282 : (bCtrl.playerAttack && report.result == 1 ? 2285 : 2286);
        resultText.text = LanguageCollect.Instance.GetMenuName(tip);
        battleName.text = bCtrl.BattleName();
        turnText.text = LanguageCollect.Instance.GetMenuName(2338) + " " + bCtrl.turnCount;
        destroyText.text = "";
        // A win can only be left; a loss or a draw can be fought again.
        exitButton.gameObject.SetActive(win);
        refightButton.gameObject.SetActive(!win);
        retreatButton.gameObject.SetActive(!win);
    }

    public IEnumerator TroopDestroyCheckShow()
    {
        foreach (Troop t in bCtrl.playerTroops)
        {
            if (t.isDestory)
            {
                destroyText.text += t.Name + "\n";
                yield return new WaitForSeconds(0.2f);
            }
        }
    }
}
