using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Upper-left panel shown during a computer-controlled side's turn: that side and its tactics
/// points.
/// </summary>
public class BattleLeftUpCOMController : MonoBehaviour
{
    /// <summary>Faction name of the side whose turn it is.</summary>
    public Text sideName;
    public Text tpText;

    public BattleController bCtrl;

    private Sides side;

    /// <summary>
    /// Shows the side whose turn it is.
    /// </summary>
    public void Show(Sides side)
    {
        this.side = side;
        int faction = bCtrl.enemyFactionId;
        switch (side)
        {
            case Sides.Player:
                faction = bCtrl.playerFactionId;
                break;
            case Sides.PlayerAid:
                faction = bCtrl.playerAidFactionId;
                break;
            case Sides.EnemyAid:
                faction = bCtrl.enemyAidFactionId;
                break;
        }
        sideName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(faction).name);
        ShowTP();
    }

    public void ShowTP()
    {
        switch (side)
        {
            case Sides.Player:
                tpText.text = bCtrl.playerTP + "/" + bCtrl.playerTPMax;
                break;
            case Sides.PlayerAid:
                tpText.text = bCtrl.playerAidTP + "/" + bCtrl.playerAidTPMax;
                break;
            case Sides.Enemy:
                tpText.text = bCtrl.enemyTP + "/" + bCtrl.enemyTPMax;
                break;
            case Sides.EnemyAid:
                tpText.text = bCtrl.enemyAidTP + "/" + bCtrl.enemyAidTPMax;
                break;
        }
    }
}
