using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the close-up fight view of an attack or an ambush. The attacker stands on the left, the
/// defender on the right; each shot is rolled and dealt through the troops' own attack methods,
/// and the fight units play the shot and the hit. With the fight view switched off
/// (Informations.isfightView) the same fight is resolved on the map alone.
/// </summary>
public class FightController : MonoBehaviour
{
    /// <summary>Where the attacker's and the defender's fight units stand.</summary>
    public Transform leftRoot;
    public Transform rightRoot;

    public BattleController bCtrl;

    private IFightUnit leftUnit;
    private IFightUnit rightUnit;
    /// <summary>Whether this fight is drawn, taken when it opens.</summary>
    private bool view;

    /// <summary>
    /// Destroys go after delay seconds; fight effects use it to remove themselves.
    /// </summary>
    public static IEnumerator SelfDestroy(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(go);
    }

    /// <summary>
    /// An AI troop attacks a player troop, which answers with counterOrder (weapon slot 0 or 1,
    /// -1 for none), its shield or a dodge. An attacker striking from hiding ambushes instead, and
    /// the answer is not given.
    /// </summary>
    public IEnumerator AIAttacPlayer(Troop attackTroop, Troop defenceTroop, Weapon attackWeapon, int counterOrder, bool shield, bool dodge)
    {
        yield return StartCoroutine(Open(attackTroop, defenceTroop));
        bool ambush = attackTroop.EffectListContain(15) || (attackTroop.EffectListContain(41) && attackWeapon.ability.target == 1 && attackWeapon.ability.range > 1);
        if (ambush)
        {
            yield return StartCoroutine(Shot(attackTroop, defenceTroop, attackWeapon, 1, false, false));
        }
        else
        {
            yield return StartCoroutine(Shot(attackTroop, defenceTroop, attackWeapon, 0, shield, dodge));
            if (counterOrder >= 0 && Alive(attackTroop) && Alive(defenceTroop))
            {
                defenceTroop.dir = DirectionsExtensions.GetDirection(defenceTroop.point, attackTroop.point);
                bCtrl.SetTroopSprite(defenceTroop);
                yield return StartCoroutine(Shot(defenceTroop, attackTroop, defenceTroop.Weapons[counterOrder], 2, false, false));
            }
        }
        // A second volley for effect 48 with damage type 4 or effect 49 with type 1, never answered.
        if (Alive(attackTroop) && Alive(defenceTroop) && attackTroop.currentEnergy >= attackWeapon.Energy
            && ((attackTroop.EffectListContain(48) && attackWeapon.ability.damageType == 4) || (attackTroop.EffectListContain(49) && attackWeapon.ability.damageType == 1)))
        {
            yield return StartCoroutine(Shot(attackTroop, defenceTroop, attackWeapon, ambush ? 1 : 0, false, !ambush));
        }
        yield return StartCoroutine(Close());
    }

    /// <summary>
    /// A hidden AI troop ambushes a player troop with the weapon in slot weaponOrder.
    /// </summary>
    public IEnumerator AIAmbushPlayer(Troop ambushTroop, Troop troop, int weaponOrder)
    {
        yield return StartCoroutine(Ambush(ambushTroop, troop, weaponOrder));
    }

    /// <summary>
    /// A hidden player troop ambushes an AI troop with the weapon in slot weaponOrder.
    /// </summary>
    public IEnumerator PlayerAmbushAI(Troop ambushTroop, Troop troop, int weaponOrder)
    {
        yield return StartCoroutine(Ambush(ambushTroop, troop, weaponOrder));
    }

    /// <summary>
    /// The ambush volley, and a second one for effect 48 or 49 as on the map.
    /// </summary>
    private IEnumerator Ambush(Troop ambushTroop, Troop troop, int weaponOrder)
    {
        Weapon weapon = ambushTroop.Weapons[weaponOrder];
        yield return StartCoroutine(Open(ambushTroop, troop));
        yield return StartCoroutine(Shot(ambushTroop, troop, weapon, 1, false, false));
        if (Alive(ambushTroop) && Alive(troop) && ambushTroop.currentEnergy >= weapon.Energy
            && ((ambushTroop.EffectListContain(48) && weapon.ability.damageType == 4) || (ambushTroop.EffectListContain(49) && weapon.ability.damageType == 1)))
        {
            yield return StartCoroutine(Shot(ambushTroop, troop, weapon, 1, false, false));
        }
        yield return StartCoroutine(Close());
    }

    private static bool Alive(Troop t)
    {
        return !t.isDestory && !t.isRetreat;
    }

    /// <summary>
    /// Shows the view with a fight unit for each troop, the attacker sliding in.
    /// </summary>
    private IEnumerator Open(Troop left, Troop right)
    {
        view = Informations.Instance.isfightView;
        if (!view)
        {
            yield break;
        }
        bCtrl.fightUICtrl.gameObject.SetActive(true);
        bCtrl.fightUICtrl.Show(left, right);
        leftUnit = MakeUnit(left, leftRoot);
        rightUnit = MakeUnit(right, rightRoot);
        StartCoroutine(rightUnit.Stand());
        yield return StartCoroutine(leftUnit.Move());
    }

    private IFightUnit MakeUnit(Troop troop, Transform root)
    {
        for (int i = root.childCount - 1; i >= 0; i--)
        {
            Destroy(root.GetChild(i).gameObject);
        }
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/Fight/fightUnit" + troop.unit.Mold));
        go.transform.SetParent(root, false);
        // Mold 117 has its own drawing; every other ship is drawn like mold 76.
        IFightUnit unit = troop.unit.Mold == 117 ? (IFightUnit)go.GetComponent<FightUnit117>() : go.GetComponent<FightUnit76>();
        unit.SetTroop(troop);
        return unit;
    }

    private IEnumerator Close()
    {
        if (!view)
        {
            yield break;
        }
        yield return new WaitForSeconds(0.5f);
        bCtrl.fightUICtrl.gameObject.SetActive(false);
        bCtrl.UIMask.SetActive(false);
    }

    /// <summary>
    /// One volley of attacker on target: kind 0 a plain attack (answered by shield or dodge),
    /// 1 an ambush, 2 a counter. The hits are rolled per shot as on the map.
    /// </summary>
    private IEnumerator Shot(Troop attacker, Troop target, Weapon weapon, int kind, bool shield, bool dodge)
    {
        IFightUnit shooter = kind == 2 ? rightUnit : leftUnit;
        IFightUnit hit = kind == 2 ? leftUnit : rightUnit;
        if (view)
        {
            yield return StartCoroutine(shooter.Attack(System.Array.FindIndex(attacker.Weapons, w => w != null && w.ability == weapon.ability)));
        }
        int hitCount = 0;
        for (int i = 0; i < weapon.count; i++)
        {
            if (Random.Range(0, 100) < attacker.CheckHit(target, weapon, dodge, false))
            {
                hitCount++;
            }
        }
        if (hitCount == 0)
        {
            yield return StartCoroutine(kind == 2 ? attacker.CountMiss(target, weapon) : attacker.AttackMiss(target, weapon));
        }
        else if (kind == 1)
        {
            yield return StartCoroutine(attacker.Ambush(target, weapon, hitCount));
        }
        else if (shield && target.Shield.id == 22)
        {
            yield return StartCoroutine(attacker.AttackBeemField(target, weapon));
        }
        else if (shield && target.Shield.id == 23)
        {
            yield return StartCoroutine(attacker.AttackMagneticField(target, weapon));
        }
        else if (shield)
        {
            yield return StartCoroutine(attacker.AttackShield(target, weapon, hitCount));
        }
        else
        {
            yield return StartCoroutine(attacker.AttackNormal(target, weapon, kind == 2, hitCount));
        }
        if (view)
        {
            yield return StartCoroutine(hit.EnemyHit(attacker, weapon.ability, !Alive(target), shield, dodge && hitCount == 0));
            yield return StartCoroutine(shooter.Stand());
            bCtrl.fightUICtrl.ShowPower(kind == 2 ? target : attacker, kind == 2 ? attacker : target);
        }
    }
}
