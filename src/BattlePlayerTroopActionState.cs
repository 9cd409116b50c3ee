using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine.EventSystems;

/// <summary>
/// Battle state in which the selected player troop carries out its chosen weapon or ability
/// action (owner.actWeapon or owner.actAbility): the range is shown, a map click on a valid target
/// acts, and a right click goes back to the troop's menu.
/// </summary>
public class BattlePlayerTroopActionState : BattleState
{
    private bool inState;
    private Troop troop;

    public override void Enter()
    {
        base.Enter();
        inState = false;
        owner.isCamControll = false;
        troop = owner.actTroop;
        if (owner.actWeapon != null)
        {
            owner.ShowWeaponRange(troop, owner.actWeapon.ability);
        }
        else
        {
            owner.ShowAblityRange(troop, owner.actAbility);
        }
        StartCoroutine(TipIn());
    }

    public override void Exit()
    {
        inState = false;
        owner.ClearActionRange();
        owner.tipPanel.SetActive(false);
        base.Exit();
    }

    private IEnumerator TipIn()
    {
        // 2362 choose the target.
        owner.tipText.text = LanguageCollect.Instance.GetMenuName(2362);
        owner.tipPanel.GetComponent<RectTransform>().anchoredPosition = owner.upmenuTransformRight;
        owner.tipPanel.SetActive(true);
        owner.tipPanel.GetComponent<RectTransform>().AnchorTo(owner.upmenuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
        inState = true;
    }

    private void Update()
    {
        if (!inState)
        {
            return;
        }
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            owner.selectPoint = troop.point;
            owner.ChangeState<BattlePlayerTroopControlState>();
        }
        else if (!EventSystem.current.IsPointerOverGameObject() && ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
        {
            Point point = BattleController.PostionToPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
            if (owner.CheckPoint(point) && CanTarget(point))
            {
                inState = false;
                StartCoroutine(Act(point));
            }
        }
    }

    /// <summary>
    /// A troop the player can see and the act can reach: an enemy for weapons and for harmful
    /// abilities, another friend for abilities that help (target 4); a self weapon aims at the
    /// troop's own tile; line and area weapons at any tile they reach.
    /// </summary>
    private bool CanTarget(Point point)
    {
        MapTile tile = owner.GetTile(point);
        bool visibleEnemy = tile.discover && tile.troop != null && tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain(15);
        if (owner.actWeapon != null)
        {
            UnitWeapon weapon = owner.actWeapon.ability;
            switch (weapon.target)
            {
                case 0:
                    return point == troop.point;
                case 1:
                    return visibleEnemy && owner.GetWeaponRange(troop, weapon, true).Contains(point);
                default:
                    return owner.GetWeaponRange(troop, weapon, true).Contains(point);
            }
        }
        if (!owner.GetAblityRange(troop, owner.actAbility, true).Contains(point))
        {
            return false;
        }
        if (owner.actAbility.target == 4)
        {
            return tile.troop != null && tile.troop != troop && !tile.troop.CheckEnemy(troop);
        }
        return visibleEnemy;
    }

    private IEnumerator Act(Point point)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        owner.ClearActionRange();
        owner.tipPanel.SetActive(false);
        if (point != troop.point)
        {
            troop.dir = DirectionsExtensions.GetDirection(troop.point, point);
            owner.SetTroopSprite(troop);
        }
        Troop target = owner.GetTile(point).troop;
        if (owner.actWeapon != null)
        {
            yield return StartCoroutine(Fire(owner.actWeapon, point, target));
        }
        else
        {
            yield return StartCoroutine(UseAbility(owner.actAbility, target));
        }
        owner.indicator.gameObject.SetActive(false);
        owner.selectPoint = new Point(-1, -1);
        owner.tileInfoCtrl.gameObject.SetActive(false);
        owner.ChangeState<BattlePlayerTurnState>();
    }

    /// <summary>
    /// Fires the weapon as the computer sides do. A single target answers as the AI would: its
    /// shield, a counter with weapon 0 or 1, or else a dodge.
    /// </summary>
    private IEnumerator Fire(Weapon weapon, Point point, Troop target)
    {
        BattleOtherTurnState other = owner.GetState<BattleOtherTurnState>();
        switch (weapon.ability.target)
        {
            case 0:
                if (weapon.ability.id == 5)
                {
                    yield return StartCoroutine(other.SelfDestruct(troop));
                }
                break;
            case 1:
                int counter = -1;
                bool shield = FightCheckController.CanShield(target, weapon);
                if (!shield)
                {
                    counter = FightCheckController.CanCounter(owner, troop, target, 0) ? 0 : FightCheckController.CanCounter(owner, troop, target, 1) ? 1 : -1;
                }
                owner.enemySelect.localPosition = BattleController.PointToPostion(point);
                owner.enemySelect.gameObject.SetActive(true);
                if (Informations.Instance.isfightView)
                {
                    owner.UIMask.SetActive(true);
                }
                yield return StartCoroutine(owner.fightCtrl.AIAttacPlayer(troop, target, weapon, counter, shield, !shield && counter < 0));
                owner.enemySelect.gameObject.SetActive(false);
                break;
            case 2:
                if (weapon.ability.id == 4)
                {
                    yield return StartCoroutine(other.BlackHole(troop, point));
                }
                break;
            case 3:
                if (weapon.ability.id == 2)
                {
                    yield return StartCoroutine(other.StarKiller(troop));
                }
                break;
        }
    }

    /// <summary>
    /// Uses an ability on its target with the same troop actions as the computer sides.
    /// </summary>
    private IEnumerator UseAbility(UnitAbility ability, Troop target)
    {
        switch (ability.id)
        {
            case 2:
                yield return StartCoroutine(troop.Supply(target));
                break;
            case 3:
                yield return StartCoroutine(troop.Repair(target));
                break;
            case 12:
                yield return StartCoroutine(troop.Assassinate(target));
                break;
            case 14:
                yield return StartCoroutine(troop.Tempt(target));
                break;
            case 16:
                yield return StartCoroutine(troop.Devour(target));
                break;
            case 19:
                yield return StartCoroutine(troop.Virus(target));
                break;
            case 22:
                yield return StartCoroutine(troop.Heal(target));
                break;
            case 24:
                yield return StartCoroutine(troop.Lock(target));
                break;
        }
    }
}
