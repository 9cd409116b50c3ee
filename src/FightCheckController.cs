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
    /// <summary>One button per response, indexed like counterOrder.</summary>
    public Button[] orderButtons;
    /// <summary>The attacker, its weapon and its chance to hit with the chosen response.</summary>
    public Text enemyName;
    public Text enemyWeaponName;
    public Text hitText;
    public Text playerName;
    /// <summary>Name of the chosen response.</summary>
    public Text orderText;

    public BattleController bCtrl;

    private Troop enemyTroop;
    private Troop playerTroop;
    private Weapon enemyWeapon;

    private void Awake()
    {
        for (int i = 0; i < orderButtons.Length; i++)
        {
            int order = i;
            orderButtons[i].onClick.AddListener(() => Select(order));
        }
    }

    /// <summary>
    /// Shows the attack of enemyTroop on playerTroop with enemyWeapon and the possible responses,
    /// with selectOrder chosen first. An ambush leaves only the dodge.
    /// </summary>
    public void CounterShow(Troop enemyTroop, Troop playerTroop, Weapon enemyWeapon, int selectOrder, bool isAmbush)
    {
        this.enemyTroop = enemyTroop;
        this.playerTroop = playerTroop;
        this.enemyWeapon = enemyWeapon;
        enemyName.text = enemyTroop.Name;
        enemyWeaponName.text = enemyWeapon.Name;
        playerName.text = playerTroop.Name;
        orderButtons[0].gameObject.SetActive(true);
        orderButtons[1].gameObject.SetActive(!isAmbush && CanCounter(bCtrl, enemyTroop, playerTroop, 0));
        orderButtons[2].gameObject.SetActive(!isAmbush && CanCounter(bCtrl, enemyTroop, playerTroop, 1));
        orderButtons[3].gameObject.SetActive(!isAmbush && CanShield(playerTroop, enemyWeapon));
        Select(orderButtons[selectOrder].gameObject.activeSelf ? selectOrder : 0);
    }

    /// <summary>
    /// Chooses a response and shows the attacker's chance to hit against it.
    /// </summary>
    public void Select(int order)
    {
        counterOrder = order;
        // 2330 dodge, 2331 counter, 2332 shield.
        orderText.text = order == 0 ? LanguageCollect.Instance.GetMenuName(2330)
            : order == 3 ? LanguageCollect.Instance.GetMenuName(2332)
            : LanguageCollect.Instance.GetMenuName(2331, playerTroop.Weapons[order - 1].Name);
        hitText.text = enemyTroop.CheckHit(playerTroop, enemyWeapon, order == 0) + "%";
    }

    /// <summary>
    /// The defender can answer with weapon weaponIndex as the AI does: a single-target weapon it has the
    /// energy for, not blocked by an effect, not hit from the back, and reaching the attacker.
    /// </summary>
    public static bool CanCounter(BattleController bCtrl, Troop attacker, Troop defender, int weaponIndex)
    {
        Weapon w = defender.Weapons[weaponIndex];
        return w != null && w.ability.target == 1 && defender.currentEnergy >= w.Energy
            && !defender.EffectListContain(3) && !defender.EffectListContain(5) && !defender.EffectListContain(weaponIndex == 0 ? 6 : 7) && !defender.EffectListContain(12)
            && (FacingsExtensions.GetFacing(attacker, defender) != Facings.Back || defender.unit.AblityIds.Contains(18))
            && bCtrl.GetWeaponRange(defender, w.ability, true).Contains(attacker.point);
    }

    /// <summary>
    /// The defender's shield works against the weapon's damage type and has the energy it needs.
    /// </summary>
    public static bool CanShield(Troop defender, Weapon weapon)
    {
        UnitWeapon s = defender.Shield;
        if (s == null || defender.currentEnergy < s.energy)
        {
            return false;
        }
        int type = weapon.ability.damageType;
        return (s.id == 22 && type == 3 && !defender.EffectListContain(9))
            || (s.id == 23 && type == 4 && !defender.EffectListContain(10))
            || (s.id == 21 && type != 2 && !defender.EffectListContain(8));
    }
}
