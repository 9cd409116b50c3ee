using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle mission panel: the battle's name, its goal and the turns left.
/// </summary>
public class BattleMissionController : MonoBehaviour
{
    public Button backButton;
    public Text battleName;
    /// <summary>The goal: take the planet, hold it, or destroy the enemy fleet.</summary>
    public Text missionText;
    public Text turnText;

    public BattleController bCtrl;

    public void Show()
    {
        battleName.text = bCtrl.BattleName();
        // 2340 take the planet, 2341 hold the planet, 2342 destroy the enemy fleet.
        int mission = 2342;
        if (BattleController.planetId > 0)
        {
            mission = bCtrl.playerAttack ? 2340 : 2341;
        }
        missionText.text = LanguageCollect.Instance.GetMenuName(mission);
        turnText.text = LanguageCollect.Instance.GetMenuName(2338) + " " + bCtrl.turnCount + "/" + Informations.battleTurnLimit;
    }
}
