using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panels shown when the player's troop is attacked, to choose the response: 0 dodge,
/// 1 counter with weapon 0, 2 counter with weapon 1, 3 shield.
/// </summary>
public class FightCheckController : MonoBehaviour
{
    public RectTransform leftPanel;
    public RectTransform rightPanel;
    public Button counterFightButton;
    /// <summary>The chosen response: 0 dodge, 1 weapon 0, 2 weapon 1, 3 shield.</summary>
    public int counterOrder;

    /// <summary>
    /// Shows the attack of enemyTroop on playerTroop with enemyWeapon and the possible responses,
    /// with selectOrder chosen first.
    /// </summary>
    public void CounterShow(Troop enemyTroop, Troop playerTroop, Weapon enemyWeapon, int selectOrder, bool isAmbush)
    {
        throw new System.NotImplementedException();
    }
}
