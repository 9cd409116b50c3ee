/*
 * Runs the turn of each computer-controlled side (player aid, enemy, enemy aid) as a battle state.
 * Enter starts CheckStart, which gathers the troops, picks the side's AI type and launches AIAct.
 * AIAct alternates commander tactics (CheckTacticSkill) with single troop actions: GetTroopAct and
 * GetPointAct score every move-and-act option, GetBestAct picks one, and ActTroopAI carries it out
 * through the movement, fight and special-weapon coroutines. Stepping onto a tile held by an enemy
 * with effect 15 sets off an ambush that cuts the move short. The fields attackTroop, defenceTroop
 * and attackWeapon carry each fight to the resolution coroutines, the waiting flag pauses the turn
 * while a player answers a counter panel, and CheckBattleEnd sets battleEnd, which stops all
 * remaining work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class BattleOtherTurnState : BattleState
{

    /// <summary>
    /// Troop snapshot for the whole turn: CheckStart fills it from the player, enemy, enemy aid,
    /// player aid and defence fort lists, and GetActroops, the flagship search in GetPointAct and
    /// GetFriendVisionTarget read it. A troop added to those owner lists after CheckStart is not
    /// seen until the next CheckStart.
    /// </summary>
    List<Troop> bigTroops;
    Troop homeTroop;
    /// <summary>
    /// Combat context shared by the fight coroutines. AIFight and AIAttackPlayer write attackTroop,
    /// defenceTroop and attackWeapon, while AttackCounter, AttackShield, AttackDodge, AIAmbush and
    /// AIAttackAct take no parameters and read them. They must be set before any of those runs, and
    /// they keep the last fight's values afterwards.
    /// </summary>
    Troop attackTroop;
    Troop defenceTroop;
    Weapon attackWeapon;
    /// <summary>
    /// AI type of the side now acting, chosen in CheckStart. Only GetBestAct's fallback reads it,
    /// when no scored action beats zero. CheckStart's switch has no Player case, so on a Player
    /// side the value from an earlier run stays.
    /// </summary>
    AIType currentAI;
    /// <summary>
    /// The defender's counter choice, copied from the counter panel in AIAttackAct. 0 dodges, 1 and
    /// 2 counter with weapon slot 0 or 1, and 3 uses the shield. Any other value resolves no attack
    /// at all.
    /// </summary>
    int playerAction;
    /// <summary>
    /// Set only by CheckBattleEnd, at the moment it switches to BattleEndingState, and cleared in
    /// Enter. AIAct tests it after every step, so once the battle ends no further action, buff pass
    /// or side change runs.
    /// </summary>
    bool battleEnd;
    /// <summary>
    /// Handshake with the counter panel. AIAttackPlayer sets it and waits until it is false again,
    /// and AIAttackAct, started from the panel's button, clears it as its last step. The AI turn
    /// therefore stays paused while a player's troop chooses its response.
    /// </summary>
    bool waiting;
    /// <summary>
    /// Raised by AITransmitTo or AIMoveTo when a move runs into an enemy carrying effect 15.
    /// Movement loops stop on it, AIMovePath skips its tile update, and ActTroopAI clears it and
    /// drops the rest of that troop's planned action.
    /// </summary>
    bool isAmbush;

    public override void Enter()
    {
        // Base setup runs before this state's own flags are touched.
        base.Enter();

        // Cleared on every entry. A true value left from an earlier run would make CheckStart skip
        // all AI work for this side.
        battleEnd = false;

        // The turn runs as a coroutine, so Enter returns at once and everything after this point
        // is driven by CheckStart and AIAct.
        StartCoroutine(CheckStart());
    }

    IEnumerator CheckStart()
    {
        // Waiting one frame lets Enter and the state change finish before any battle-end check
        // here can itself change state.
        yield return 0;
        // No end check on turn 1; CheckBattleEnd also applies the same turnCount rule on its own.
        if (owner.turnCount > 1)
        {
            CheckBattleEnd();
        }

        if (!battleEnd)
        {
            // A fresh turn starts with no pending counter panel.
            waiting = false;
            owner.isCamControll = true;


            // Rebuilt on every start, so troops added or removed since the last turn are
            // reflected. The list order decides which troop GetActroops lists first and which
            // flagship GetPointAct takes as focus when several qualify, since the last one found
            // wins there.
            bigTroops = new List<Troop>();
            bigTroops.AddRange(owner.playerTroops);
            bigTroops.AddRange(owner.enemyTroops);
            bigTroops.AddRange(owner.enemyAidTroops);
            bigTroops.AddRange(owner.playerAidTroops);
            bigTroops.AddRange(owner.defenceForts);

            // The acting side is owner.sideTurn indexed by owner.currentSide; only the three
            // computer sides map to a configured AI type.
            switch (owner.sideTurn[owner.currentSide])
            {
                case Sides.PlayerAid:
                    currentAI = owner.playerAidAI;
                    break;
                case Sides.Enemy:
                    currentAI = owner.enemyAI;
                    break;
                case Sides.EnemyAid:
                    currentAI = owner.enemyAidAI;
                    break;
            }

            // Started rather than yielded, so CheckStart finishes here and AIAct runs as its own
            // coroutine for the rest of the turn.
            StartCoroutine(AIAct());
        }



    }

    IEnumerator AIAct()
    {
        // Ready troops of the acting side: not destroyed, not retreated and not yet actionOver.
        List<Troop> actTroops = GetActroops();
        // Commander tactics get a chance before the first action and again after each one. Their
        // triggers depend on how many troops are still ready, damaged or low on energy, so a
        // tactic that fails now may fire later in the same turn.
        yield return StartCoroutine(CheckTacticSkill());

        // One action per iteration: the best action over all ready troops runs, then the ready
        // list is rebuilt, so a troop made ready again by ReActive (tactics, Betray, ability 11)
        // rejoins. The loop ends only when no troop of this side is left undestroyed, not
        // retreated and not actionOver, so each executed action has to leave its troop in one of
        // those states.
        while (actTroops.Count > 0 && !battleEnd)
        {
            // Unity runs a yielded IEnumerator as a nested coroutine, so this waits for the whole
            // move and action, including any ambush exchange or the player's counter choice.
            yield return ActTroopAI(GetBestAct(actTroops));

            // An attack, ambush or special weapon may have wiped out a side.
            CheckBattleEnd();

            if (battleEnd)
            {
                break;
            }

            // Tactics are rechecked before the ready list is rebuilt, so troops a tactic makes
            // ready again are included.
            yield return StartCoroutine(CheckTacticSkill());

            actTroops = GetActroops();
        }


        // Covers the exit where the ready list simply ran empty rather than battleEnd being set.
        if (!battleEnd)
        {
            CheckBattleEnd();
        }


        if (!battleEnd)
        {
            // End-of-side buff pass for every troop of this side, awaited one by one from the last
            // entry of GetOurSide's list to the first. BuffPass may change power or effects, which
            // is why the end check is repeated right after.
            List<Troop> ours = owner.GetOurSide(owner.sideTurn[owner.currentSide]);
            for (int i = ours.Count - 1; i >= 0; i--)
            {
                yield return StartCoroutine(ours[i].BuffPass(false));
            }

            CheckBattleEnd();
        }

        if (!battleEnd)
        {
            // Only a battle still running reaches owner.CheckSide, which is awaited as the last
            // step of this side's turn.
            yield return StartCoroutine(owner.CheckSide());
        }
    }

    /// <summary>
    /// 获得最佳的行动
    /// </summary>
    TroopAIAct GetBestAct(List<Troop> troops)
    {
        // AIAct never passes an empty list, but a null returned here would reach ActTroopAI, which
        // reads ai.troop.
        if (troops.Count == 0)
        {
            return null;
        }

        // Starts from a score-0 act. Every troop's best candidate from GetTroopAct is passed to
        // Check, and the score tested below is the one Check has kept.
        TroopAIAct act = new TroopAIAct(0);

        foreach (Troop t in troops)
        {
            act.Check(GetTroopAct(t));
        }

        // A score of 0 or less means nothing worth doing was found. A random ready troop then gets
        // a move-only act (actType 0, score 1) whose destination depends on currentAI; ActTroopAI
        // moves it and lets it dive, focus or rest. If currentAI matches none of the cases, the
        // non-positive act from the loop is returned unchanged.
        if (act.score <= 0)
        {
            Troop target = troops[UnityEngine.Random.Range(0, troops.Count)];
            switch (currentAI)
            {
                //被动AI，待机不动
                case AIType.None:
                    act = new TroopAIAct(1, target, target.point, 0, 0, -1, target.point);
                    break;
                //主动AI，寻找最近的目标去攻击或者移动过去和敌人对抗
                case AIType.NormalAttack:
                case AIType.ActiveDefence:
                    {
                        // The search box grows one step at a time until an enemy point turns up or
                        // the radius passes owner.xMax. Example: with the nearest visible enemy
                        // three columns away, radius 1 and 2 find nothing and radius 3 returns
                        // that enemy's point.
                        int searchRadius = 1;
                        List<Point> points = new List<Point>();

                        FindNearTarget(target, searchRadius);

                        while (points.Count == 0 && searchRadius <= owner.xMax)
                        {
                            points = FindNearTarget(target, searchRadius);
                            searchRadius++;
                        }

                        // No visible enemy anywhere on the map: the troop stays where it is.
                        if (points.Count == 0)
                        {
                            act = new TroopAIAct(1, target, target.point, 0, 0, -1, target.point);
                        }
                        else
                        {
                            // A random one of the enemy points found at the smallest radius. It is
                            // an enemy's own tile, so the troop cannot finish there;
                            // AIMovePathToward heads toward it and GetPathToward trims occupied
                            // tiles off the end of the path, leaving the troop as close as its
                            // movement allows.
                            Point point = points[UnityEngine.Random.Range(0, points.Count)];


                            act = new TroopAIAct(1, target, point, 0, 0, -1, point);

                        }
                    }
                    break;
                //防守型寻找最近的己方视野或者最近的轨道上去防守
                case AIType.NormalDefence:
                    {
                        // The nearest enemy seen by any friendly troop is preferred.
                        // GetFriendVisionTarget returns the troop's own point when there is none,
                        // and only then is the nearest orbit tile used.
                        Point visionTarget = GetFriendVisionTarget(target);
                        if (visionTarget == target.point)
                        {
                            visionTarget = GetOrbitTarget(target);
                        }


                        act = new TroopAIAct(1, target, visionTarget, 0, 0, -1, visionTarget);
                    }
                    break;

            }
        }

        return act;
    }

    IEnumerator ActTroopAI(TroopAIAct ai)
    {

        // A null troop means no action is executed for this pick.
        if (ai.troop != null)
        {
            // The move happens first, and only when the chosen point differs from the troop's
            // position and owner.CheckPoint accepts it. Weapon and ability acts from GetPointAct
            // were scored as if the troop already stood at ai.point.
            if (ai.point != ai.troop.point && owner.CheckPoint(ai.point))
            {
                yield return StartCoroutine(AIMovePathToward(ai.troop, ai.point));

                //被伏击停止行动
                if (isAmbush)
                {
                    // The ambush branches of AIMoveTo and AITransmitTo already end the troop's
                    // action if it survived, so the planned weapon or ability use is dropped and
                    // the flag is cleared for the next troop.
                    isAmbush = false;
                    yield break;
                }
            }

            //0代表不使用技能，1代表武器，2代表技能
            if (ai.actType == 0)
            {
                // actType 0 is a plain move. Afterwards a troop with ability 1 and no effect 15
                // uses Dive unless a non-hidden enemy is adjacent; otherwise a troop with ability
                // 8, no effect 18 and at least a third of its energy uses Focus; every other troop
                // calls Rest.
                bool canDive = false;


                bool canFocus = false;



                if (ai.troop.unit.AblityIds.Contains(1) && !ai.troop.EffectListContain(15))
                {
                    canDive = true;

                    // Any adjacent enemy without effect 15 cancels the Dive; enemies that already
                    // carry effect 15 do not.
                    foreach (Point p in owner.GetCircle(ai.troop.point, 1, false))
                    {
                        if (owner.GetTile(p).troop != null && ai.troop.CheckEnemy(owner.GetTile(p).troop) && !owner.GetTile(p).troop.EffectListContain(15))
                        {
                            canDive = false;
                            break;
                        }
                    }
                }

                // The third-of-energy test uses integer multiplication: with MaxEnergy 90,
                // currentEnergy 30 passes (30 * 3 = 90) while 29 fails (87).
                if (ai.troop.unit.AblityIds.Contains(8) && !ai.troop.EffectListContain(18) && ai.troop.currentEnergy * 3 >= ai.troop.MaxEnergy)
                {
                    canFocus = true;
                }


                if (canDive)
                {
                    yield return StartCoroutine(ai.troop.Dive());
                }
                else if (canFocus)
                {
                    yield return StartCoroutine(ai.troop.Focus());
                }
                else
                {
                    ai.troop.Rest();
                }
            }
            else
            {
                if (ai.actType == 1)
                {

                    // For weapon acts, actOrder is the weapon slot, 0 or 1, chosen in GetPointAct.
                    Weapon weapon = ai.troop.Weapons[ai.actOrder];
                    // A fixed direction comes only from directional weapons, which were scored
                    // once per facing. Otherwise the troop faces its target when the target is a
                    // different valid point, and owner.SetTroopSprite shows the new facing.
                    if (ai.dir != -1)
                    {
                        ai.troop.dir = (Directions)ai.dir;
                    }
                    else if (ai.target != ai.point && owner.CheckPoint(ai.target))
                    {
                        ai.troop.dir = DirectionsExtensions.GetDirection(ai.troop.point, ai.target);
                    }
                    owner.SetTroopSprite(ai.troop);

                    // weapon.ability.target routes the attack: 0 runs SelfDestruct for ability 5,
                    // 1 attacks the troop on ai.target, 2 fires NuclearBomb (id 3) or BlackHole
                    // (id 4) at a point, and 3 fires StarKiller (id 2) along the facing. Any other
                    // id under a target value does nothing.
                    switch (weapon.ability.target)
                    {
                        case 0:
                            if (weapon.ability.id == 5)
                            {
                                yield return StartCoroutine(SelfDestruct(ai.troop));
                            }
                            break;
                        case 1:
                            // The target is whatever troop stands on the scored tile when the
                            // action runs.
                            Troop target = owner.GetTile(ai.target).troop;
                            // Attacks on the player's own troops, or on player-aid troops when
                            // that fleet belongs to the player's faction, go through
                            // AIAttackPlayer so the player chooses the response; every other
                            // target is resolved automatically by AIFight.
                            if (target.Side == Sides.Player)
                            {
                                yield return StartCoroutine(AIAttackPlayer(ai.troop, weapon, target));
                                break;
                            }
                            else
                                if (owner.playerAidFleet != null && owner.playerAidFleet.faction == Controller.playFaction && target.Side == Sides.PlayerAid)
                            {
                                yield return StartCoroutine(AIAttackPlayer(ai.troop, weapon, target));
                                break;
                            }
                            yield return StartCoroutine(AIFight(ai.troop, weapon, target));
                            break;
                        case 2:
                            if (weapon.ability.id == 3)
                            {
                                yield return StartCoroutine(NuclearBomb(ai.troop, ai.target));
                            }
                            else if (weapon.ability.id == 4)
                            {
                                yield return StartCoroutine(BlackHole(ai.troop, ai.target));
                            }
                            break;
                        case 3:
                            if (weapon.ability.id == 2)
                            {
                                yield return StartCoroutine(StarKiller(ai.troop));
                            }
                            break;
                    }

                }
                else if (ai.actType == 2)
                {
                    // For ability acts, actOrder indexes troop.Ablitys; the facing rule is the
                    // same as for weapons.
                    if (ai.dir != -1)
                    {
                        ai.troop.dir = (Directions)ai.dir;
                    }
                    else if (ai.target != ai.point && owner.CheckPoint(ai.target))
                    {
                        ai.troop.dir = DirectionsExtensions.GetDirection(ai.troop.point, ai.target);
                    }
                    owner.SetTroopSprite(ai.troop);

                    // Ids with only a break have no effect here. Which ability ids can arrive as
                    // actType 2 is decided by GetPointAct, and targeted abilities act on the troop
                    // standing on ai.target at run time.
                    switch (ai.troop.Ablitys[ai.actOrder].id)
                    {
                        case 1:
                            break;
                        case 4:
                            break;
                        case 5:
                            break;
                        case 6:
                            break;
                        case 13:
                            break;
                        case 15:
                            break;
                        case 17:
                            break;
                        case 18:
                            break;
                        case 20:
                            break;
                        case 23:
                            break;
                        case 2:
                            yield return StartCoroutine(ai.troop.Supply(owner.GetTile(ai.target).troop));
                            break;
                        case 3:
                            yield return StartCoroutine(ai.troop.Repair(owner.GetTile(ai.target).troop));
                            break;
                        case 7:
                            yield return StartCoroutine(ai.troop.Radar());
                            break;
                        case 8:
                            yield return StartCoroutine(ai.troop.Focus());
                            break;
                        case 12:
                            yield return StartCoroutine(ai.troop.Assassinate(owner.GetTile(ai.target).troop));
                            break;
                        case 14:
                            yield return StartCoroutine(ai.troop.Tempt(owner.GetTile(ai.target).troop));
                            break;
                        case 16:
                            yield return StartCoroutine(ai.troop.Devour(owner.GetTile(ai.target).troop));
                            break;
                        case 19:
                            yield return StartCoroutine(ai.troop.Virus(owner.GetTile(ai.target).troop));
                            break;
                        case 21:
                            yield return StartCoroutine(ai.troop.Overhaul());
                            break;
                        case 22:
                            yield return StartCoroutine(ai.troop.Heal(owner.GetTile(ai.target).troop));
                            break;
                        case 24:
                            yield return StartCoroutine(ai.troop.Lock(owner.GetTile(ai.target).troop));
                            break;
                    }
                }
            }
        }
    }

    IEnumerator AIMovePathToward(Troop troop, Point point)
    {
        // Already on the goal: nothing to do.
        if (point == troop.point)
        {
            yield break;
        }



        // Points the troop can reach this turn. With none, the troop does not move at all, even
        // toward a far goal.
        List<Point> area = owner.GetMoveAreaNoTroop(troop);


        if (area.Count > 0)
        {
            // A reachable goal is handed to AIMovePath, which walks or teleports to it exactly.
            if (area.Contains(point))
            {
                yield return StartCoroutine(AIMovePath(troop, point));
            }
            else
            {
                Point beginPoint = troop.point;
                MapTile beginTile = owner.GetTile(beginPoint);

                // Units with ability 17 teleport instead of walking. They jump to the reachable
                // point nearest the goal by Point.Distance; the strict comparison keeps the first
                // point found when two are equally near.
                if (troop.unit.AblityIds.Contains(17))
                {
                    int dis = 999;
                    Point target = new Point(-1, -1);
                    foreach (Point p in area)
                    {
                        if (p.Distance(point) < dis)
                        {
                            dis = p.Distance(point);
                            target = p;
                        }
                    }

                    // The (-1, -1) start value remains only if no reachable point was under
                    // distance 999, and CheckPoint decides whether any jump happens.
                    if (owner.CheckPoint(target))
                    {
                        yield return StartCoroutine(AITransmitTo(troop, target, beginPoint));
                    }
                }
                else
                {
                    // Other troops walk a path toward the goal that is already cut to their
                    // movement budget, one tile per AIMoveTo call, stopping early after an ambush.
                    List<Point> path = GetPathToward(troop, point);

                    for (int i = 0; i < path.Count; i++)
                    {
                        yield return StartCoroutine(AIMoveTo(troop, path[i], beginPoint));
                        if (isAmbush)
                        {
                            break;
                        }
                    }
                }



                // Tile occupancy is written once at the end: the start tile is cleared and the
                // tile at troop.point takes the troop. After an ambush troop.point still names
                // where the troop halted, or its start after a teleport ambush, so these same two
                // writes keep the board consistent.
                if (!troop.isDestory && !troop.isRetreat)
                {
                    beginTile.troop = null;
                    owner.GetTile(troop.point).troop = troop;
                }
            }
        }
    }

    List<Point> GetPathToward(Troop troop, Point point)
    {
        // AIMapMoveArea gives, per point, the previous point on its route and a movementLeft
        // value; the budget check below shows it can hold points that this turn's movement cannot
        // reach.
        Dictionary<Point, MoveCost> dic = owner.AIMapMoveArea(troop);

        List<Point> path = new List<Point>();

        // With only the start point there is no route, and the empty path leaves the troop in
        // place.
        if (dic.Count > 1)
        {

            List<Point> reverse = new List<Point>();
            Point start = troop.point;
            Point now = point;

            // A goal missing from the map, such as an unreachable tile, is replaced by the nearest
            // mapped point found by CheckInList's ring search.
            if (!dic.ContainsKey(now))
            {
                now = CheckInList(dic, new List<Point>() { now }, new List<Point>());
            }
            // Walks the previousPoint chain back from the goal until the next step would be the
            // start; the start itself never enters the path. Example: chain C to B to A to start
            // gives reverse [C, B, A], then flipped to [A, B, C].
            while (now != start && dic[now].previousPoint != start)
            {
                reverse.Add(now);
                now = dic[now].previousPoint;
            }
            reverse.Add(now);
            reverse.Reverse();

            for (int i = 0; i < reverse.Count; i++)
            {
                // movementLeft from this map is compared after subtracting 10000 and adding
                // currentMove. Example: currentMove 3 and movementLeft 9998 give 1, so the step
                // stays; movementLeft 9996 gives -1, and that step and every later one are
                // dropped.
                if (dic[reverse[i]].movementLeft - 10000 + troop.currentMove < 0)
                {
                    break;
                }

                path.Add(reverse[i]);
            }

            // Trims from the end: occupied tiles are removed until the last tile is empty or holds
            // an enemy with effect 15. The troop never finishes on a visible troop but can walk
            // into a hidden enemy and set off an ambush in AIMoveTo. Occupied tiles earlier in the
            // path stay, so the troop may pass through them.
            for (int i = path.Count - 1; i >= 0; i--)
            {
                MapTile tile = owner.GetTile(path[i]);

                //敌人被跳过
                if (tile.troop == null || (tile.troop.CheckEnemy(troop) && tile.troop.EffectListContain(15)))
                {
                    break;
                }
                else
                {
                    path.RemoveAt(i);
                }

            }
        }

        return path;
    }

    /// <summary>
    /// Ring search outward from a goal: the first target present in dic is returned. Otherwise the
    /// ring is replaced by the unvisited on-map four-neighbours of its points, the old ring moves
    /// into checks, and the search recurses. Example: unmapped (5,5) with mapped neighbour (5,6)
    /// returns (5,6) on the next call.
    /// </summary>
    Point CheckInList(Dictionary<Point, MoveCost> dic, List<Point> targets, List<Point> checks)
    {
        for (int i = 0; i < targets.Count; i++)
        {
            if (dic.ContainsKey(targets[i]))
            {
                return targets[i];
            }
        }

        List<Point> addPoints = new List<Point>();

        for (int i = targets.Count - 1; i >= 0; i--)
        {
            // Up, Down, Left and Right of each ring point are checked in shuffled order, so among
            // equally near mapped points the one returned varies between calls.
            Point[] checkPoints = new Point[] { targets[i].Up, targets[i].Down, targets[i].Left, targets[i].Right };
            for (int n = checkPoints.Length - 1; n > 0; n--)
            {
                // Random.Range with int arguments excludes its upper bound, so index runs from 0
                // to n - 1 and never equals n.
                var index = UnityEngine.Random.Range(0, n);
                var temp = checkPoints[index];
                checkPoints[index] = checkPoints[n];
                checkPoints[n] = temp;
            }


            for (int n = 0; n < 4; n++)
            {
                // A neighbour is added only if it is on the map and is neither in the current ring
                // nor already checked, so each ring moves strictly outward.
                if (!targets.Contains(checkPoints[n]) && !checks.Contains(checkPoints[n]) && owner.CheckPoint(checkPoints[n]))
                {
                    addPoints.Add(checkPoints[n]);
                }
            }

            // The ring is walked backwards so RemoveAt(i) leaves the indices still to visit
            // unchanged.
            checks.Add(targets[i]);
            targets.RemoveAt(i);
        }

        return CheckInList(dic, addPoints, checks);
    }

    IEnumerator AIMovePath(Troop troop, Point point)
    {
        if (point == troop.point)
        {
            yield break;
        }

        Point beginPoint = troop.point;
        MapTile beginTile = owner.GetTile(beginPoint);

        // Ability 17 units teleport straight to the exact point; others walk GetPath one step at a
        // time.
        if (troop.unit.AblityIds.Contains(17))
        {
            yield return StartCoroutine(AITransmitTo(troop, point, beginPoint));
        }
        else
        {
            List<Point> path = GetPath(troop, point);

            for (int i = 0; i < path.Count; i++)
            {
                yield return StartCoroutine(AIMoveTo(troop, path[i], beginPoint));
                if (isAmbush)
                {
                    break;
                }
            }
        }



        // After an ambush the tiles are left as the ambush branch left them. A destroyed or
        // retreated troop also leaves the table untouched here.
        if (!isAmbush && !troop.isDestory && !troop.isRetreat)
        {
            beginTile.troop = null;
            owner.GetTile(troop.point).troop = troop;
        }

    }

    IEnumerator AITransmitTo(Troop troop, Point point, Point beginPoint)
    {

        if (point == troop.point)
        {
            yield break;
        }

        // The troop faces its destination before vanishing.
        troop.dir = DirectionsExtensions.GetDirection(troop.point, point);
        owner.SetTroopSprite(troop);

        MapTile newTile = owner.GetTile(point);

        Vector3 begin = BattleController.PointToPostion(troop.point);
        Vector3 target = BattleController.PointToPostion(point);


        // Animated only when the start or landing tile is discovered; otherwise the troop is
        // placed at once. The fade lowers alpha in ten 0.01 s steps from 0.9 to 0, moves the
        // troop, then raises alpha in five steps from 0.2 to 1.0.
        if (owner.GetTile(troop.point).discover || owner.GetTile(point).discover)
        {
            yield return StartCoroutine(owner.MoveCam(begin));

            //闪烁传送
            for (int i = 9; i >= 0; i--)
            {
                troop.sr.color = new Color(troop.sr.color.r, troop.sr.color.g, troop.sr.color.b, i * 0.1f);
                yield return new WaitForSeconds(0.01f);
            }
            yield return new WaitForSeconds(0.01f);
            troop.transform.localPosition = target;
            for (int i = 1; i <= 5; i++)
            {
                troop.sr.color = new Color(troop.sr.color.r, troop.sr.color.g, troop.sr.color.b, i * 0.2f);
                yield return new WaitForSeconds(0.01f);
            }
        }
        else
        {
            troop.transform.localPosition = target;
        }

        // Landing on an enemy with effect 15 is an ambush: the troop never takes the tile, it is
        // attacked there and then sent back to its start.
        if (newTile.troop != null && newTile.troop.CheckEnemy(troop) && newTile.troop.EffectListContain(15))
        {
            //伏击，按角度平均判定方向
            newTile.troop.dir = DirectionsExtensions.GetDirection(point, troop.point);
            // The ambusher was turned to face the incoming troop.
            owner.SetTroopSprite(newTile.troop);
            // Read by the movement loops and ActTroopAI to stop this troop's action.
            isAmbush = true;
            // The mover's own effect 15 is removed without waiting, running alongside the
            // ambusher's RemoveDive, which is awaited.
            if (troop.EffectListContain(15))
            {
                StartCoroutine(troop.RemoveDive());
            }
            yield return StartCoroutine(newTile.troop.RemoveDive());


            // The ambusher can strike back only with a slot whose weapon targets single troops
            // (target 1), whose energy it can pay and that effects 3, 5 and 12 do not block.
            // Effect 6 blocks slot 0 and effect 7 blocks slot 1, the same gating used in
            // GetPointAct and AIFight.
            if ((newTile.troop.Weapons[0] != null && !newTile.troop.EffectListContain(3) && !newTile.troop.EffectListContain(5) && !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(6) && newTile.troop.Weapons[0].ability.target == 1 && newTile.troop.currentEnergy >= newTile.troop.Weapons[0].Energy)
                || (newTile.troop.Weapons[1] != null && !newTile.troop.EffectListContain(3) && !newTile.troop.EffectListContain(5) && !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(7) && newTile.troop.Weapons[1].ability.target == 1 && newTile.troop.currentEnergy >= newTile.troop.Weapons[1].Energy))
            {

                int ambushOrder = 0;

                // Slot 0 is preferred when both slots qualify.
                if (newTile.troop.Weapons[0] != null && !newTile.troop.EffectListContain(3) && !newTile.troop.EffectListContain(5) && !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(6) && newTile.troop.Weapons[0].ability.target == 1 && newTile.troop.currentEnergy >= newTile.troop.Weapons[0].Energy)
                {
                    ambushOrder = 0;
                }
                else
                {
                    ambushOrder = 1;
                }
                // The enemy marker appears on the ambush tile for 0.3 s before the exchange.
                owner.enemySelect.localPosition = BattleController.PointToPostion(point);
                owner.enemySelect.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);

                // When a player-controlled troop is the ambusher and the fight view is on,
                // fightCtrl plays the ambush with the UI mask raised; otherwise the exchange is
                // rolled here.
                if (newTile.troop.Side == Sides.Player && Informations.Instance.isfightView)
                {
                    owner.UIMask.SetActive(true);
                    yield return StartCoroutine(owner.fightCtrl.PlayerAmbushAI(newTile.troop, troop, ambushOrder));
                }
                else
                if (owner.playerAidFleet != null && owner.playerAidFleet.faction == Controller.playFaction && newTile.troop.Side == Sides.PlayerAid && Informations.Instance.isfightView)
                {
                    owner.UIMask.SetActive(true);
                    yield return StartCoroutine(owner.fightCtrl.PlayerAmbushAI(newTile.troop, troop, ambushOrder));
                }
                else
                {

                    // Each of the weapon's count shots hits when Random.Range(0, 100), an int from
                    // 0 to 99, is below CheckHit. Example: count 4 and CheckHit 60 give each shot
                    // 60 chances in 100. Zero hits plays AttackMiss; otherwise Ambush receives the
                    // hit count.
                    int hit = 0;
                    for (int i = 0; i < newTile.troop.Weapons[ambushOrder].count; i++)
                    {
                        if (UnityEngine.Random.Range(0, 100) < newTile.troop.CheckHit(troop, newTile.troop.Weapons[ambushOrder], false, false))
                        {
                            hit++;
                        }
                    }

                    if (hit == 0)
                    {
                        yield return StartCoroutine(newTile.troop.AttackMiss(troop, newTile.troop.Weapons[ambushOrder]));
                    }
                    else
                    {
                        yield return StartCoroutine(newTile.troop.Ambush(troop, newTile.troop.Weapons[ambushOrder], hit));
                    }


                    // A second volley follows only if both troops are still in play, the ambusher
                    // can pay the weapon again, and it carries effect 48 with a damageType 4
                    // weapon or effect 49 with a damageType 1 weapon, the effects tactics 26 and
                    // 27 add. The roll is then repeated exactly as before.
                    if (!newTile.troop.isDestory && !newTile.troop.isRetreat && !troop.isDestory && !troop.isRetreat)
                    {
                        if (newTile.troop.currentEnergy >= newTile.troop.Weapons[ambushOrder].Energy)
                        {
                            if (newTile.troop.EffectListContain(48) && newTile.troop.Weapons[ambushOrder].ability.damageType == 4)
                            {
                                hit = 0;
                                for (int i = 0; i < newTile.troop.Weapons[ambushOrder].count; i++)
                                {
                                    if (UnityEngine.Random.Range(0, 100) < newTile.troop.CheckHit(troop, newTile.troop.Weapons[ambushOrder], false, false))
                                    {
                                        hit++;
                                    }
                                }

                                if (hit == 0)
                                {
                                    yield return StartCoroutine(newTile.troop.AttackMiss(troop, newTile.troop.Weapons[ambushOrder]));
                                }
                                else
                                {
                                    yield return StartCoroutine(newTile.troop.Ambush(troop, newTile.troop.Weapons[ambushOrder], hit));
                                }
                            }
                            else
                                if (newTile.troop.EffectListContain(49) && newTile.troop.Weapons[ambushOrder].ability.damageType == 1)
                            {
                                hit = 0;
                                for (int i = 0; i < newTile.troop.Weapons[ambushOrder].count; i++)
                                {
                                    if (UnityEngine.Random.Range(0, 100) < newTile.troop.CheckHit(troop, newTile.troop.Weapons[ambushOrder], false, false))
                                    {
                                        hit++;
                                    }
                                }

                                if (hit == 0)
                                {
                                    yield return StartCoroutine(newTile.troop.AttackMiss(troop, newTile.troop.Weapons[ambushOrder]));
                                }
                                else
                                {
                                    yield return StartCoroutine(newTile.troop.Ambush(troop, newTile.troop.Weapons[ambushOrder], hit));
                                }
                            }
                        }


                    }

                }

                // The marker is hidden whichever way the exchange was resolved.
                owner.enemySelect.gameObject.SetActive(false);
            }
            else
            {
                // No usable weapon: only text 2758 is shown and no attack is made.
                yield return StartCoroutine(newTile.troop.TextAnim(2758));
            }

            // A surviving mover is faded back to begin, its start position, and its action ends.
            // troop.point was never changed in this branch, so it still names the start tile.
            if (!troop.isDestory && !troop.isRetreat)
            {
                if (owner.GetTile(troop.point).discover || owner.GetTile(point).discover)
                {
                    //闪烁传送
                    for (int i = 9; i >= 0; i--)
                    {
                        troop.sr.color = new Color(troop.sr.color.r, troop.sr.color.g, troop.sr.color.b, i * 0.1f);
                        yield return new WaitForSeconds(0.01f);
                    }
                    yield return new WaitForSeconds(0.01f);
                    troop.transform.localPosition = begin;
                    for (int i = 1; i <= 5; i++)
                    {
                        troop.sr.color = new Color(troop.sr.color.r, troop.sr.color.g, troop.sr.color.b, i * 0.2f);
                        yield return new WaitForSeconds(0.01f);
                    }
                }
                else
                {
                    troop.transform.localPosition = begin;
                }

                troop.ActionOver();
            }

            // The ambush may have destroyed either troop, so the end check runs before control
            // returns.
            CheckBattleEnd();
        }
        else
        {

            // A teleport spends all remaining movement. troop.point changes here, while the tile
            // table is updated by the caller.
            troop.point = point;

            troop.currentMove = 0;



            owner.SetTroopSprite(troop);
            troop.CheckEnemyVisible();
        }

    }

    /// <summary>
    /// Moves a troop one tile. beginPoint is where the whole move started, so the ambush branch can
    /// clear that tile.
    /// </summary>
    IEnumerator AIMoveTo(Troop troop, Point point, Point beginPoint)
    {

        if (point == troop.point)
        {
            yield break;
        }

        troop.dir = DirectionsExtensions.GetDirection(troop.point, point);
        owner.SetTroopSprite(troop);

        MapTile newTile = owner.GetTile(point);

        // The next tile holds an enemy with effect 15: the step is refused and the troop halts on
        // the tile it stands on.
        if (newTile.troop != null && newTile.troop.CheckEnemy(troop) && newTile.troop.EffectListContain(15))
        {




            // troop.point has not advanced, so the start tile is cleared and the current tile
            // takes the troop; AIMovePath then skips its own end update and AIMovePathToward
            // repeats the same two writes.
            owner.GetTile(beginPoint).troop = null;
            owner.GetTile(troop.point).troop = troop;

            // The camera moves only when the halting tile is discovered.
            if (owner.GetTile(troop.point).discover)
            {
                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(point)));
            }

            //伏击，按角度平均判定方向
            newTile.troop.dir = DirectionsExtensions.GetDirection(point, troop.point);
            owner.SetTroopSprite(newTile.troop);
            isAmbush = true;
            if (troop.EffectListContain(15))
            {
                StartCoroutine(troop.RemoveDive());
            }

            yield return StartCoroutine(newTile.troop.RemoveDive());


            if ((newTile.troop.Weapons[0] != null && !newTile.troop.EffectListContain(3) && !newTile.troop.EffectListContain(5) && !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(6) && newTile.troop.Weapons[0].ability.target == 1 && newTile.troop.currentEnergy >= newTile.troop.Weapons[0].Energy)
                || (newTile.troop.Weapons[1] != null && !newTile.troop.EffectListContain(3) && !newTile.troop.EffectListContain(5) && !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(7) && newTile.troop.Weapons[1].ability.target == 1 && newTile.troop.currentEnergy >= newTile.troop.Weapons[1].Energy))
            {

                int ambushOrder = 0;

                if (newTile.troop.Weapons[0] != null && !newTile.troop.EffectListContain(3) && !newTile.troop.EffectListContain(5) && !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(6) && newTile.troop.Weapons[0].ability.target == 1 && newTile.troop.currentEnergy >= newTile.troop.Weapons[0].Energy)
                {
                    ambushOrder = 0;
                }
                else
                {
                    ambushOrder = 1;
                }
                owner.enemySelect.localPosition = BattleController.PointToPostion(point);
                owner.enemySelect.gameObject.SetActive(true);
                // The marker slides from the ambusher's tile to the mover's tile over 0.3 s.
                owner.enemySelect.MoveToLocal(BattleController.PointToPostion(troop.point), 0.3f);
                yield return new WaitForSeconds(0.3f);

                if (newTile.troop.Side == Sides.Player && Informations.Instance.isfightView)
                {
                    owner.UIMask.SetActive(true);
                    yield return StartCoroutine(owner.fightCtrl.PlayerAmbushAI(newTile.troop, troop, ambushOrder));
                }
                else
                if (owner.playerAidFleet != null && owner.playerAidFleet.faction == Controller.playFaction && newTile.troop.Side == Sides.PlayerAid && Informations.Instance.isfightView)
                {
                    owner.UIMask.SetActive(true);
                    yield return StartCoroutine(owner.fightCtrl.PlayerAmbushAI(newTile.troop, troop, ambushOrder));
                }
                else
                {

                    int hit = 0;
                    for (int i = 0; i < newTile.troop.Weapons[ambushOrder].count; i++)
                    {
                        if (UnityEngine.Random.Range(0, 100) < newTile.troop.CheckHit(troop, newTile.troop.Weapons[ambushOrder], false, false))
                        {
                            hit++;
                        }
                    }

                    if (hit == 0)
                    {
                        yield return StartCoroutine(newTile.troop.AttackMiss(troop, newTile.troop.Weapons[ambushOrder]));
                    }
                    else
                    {
                        yield return StartCoroutine(newTile.troop.Ambush(troop, newTile.troop.Weapons[ambushOrder], hit));
                    }


                    if (!newTile.troop.isDestory && !newTile.troop.isRetreat && !troop.isDestory && !troop.isRetreat)
                    {
                        if (newTile.troop.currentEnergy >= newTile.troop.Weapons[ambushOrder].Energy)
                        {
                            if (newTile.troop.EffectListContain(48) && newTile.troop.Weapons[ambushOrder].ability.damageType == 4)
                            {
                                hit = 0;
                                for (int i = 0; i < newTile.troop.Weapons[ambushOrder].count; i++)
                                {
                                    if (UnityEngine.Random.Range(0, 100) < newTile.troop.CheckHit(troop, newTile.troop.Weapons[ambushOrder], false, false))
                                    {
                                        hit++;
                                    }
                                }

                                if (hit == 0)
                                {
                                    yield return StartCoroutine(newTile.troop.AttackMiss(troop, newTile.troop.Weapons[ambushOrder]));
                                }
                                else
                                {
                                    yield return StartCoroutine(newTile.troop.Ambush(troop, newTile.troop.Weapons[ambushOrder], hit));
                                }
                            }
                            else
                                if (newTile.troop.EffectListContain(49) && newTile.troop.Weapons[ambushOrder].ability.damageType == 1)
                            {
                                hit = 0;
                                for (int i = 0; i < newTile.troop.Weapons[ambushOrder].count; i++)
                                {
                                    if (UnityEngine.Random.Range(0, 100) < newTile.troop.CheckHit(troop, newTile.troop.Weapons[ambushOrder], false, false))
                                    {
                                        hit++;
                                    }
                                }

                                if (hit == 0)
                                {
                                    yield return StartCoroutine(newTile.troop.AttackMiss(troop, newTile.troop.Weapons[ambushOrder]));
                                }
                                else
                                {
                                    yield return StartCoroutine(newTile.troop.Ambush(troop, newTile.troop.Weapons[ambushOrder], hit));
                                }
                            }
                        }


                    }

                }

                owner.enemySelect.gameObject.SetActive(false);
            }
            else
            {
                yield return StartCoroutine(newTile.troop.TextAnim(2758));
            }

            // Unlike the teleport case, the mover is not sent back because it never left its tile;
            // its action simply ends.
            if (!troop.isDestory && !troop.isRetreat)
            {
                troop.ActionOver();
            }


            // Either troop may have been destroyed in the exchange.
            CheckBattleEnd();
        }
        else
        {

            // A normal step: the troop glides in five moves of 20% of the distance each, 0.01 s
            // apart, or jumps straight there when neither tile is discovered.
            Vector3 begin = BattleController.PointToPostion(troop.point);
            Vector3 target = BattleController.PointToPostion(point);
            if (owner.GetTile(troop.point).discover || owner.GetTile(point).discover)
            {
                float distance = Vector3.Distance(begin, target);

                for (int i = 0; i < 5; i++)
                {
                    troop.transform.localPosition = Vector3.MoveTowards(troop.transform.localPosition, target, distance * 0.2f);
                    yield return new WaitForSeconds(0.01f);
                }
            }
            else
            {
                troop.transform.localPosition = target;
            }



            // troop.point is updated before the move map is rebuilt, so GetAIMoveArea is computed
            // from the new position; currentMove becomes the movementLeft it reports for that
            // point.
            troop.point = point;

            Dictionary<Point, MoveCost> dic = owner.GetAIMoveArea(troop);
            troop.currentMove = dic[point].movementLeft;


            // Sprite and visibility are refreshed after every step, so enemies revealed mid-path
            // show immediately.
            owner.SetTroopSprite(troop);
            troop.CheckEnemyVisible();
        }

    }

    List<Point> GetPath(Troop troop, Point point)
    {
        Dictionary<Point, MoveCost> dic = owner.GetAIMoveArea(troop);

        List<Point> path = new List<Point>();

        // Already on the goal: empty path.
        if (point == troop.point)
        {
            return path;
        }

        // Follows previousPoint from the goal until the predecessor is the start, then reverses,
        // so the path lists every step after the start up to the goal. The goal must be a key in
        // GetAIMoveArea's map; AIMovePath only asks for goals that GetMoveAreaNoTroop lists.
        if (dic.Count > 0)
        {
            Point start = troop.point;
            Point now = point;

            while (dic[now].previousPoint != start)
            {
                path.Add(now);
                now = dic[now].previousPoint;
            }
            path.Add(now);
            path.Reverse();
        }

        return path;
    }

    /// <summary>
    /// 有吞噬者
    /// </summary>
    bool hasDevourEnemy(Troop troop, Point point)
    {
        // True when any adjacent tile (radius 1, centre excluded) holds an enemy whose unit has
        // ability 16; enemies with effect 15 count too.
        bool have = false;

        foreach (Point p in owner.GetCircle(point, 1, false))
        {
            if (owner.GetTile(p).troop != null && troop.CheckEnemy(owner.GetTile(p).troop) && owner.GetTile(p).troop.unit.AblityIds.Contains(16))
            {
                have = true;
                break;
            }
        }


        return have;
    }

    /// <summary>
    /// 有敌人
    /// </summary>
    bool hasEnemy(Troop troop, Point point)
    {
        // True when any adjacent tile holds an enemy without effect 15; hidden enemies do not
        // count.
        bool have = false;

        foreach (Point p in owner.GetCircle(point, 1, false))
        {
            if (owner.GetTile(p).troop != null && troop.CheckEnemy(owner.GetTile(p).troop) && !owner.GetTile(p).troop.EffectListContain(15))
            {
                have = true;
                break;
            }
        }

        return have;
    }

    /// <summary>
    /// Scores every weapon and ability use the troop could make if it stood at point. Candidates
    /// are actType 1 for weapons, 2 for abilities and 0 for a plain move, all fed to Check, and the
    /// kept act is returned.
    /// </summary>
    TroopAIAct GetPointAct(Troop troop, Point point)
    {
        // Score-0 default; it is what a troop that cannot act returns.
        TroopAIAct ai = new TroopAIAct(0);


        // A finished, destroyed or retreated troop yields only the empty score-0 act.
        if (!troop.actionOver && !troop.isDestory && !troop.isRetreat)
        {
            // The board is changed temporarily: the troop's point and both tiles are rewritten so
            // range, facing and neighbour checks see it at the candidate point. Everything is
            // restored at the end of this block, which has no early return.
            Point beginPoint = troop.point;
            int beginEnergy = troop.currentEnergy;

            if (troop.point != point)
            {
                troop.point = point;
            }

            // Whatever stood on the candidate tile is saved so the restore can put it back; when
            // point is the troop's own position this is the troop itself.
            Troop beginPointTroop = owner.GetTile(point).troop;

            owner.GetTile(beginPoint).troop = null;
            owner.GetTile(point).troop = troop;



            int pointScore = 0;

            // Standing next to an enemy with ability 16 costs 10 unless the unit's Mold is 76, and
            // a troop with effect 15 loses 10 for standing next to a non-hidden enemy. pointScore
            // is added to the baseline and to every candidate scored from this point.
            if (hasDevourEnemy(troop, point) && troop.unit.Mold != 76)
            {
                pointScore -= 10;
            }
            if (troop.EffectListContain(15) && hasEnemy(troop, point))
            {
                pointScore -= 10;
            }

            ai.score += pointScore;



            // A ready flagship of the acting side (the last one found in bigTroops) becomes a
            // focus point. Every scored enemy within 6 tiles of it gets 6 minus its distance, e.g.
            // +4 at distance 2 and nothing at 6 or more.
            Point playerFocus = new Point(-1, -1);
            bool playerFocusExsit = false;
            foreach (Troop t in bigTroops)
            {
                if (t.unit.flagShip && !t.isDestory && !t.isRetreat && !t.actionOver && t.side == owner.sideTurn[owner.currentSide])
                {
                    playerFocusExsit = true;
                    playerFocus = t.point;
                }
            }

            //使用武器攻击
            for (int i = 0; i < 2; i++)
            {
                int actOrder = i;
                // Weapons are skipped when unaffordable, or under effects 3, 5 or 12; as in the
                // ambush and counter checks, 6 blocks slot 0 and 7 blocks slot 1.
                if (troop.Weapons[i] != null && troop.currentEnergy >= troop.Weapons[i].Energy && !troop.EffectListContain(3) && !troop.EffectListContain(5) && !troop.EffectListContain(i == 0 ? 6 : 7) && !troop.EffectListContain(12))
                {
                    List<Point> points = new List<Point>();
                    // Weapon ids group into scoring styles: 1 and 10, 6 to 9, 11 to 18, and 19 and
                    // 20 are single-target attacks that effect 11 blocks; 2 is a directional
                    // sweep; 3 and 4 are area blasts at a chosen point; 5 is a blast around the
                    // troop itself.
                    switch (troop.Weapons[i].ability.id)
                    {
                        case 1:
                        case 10:

                            if (troop.EffectListContain(11))
                            {
                                break;
                            }

                            // Each non-hidden enemy in range is a candidate. The base score is
                            // expected damage, GetDamage * count * CheckHit * 0.0001, truncated;
                            // e.g. damage 500, 2 shots and hit 80 give 500 * 2 * 80 * 0.0001 = 8.
                            points = owner.GetWeaponRange(troop, troop.Weapons[i].ability, true);
                            for (int n = points.Count - 1; n >= 0; n--)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain(15))
                                {
                                    Facings face = FacingsExtensions.GetFacing(troop, tile.troop);
                                    int score = (int)((troop.GetDamage(tile.troop, troop.Weapons[i], null, false, false, -1) * troop.Weapons[i].count * troop.CheckHit(tile.troop, troop.Weapons[i], false, false)) * 0.0001);

                                    // +10 when the attack lands on the target's back and it lacks
                                    // ability 18, or when neither of its slots could counter:
                                    // missing weapon, too little energy, attacker outside its
                                    // range, or blocked by effects 3, 5 or 12, with 6 on slot 0
                                    // and 7 on slot 1. These are the conditions AIFight uses to
                                    // choose a counter.
                                    if ((face == Facings.Back && !tile.troop.unit.AblityIds.Contains(18)) || ((tile.troop.Weapons[0] == null || tile.troop.currentEnergy < tile.troop.Weapons[0].Energy || !owner.GetWeaponRange(tile.troop, tile.troop.Weapons[0].ability, true).Contains(troop.point) || tile.troop.EffectListContain(3) || tile.troop.EffectListContain(5) || tile.troop.EffectListContain(6) || tile.troop.EffectListContain(12)) && (tile.troop.Weapons[1] == null || tile.troop.currentEnergy < tile.troop.Weapons[1].Energy || !owner.GetWeaponRange(tile.troop, tile.troop.Weapons[1].ability, true).Contains(troop.point) || tile.troop.EffectListContain(3) || tile.troop.EffectListContain(5) || tile.troop.EffectListContain(7) || tile.troop.EffectListContain(12))))
                                    {
                                        score += 10;
                                    }
                                    // -10 when the target has shield 22 with energy to run it and
                                    // no effect 9, the shield AIFight routes damageType 3 attacks
                                    // into.
                                    if (tile.troop.Shield != null && tile.troop.Shield.id == 22 && tile.troop.currentEnergy >= tile.troop.Shield.energy && !tile.troop.EffectListContain(9))
                                    {
                                        score -= 10;
                                    }
                                    // +3 for a flagship target, +2 below half power (power * 2 <
                                    // MaxPower, e.g. 49 of 100) and +2 for a target with effect
                                    // 64.
                                    if (tile.troop.unit.flagShip)
                                    {
                                        score += 3;
                                    }
                                    if (tile.troop.currentPower * 2 < tile.troop.MaxPower)
                                    {
                                        score += 2;
                                    }
                                    if (tile.troop.EffectListContain(64))
                                    {
                                        score += 2;
                                    }

                                    if (playerFocusExsit)
                                    {
                                        int distance = tile.point.Distance(playerFocus);
                                        int focusScore = 6 - distance;
                                        if (focusScore < 0)
                                        {
                                            focusScore = 0;
                                        }
                                        score += focusScore;
                                    }


                                    // The candidate keeps the firing point and the target tile;
                                    // dir -1 lets ActTroopAI turn the troop toward the target.
                                    ai.Check(new TroopAIAct(score + pointScore, troop, point, 1, actOrder, -1, tile.point));
                                }
                            }

                            break;
                        case 2:

                            // A directional weapon is tried in each of the four facings by setting
                            // troop.dir, and the original facing is restored after the loop so the
                            // hypothetical turn leaves no trace.
                            Directions beginDirect = troop.dir;
                            for (int n = 0; n < 4; n++)
                            {
                                troop.dir = (Directions)n;
                                points = owner.GetWeaponRange(troop, troop.Weapons[i].ability, false);
                                int score = 0;
                                for (int j = points.Count - 1; j >= 0; j--)
                                {
                                    MapTile tile = owner.GetTile(points[j]);
                                    if (tile.troop != null)
                                    {
                                        //友军或者伪装被炸到
                                        if (!tile.troop.CheckEnemy(troop) || (tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain(15)))
                                        {
                                            // Enemies without effect 15 add expected damage, a
                                            // flat 2 and the usual bonuses; any troop that is not
                                            // an enemy, including allies, subtracts its expected
                                            // damage at double weight (0.0002). Hidden enemies in
                                            // the sweep are ignored.
                                            if (tile.troop.CheckEnemy(troop))
                                            {
                                                score += (int)((troop.GetDamage(tile.troop, troop.Weapons[i], null, false, false, -1) * troop.Weapons[i].count * troop.CheckHit(tile.troop, troop.Weapons[i], false, false)) * 0.0001);

                                                score += 2;
                                                if (tile.troop.unit.flagShip)
                                                {
                                                    score += 3;
                                                }
                                                if (tile.troop.currentPower * 2 < tile.troop.MaxPower)
                                                {
                                                    score += 2;
                                                }
                                                if (playerFocusExsit)
                                                {
                                                    int distance = tile.point.Distance(playerFocus);
                                                    int focusScore = 6 - distance;
                                                    if (focusScore < 0)
                                                    {
                                                        focusScore = 0;
                                                    }
                                                    score += focusScore;
                                                }




                                            }
                                            else
                                            {
                                                score -= (int)((troop.GetDamage(tile.troop, troop.Weapons[i], null, false, false, -1) * troop.Weapons[i].count * troop.CheckHit(tile.troop, troop.Weapons[i], false, false)) * 0.0002);
                                            }
                                        }
                                    }
                                }

                                // One candidate per facing, with n stored as dir so ActTroopAI
                                // turns before firing; the target is the firing point itself.
                                ai.Check(new TroopAIAct(score + pointScore, troop, point, 1, actOrder, n, point));
                            }
                            troop.dir = beginDirect;

                            break;
                        case 3:
                        case 4:
                            // Each point in weapon range is tried as a blast centre; the blast
                            // covers a circle of effectRange including the centre, summed the same
                            // way as the sweep, and the candidate targets that centre.
                            points = owner.GetWeaponRange(troop, troop.Weapons[i].ability, true);
                            for (int n = points.Count - 1; n >= 0; n--)
                            {
                                List<Point> effectPoints = owner.GetCircle(points[n], troop.Weapons[i].ability.effectRange, true);
                                int score = 0;
                                foreach (Point p in effectPoints)
                                {
                                    MapTile tile = owner.GetTile(p);
                                    if (tile.troop != null)
                                    {
                                        //友军或者伪装被炸到
                                        if (!tile.troop.CheckEnemy(troop) || (tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain(15)))
                                        {
                                            if (tile.troop.CheckEnemy(troop))
                                            {
                                                score += (int)((troop.GetDamage(tile.troop, troop.Weapons[i], null, false, false, -1) * troop.Weapons[i].count * troop.CheckHit(tile.troop, troop.Weapons[i], false, false)) * 0.0001);
                                                score += 2;
                                                if (tile.troop.unit.flagShip)
                                                {
                                                    score += 3;
                                                }
                                                if (tile.troop.currentPower * 2 < tile.troop.MaxPower)
                                                {
                                                    score += 2;
                                                }

                                                if (playerFocusExsit)
                                                {
                                                    int distance = tile.point.Distance(playerFocus);
                                                    int focusScore = 6 - distance;
                                                    if (focusScore < 0)
                                                    {
                                                        focusScore = 0;
                                                    }
                                                    score += focusScore;
                                                }
                                            }
                                            else
                                            {
                                                score -= (int)((troop.GetDamage(tile.troop, troop.Weapons[i], null, false, false, -1) * troop.Weapons[i].count * troop.CheckHit(tile.troop, troop.Weapons[i], false, false)) * 0.0002);
                                            }
                                        }
                                    }
                                }

                                ai.Check(new TroopAIAct(score + pointScore, troop, point, 1, actOrder, -1, points[n]));
                            }
                            break;
                        case 5:
                            // The circle excludes the centre, so the troop itself is not counted.
                            // The base is -5, raised to 0 when the troop is below half power, e.g.
                            // 40 of 100 (80 < 100). Enemies add expected damage and bonuses
                            // without the flat 2, and allies subtract double.
                            points = owner.GetCircle(troop.point, troop.Weapons[i].ability.effectRange, false);
                            int baseScores = -5;
                            if (troop.currentPower * 2 < troop.MaxPower)
                            {
                                baseScores = baseScores + 5;
                            }
                            for (int n = points.Count - 1; n >= 0; n--)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null)
                                {
                                    //友军或者伪装被炸到
                                    if (!tile.troop.CheckEnemy(troop) || (tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain(15)))
                                    {
                                        if (tile.troop.CheckEnemy(troop))
                                        {
                                            baseScores += (int)((troop.GetDamage(tile.troop, troop.Weapons[i], null, false, false, -1) * troop.Weapons[i].count * troop.CheckHit(tile.troop, troop.Weapons[i], false, false)) * 0.0001);
                                            if (tile.troop.unit.flagShip)
                                            {
                                                baseScores += 3;
                                            }
                                            if (tile.troop.currentPower * 2 < tile.troop.MaxPower)
                                            {
                                                baseScores += 2;
                                            }

                                            if (playerFocusExsit)
                                            {
                                                int distance = tile.point.Distance(playerFocus);
                                                int focusScore = 6 - distance;
                                                if (focusScore < 0)
                                                {
                                                    focusScore = 0;
                                                }
                                                baseScores += focusScore;
                                            }
                                        }
                                        else
                                        {
                                            baseScores -= (int)((troop.GetDamage(tile.troop, troop.Weapons[i], null, false, false, -1) * troop.Weapons[i].count * troop.CheckHit(tile.troop, troop.Weapons[i], false, false)) * 0.0002);
                                        }
                                    }
                                }
                            }

                            // A single candidate fired from the troop's own point.
                            ai.Check(new TroopAIAct(baseScores + pointScore, troop, point, 1, actOrder, -1, point));
                            break;
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                            if (troop.EffectListContain(11))
                            {
                                break;
                            }

                            points = owner.GetWeaponRange(troop, troop.Weapons[i].ability, true);
                            for (int n = points.Count - 1; n >= 0; n--)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain(15))
                                {
                                    Facings face = FacingsExtensions.GetFacing(troop, tile.troop);
                                    // Same terms as ids 1 and 10, but the expected damage doubles
                                    // under effect 48, the shield checked is 23 with effect 10,
                                    // and targets with ability 13 cost 5.
                                    int score = (int)((troop.GetDamage(tile.troop, troop.Weapons[i], null, false, false, -1) * troop.Weapons[i].count * troop.CheckHit(tile.troop, troop.Weapons[i], false, false)) * 0.0001);
                                    if (troop.EffectListContain(48))
                                    {
                                        score *= 2;
                                    }
                                    if ((face == Facings.Back && !tile.troop.unit.AblityIds.Contains(18)) || ((tile.troop.Weapons[0] == null || tile.troop.currentEnergy < tile.troop.Weapons[0].Energy || !owner.GetWeaponRange(tile.troop, tile.troop.Weapons[0].ability, true).Contains(troop.point) || tile.troop.EffectListContain(3) || tile.troop.EffectListContain(5) || tile.troop.EffectListContain(6) || tile.troop.EffectListContain(12)) && (tile.troop.Weapons[1] == null || tile.troop.currentEnergy < tile.troop.Weapons[1].Energy || !owner.GetWeaponRange(tile.troop, tile.troop.Weapons[1].ability, true).Contains(troop.point) || tile.troop.EffectListContain(3) || tile.troop.EffectListContain(5) || tile.troop.EffectListContain(7) || tile.troop.EffectListContain(12))))
                                    {
                                        score += 10;
                                    }
                                    if (tile.troop.Shield != null && tile.troop.Shield.id == 23 && tile.troop.currentEnergy >= tile.troop.Shield.energy && !tile.troop.EffectListContain(10))
                                    {
                                        score -= 10;
                                    }
                                    if (tile.troop.unit.AblityIds.Contains(13))
                                    {
                                        score -= 5;
                                    }
                                    if (tile.troop.unit.flagShip)
                                    {
                                        score += 3;
                                    }

                                    if (tile.troop.currentPower * 2 < tile.troop.MaxPower)
                                    {
                                        score += 2;
                                    }

                                    if (tile.troop.EffectListContain(64))
                                    {
                                        score += 2;
                                    }

                                    if (playerFocusExsit)
                                    {
                                        int distance = tile.point.Distance(playerFocus);
                                        int focusScore = 6 - distance;
                                        if (focusScore < 0)
                                        {
                                            focusScore = 0;
                                        }
                                        score += focusScore;
                                    }

                                    ai.Check(new TroopAIAct(score + pointScore, troop, point, 1, actOrder, -1, tile.point));
                                }
                            }

                            break;
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                        case 15:
                        case 16:
                        case 17:
                        case 18:
                            if (troop.EffectListContain(11))
                            {
                                break;
                            }

                            points = owner.GetWeaponRange(troop, troop.Weapons[i].ability, true);
                            for (int n = points.Count - 1; n >= 0; n--)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain(15))
                                {
                                    Facings face = FacingsExtensions.GetFacing(troop, tile.troop);
                                    // Same terms again, but the expected damage doubles under
                                    // effect 49, targets with ability 9 cost 5, and no shield term
                                    // applies.
                                    int score = (int)((troop.GetDamage(tile.troop, troop.Weapons[i], null, false, false, -1) * troop.Weapons[i].count * troop.CheckHit(tile.troop, troop.Weapons[i], false, false)) * 0.0001);
                                    if (troop.EffectListContain(49))
                                    {
                                        score *= 2;
                                    }

                                    if ((face == Facings.Back && !tile.troop.unit.AblityIds.Contains(18)) || ((tile.troop.Weapons[0] == null || tile.troop.currentEnergy < tile.troop.Weapons[0].Energy || !owner.GetWeaponRange(tile.troop, tile.troop.Weapons[0].ability, true).Contains(troop.point) || tile.troop.EffectListContain(3) || tile.troop.EffectListContain(5) || tile.troop.EffectListContain(6) || tile.troop.EffectListContain(12)) && (tile.troop.Weapons[1] == null || tile.troop.currentEnergy < tile.troop.Weapons[1].Energy || !owner.GetWeaponRange(tile.troop, tile.troop.Weapons[1].ability, true).Contains(troop.point) || tile.troop.EffectListContain(3) || tile.troop.EffectListContain(5) || tile.troop.EffectListContain(7) || tile.troop.EffectListContain(12))))
                                    {
                                        score += 10;
                                    }

                                    if (tile.troop.unit.AblityIds.Contains(9))
                                    {
                                        score -= 5;
                                    }
                                    if (tile.troop.unit.flagShip)
                                    {
                                        score += 3;
                                    }
                                    if (tile.troop.currentPower * 2 < tile.troop.MaxPower)
                                    {
                                        score += 2;
                                    }
                                    if (playerFocusExsit)
                                    {
                                        int distance = tile.point.Distance(playerFocus);
                                        int focusScore = 6 - distance;
                                        if (focusScore < 0)
                                        {
                                            focusScore = 0;
                                        }
                                        score += focusScore;
                                    }

                                    ai.Check(new TroopAIAct(score + pointScore, troop, point, 1, actOrder, -1, tile.point));
                                }
                            }
                            break;
                        case 19:
                        case 20:
                            if (troop.EffectListContain(11))
                            {
                                break;
                            }

                            points = owner.GetWeaponRange(troop, troop.Weapons[i].ability, true);
                            for (int n = points.Count - 1; n >= 0; n--)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain(15))
                                {
                                    Facings face = FacingsExtensions.GetFacing(troop, tile.troop);
                                    // Only the shared terms: expected damage, back or no-counter
                                    // bonus, flagship, low power and focus.
                                    int score = (int)((troop.GetDamage(tile.troop, troop.Weapons[i], null, false, false, -1) * troop.Weapons[i].count * troop.CheckHit(tile.troop, troop.Weapons[i], false, false)) * 0.0001);

                                    if ((face == Facings.Back && !tile.troop.unit.AblityIds.Contains(18)) || ((tile.troop.Weapons[0] == null || tile.troop.currentEnergy < tile.troop.Weapons[0].Energy || !owner.GetWeaponRange(tile.troop, tile.troop.Weapons[0].ability, true).Contains(troop.point) || tile.troop.EffectListContain(3) || tile.troop.EffectListContain(5) || tile.troop.EffectListContain(6) || tile.troop.EffectListContain(12)) && (tile.troop.Weapons[1] == null || tile.troop.currentEnergy < tile.troop.Weapons[1].Energy || !owner.GetWeaponRange(tile.troop, tile.troop.Weapons[1].ability, true).Contains(troop.point) || tile.troop.EffectListContain(3) || tile.troop.EffectListContain(5) || tile.troop.EffectListContain(7) || tile.troop.EffectListContain(12))))
                                    {
                                        score += 10;
                                    }
                                    if (tile.troop.unit.flagShip)
                                    {
                                        score += 3;
                                    }
                                    if (tile.troop.currentPower * 2 < tile.troop.MaxPower)
                                    {
                                        score += 2;
                                    }
                                    if (playerFocusExsit)
                                    {
                                        int distance = tile.point.Distance(playerFocus);
                                        int focusScore = 6 - distance;
                                        if (focusScore < 0)
                                        {
                                            focusScore = 0;
                                        }
                                        score += focusScore;
                                    }

                                    ai.Check(new TroopAIAct(score + pointScore, troop, point, 1, actOrder, -1, tile.point));
                                }
                            }
                            break;

                    }
                }
            }



            //使用技能
            for (int i = 0; i < troop.Ablitys.Count; i++)
            {
                // An ability is considered only when it is active (isAct), the troop has neither
                // effect 3 nor 5, and it can pay the ability's energy.
                if (troop.Ablitys[i].isAct && !troop.EffectListContain(3) && !troop.EffectListContain(5) && troop.currentEnergy >= troop.Ablitys[i].energy)
                {
                    int actOrder = i;
                    List<Point> points = new List<Point>();
                    switch (troop.Ablitys[i].id)
                    {
                        //治疗指令
                        case 2:
                            // Adjacent allies that are not organisms and lack ability 2 score
                            // their missing energy, capped by the troop's own energy, divided by
                            // 20. Example: target at 100 of 300 misses 200, own energy 150 caps it
                            // at 150, and 150 / 20 = 7.
                            points = owner.GetCircle(point, 1, false);
                            for (int n = 0; n < points.Count; n++)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && !troop.CheckEnemy(tile.troop) && !tile.troop.unit.Organism && !tile.troop.unit.AblityIds.Contains(2))
                                {
                                    int heel = tile.troop.MaxEnergy - tile.troop.currentEnergy;
                                    heel = heel < troop.currentEnergy ? heel : troop.currentEnergy;
                                    ai.Check(new TroopAIAct(heel / 20 + pointScore, troop, point, 2, actOrder, -1, tile.point));
                                }
                            }

                            break;
                        case 3:
                            // Radius 1 including the centre, so the troop itself, placed at point,
                            // is also checked. A non-organic ally with any bad effect scores 25,
                            // plus 3 for a flagship.
                            points = owner.GetCircle(point, 1, true);
                            for (int n = 0; n < points.Count; n++)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && !troop.CheckEnemy(tile.troop) && !tile.troop.unit.Organism)
                                {
                                    bool bad = false;
                                    for (int m = tile.troop.effectList.Count - 1; m >= 0; m--)
                                    {
                                        if (tile.troop.effectList[m].effect.badEffect)
                                        {
                                            bad = true;
                                        }
                                    }

                                    if (bad)
                                    {
                                        int score = 25;
                                        if (tile.troop.unit.flagShip)
                                        {
                                            score += 3;
                                        }
                                        ai.Check(new TroopAIAct(score + pointScore, troop, point, 2, actOrder, -1, tile.point));
                                    }
                                }
                            }

                            break;
                        case 7:
                            // Counts enemies with effect 15 within 3 tiles, 6 points each; e.g. 2
                            // hidden enemies score 12, and none give no candidate.
                            points = owner.GetCircle(point, 3, false);
                            int enemyCount = 0;
                            for (int n = 0; n < points.Count; n++)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && troop.CheckEnemy(tile.troop) && tile.troop.EffectListContain(15))
                                {
                                    enemyCount++;
                                }
                            }
                            if (enemyCount > 0)
                            {
                                ai.Check(new TroopAIAct(enemyCount * 6 + pointScore, troop, point, 2, actOrder, -1, point));
                            }

                            break;
                        case 12:
                            points = owner.GetCircle(point, 1, false);
                            for (int n = 0; n < points.Count; n++)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && troop.CheckEnemy(tile.troop) && !tile.troop.EffectListContain(15))
                                {
                                    // Score is GetAssassinRate * (500 + target MaxPower) * 0.0003,
                                    // truncated; e.g. rate 40 on MaxPower 1000 gives 40 * 1500 *
                                    // 0.0003 = 18.
                                    int score = (int)((troop.GetAssassinRate(tile.troop) * (500 + tile.troop.MaxPower) * 0.0003));
                                    if (tile.troop.unit.flagShip)
                                    {
                                        score += 3;
                                    }

                                    if (playerFocusExsit)
                                    {
                                        int distance = tile.point.Distance(playerFocus);
                                        int focusScore = 6 - distance;
                                        if (focusScore < 0)
                                        {
                                            focusScore = 0;
                                        }
                                        score += focusScore;
                                    }

                                    ai.Check(new TroopAIAct(score + pointScore, troop, point, 2, actOrder, -1, tile.point));
                                }
                            }
                            break;
                        case 14:
                            points = owner.GetCircle(point, 1, false);
                            for (int n = 0; n < points.Count; n++)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && troop.CheckEnemy(tile.troop) && !tile.troop.EffectListContain(15))
                                {
                                    // The same formula with GetTemptRate in place of the
                                    // assassination rate.
                                    int score = (int)((troop.GetTemptRate(tile.troop) * (500 + tile.troop.MaxPower) * 0.0003));
                                    if (tile.troop.unit.flagShip)
                                    {
                                        score += 3;
                                    }
                                    if (playerFocusExsit)
                                    {
                                        int distance = tile.point.Distance(playerFocus);
                                        int focusScore = 6 - distance;
                                        if (focusScore < 0)
                                        {
                                            focusScore = 0;
                                        }
                                        score += focusScore;
                                    }

                                    ai.Check(new TroopAIAct(score + pointScore, troop, point, 2, actOrder, -1, tile.point));
                                }
                            }
                            break;
                        case 16:
                            points = owner.GetCircle(point, 1, false);
                            for (int n = 0; n < points.Count; n++)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && troop.CheckEnemy(tile.troop) && !tile.troop.EffectListContain(15))
                                {
                                    // Score is (500 + target MaxPower) * 0.05, truncated; MaxPower
                                    // 300 gives 40.
                                    int score = (int)((500 + tile.troop.MaxPower) * 0.05);
                                    if (tile.troop.unit.flagShip)
                                    {
                                        score += 3;
                                    }

                                    if (playerFocusExsit)
                                    {
                                        int distance = tile.point.Distance(playerFocus);
                                        int focusScore = 6 - distance;
                                        if (focusScore < 0)
                                        {
                                            focusScore = 0;
                                        }
                                        score += focusScore;
                                    }

                                    // Devour is executed only from the spot the troop already
                                    // stands on. From any other point the candidate becomes a
                                    // move-only act (actType 0) to that point with the same score.
                                    if (point == beginPoint)
                                    {
                                        ai.Check(new TroopAIAct(score + pointScore, troop, point, 2, actOrder, -1, tile.point));
                                    }
                                    else
                                    {
                                        ai.Check(new TroopAIAct(score + pointScore, troop, point, 0, 0, -1, point));
                                    }
                                }
                            }
                            break;
                        case 19:
                            points = owner.GetCircle(point, 1, false);
                            for (int n = 0; n < points.Count; n++)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && troop.CheckEnemy(tile.troop) && !tile.troop.EffectListContain(3) && !tile.troop.unit.Organism && !tile.troop.EffectListContain(15))
                                {
                                    // Score is (500 + target MaxPower) * 0.02; targets with effect
                                    // 3 and organisms are skipped.
                                    int score = (int)((500 + tile.troop.MaxPower) * 0.02);
                                    if (tile.troop.unit.flagShip)
                                    {
                                        score += 3;
                                    }
                                    if (playerFocusExsit)
                                    {
                                        int distance = tile.point.Distance(playerFocus);
                                        int focusScore = 6 - distance;
                                        if (focusScore < 0)
                                        {
                                            focusScore = 0;
                                        }
                                        score += focusScore;
                                    }

                                    ai.Check(new TroopAIAct(score + pointScore, troop, point, 2, actOrder, -1, tile.point));
                                }
                            }
                            break;
                        case 21:
                            // Radius 2 including the centre: +7 for each non-organic ally with a
                            // bad effect and +3 more for a flagship. The candidate is added even
                            // at 0.
                            points = owner.GetCircle(point, 2, true);
                            int blastNum = 0;
                            for (int n = 0; n < points.Count; n++)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && !troop.CheckEnemy(tile.troop) && !tile.troop.unit.Organism)
                                {
                                    bool bad = false;
                                    for (int m = tile.troop.effectList.Count - 1; m >= 0; m--)
                                    {
                                        if (tile.troop.effectList[m].effect.badEffect)
                                        {
                                            bad = true;
                                        }
                                    }

                                    if (bad)
                                    {
                                        blastNum += 7;
                                        if (tile.troop.unit.flagShip)
                                        {
                                            blastNum += 3;
                                        }
                                    }
                                }
                            }

                            ai.Check(new TroopAIAct(blastNum + pointScore, troop, point, 2, actOrder, -1, point));
                            break;
                        case 22:
                            points = owner.GetCircle(point, 1, true);
                            for (int n = 0; n < points.Count; n++)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && !troop.CheckEnemy(tile.troop) && tile.troop.unit.Organism)
                                {
                                    // Healing an organic ally: the amount is the lesser of its
                                    // missing power and 30% of own MaxPower plus 50, scored at
                                    // 0.02 per point. Example: own MaxPower 500 caps at 200, a
                                    // target missing 120 gives 120 * 0.02 = 2. +5 for a bad
                                    // effect, and +3 for a flagship only once the score is
                                    // positive.
                                    int heelBase = (int)(troop.MaxPower * 0.3) + 50;
                                    int heel = tile.troop.MaxPower - tile.troop.currentPower;
                                    heelBase = heel > heelBase ? heelBase : heel;
                                    int score = (int)(heelBase * 0.02);
                                    bool bad = false;
                                    for (int m = tile.troop.effectList.Count - 1; m >= 0; m--)
                                    {
                                        if (tile.troop.effectList[m].effect.badEffect)
                                        {
                                            bad = true;
                                        }
                                    }
                                    if (bad)
                                    {
                                        score += 5;
                                    }
                                    if (score > 0 && tile.troop.unit.flagShip)
                                    {
                                        score += 3;
                                    }
                                    ai.Check(new TroopAIAct(score + pointScore, troop, point, 2, actOrder, -1, tile.point));
                                }
                            }
                            break;
                        case 24:
                            points = owner.GetCircle(point, 3, false);
                            for (int n = 0; n < points.Count; n++)
                            {
                                MapTile tile = owner.GetTile(points[n]);
                                if (tile.troop != null && troop.CheckEnemy(tile.troop) && !tile.troop.EffectListContain(15) && !tile.troop.EffectListContain(64))
                                {
                                    // Enemies within 3 tiles without effects 15 or 64 score 10
                                    // plus half their Agile by integer division, e.g. Agile 15
                                    // gives 17.
                                    int score = 10 + tile.troop.Agile / 2;
                                    if (tile.troop.unit.flagShip)
                                    {
                                        score += 3;
                                    }

                                    if (playerFocusExsit)
                                    {
                                        int distance = tile.point.Distance(playerFocus);
                                        int focusScore = 6 - distance;
                                        if (focusScore < 0)
                                        {
                                            focusScore = 0;
                                        }
                                        score += focusScore;
                                    }

                                    ai.Check(new TroopAIAct(score + pointScore, troop, point, 2, actOrder, -1, tile.point));
                                }
                            }
                            break;
                    }
                }
            }

            // Restore. The candidate tile gets its saved occupant first and the start tile the
            // troop second, so when point equals beginPoint the troop ends back on its own tile.
            troop.point = beginPoint;
            troop.currentEnergy = beginEnergy;

            owner.GetTile(point).troop = beginPointTroop;
            owner.GetTile(beginPoint).troop = troop;
        }

        return ai;
    }

    TroopAIAct GetTroopAct(Troop troop)
    {
        TroopAIAct ai = new TroopAIAct(0);

        // Candidate points: the current position first, then every point the troop can move to.
        List<Point> points = new List<Point> { troop.point };

        bool bitting = false;
        // A unit with ability 16 next to any enemy, hidden or not, evaluates only its current
        // position, so it never moves away from an adjacent enemy.
        if (troop.unit.AblityIds.Contains(16))
        {

            foreach (Point p in owner.GetCircle(troop.point, 1, false))
            {
                if (owner.GetTile(p).troop != null && troop.CheckEnemy(owner.GetTile(p).troop))
                {
                    bitting = true;
                    break;
                }
            }
        }




        if (!bitting)
        {
            points.AddRange(owner.GetMoveAreaNoTroop(troop));
        }

        // Each point runs a full GetPointAct, so the cost grows with reachable points times
        // targets in range.
        for (int i = 0; i < points.Count; i++)
        {
            ai.Check(GetPointAct(troop, points[i]));
        }

        return ai;
    }

    IEnumerator AIFight(Troop attack, Weapon weapon, Troop defence)
    {

        // Stored first because the resolution coroutines below read these fields instead of
        // parameters.
        attackWeapon = weapon;
        attackTroop = attack;
        defenceTroop = defence;

        // The attacker turns toward the defender and holds for 0.3 s before the marker slides
        // across for 0.5 s.
        attack.dir = DirectionsExtensions.GetDirection(attack.point, defence.point);
        owner.SetTroopSprite(attack);
        yield return new WaitForSeconds(0.3f);

        owner.enemySelect.localPosition = BattleController.PointToPostion(attack.point);
        owner.enemySelect.gameObject.SetActive(true);
        owner.enemySelect.MoveToLocal(BattleController.PointToPostion(defence.point), 0.5f);
        yield return new WaitForSeconds(0.5f);

        // Facing is taken once, before any shot, and used for both counter checks.
        Facings face = FacingsExtensions.GetFacing(attack, defence);
        // Resolution order, first match wins: ambush-style if the attacker has effect 15, or
        // effect 41 with a single-target weapon of range above 1; then an active shield that fits
        // the damage type; then a counter from slot 0, then slot 1; otherwise the defender dodges.
        // A fitting shield pre-empts any counter.
        if (attack.EffectListContain(15) || (attack.EffectListContain(41) && weapon.ability.target == 1 && weapon.ability.range > 1))
        {
            yield return StartCoroutine(AIAmbush());
        }
        else if (attackWeapon.ability.damageType == 3 && defence.Shield != null && defence.Shield.id == 22 && !defence.EffectListContain(9) && defence.currentEnergy >= defence.Shield.energy)
        {

            // damageType 3 meets shield 22, provided effect 9 is absent and the defender can pay
            // the shield's energy.
            yield return StartCoroutine(AttackShield());
        }
        else if (attackWeapon.ability.damageType == 4 && defence.Shield != null && defence.Shield.id == 23 && !defence.EffectListContain(10) && defence.currentEnergy >= defence.Shield.energy)
        {

            // damageType 4 meets shield 23, provided effect 10 is absent.
            yield return StartCoroutine(AttackShield());
        }
        else if (attackWeapon.ability.damageType != 2 && defence.Shield != null && defence.Shield.id == 21 && !defence.EffectListContain(8) && defence.currentEnergy >= defence.Shield.energy)
        {

            // Any damage type except 2 meets shield 21, provided effect 8 is absent.
            yield return StartCoroutine(AttackShield());
        }
        else if (defence.Weapons[0] != null && defence.Weapons[0].ability.target == 1 && defence.currentEnergy >= defence.Weapons[0].Energy && !defence.EffectListContain(3) && !defence.EffectListContain(5) && !defence.EffectListContain(6) && !defence.EffectListContain(12) && (face != Facings.Back || defence.unit.AblityIds.Contains(18)) && owner.GetWeaponRange(defence, defence.Weapons[0].ability, true).Contains(attack.point))
        {

            // A counter needs a single-target weapon the defender can pay for and use, not blocked
            // by effects 3, 5, 6 or 12, an attack not on its back unless it has ability 18, and
            // the attacker inside that weapon's range.
            yield return StartCoroutine(AttackCounter(0));
        }
        else if (defence.Weapons[1] != null && defence.Weapons[1].ability.target == 1 && defence.currentEnergy >= defence.Weapons[1].Energy && !defence.EffectListContain(3) && !defence.EffectListContain(5) && !defence.EffectListContain(7) && !defence.EffectListContain(12) && (face != Facings.Back || defence.unit.AblityIds.Contains(18)) && owner.GetWeaponRange(defence, defence.Weapons[1].ability, true).Contains(attack.point))
        {

            // The same counter test for slot 1, where effect 7 blocks instead of 6.
            yield return StartCoroutine(AttackCounter(1));
        }
        else
        {
            yield return StartCoroutine(AttackDodge());
        }


        // A follow-up strike needs both troops still in play and the attacker able to pay again,
        // plus effect 48 with a damageType 4 weapon or effect 49 with a damageType 1 weapon. It
        // resolves only as ambush or dodge, never as counter or shield.
        if (!attack.isDestory && !attack.isRetreat && !defence.isDestory && !defence.isRetreat && attack.currentEnergy >= attackWeapon.Energy)
        {
            if ((attack.EffectListContain(48) && attackWeapon.ability.damageType == 4) || (attack.EffectListContain(49) && attackWeapon.ability.damageType == 1))
            {
                owner.enemySelect.localPosition = BattleController.PointToPostion(attack.point);
                owner.enemySelect.MoveToLocal(BattleController.PointToPostion(defence.point), 0.5f);
                yield return new WaitForSeconds(0.5f);

                if (attack.EffectListContain(15) || (attack.EffectListContain(41) && weapon.ability.target == 1 && weapon.ability.range > 1))
                {
                    yield return StartCoroutine(AIAmbush());
                }
                else
                {
                    yield return StartCoroutine(AttackDodge());
                }
            }
        }


        // The marker is hidden after every fight, with or without the follow-up.
        owner.enemySelect.gameObject.SetActive(false);

    }

    IEnumerator CounterUIIn(Troop enemyTroop, Troop playerTroop, Weapon enemyWeapon, bool isAmbush)
    {
        // The panels start at their side anchors, are filled by CounterShow and slide to the
        // centre over 0.2 s.
        owner.fightCheckCtrl.leftPanel.anchoredPosition = owner.menuTransformLeft;
        owner.fightCheckCtrl.rightPanel.anchoredPosition = owner.menuTransformRight;
        owner.fightCheckCtrl.gameObject.SetActive(true);
        owner.fightCheckCtrl.CounterShow(enemyTroop, playerTroop, enemyWeapon, 0, isAmbush);
        owner.fightCheckCtrl.leftPanel.AnchorTo(owner.menuTransformCenter, 0.2f);
        owner.fightCheckCtrl.rightPanel.AnchorTo(owner.menuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);

        // Old listeners are removed first, so each showing binds exactly one AIAttackAct to the
        // button.
        owner.fightCheckCtrl.counterFightButton.onClick.RemoveAllListeners();
        owner.fightCheckCtrl.counterFightButton.onClick.AddListener(delegate ()
        {
            StartCoroutine(AIAttackAct());
        });
    }

    IEnumerator AIAttackPlayer(Troop attack, Weapon weapon, Troop targetTroop)
    {
        //播放镜头到进攻单位
        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(attack.point)));
        //进攻方小图标出现
        owner.enemySelect.localPosition = BattleController.PointToPostion(attack.point);
        // The marker appears on the attacker and slides toward the target while the camera
        // follows.
        owner.enemySelect.gameObject.SetActive(true);
        owner.enemySelect.MoveToLocal(BattleController.PointToPostion(targetTroop.point), 0.5f);
        yield return new WaitForSeconds(0.3f);
        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(targetTroop.point)));
        //防守方UI呈现
        bool isAmbush = false;

        // This local flag, separate from the isAmbush field, only tells the counter panel whether
        // the attack is ambush-style.
        if (attack.EffectListContain(15) || (attack.EffectListContain(41) && weapon.ability.target == 1 && weapon.ability.range > 1))
        {
            isAmbush = true;
        }

        yield return StartCoroutine(CounterUIIn(attack, targetTroop, weapon, isAmbush));
        // Set after CounterUIIn returns. The button is already bound, but a click is handled in a
        // later frame, so AIAttackAct always finds these fields filled.
        attackTroop = attack;
        attackWeapon = weapon;
        defenceTroop = targetTroop;
        // The AI turn now waits until AIAttackAct clears this flag.
        waiting = true;

        yield return new WaitUntil(() => !waiting);
    }

    IEnumerator AIAttackAct()
    {
        //点击后解锁并且交战
        owner.fightCheckCtrl.counterFightButton.onClick.RemoveAllListeners();
        // Listeners were removed on the line above, so further clicks on the same panel cannot
        // start a second run.
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        playerAction = owner.fightCheckCtrl.counterOrder;

        owner.fightCheckCtrl.leftPanel.AnchorTo(owner.menuTransformLeft, 0.2f);
        owner.fightCheckCtrl.rightPanel.AnchorTo(owner.menuTransformRight, 0.2f);
        yield return new WaitForSeconds(0.2f);
        owner.fightCheckCtrl.gameObject.SetActive(false);
        attackTroop.dir = DirectionsExtensions.GetDirection(attackTroop.point, defenceTroop.point);
        owner.SetTroopSprite(attackTroop);
        bool ambush = false;
        if (attackTroop.EffectListContain(15) || (attackTroop.EffectListContain(41) && attackWeapon.ability.target == 1 && attackWeapon.ability.range > 1))
        {
            ambush = true;
        }
        // With the fight view on, fightCtrl plays the exchange: slot 0 or 1 for a counter, or -1
        // with the shield or dodge flag. No follow-up strike is handled in this branch.
        if (Informations.Instance.isfightView)
        {
            switch (playerAction)
            {
                case 1:

                    yield return StartCoroutine(owner.fightCtrl.AIAttacPlayer(attackTroop, defenceTroop, attackWeapon, 0, false, false));
                    break;
                //防守方攻击
                case 2:

                    yield return StartCoroutine(owner.fightCtrl.AIAttacPlayer(attackTroop, defenceTroop, attackWeapon, 1, false, false));
                    break;
                //防守方防盾
                case 3:

                    yield return StartCoroutine(owner.fightCtrl.AIAttacPlayer(attackTroop, defenceTroop, attackWeapon, -1, true, false));
                    break;
                //防守方闪避
                case 0:

                    yield return StartCoroutine(owner.fightCtrl.AIAttacPlayer(attackTroop, defenceTroop, attackWeapon, -1, false, true));
                    break;
            }
        }
        else
        {
            // Without the fight view, an ambush-style attack ignores the player's choice and is
            // rolled as an ambush.
            if (ambush)
            {
                yield return StartCoroutine(AIAmbush());
            }
            else
            {
                switch (playerAction)
                {
                    case 1:
                        yield return StartCoroutine(AttackCounter(0));
                        break;
                    //防守方攻击
                    case 2:
                        yield return StartCoroutine(AttackCounter(1));
                        break;
                    //防守方防盾
                    case 3:
                        yield return StartCoroutine(AttackShield());
                        break;
                    //防守方闪避
                    case 0:
                        yield return StartCoroutine(AttackDodge());
                        break;
                }
            }



            // The same follow-up rule as in AIFight, rolled as ambush or dodge only.
            if (attackTroop.isDestory == false && attackTroop.isRetreat == false && defenceTroop.isDestory == false && defenceTroop.isRetreat == false && attackTroop.currentEnergy >= attackWeapon.Energy)
            {
                if ((attackTroop.EffectListContain(48) && attackWeapon.ability.damageType == 4) || (attackTroop.EffectListContain(49) && attackWeapon.ability.damageType == 1))
                {
                    owner.enemySelect.localPosition = BattleController.PointToPostion(attackTroop.point);
                    owner.enemySelect.MoveToLocal(BattleController.PointToPostion(defenceTroop.point), 0.5f);
                    yield return new WaitForSeconds(0.5f);

                    if (ambush)
                    {
                        yield return StartCoroutine(AIAmbush());
                    }
                    else
                    {
                        yield return StartCoroutine(AttackDodge());
                    }
                }
            }
        }

        owner.enemySelect.gameObject.SetActive(false);
        // The end check runs before waiting is cleared, so AIAct resumes with battleEnd already up
        // to date.
        CheckBattleEnd();
        waiting = false;
    }

    /// <summary>
    /// Attacker fires first. A surviving defender then returns fire from counterSlot, turning
    /// to face the attacker.
    /// </summary>
    IEnumerator AttackCounter(int counterSlot)
    {
        // Each of the attack's count shots is rolled against CheckHit; zero hits plays AttackMiss,
        // otherwise AttackNormal receives the hit count.
        int hit = 0;
        for (int i = 0; i < attackWeapon.count; i++)
        {
            if (UnityEngine.Random.Range(0, 100) < attackTroop.CheckHit(defenceTroop, attackWeapon, false, false))
            {
                hit++;
            }
        }

        if (hit == 0)
        {
            yield return StartCoroutine(attackTroop.AttackMiss(defenceTroop, attackWeapon));
        }
        else
        {
            yield return StartCoroutine(attackTroop.AttackNormal(defenceTroop, attackWeapon, false, hit));
        }

        // The defender returns fire only if it survived the first volley.
        if (!defenceTroop.isDestory && !defenceTroop.isRetreat)
        {
            //反击镜头移动到被反击的单位
            yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(defenceTroop.point)));
            // The defender turns to face the attacker, and the marker slides back toward the
            // attacker before the counter volley.
            defenceTroop.dir = DirectionsExtensions.GetDirection(defenceTroop.point, attackTroop.point);
            owner.SetTroopSprite(defenceTroop);

            owner.enemySelect.MoveToLocal(BattleController.PointToPostion(attackTroop.point), 0.5f);


            yield return new WaitForSeconds(0.3f);

            yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(attackTroop.point)));

            // The counter is rolled shot by shot with the defender's chosen slot, exactly like the
            // attacking volley.
            int counterHits = 0;
            for (int i = 0; i < defenceTroop.Weapons[counterSlot].count; i++)
            {
                if (UnityEngine.Random.Range(0, 100) < defenceTroop.CheckHit(attackTroop, defenceTroop.Weapons[counterSlot], false, false))
                {
                    counterHits++;
                }
            }

            if (counterHits == 0)
            {
                yield return StartCoroutine(defenceTroop.CountMiss(attackTroop, defenceTroop.Weapons[counterSlot]));
            }
            else
            {
                yield return StartCoroutine(defenceTroop.AttackNormal(attackTroop, defenceTroop.Weapons[counterSlot], true, counterHits));
            }
        }


    }


    IEnumerator AttackShield()
    {
        // Shots are rolled as usual; only the way hits are applied depends on the shield.
        int hit = 0;
        for (int i = 0; i < attackWeapon.count; i++)
        {
            if (UnityEngine.Random.Range(0, 100) < attackTroop.CheckHit(defenceTroop, attackWeapon, false, false))
            {
                hit++;
            }
        }

        if (hit == 0)
        {
            yield return StartCoroutine(attackTroop.AttackMiss(defenceTroop, attackWeapon));
        }
        else
        {
            // defenceTroop.Shield must not be null here. AIFight only comes here with a shield
            // present, and AIAttackAct when the player picked the shield option. Shield 22 and 23
            // use their own attack routines; any other shield receives the hit count.
            if (defenceTroop.Shield.id == 22)
            {
                yield return StartCoroutine(attackTroop.AttackBeemField(defenceTroop, attackWeapon));
            }
            else if (defenceTroop.Shield.id == 23)
            {
                yield return StartCoroutine(attackTroop.AttackMagneticField(defenceTroop, attackWeapon));
            }
            else
            {
                yield return StartCoroutine(attackTroop.AttackShield(defenceTroop, attackWeapon, hit));
            }

        }
    }

    IEnumerator AttackDodge()
    {
        int hit = 0;
        for (int i = 0; i < attackWeapon.count; i++)
        {
            // Only dodge rolls pass true as CheckHit's third argument; every other volley in this
            // class passes false.
            if (UnityEngine.Random.Range(0, 100) < attackTroop.CheckHit(defenceTroop, attackWeapon, true, false))
            {
                hit++;
            }
        }

        if (hit == 0)
        {
            yield return StartCoroutine(attackTroop.AttackMiss(defenceTroop, attackWeapon));
        }
        else
        {
            yield return StartCoroutine(attackTroop.AttackNormal(defenceTroop, attackWeapon, false, hit));
        }
    }

    IEnumerator AIAmbush()
    {
        int hit = 0;
        for (int i = 0; i < attackWeapon.count; i++)
        {
            if (UnityEngine.Random.Range(0, 100) < attackTroop.CheckHit(defenceTroop, attackWeapon, false, false))
            {
                hit++;
            }
        }

        if (hit == 0)
        {
            yield return StartCoroutine(attackTroop.AttackMiss(defenceTroop, attackWeapon));
        }
        else
        {
            // Ambush-style hits are applied through Ambush rather than AttackNormal.
            yield return StartCoroutine(attackTroop.Ambush(defenceTroop, attackWeapon, hit));
        }
    }

    public IEnumerator StarKiller(Troop troop)
    {

        int beginEn = troop.currentEnergy;
        // Slot 1 is used only when it holds ability id 2; otherwise slot 0 is assumed to hold it.
        int slot = 0;
        if (troop.Weapons[1] != null && troop.Weapons[1].ability.id == 2)
        {
            slot = 1;
        }

        // Every troop in the weapon's range is collected before firing, allies included.
        List<Point> points = owner.GetWeaponRange(troop, troop.Weapons[slot].ability, false);
        List<Troop> targetTroops = new List<Troop>();

        foreach (Point p in points)
        {
            MapTile tile = owner.GetTile(p);
            if (tile.troop != null)
            {
                targetTroops.Add(tile.troop);
            }
        }

        // Energy is paid before any animation; EnergyAnim is started without waiting so the beam
        // plays alongside it.
        troop.currentEnergy -= troop.Weapons[slot].Energy;

        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(troop.point)));


        StartCoroutine(troop.EnergyAnim(beginEn, troop.currentEnergy, troop.Weapons[slot].ability.name));

        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/starKillerEffect"));
        go.transform.SetParent(owner.effectRoof, false);
        go.transform.localPosition = BattleController.PointToPostion(troop.point);

        // The effect is rotated by the troop's facing; a facing not listed keeps the prefab's
        // rotation.
        switch (troop.dir)
        {
            case Directions.South:
                go.transform.localEulerAngles = new Vector3(0, 0, 180);
                break;
            case Directions.East:
                go.transform.localEulerAngles = new Vector3(0, 0, 307);
                break;
            case Directions.North:
                go.transform.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case Directions.West:
                go.transform.localEulerAngles = new Vector3(0, 0, 128);
                break;
        }

        // effectRange 5 plays the long beam; any other range plays the normal one.
        if (troop.Weapons[slot].ability.effectRange == 5)
        {
            go.GetComponent<Animator>().Play("long");
        }
        else
        {
            go.GetComponent<Animator>().Play("normal");
        }

        SoundController.Instance.PlaySound("Effect/Map/starKiller");

        yield return new WaitForSeconds(0.6f);
        Destroy(go);

        // hitEnemy becomes true when any target, ally or enemy, ends destroyed or retreated, or
        // was already gone by the time its turn came.
        bool hitEnemy = false;
        if (targetTroops.Count > 0)
        {
            for (int i = targetTroops.Count - 1; i >= 0; i--)
            {
                Troop target = targetTroops[i];
                if (!target.isDestory && !target.isRetreat)
                {
                    yield return StartCoroutine(target.BeStarKiller(troop));
                    if (target.isDestory || target.isRetreat)
                    {
                        hitEnemy = true;
                    }
                }
                else
                {
                    hitEnemy = true;
                }
            }
        }

        // CheckWeaponFault runs for the slot holding ability id 2, slot 0 first.
        if (troop.Weapons[0].ability.id == 2)
        {
            yield return StartCoroutine(troop.CheckWeaponFault(0));
        }
        else
        {
            if (troop.Weapons[1].ability.id == 2)
            {
                yield return StartCoroutine(troop.CheckWeaponFault(1));
            }
        }

        // With ability 11, removing a troop ends the action, shows text 499 and calls ReActive,
        // which lets AIAct's loop pick this troop again.
        if (troop.unit.AblityIds.Contains(11) && hitEnemy)
        {
            troop.ActionOver();

            yield return StartCoroutine(troop.TextAnim(499));
            troop.ReActive();
        }
        else
        {
            troop.ActionOver();
        }

    }

    public IEnumerator SelfDestruct(Troop troop)
    {
        int beginEn = troop.currentEnergy;
        int slot = 0;
        if (troop.Weapons[1] != null && troop.Weapons[1].ability.id == 5)
        {
            slot = 1;
        }

        // The circle includes the centre, so the troop itself is collected and then skipped when
        // damage is applied.
        List<Point> points = owner.GetCircle(troop.point, troop.Weapons[slot].ability.effectRange, true);
        List<Troop> targetTroops = new List<Troop>();

        foreach (Point p in points)
        {
            MapTile tile = owner.GetTile(p);
            if (tile.troop != null)
            {

                targetTroops.Add(tile.troop);

            }
        }

        troop.currentEnergy -= troop.Weapons[slot].Energy;

        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(troop.point)));

        yield return StartCoroutine(troop.EnergyAnim(beginEn, troop.currentEnergy, troop.Weapons[slot].ability.name));

        // The blast point is saved before DeadShow plays at the troop's position.
        Point blastPoint = troop.point;

        yield return StartCoroutine(troop.DeadShow());

        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/nuclearBomb"));
        go.transform.SetParent(owner.effectRoof, false);
        go.transform.localPosition = BattleController.PointToPostion(blastPoint);
        // effectRange 3 plays the big explosion, any other value the normal one.
        if (troop.Weapons[slot].ability.effectRange == 3)
        {
            go.GetComponent<Animator>().Play("big");
        }
        else
        {
            go.GetComponent<Animator>().Play("blust");
        }

        SoundController.Instance.PlaySound("Effect/Map/nuclearBomb");

        yield return new WaitForSeconds(0.8f);
        Destroy(go);


        if (targetTroops.Count != 0)
        {
            for (int i = targetTroops.Count - 1; i >= 0; i--)
            {
                Troop target = targetTroops[i];
                // Every other surviving troop in the circle takes the blast; the firing troop is
                // excluded. No ActionOver call is made here.
                if (target != troop)
                {
                    if (!target.isDestory && !target.isRetreat)
                    {
                        yield return StartCoroutine(target.BeNucleared(troop));
                    }
                }
            }
        }


    }

    IEnumerator NuclearBomb(Troop troop, Point target)
    {
        int beginEn = troop.currentEnergy;
        int slot = 0;
        if (troop.Weapons[1] != null && troop.Weapons[1].ability.id == 3)
        {
            slot = 1;
        }

        // The blast circle, including its centre, is taken around the chosen target point, not
        // around the launcher.
        List<Point> points = owner.GetCircle(target, troop.Weapons[slot].ability.effectRange, true);
        List<Troop> targetTroops = new List<Troop>();

        foreach (Point p in points)
        {
            MapTile tile = owner.GetTile(p);
            if (tile.troop != null)
            {
                targetTroops.Add(tile.troop);
            }
        }

        troop.currentEnergy -= troop.Weapons[slot].Energy;

        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(troop.point)));

        StartCoroutine(troop.EnergyAnim(beginEn, troop.currentEnergy, troop.Weapons[slot].ability.name));


        // The missile's flight and explosion finish before damage is applied, then the camera is
        // set on the target.
        yield return StartCoroutine(NuclearFlyAnim(troop, target));

        owner.SetCam(target);

        bool hitEnemy = false;
        if (targetTroops.Count > 0)
        {
            for (int i = targetTroops.Count - 1; i >= 0; i--)
            {
                Troop t = targetTroops[i];
                if (!t.isDestory && !t.isRetreat)
                {
                    yield return StartCoroutine(t.BeNucleared(troop));
                    if (t.isDestory || t.isRetreat)
                    {
                        hitEnemy = true;
                    }
                }
                else
                {
                    hitEnemy = true;
                }
            }

        }

        // The launcher may be caught in its own blast; only a surviving launcher runs
        // CheckWeaponFault and ends its action.
        if (!troop.isDestory && !troop.isRetreat)
        {
            if (troop.Weapons[0].ability.id == 3)
            {
                yield return StartCoroutine(troop.CheckWeaponFault(0));
            }
            else
            {
                if (troop.Weapons[1].ability.id == 3)
                {
                    yield return StartCoroutine(troop.CheckWeaponFault(1));
                }
            }
            if (troop.unit.AblityIds.Contains(11) && hitEnemy)
            {
                troop.ActionOver();

                yield return StartCoroutine(troop.TextAnim(499));
                troop.ReActive();
            }
            else
            {
                troop.ActionOver();
            }

        }
    }

    IEnumerator NuclearFlyAnim(Troop troop, Point target)
    {
        Vector3 begin = BattleController.PointToPostion(troop.point);
        Vector3 end = BattleController.PointToPostion(target);
        float length = end.x - begin.x;
        float height = end.y - begin.y;

        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/nuclearBomb"));
        go.transform.SetParent(owner.effectRoof, false);
        go.transform.localPosition = begin;
        go.GetComponent<Animator>().Play("fly");
        for (int i = 1; i <= 10; i++)
        {
            yield return new WaitForSeconds(0.02f);
            // Arc height follows a triangle over ten steps: h = |height| * 0.05 * (10 - |2i -
            // 10|), peaking at i = 5 with half the vertical distance. Example: height 4 lifts the
            // missile by 2 at the midpoint and by 0 at i = 10.
            float h = Mathf.Abs(height) * 0.05f * (10 - Mathf.Abs(2 * i - 10));
            go.transform.localPosition = new Vector3(begin.x + length * i * 0.1f, begin.y + height * i * 0.1f + h, 0);
        }


        // The slot is found again with the same rule as NuclearBomb to choose the explosion size.
        int slot = 0;
        if (troop.Weapons[1] != null && troop.Weapons[1].ability.id == 3)
        {
            slot = 1;
        }

        if (troop.Weapons[slot].ability.effectRange == 3)
        {
            go.GetComponent<Animator>().Play("big");
        }
        else
        {
            go.GetComponent<Animator>().Play("blust");
        }
        yield return new WaitForSeconds(0.8f);

        Destroy(go);
    }

    public IEnumerator BlackHole(Troop troop, Point target)
    {
        int beginEn = troop.currentEnergy;
        int slot = 0;
        if (troop.Weapons[1] != null && troop.Weapons[1].ability.id == 4)
        {
            slot = 1;
        }

        List<Point> points = owner.GetCircle(target, troop.Weapons[slot].ability.effectRange, true);
        List<Troop> targetTroops = new List<Troop>();

        foreach (Point p in points)
        {
            MapTile tile = owner.GetTile(p);
            if (tile.troop != null)
            {
                targetTroops.Add(tile.troop);
            }
        }

        // Energy is paid and its animation started before the camera moves.
        troop.currentEnergy -= troop.Weapons[slot].Energy;
        StartCoroutine(troop.EnergyAnim(beginEn, troop.currentEnergy, troop.Weapons[slot].ability.name));

        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(troop.point)));

        // The marker slides from the launcher to the target point over 0.5 s before the black hole
        // appears.
        owner.enemySelect.localPosition = BattleController.PointToPostion(troop.point);
        owner.enemySelect.gameObject.SetActive(true);
        owner.enemySelect.MoveToLocal(BattleController.PointToPostion(target), 0.5f);
        yield return new WaitForSeconds(0.5f);
        owner.enemySelect.gameObject.SetActive(false);


        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/blackHole"));
        go.transform.SetParent(owner.effectRoof, false);
        go.transform.localPosition = BattleController.PointToPostion(target);
        // effectRange 3 plays the big animation, any other value the normal one.
        if (troop.Weapons[slot].ability.effectRange == 3)
        {
            go.GetComponent<Animator>().Play("big");
        }
        else
        {
            go.GetComponent<Animator>().Play("normal");
        }

        SoundController.Instance.PlaySound("Effect/Map/blackHole");

        yield return new WaitForSeconds(1f);
        Destroy(go);

        bool hitEnemy = false;

        if (targetTroops.Count > 0)
        {
            for (int i = targetTroops.Count - 1; i >= 0; i--)
            {
                Troop t = targetTroops[i];
                // Only troops still in play take the effect; ones already gone count toward
                // hitEnemy, as in StarKiller and NuclearBomb.
                if (!t.isDestory && !t.isRetreat)
                {
                    yield return StartCoroutine(t.BeBlackHole(troop));
                    if (t.isDestory || t.isRetreat)
                    {
                        hitEnemy = true;
                    }
                }
                else
                {
                    hitEnemy = true;
                }
            }
        }

        // The same CheckWeaponFault and ability 11 rule as the other special weapons, for a
        // surviving launcher only.
        if (!troop.isDestory && !troop.isRetreat)
        {
            if (troop.Weapons[0].ability.id == 4)
            {
                yield return StartCoroutine(troop.CheckWeaponFault(0));
            }
            else
            {
                if (troop.Weapons[1].ability.id == 4)
                {
                    yield return StartCoroutine(troop.CheckWeaponFault(1));
                }
            }
            if (troop.unit.AblityIds.Contains(11) && hitEnemy)
            {
                troop.ActionOver();

                yield return StartCoroutine(troop.TextAnim(499));
                troop.ReActive();
            }
            else
            {
                troop.ActionOver();
            }
        }
    }

    List<Point> FindNearTarget(Troop troop, int radius)
    {
        Point center = troop.point;
        List<Point> targets = new List<Point>();

        for (int i = -radius; i < 0; i++)
        {
            for (int j = 0; j < radius; j++)
            {
                Point p1 = new Point(center.x + i, center.y + j);
                // A point counts only if it is on the map and holds an enemy without effect 15.
                if (owner.CheckPoint(p1) && owner.GetTile(p1).troop != null && owner.GetTile(p1).troop.CheckEnemy(troop) && !owner.GetTile(p1).troop.EffectListContain(15))
                {
                    targets.Add(p1);
                }
                Point p2 = new Point(center.x + i, center.y - j);
                // At j = 0 the two mirrored points are the same tile; this test keeps it from
                // being added twice.
                if (p1 != p2 && owner.CheckPoint(p2) && owner.GetTile(p2).troop != null && owner.GetTile(p2).troop.CheckEnemy(troop) && !owner.GetTile(p2).troop.EffectListContain(15))
                {
                    targets.Add(p2);
                }
            }
        }

        for (int i = 0; i <= radius; i++)
        {
            for (int j = radius; j >= 0; j--)
            {
                Point p1 = new Point(center.x + i, center.y + j);
                if (owner.CheckPoint(p1) && owner.GetTile(p1).troop != null && owner.GetTile(p1).troop.CheckEnemy(troop) && !owner.GetTile(p1).troop.EffectListContain(15))
                {
                    targets.Add(p1);
                }
                Point p2 = new Point(center.x + i, center.y - j);
                if (p1 != p2 && owner.CheckPoint(p2) && owner.GetTile(p2).troop != null && owner.GetTile(p2).troop.CheckEnemy(troop) && !owner.GetTile(p2).troop.EffectListContain(15))
                {
                    targets.Add(p2);
                }
            }
        }

        return targets;
    }

    List<Troop> GetActroops()
    {
        List<Troop> troops = new List<Troop>();

        foreach (Troop t in bigTroops)
        {
            // Side is compared with the acting side, so a troop whose Side currently reports the
            // acting side is moved by this AI.
            if (!t.isDestory && !t.isRetreat && !t.actionOver && t.Side == owner.sideTurn[owner.currentSide])
            {
                troops.Add(t);
            }
        }

        return troops;
    }

    /// <summary>
    /// 获得我军视野
    /// </summary>
    Point GetFriendVisionTarget(Troop checkTroop)
    {
        // Default result is the troop's own point, which GetBestAct reads as "nothing seen".
        Point target = checkTroop.point;
        int distance = 999;

        List<Troop> troops = new List<Troop>();
        foreach (Troop t in bigTroops)
        {
            // Every non-enemy in bigTroops, including the checking troop itself, lends its Vision
            // circle.
            if (!t.isDestory && !t.isRetreat && !checkTroop.CheckEnemy(t))
            {
                troops.Add(t);
            }
        }


        foreach (Troop friendTroop in troops)
        {
            List<Point> points = owner.GetCircle(friendTroop.point, friendTroop.Vision, false);

            foreach (Point p in points)
            {
                MapTile tile = owner.GetTile(p);
                // Enemies with effect 15 also count here. The strict comparison keeps the first
                // enemy found among equally near ones, and distances are measured from the
                // checking troop.
                if (tile.troop != null && checkTroop.CheckEnemy(tile.troop) && checkTroop.point.Distance(p) < distance)
                {
                    distance = checkTroop.point.Distance(p);
                    target = p;
                }
            }
        }

        return target;
    }

    /// <summary>
    /// 获得轨道
    /// </summary>
    Point GetOrbitTarget(Troop checkTroop)
    {
        Point target = checkTroop.point;
        List<Point> orbitPoints = new List<Point>();
        List<Point> orbitNoTroopPoints = new List<Point>();

        foreach (Point p in owner.tiles.Keys)
        {
            if (owner.tiles[p].orbit)
            {
                orbitPoints.Add(p);
                if (owner.tiles[p].troop == null)
                {
                    orbitNoTroopPoints.Add(p);
                }
            }
        }

        // When every orbit tile is occupied, all orbit tiles are searched; with no orbit tiles at
        // all, the troop's own point is returned.
        if (orbitNoTroopPoints.Count == 0)
        {
            orbitNoTroopPoints = orbitPoints;
        }

        int distance = 999;
        foreach (Point p in orbitNoTroopPoints)
        {
            // The strict comparison keeps the first nearest tile in key order; a troop already on
            // a free orbit tile gets its own point back.
            if (checkTroop.point.Distance(p) < distance)
            {
                distance = checkTroop.point.Distance(p);
                target = p;
            }
        }

        return target;
    }

    /// <summary>
    /// 判断胜利失败
    /// </summary>
    void CheckBattleEnd()
    {
        // Turn 1 never ends the battle, and a battle that has ended is not reported again.
        if (owner.turnCount > 1 && !battleEnd)
        {
            // The player's friend side is checked first; if both sides are wiped out in the same
            // step only this result is reported.
            bool isKill = true;

            foreach (Troop t in owner.GetFriendSide(Sides.Player))
            {
                if (!t.isDestory && !t.isRetreat)
                {
                    isKill = false;
                    break;
                }
            }
            if (isKill)
            {
                battleEnd = true;

                // DoBattleReport gets 2 when the player attacked and 0 when defending; the enemy
                // wipe below passes them the other way round.
                if (owner.playerAttack)
                {
                    owner.DoBattleReport(2);
                }
                else
                {
                    owner.DoBattleReport(0);
                }


                // The state changes immediately and the method returns, so the second check never
                // runs in the same call.
                owner.ChangeState<BattleEndingState>();
                return;
            }


            // Same scan for the player's enemy side.
            isKill = true;

            foreach (Troop t in owner.GetEnemySide(Sides.Player))
            {
                if (!t.isDestory && !t.isRetreat)
                {
                    isKill = false;
                    break;
                }
            }
            if (isKill)
            {

                battleEnd = true;

                if (owner.playerAttack)
                {
                    owner.DoBattleReport(0);
                }
                else
                {
                    owner.DoBattleReport(2);
                }


                owner.ChangeState<BattleEndingState>();
            }
        }
    }

    IEnumerator AIMoveAgainst(Troop troop, Point point)
    {
        // The compass name is chosen opposite to the offset from the troop to point: a goal to the
        // west (x offset below 0, same row) gives "east", one below gives "north", and so on.
        Point direction = point - troop.point;
        Point targetPoint = new Point(-1, -1);
        if (direction.x < 0 && direction.y == 0)
        {
            targetPoint = CheckMoveDirect(troop, "east");
        }
        else if (direction.x < 0 && direction.y > 0)
        {
            targetPoint = CheckMoveDirect(troop, "southeast");
        }
        else if (direction.x == 0 && direction.y > 0)
        {
            targetPoint = CheckMoveDirect(troop, "south");
        }
        else if (direction.x > 0 && direction.y > 0)
        {
            targetPoint = CheckMoveDirect(troop, "southwest");
        }
        else if (direction.x > 0 && direction.y == 0)
        {
            targetPoint = CheckMoveDirect(troop, "west");
        }
        else if (direction.x > 0 && direction.y < 0)
        {
            targetPoint = CheckMoveDirect(troop, "northwest");
        }
        else if (direction.x == 0 && direction.y < 0)
        {
            targetPoint = CheckMoveDirect(troop, "north");
        }
        else if (direction.x < 0 && direction.y < 0)
        {
            targetPoint = CheckMoveDirect(troop, "northeast");
        }

        // A move runs only when CheckMoveDirect found a point that CheckPoint accepts.
        if (owner.CheckPoint(targetPoint))
        {
            yield return StartCoroutine(AIMovePathToward(troop, targetPoint));
        }
    }

    Point CheckMoveDirect(Troop troop, string dir)
    {
        List<Point> moveP = owner.GetMoveAreaNoTroop(troop);

        Point targetPoint = new Point(-1, -1);
        float distance = 0;

        switch (dir)
        {
            // Each case keeps the reachable point with the most extreme raw coordinate in that
            // direction. distance starts at 0, so only points beyond 0 on that axis can win, and
            // (-1, -1) is returned when none does.
            case "east":
                distance = 0;
                foreach (Point p in moveP)
                {
                    if (p.x > distance)
                    {
                        distance = p.x;
                        targetPoint = p;
                    }
                }
                break;
            case "southeast":
                distance = 0;
                foreach (Point p in moveP)
                {
                    if (p.x >= 0 && p.y <= 0)
                    {
                        float dis = Mathf.Abs(p.x) + Mathf.Abs(p.y);
                        if (dis > distance)
                        {
                            distance = dis;
                            targetPoint = p;
                        }
                    }
                }
                break;
            case "south":
                distance = 0;
                foreach (Point p in moveP)
                {
                    if (p.y < distance)
                    {
                        distance = p.y;
                        targetPoint = p;
                    }
                }
                break;
            case "southwest":
                distance = 0;
                foreach (Point p in moveP)
                {
                    if (p.x <= 0 && p.y <= 0)
                    {
                        float dis = Mathf.Abs(p.x) + Mathf.Abs(p.y);
                        if (dis > distance)
                        {
                            distance = dis;
                            targetPoint = p;
                        }
                    }
                }
                break;
            case "west":
                distance = 0;
                foreach (Point p in moveP)
                {
                    if (p.x < distance)
                    {
                        distance = p.x;
                        targetPoint = p;
                    }
                }
                break;
            case "northwest":
                distance = 0;
                foreach (Point p in moveP)
                {
                    if (p.x <= 0 && p.y >= 0)
                    {
                        float dis = Mathf.Abs(p.x) + Mathf.Abs(p.y);
                        if (dis > distance)
                        {
                            distance = dis;
                            targetPoint = p;
                        }
                    }
                }
                break;
            case "north":
                distance = 0;
                foreach (Point p in moveP)
                {
                    if (p.y > distance)
                    {
                        distance = p.y;
                        targetPoint = p;
                    }
                }
                break;
            case "northeast":
                distance = 0;
                foreach (Point p in moveP)
                {
                    if (p.x >= 0 && p.y >= 0)
                    {
                        float dis = Mathf.Abs(p.x) + Mathf.Abs(p.y);
                        if (dis > distance)
                        {
                            distance = dis;
                            targetPoint = p;
                        }
                    }
                }
                break;
        }

        return targetPoint;
    }

    IEnumerator CheckTacticSkill()
    {
        int commanderTP = 0;
        int commanderTPMax = 0;
        int commanderId = 0;
        bool flagShip = false;

        // The acting side's flagship flag, tactic points, maximum and commander id are read; any
        // other side leaves them at 0, false and 0.
        switch (owner.sideTurn[owner.currentSide])
        {
            case Sides.PlayerAid:
                flagShip = owner.playerAidFlagship;

                commanderTP = owner.playerAidTP;
                commanderTPMax = owner.playerAidTPMax;
                if (owner.playerAidFleet != null)
                {
                    commanderId = owner.playerAidFleet.commander;
                }
                break;
            case Sides.Enemy:
                flagShip = owner.enemyFlagship;

                commanderTP = owner.enemyTP;
                commanderTPMax = owner.enemyTPMax;
                if (owner.enemyFleet != null)
                {
                    commanderId = owner.enemyFleet.commander;
                }
                break;
            case Sides.EnemyAid:
                flagShip = owner.enemyAidFlagship;

                commanderTP = owner.enemyAidTP;
                commanderTPMax = owner.enemyAidTPMax;
                if (owner.enemyAidFleet != null)
                {
                    commanderId = owner.enemyAidFleet.commander;
                }
                break;
        }

        // A tactic is tried only with a flagship present, tactic points at or above the maximum, a
        // commander set, and a commander tactics id above 0. ITacticNameShow clears the points, so
        // a tactic that fires cannot fire again until they refill; one whose condition fails
        // leaves them full and is retried after the next action.
        if (flagShip && commanderTP >= commanderTPMax && commanderId > 0 && Informations.Instance.GetCommander(commanderId).tactics > 0)
        {
            Commander comd = Informations.Instance.GetCommander(commanderId);
            CommanderTactics tactic = Informations.Instance.GetCommanderTactics(comd.tactics);
            // ours, enemys and friends are all relative to the acting side.
            List<Troop> ours = owner.GetOurSide(owner.sideTurn[owner.currentSide]);
            List<Troop> enemys = owner.GetEnemySide(owner.sideTurn[owner.currentSide]);
            List<Troop> friends = owner.GetFriendSide(owner.sideTurn[owner.currentSide]);
            // count is the troops that qualify for the tactic and metCount or otherCount the ones meeting its
            // condition. Typical trigger: at least 70% still ready, e.g. 7 of 10.
            int count = 0;
            int metCount = 0;
            int otherCount = 0;
            Point target = new Point(-1, -1);
            switch (comd.tactics)
            {
                case 1:
                    // Unconditional: every enemy gets effect 5 for 1, which GetPointAct and
                    // AIFight treat as blocking weapons, abilities and counters. Like every case
                    // here, the name is shown only on discovered tiles and not for an Enemy or
                    // EnemyAid troop that carries effect 15.
                    yield return StartCoroutine(ITacticNameShow(commanderId));

                    for (int i = enemys.Count - 1; i >= 0; i--)
                    {
                        enemys[i].AddEffect(new TroopEffect(5, 1));
                        if (owner.GetTile(enemys[i].point).discover)
                        {
                            if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid)
                                || !enemys[i].EffectListContain(15))
                            {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                yield return StartCoroutine(enemys[i].TextAnim(tactic.name));
                            }
                        }
                    }

                    yield return new WaitForSeconds(0.3f);

                    break;
                case 2:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if ((float)ours[i].MaxPower * 0.7 >= ours[i].currentPower)
                        {
                            metCount++;
                        }
                        if ((float)ours[i].MaxPower * 0.2 >= ours[i].currentPower)
                        {
                            otherCount++;
                        }
                    }

                    // Fires when at least 30% of our troops are at or below 70% power, or any is
                    // at or below 20%. Example: 10 troops, 3 at 60% power, passes. Each troop then
                    // gets ChangePow(0.3), started without waiting.
                    if ((metCount > 0 && (float)count * 0.3 <= metCount) || otherCount > 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            StartCoroutine(ours[i].ChangePow(0.3));

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 3:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (!ours[i].actionOver)
                        {
                            metCount++;
                        }
                    }
                    // Effect 34 for 1 on every troop.
                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            ours[i].AddEffect(new TroopEffect(34, 1));

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 4:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if ((float)ours[i].MaxEnergy * 0.7 >= ours[i].currentEnergy)
                        {
                            metCount++;
                        }
                        if ((float)ours[i].MaxEnergy * 0.2 >= ours[i].currentEnergy)
                        {
                            otherCount++;
                        }
                    }
                    // Fires when half the troops are at or below 70% energy, or any is at or below
                    // 20%; every troop then gets ChangeEn(1.0).
                    if ((metCount > 0 && ((float)count * 0.5 <= metCount)) || otherCount > 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            StartCoroutine(ours[i].ChangeEn(1.0));

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 5:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (!ours[i].actionOver)
                        {
                            metCount++;
                        }
                    }
                    // Fires only when every troop is still ready; all get effect 35.
                    if (metCount > 0 && count == metCount)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            ours[i].AddEffect(new TroopEffect(35, 1));

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 6:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (!ours[i].actionOver)
                        {
                            metCount++;
                        }
                    }

                    // All troops ready: every troop except unit Type 5 has its movement set to
                    // twice MaxMove, e.g. MaxMove 4 gives 8.
                    if (metCount > 0 && count == metCount)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.Type != 5)
                            {
                                ours[i].currentMove = ours[i].MaxMove * 2;
                            }

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 7:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (!ours[i].actionOver)
                        {
                            metCount++;
                        }
                    }

                    // Effect 37 for 1 on every troop.
                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            ours[i].AddEffect(new TroopEffect(37, 1));

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 8:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Only troops with weapon ability id 1 in either slot are counted, and
                        // only they receive effect 38.
                        int slot = -1;
                        if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.id == 1)
                        {
                            slot = 0;
                        }
                        else if (ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.id == 1)
                        {
                            slot = 1;
                        }

                        if (slot != -1)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            int slot = -1;
                            if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.id == 1)
                            {
                                slot = 0;
                            }
                            else if (ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.id == 1)
                            {
                                slot = 1;
                            }

                            if (slot != -1)
                            {
                                ours[i].AddEffect(new TroopEffect(38, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 9:
                    otherCount = 0;
                    target = new Point(-1, -1);

                    // Finds the tile whose 3x3 block holds friends with the most missing power
                    // plus missing energy; the first tile found wins ties.
                    foreach (Point p in owner.tiles.Keys)
                    {
                        List<Point> checks = owner.GetCircle(p, 1, true);
                        int checkCount = 0;
                        foreach (Point checkP in checks)
                        {
                            if (owner.GetTile(checkP).troop != null && friends.Contains(owner.GetTile(checkP).troop))
                            {
                                checkCount += owner.GetTile(checkP).troop.MaxPower - owner.GetTile(checkP).troop.currentPower;
                                checkCount += owner.GetTile(checkP).troop.MaxEnergy - owner.GetTile(checkP).troop.currentEnergy;
                            }
                        }
                        if (checkCount > otherCount)
                        {
                            otherCount = checkCount;
                            target = p;
                        }
                    }

                    // Fires only above 500 missing points, e.g. two friends each missing 200 power
                    // and 100 energy give 600. Friends in that block regain 50% power and 50%
                    // energy, both started without waiting.
                    if (otherCount > 500 && owner.CheckPoint(target))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        List<Point> checks = owner.GetCircle(target, 1, true);


                        foreach (Point checkP in checks)
                        {
                            if (owner.GetTile(checkP).troop != null && friends.Contains(owner.GetTile(checkP).troop))
                            {
                                Troop checkTroop = owner.GetTile(checkP).troop;
                                StartCoroutine(checkTroop.ChangePow(0.5));
                                StartCoroutine(checkTroop.ChangeEn(0.5));

                                if (owner.GetTile(checkP).discover)
                                {
                                    if ((checkTroop.Side != Sides.Enemy && checkTroop.Side != Sides.EnemyAid)
                                        || !checkTroop.EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(checkP)));
                                        yield return StartCoroutine(checkTroop.TextAnim(tactic.name));
                                    }
                                }
                            }

                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 10:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if ((float)ours[i].MaxPower * 0.8 >= ours[i].currentPower)
                        {
                            metCount++;
                        }
                        if (!ours[i].unit.Organism)
                        {
                            for (int m = ours[i].effectList.Count - 1; m >= 0; m--)
                            {
                                if (ours[i].effectList[m].effect.badEffect)
                                {
                                    otherCount++;
                                }
                            }
                        }
                    }

                    // Fires when at least 30% of troops are at or below 80% power, or any
                    // non-organic troop has a bad effect. Each troop then gains 20% power,
                    // awaited, and non-organic troops lose all bad effects.
                    if ((metCount > 0 && ((float)count * 0.3 <= metCount)) || otherCount > 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }

                            SoundController.Instance.PlaySound("Effect/Map/supply");

                            yield return StartCoroutine(ours[i].ChangePow(0.2));

                            if (!ours[i].unit.Organism)
                            {
                                bool has = false;
                                // Walking effectList backwards lets Remove drop bad effects
                                // without skipping the next entry; CheckBadBuff runs only if
                                // something was removed.
                                for (int m = ours[i].effectList.Count - 1; m >= 0; m--)
                                {
                                    TroopEffect e = ours[i].effectList[m];

                                    if (e.effect.badEffect)
                                    {
                                        ours[i].effectList.Remove(e);
                                        has = true;
                                    }

                                }

                                if (has)
                                {
                                    ours[i].CheckBadBuff();
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 11:

                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (ours[i].actionOver)
                        {
                            metCount++;
                        }
                        if (ours[i].MaxPower * 0.1 >= ours[i].currentPower)
                        {
                            otherCount++;
                        }
                    }
                    // Fires only when every troop has acted and none is at or below 10% power,
                    // e.g. 50 of 500 blocks it. Each then loses 10% power and, if not destroyed,
                    // is made ready again.
                    if (metCount > 0 && count == metCount && otherCount == 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                            yield return StartCoroutine(ours[i].ChangePow(-0.1));
                            if (!ours[i].isDestory)
                            {
                                ours[i].ReActive();
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 12:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        if (ours[i].unit.Type == 1)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    // Only unit Type 1 troops are counted and receive effect 39.
                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.Type == 1)
                            {
                                ours[i].AddEffect(new TroopEffect(39, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 13:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        if (ours[i].unit.Type != 5)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    // Troops other than Type 5 are counted; on firing, their movement becomes
                    // MaxMove plus 4.
                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.Type != 5)
                            {
                                ours[i].currentMove = ours[i].MaxMove + 4;

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 14:
                    // Unconditional: every enemy loses 15% power, awaited one by one.
                    yield return StartCoroutine(ITacticNameShow(commanderId));

                    for (int i = enemys.Count - 1; i >= 0; i--)
                    {
                        if (owner.GetTile(enemys[i].point).discover)
                        {
                            if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid)
                                || !enemys[i].EffectListContain(15))
                            {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                StartCoroutine(enemys[i].TextAnim(tactic.name));
                            }
                        }

                        yield return StartCoroutine(enemys[i].ChangePow(-0.15));
                    }

                    yield return new WaitForSeconds(0.3f);

                    break;
                case 15:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Counted and buffed are troops with a single-target weapon of range above
                        // 1; effect 41 makes AIFight and AIAttackAct resolve such attacks
                        // ambush-style.
                        if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.target == 1 && ours[i].Weapons[0].ability.range > 1
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.target == 1 && ours[i].Weapons[1].ability.range > 1)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.target == 1 && ours[i].Weapons[0].ability.range > 1
                           || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.target == 1 && ours[i].Weapons[1].ability.range > 1)
                            {
                                ours[i].AddEffect(new TroopEffect(41, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {

                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 16:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Only unit Type 1 troops are counted and receive effect 42.
                        if (ours[i].unit.Type == 1)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.Type == 1)
                            {
                                ours[i].AddEffect(new TroopEffect(42, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;

                case 17:
                    otherCount = 0;
                    target = new Point(-1, -1);

                    // Scores each tile's 3x3 block: +1 per non-hidden, non-organic enemy and +1
                    // more if it carries any weapon. The best score must stay below the enemy
                    // count; e.g. with 3 enemies, a block scoring 3 is not taken.
                    foreach (Point p in owner.tiles.Keys)
                    {
                        List<Point> checks = owner.GetCircle(p, 1, true);
                        int checkCount = 0;
                        foreach (Point checkP in checks)
                        {
                            if (owner.GetTile(checkP).troop != null && enemys.Contains(owner.GetTile(checkP).troop) && !owner.GetTile(checkP).troop.unit.Organism && !owner.GetTile(checkP).troop.EffectListContain(15))
                            {
                                checkCount++;
                                if (owner.GetTile(checkP).troop.Weapons[0] != null || owner.GetTile(checkP).troop.Weapons[1] != null)
                                {
                                    checkCount++;
                                }
                            }
                        }
                        if (checkCount > otherCount && checkCount < enemys.Count)
                        {
                            otherCount = checkCount;
                            target = p;
                        }
                    }

                    if (otherCount > 0 && owner.CheckPoint(target))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        List<Point> checks = owner.GetCircle(target, 1, true);

                        foreach (Point checkP in checks)
                        {
                            // Every non-organic enemy in the chosen block is turned to the acting
                            // side with Betray for 1.
                            if (owner.GetTile(checkP).troop != null && enemys.Contains(owner.GetTile(checkP).troop) && !owner.GetTile(checkP).troop.unit.Organism)
                            {
                                Troop checkTroop = owner.GetTile(checkP).troop;
                                Betray(checkTroop, 1);

                                if (owner.GetTile(checkP).discover)
                                {
                                    if ((checkTroop.Side != Sides.Enemy && checkTroop.Side != Sides.EnemyAid)
                                        || !checkTroop.EffectListContain(15))
                                    {
                                        SoundController.Instance.PlaySound("Effect/UI/join");
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(checkP)));
                                        yield return StartCoroutine(checkTroop.TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 18:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (!ours[i].actionOver)
                        {
                            metCount++;
                        }
                    }
                    // Effect 43 for 1 on every troop.
                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            ours[i].AddEffect(new TroopEffect(43, 1));

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 19:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        if (ours[i].unit.Type == 2)
                        {
                            count++;
                            if (ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    // Fires only when every unit Type 2 troop has acted; each is then made ready
                    // again unless destroyed.
                    if (metCount > 0 && count == metCount)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.Type == 2)
                            {
                                if (!ours[i].isDestory)
                                {
                                    ours[i].ReActive();
                                }

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }

                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 20:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (!ours[i].actionOver)
                        {
                            metCount++;
                        }
                    }
                    // Effect 44 for 1 on every troop.
                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            ours[i].AddEffect(new TroopEffect(44, 1));

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 21:
                    otherCount = 0;
                    target = new Point(-1, -1);

                    // Picks the enemy that is neither flagship nor organism and has no effect 15
                    // with the highest current power plus damage times count for each weapon; e.g.
                    // power 400 with one weapon of damage 50 and 4 shots scores 600.
                    for (int i = enemys.Count - 1; i >= 0; i--)
                    {
                        if (!enemys[i].unit.flagShip && !enemys[i].unit.Organism && !enemys[i].EffectListContain(15))
                        {
                            int checkCount = enemys[i].currentPower;
                            if (enemys[i].Weapons[0] != null)
                            {
                                checkCount += enemys[i].Weapons[0].ability.damage * enemys[i].Weapons[0].count;
                            }

                            if (enemys[i].Weapons[1] != null)
                            {
                                checkCount += enemys[i].Weapons[1].ability.damage * enemys[i].Weapons[1].count;
                            }

                            if (checkCount > otherCount)
                            {
                                otherCount = checkCount;
                                target = enemys[i].point;
                            }
                        }
                    }

                    if (otherCount > 0 && owner.CheckPoint(target) && owner.GetTile(target).troop != null)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        // The chosen enemy is turned with Betray for 3.
                        Troop checkTroop = owner.GetTile(target).troop;
                        Betray(checkTroop, 3);

                        if (owner.GetTile(target).discover)
                        {

                            if ((checkTroop.Side != Sides.Enemy && checkTroop.Side != Sides.EnemyAid)
                                || !checkTroop.EffectListContain(15))
                            {
                                SoundController.Instance.PlaySound("Effect/UI/join");
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(target)));
                                yield return StartCoroutine(checkTroop.TextAnim(tactic.name));
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 22:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (!ours[i].actionOver)
                        {
                            metCount++;
                        }
                    }
                    // Effect 45 for 1 on every troop.
                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            ours[i].AddEffect(new TroopEffect(45, 1));

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 23:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Only unit Type 2 troops are counted and receive effect 46.
                        if (ours[i].unit.Type == 2)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.Type == 2)
                            {
                                ours[i].AddEffect(new TroopEffect(46, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 24:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (ours[i].actionOver)
                        {
                            metCount++;
                        }
                        // Blocks when any troop is under 30% energy (strict): with MaxEnergy 100,
                        // 29 blocks and 30 passes.
                        if (ours[i].MaxEnergy * 0.3 > ours[i].currentEnergy)
                        {
                            otherCount++;
                        }
                    }

                    // Fires only when every troop has acted and none is short of energy. Each
                    // loses 20% energy and is made ready again.
                    if (metCount > 0 && count == metCount && otherCount == 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                            yield return StartCoroutine(ours[i].ChangeEn(-0.2));
                            ours[i].ReActive();
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 25:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Only unit Type 3 troops are counted and receive effect 47.
                        if (ours[i].unit.Type == 3)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.Type == 3)
                            {
                                ours[i].AddEffect(new TroopEffect(47, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 26:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Troops with a damageType 4 weapon get effect 48, which enables the
                        // second volley in AIFight and in ambushes and doubles GetPointAct's
                        // damage score for weapon ids 6 to 9.
                        if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.damageType == 4
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.damageType == 4)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.damageType == 4
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.damageType == 4)
                            {
                                ours[i].AddEffect(new TroopEffect(48, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 27:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Troops with a damageType 1 weapon get effect 49, which enables the
                        // second volley and doubles the damage score for weapon ids 11 to 18.
                        if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.damageType == 1
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.damageType == 1)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.damageType == 1
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.damageType == 1)
                            {
                                ours[i].AddEffect(new TroopEffect(49, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 28:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Only troops whose unit has ability 12 are counted, and all of them must
                        // be ready; they receive effect 50.
                        if (ours[i].unit.AblityIds.Contains(12))
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && count == metCount)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.AblityIds.Contains(12))
                            {
                                ours[i].AddEffect(new TroopEffect(50, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 29:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Unit Types 2, 3 and 4 are counted and receive effect 51.
                        if (ours[i].unit.Type > 1 && ours[i].unit.Type < 5)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.Type > 1 && ours[i].unit.Type < 5)
                            {
                                ours[i].AddEffect(new TroopEffect(51, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 30:
                    otherCount = 0;
                    target = new Point(-1, -1);

                    for (int i = friends.Count - 1; i >= 0; i--)
                    {
                        // Picks the friend with the most missing power, a flagship counting 200
                        // extra; e.g. an undamaged flagship scores 200 and beats a troop missing
                        // 150. It is healed with ChangePow(1.0).
                        int checkCount = friends[i].MaxPower - friends[i].currentPower;
                        if (friends[i].unit.flagShip)
                        {
                            checkCount += 200;
                        }

                        if (checkCount > otherCount)
                        {
                            otherCount = checkCount;
                            target = friends[i].point;
                        }
                    }

                    if (otherCount > 0 && owner.CheckPoint(target) && owner.GetTile(target).troop != null)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        Troop checkTroop = owner.GetTile(target).troop;
                        StartCoroutine(checkTroop.ChangePow(1.0));

                        if (owner.GetTile(target).discover)
                        {
                            if ((checkTroop.Side != Sides.Enemy && checkTroop.Side != Sides.EnemyAid)
                                || !checkTroop.EffectListContain(15))
                            {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(target)));
                                yield return StartCoroutine(checkTroop.TextAnim(tactic.name));
                            }
                        }
                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 31:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Only troops whose unit has ability 14 are counted, all must be ready,
                        // and they receive effect 52.
                        if (ours[i].unit.AblityIds.Contains(14))
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && count == metCount)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.AblityIds.Contains(14))
                            {
                                ours[i].AddEffect(new TroopEffect(52, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        SoundController.Instance.PlaySound("Effect/UI/join");
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 32:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if ((float)ours[i].MaxPower * 0.85 >= ours[i].currentPower)
                        {
                            metCount++;
                        }
                        if (ours[i].currentMorale <= 30)
                        {
                            otherCount++;
                        }
                    }

                    // Fires when at least 30% are at or below 85% power, or any has morale 30 or
                    // less. Each gains 15% power and 30 morale, clamped to MaxMorale; e.g. morale
                    // 90 of 100 becomes 100.
                    if ((metCount > 0 && ((float)count * 0.3 <= metCount)) || otherCount > 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            StartCoroutine(ours[i].ChangePow(0.15));
                            int preMorale = ours[i].currentMorale;
                            ours[i].currentMorale = Mathf.Clamp(ours[i].currentMorale + 30, 0, ours[i].MaxMorale);

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].MoraleAnim(preMorale, ours[i].currentMorale, tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 33:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Unit Type 1 troops are counted; each gets effect 53 and one extra point
                        // of movement.
                        if (ours[i].unit.Type == 1)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.Type == 1)
                            {
                                ours[i].AddEffect(new TroopEffect(53, 1));
                                ours[i].currentMove++;

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 34:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Troops with a damageType 2 weapon get effect 54.
                        if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.damageType == 2
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.damageType == 2)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.damageType == 2
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.damageType == 2)
                            {
                                ours[i].AddEffect(new TroopEffect(54, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 35:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        // Effect 55 for 1 on every troop.
                        if (!ours[i].actionOver)
                        {
                            metCount++;
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            ours[i].AddEffect(new TroopEffect(55, 1));

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 36:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (ours[i].currentMorale <= 50)
                        {
                            metCount++;
                        }
                        if (ours[i].currentMorale <= 20)
                        {
                            otherCount++;
                        }
                    }

                    // Fires when at least 30% have morale 50 or less, or any has 20 or less; every
                    // troop's morale is refilled to MaxMorale.
                    if ((metCount > 0 && ((float)count * 0.3 <= metCount)) || otherCount > 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            int preMorale = ours[i].currentMorale;
                            ours[i].currentMorale = ours[i].MaxMorale;

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid)
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].MoraleAnim(preMorale, ours[i].currentMorale, tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 37:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        if (ours[i].unit.Type == 3)
                        {
                            count++;
                            if (ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    // Fires only when every unit Type 3 troop has acted; each is made ready again.
                    if (metCount > 0 && count == metCount)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.Type == 3)
                            {
                                ours[i].ReActive();

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 38:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (!ours[i].EffectListContain(15))
                        {
                            metCount++;
                        }
                    }

                    // Counts troops without effect 15, but only unit Type 3 troops are changed:
                    // they get full power and, if they lack it, effect 15 for 100.
                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.Type == 3)
                            {
                                int prePower = ours[i].currentPower;
                                ours[i].currentPower = ours[i].MaxPower;

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        if (!ours[i].EffectListContain(15))
                                        {
                                            SoundController.Instance.PlaySound("Effect/Map/stealth");
                                        }
                                        yield return StartCoroutine(ours[i].PowerAnim(prePower, ours[i].currentPower, tactic.name));
                                    }
                                }

                                if (!ours[i].EffectListContain(15))
                                {
                                    ours[i].AddEffect(new TroopEffect(15, 100));

                                    // A PlayerAid troop keeps showing through diveShow; on other
                                    // sides the sprite and canvas are switched off.
                                    if (ours[i].Side == Sides.PlayerAid)
                                    {
                                        ours[i].diveShow = true;
                                        ours[i].diveTime = 0;
                                    }
                                    else
                                    {
                                        ours[i].sr.enabled = false;
                                        ours[i].canvas.enabled = false;
                                    }

                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 39:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (!ours[i].actionOver)
                        {
                            metCount++;
                        }

                        if (ours[i].MaxPower * 0.1 >= ours[i].currentPower)
                        {
                            otherCount++;
                        }
                    }

                    // Fires only when every troop is ready and none is at or below 10% power. Each
                    // loses 10% power and, if not destroyed, gains effect 56.
                    if (metCount > 0 && count == metCount && otherCount == 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                            yield return StartCoroutine(ours[i].ChangePow(-0.1));

                            if (!ours[i].isDestory)
                            {
                                ours[i].AddEffect(new TroopEffect(56, 1));
                            }

                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 40:
                    yield return StartCoroutine(ITacticNameShow(commanderId));

                    for (int i = enemys.Count - 1; i >= 0; i--)
                    {
                        // Unconditional: every enemy gets effect 11, which stops GetPointAct from
                        // scoring single-target weapon attacks.
                        enemys[i].AddEffect(new TroopEffect(11, 1));

                        if (owner.GetTile(enemys[i].point).discover)
                        {
                            if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) 
                                || !enemys[i].EffectListContain(15))
                            {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                yield return StartCoroutine(enemys[i].TextAnim(tactic.name));
                            }
                        }
                    }

                    yield return new WaitForSeconds(0.3f);

                    break;
                case 41:
                    yield return StartCoroutine(ITacticNameShow(commanderId));

                    for (int i = enemys.Count - 1; i >= 0; i--)
                    {
                        int preMorale = enemys[i].currentMorale;
                        // Unconditional: every enemy loses 30 morale, floored at 0.
                        enemys[i].currentMorale -= 30;

                        if (enemys[i].currentMorale < 0)
                        {
                            enemys[i].currentMorale = 0;
                        }

                        if (owner.GetTile(enemys[i].point).discover)
                        {
                            if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) 
                                || !enemys[i].EffectListContain(15))
                            {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                yield return StartCoroutine(enemys[i].MoraleAnim(preMorale, enemys[i].currentMorale, tactic.name));
                            }
                        }

                        // At 0 morale, a unit with ability 20 only shows text 508; any other plays
                        // DisapearShow.
                        if (enemys[i].currentMorale <= 0)
                        {
                            if (enemys[i].unit.AblityIds.Contains(20))
                            {
                                yield return StartCoroutine(enemys[i].TextAnim(508));
                            }
                            else
                            {
                                yield return StartCoroutine(enemys[i].DisapearShow());

                            }
                        }
                    }

                    yield return new WaitForSeconds(0.3f);

                    break;
                case 42:

                    otherCount = 0;
                    target = new Point(-1, -1);

                    foreach (Point p in owner.tiles.Keys)
                    {
                        // Block score: +1 per non-hidden enemy (+1 more for Type 5), -1 per friend
                        // (-1 more for Type 5), and the best must stay below the enemy count.
                        List<Point> checks = owner.GetCircle(p, 1, true);
                        int checkCount = 0;
                        foreach (Point checkP in checks)
                        {
                            if (owner.GetTile(checkP).troop != null)
                            {
                                if (enemys.Contains(owner.GetTile(checkP).troop))
                                {
                                    if (!owner.GetTile(checkP).troop.EffectListContain(15))
                                    {
                                        checkCount++;

                                        if (owner.GetTile(checkP).troop.unit.Type == 5)
                                        {
                                            checkCount++;
                                        }
                                    }
                                }
                                else if (friends.Contains(owner.GetTile(checkP).troop))
                                {
                                    checkCount--;

                                    if (owner.GetTile(checkP).troop.unit.Type == 5)
                                    {
                                        checkCount--;
                                    }
                                }
                            }
                        }

                        if (checkCount > otherCount && checkCount < enemys.Count)
                        {
                            otherCount = checkCount;
                            target = p;
                        }
                    }



                    if (otherCount > 0 && owner.CheckPoint(target))
                    {
                        List<Point> randomPointA = new List<Point>();
                        List<Point> randomPointB = new List<Point>();

                        // List A holds every empty tile and list B only empty tiles that are not
                        // reefs.
                        foreach (KeyValuePair<Point, MapTile> tile in owner.tiles)
                        {
                            if (tile.Value.troop == null)
                            {
                                randomPointA.Add(tile.Key);
                            }
                            if (tile.Value.troop == null && !tile.Value.isReef)
                            {
                                randomPointB.Add(tile.Key);
                            }
                        }



                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        List<Point> checks = owner.GetCircle(target, 1, true);


                        // Every troop in the chosen block, friend or enemy, is affected: effect 15
                        // is removed, Type 5 units get ChangePow(-2), and all others are moved to
                        // a random empty tile.
                        foreach (Point checkP in checks)
                        {
                            if (owner.GetTile(checkP).troop != null)
                            {
                                Troop checkTroop = owner.GetTile(checkP).troop;
                                yield return StartCoroutine(checkTroop.TextAnim(tactic.name));

                                if (checkTroop.EffectListContain(15))
                                {
                                    yield return StartCoroutine(checkTroop.RemoveDive());
                                }

                                if (checkTroop.unit.Type == 5)
                                {
                                    yield return StartCoroutine(checkTroop.ChangePow(-2));
                                }
                                else
                                {
                                    Point targetPoint = new Point(-1, -1);
                                    // Units with ability 4 may land on reefs (list A); others use
                                    // list B. The chosen tile is removed from both lists so no two
                                    // troops land on the same one.
                                    if (checkTroop.unit.AblityIds.Contains(4))
                                    {
                                        targetPoint = randomPointA[UnityEngine.Random.Range(0, randomPointA.Count)];
                                        randomPointA.Remove(targetPoint);
                                        randomPointB.Remove(targetPoint);
                                    }
                                    else
                                    {
                                        targetPoint = randomPointB[UnityEngine.Random.Range(0, randomPointB.Count)];
                                        randomPointB.Remove(targetPoint);
                                        randomPointA.Remove(targetPoint);
                                    }

                                    yield return StartCoroutine(checkTroop.TroopTransfer(targetPoint));
                                }
                            }



                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 43:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Troops with weapon ability id 4 get effect 57.
                        if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.id == 4
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.id == 4)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.id == 4
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.id == 4)
                            {
                                ours[i].AddEffect(new TroopEffect(57, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 44:
                    yield return StartCoroutine(ITacticNameShow(commanderId));

                    for (int i = enemys.Count - 1; i >= 0; i--)
                    {
                        // Unconditional: every enemy loses 30% energy, started without waiting.
                        StartCoroutine(enemys[i].ChangeEn(-0.3));

                        if (owner.GetTile(enemys[i].point).discover)
                        {
                            if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) 
                                || !enemys[i].EffectListContain(15))
                            {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                yield return StartCoroutine(enemys[i].TextAnim(tactic.name));
                            }
                        }
                    }

                    yield return new WaitForSeconds(0.3f);
                    break;
                case 45:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Troops with weapon ability id 10 get effect 58.
                        if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.id == 10
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.id == 10)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.id == 10
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.id == 10)
                            {
                                ours[i].AddEffect(new TroopEffect(58, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 46:
                    otherCount = 0;
                    target = new Point(-1, -1);

                    foreach (Point p in owner.tiles.Keys)
                    {
                        List<Point> checks = owner.GetCircle(p, 1, true);
                        int checkCount = 0;
                        foreach (Point checkP in checks)
                        {
                            // Block score counts non-hidden, non-organic enemies and must stay
                            // below the enemy count.
                            if (owner.GetTile(checkP).troop != null && !owner.GetTile(checkP).troop.EffectListContain(15) && enemys.Contains(owner.GetTile(checkP).troop) && !owner.GetTile(checkP).troop.unit.Organism)
                            {
                                checkCount++;
                            }
                        }
                        if (checkCount > otherCount && checkCount < enemys.Count)
                        {
                            otherCount = checkCount;
                            target = p;
                        }
                    }



                    if (otherCount > 0 && owner.CheckPoint(target))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        List<Point> checks = owner.GetCircle(target, 1, true);

                        foreach (Point checkP in checks)
                        {
                            if (owner.GetTile(checkP).troop != null && enemys.Contains(owner.GetTile(checkP).troop) && !owner.GetTile(checkP).troop.unit.Organism)
                            {
                                Troop checkTroop = owner.GetTile(checkP).troop;
                                // Each non-organic enemy in the block gets effect 3 for 3, which
                                // blocks its weapons and abilities in GetPointAct and its counters
                                // in AIFight.
                                checkTroop.AddEffect(new TroopEffect(3, 3));


                                if (owner.GetTile(checkP).discover)
                                {
                                    if ((checkTroop.Side != Sides.Enemy && checkTroop.Side != Sides.EnemyAid) 
                                        || !checkTroop.EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(checkP)));
                                        yield return StartCoroutine(checkTroop.TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 47:
                    otherCount = 0;
                    foreach (Troop t in ours)
                    {
                        foreach (Point p in owner.GetCircle(t.point, 1, true))
                        {
                            // Counts non-organic enemies around each of our troops, plus 1 for
                            // each armed one.
                            if (owner.GetTile(p).troop != null && !owner.GetTile(p).troop.unit.Organism && enemys.Contains(owner.GetTile(p).troop))
                            {
                                otherCount++;

                                if (owner.GetTile(p).troop.Weapons[0] != null || owner.GetTile(p).troop.Weapons[1] != null)
                                {
                                    otherCount++;
                                }
                            }
                        }
                        // Triggers once the running count reaches 2. otherCount is not reset per troop, so
                        // neighbours of different troops add up.
                        if (otherCount >= 2)
                        {
                            break;
                        }
                    }



                    if (otherCount >= 2)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));


                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            Point nearPoint;
                            // Each non-organic enemy directly above, below, left or right of any
                            // of our troops is turned with Betray for 1; a troop already turned is
                            // no longer an enemy for later checks.
                            if (owner.CheckPoint(ours[i].point.Up) && owner.GetTile(ours[i].point.Up).troop != null && !owner.GetTile(ours[i].point.Up).troop.unit.Organism && ours[i].CheckEnemy(owner.GetTile(ours[i].point.Up).troop))
                            {
                                nearPoint = ours[i].point.Up;
                                Betray(owner.GetTile(nearPoint).troop, 1);

                                if (owner.GetTile(nearPoint).discover)
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(nearPoint)));
                                    SoundController.Instance.PlaySound("Effect/UI/join");
                                    yield return StartCoroutine(owner.GetTile(nearPoint).troop.TextAnim(tactic.name));
                                }
                            }
                            if (owner.CheckPoint(ours[i].point.Down) && owner.GetTile(ours[i].point.Down).troop != null && !owner.GetTile(ours[i].point.Down).troop.unit.Organism && ours[i].CheckEnemy(owner.GetTile(ours[i].point.Down).troop))
                            {
                                nearPoint = ours[i].point.Down;
                                Betray(owner.GetTile(nearPoint).troop, 1);

                                if (owner.GetTile(nearPoint).discover)
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(nearPoint)));
                                    SoundController.Instance.PlaySound("Effect/UI/join");
                                    yield return StartCoroutine(owner.GetTile(nearPoint).troop.TextAnim(tactic.name));
                                }
                            }
                            if (owner.CheckPoint(ours[i].point.Left) && owner.GetTile(ours[i].point.Left).troop != null && !owner.GetTile(ours[i].point.Left).troop.unit.Organism && ours[i].CheckEnemy(owner.GetTile(ours[i].point.Left).troop))
                            {
                                nearPoint = ours[i].point.Left;
                                Betray(owner.GetTile(nearPoint).troop, 1);

                                if (owner.GetTile(nearPoint).discover)
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(nearPoint)));
                                    SoundController.Instance.PlaySound("Effect/UI/join");
                                    yield return StartCoroutine(owner.GetTile(nearPoint).troop.TextAnim(tactic.name));
                                }
                            }
                            if (owner.CheckPoint(ours[i].point.Right) && owner.GetTile(ours[i].point.Right).troop != null && !owner.GetTile(ours[i].point.Right).troop.unit.Organism && ours[i].CheckEnemy(owner.GetTile(ours[i].point.Right).troop))
                            {
                                nearPoint = ours[i].point.Right;
                                Betray(owner.GetTile(nearPoint).troop, 1);

                                if (owner.GetTile(nearPoint).discover)
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(nearPoint)));
                                    SoundController.Instance.PlaySound("Effect/UI/join");
                                    yield return StartCoroutine(owner.GetTile(nearPoint).troop.TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 48:
                    metCount = 0;
                    for (int i = enemys.Count - 1; i >= 0; i--)
                    {
                        // Fires only if at least one enemy carries effect 15; every such enemy
                        // then has it removed, awaited one by one.
                        if (enemys[i].EffectListContain(15))
                        {
                            metCount++;
                            break;
                        }
                    }
                    if (metCount > 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = enemys.Count - 1; i >= 0; i--)
                        {
                            if (enemys[i].EffectListContain(15))
                            {

                                if (owner.GetTile(enemys[i].point).discover)
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                }
                                yield return StartCoroutine(enemys[i].RemoveDive());
                            }
                        }
                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 49:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        // Effect 59 for 1 on every troop.
                        if (!ours[i].actionOver)
                        {
                            metCount++;
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            ours[i].AddEffect(new TroopEffect(59, 1));

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 50:
                    metCount = 0;
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Fires when any of our flagships is still ready; every flagship then gets
                        // effect 60 for 3.
                        if (ours[i].unit.flagShip && !ours[i].actionOver)
                        {
                            metCount++;
                        }
                    }

                    if (metCount > 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));
                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.flagShip)
                            {
                                ours[i].AddEffect(new TroopEffect(60, 3));


                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 51:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Troops with a damageType 1 weapon get effect 40.
                        if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.damageType == 1
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.damageType == 1)
                        {
                            count++;
                            if (!ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.damageType == 1
                            || ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.damageType == 1)
                            {
                                ours[i].AddEffect(new TroopEffect(40, 1));

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 52:
                    yield return StartCoroutine(ITacticNameShow(commanderId));

                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Unconditional: effect 61 for 2 on every troop.
                        ours[i].AddEffect(new TroopEffect(61, 2));


                        if (owner.GetTile(ours[i].point).discover)
                        {
                            if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                || !ours[i].EffectListContain(15))
                            {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                            }
                        }
                    }

                    yield return new WaitForSeconds(0.3f);
                    break;
                case 53:
                    otherCount = 0;
                    target = new Point(-1, -1);

                    foreach (Point p in owner.tiles.Keys)
                    {
                        List<Point> checks = owner.GetCircle(p, 1, true);
                        int checkCount = 0;
                        foreach (Point checkP in checks)
                        {
                            // Block score counts visible organic enemies that are not flagships,
                            // +1 more for armed ones, and must stay below the enemy count.
                            if (owner.GetTile(checkP).troop != null && enemys.Contains(owner.GetTile(checkP).troop) && !owner.GetTile(checkP).troop.EffectListContain(15) && owner.GetTile(checkP).troop.unit.Organism && !owner.GetTile(checkP).troop.unit.flagShip)
                            {
                                checkCount++;
                                if (owner.GetTile(checkP).troop.Weapons[0] != null || owner.GetTile(checkP).troop.Weapons[1] != null)
                                {
                                    checkCount++;
                                }
                            }
                        }
                        if (checkCount > otherCount && checkCount < enemys.Count)
                        {
                            otherCount = checkCount;
                            target = p;
                        }
                    }

                    if (otherCount > 0 && owner.CheckPoint(target))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        List<Point> checks = owner.GetCircle(target, 1, true);

                        foreach (Point checkP in checks)
                        {
                            if (owner.GetTile(checkP).troop != null && enemys.Contains(owner.GetTile(checkP).troop) && owner.GetTile(checkP).troop.unit.Organism && !owner.GetTile(checkP).troop.unit.flagShip)
                            {
                                Troop checkTroop = owner.GetTile(checkP).troop;

                                if (owner.GetTile(checkP).discover)
                                {
                                    if ((checkTroop.Side != Sides.Enemy && checkTroop.Side != Sides.EnemyAid) 
                                        || !checkTroop.EffectListContain(15))
                                    {
                                        SoundController.Instance.PlaySound("Effect/UI/join");
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(checkP)));
                                        yield return StartCoroutine(checkTroop.TextAnim(tactic.name));
                                    }
                                }
                                // Each such enemy gets effect 62 for 3 and is moved to the acting
                                // side and its faction, like Betray but without removing effect
                                // 15.
                                checkTroop.AddEffect(new TroopEffect(62, 3));

                                checkTroop.tempSide = owner.sideTurn[owner.currentSide];
                                switch (checkTroop.tempSide)
                                {
                                    case Sides.Player:
                                        checkTroop.tempFaction = owner.playerFactionId;
                                        break;
                                    case Sides.PlayerAid:
                                        checkTroop.tempFaction = owner.playerAidFactionId;
                                        break;
                                    case Sides.Enemy:
                                        checkTroop.tempFaction = owner.enemyFactionId;
                                        break;
                                    case Sides.EnemyAid:
                                        checkTroop.tempFaction = owner.enemyAidFactionId;
                                        break;
                                }
                                checkTroop.ReActive();
                                owner.SetTroopSprite(checkTroop);
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 54:
                    otherCount = 0;
                    target = new Point(-1, -1);

                    foreach (Point p in owner.tiles.Keys)
                    {
                        List<Point> checks = owner.GetCircle(p, 1, true);
                        int checkCount = 0;
                        foreach (Point checkP in checks)
                        {
                            // Block score: +1 per friend, +1 more if it is still ready and +1 more
                            // for a flagship; e.g. one ready flagship scores 3.
                            if (owner.GetTile(checkP).troop != null && friends.Contains(owner.GetTile(checkP).troop))
                            {
                                checkCount++;
                                if (!owner.GetTile(checkP).troop.actionOver)
                                {
                                    checkCount++;
                                }

                                if (owner.GetTile(checkP).troop.unit.flagShip)
                                {
                                    checkCount++;
                                }
                            }
                        }
                        if (checkCount > otherCount)
                        {
                            otherCount = checkCount;
                            target = p;
                        }
                    }

                    // Fires only above 2; every friend in that block gets effect 63.
                    if (otherCount > 2 && owner.CheckPoint(target))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        List<Point> checks = owner.GetCircle(target, 1, true);


                        foreach (Point checkP in checks)
                        {
                            if (owner.GetTile(checkP).troop != null && friends.Contains(owner.GetTile(checkP).troop))
                            {
                                Troop checkTroop = owner.GetTile(checkP).troop;
                                checkTroop.AddEffect(new TroopEffect(63, 1));


                                if (owner.GetTile(checkP).discover)
                                {
                                    if ((checkTroop.Side != Sides.Enemy && checkTroop.Side != Sides.EnemyAid) 
                                        || !checkTroop.EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(checkP)));
                                        yield return StartCoroutine(checkTroop.TextAnim(tactic.name));
                                    }
                                }
                            }

                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 55:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Fires only when every unit Type 4 troop has acted; each is made ready
                        // again.
                        if (ours[i].unit.Type == 4)
                        {
                            count++;
                            if (ours[i].actionOver)
                            {
                                metCount++;
                            }
                        }
                    }

                    if (metCount > 0 && count == metCount)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            if (ours[i].unit.Type == 4)
                            {
                                ours[i].ReActive();

                                if (owner.GetTile(ours[i].point).discover)
                                {
                                    if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                        || !ours[i].EffectListContain(15))
                                    {
                                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                        yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                    }
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 56:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        // Ready troops with morale above 30 must make up at least 70%; every troop
                        // then gets effect 67.
                        if (!ours[i].actionOver && ours[i].currentMorale > 30)
                        {
                            metCount++;
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            ours[i].AddEffect(new TroopEffect(67, 1));

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 57:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        // Fires if any troop has morale 50 or less; each gains 10% power and 50
                        // morale, clamped to MaxMorale.
                        if (ours[i].currentMorale <= 50)
                        {
                            otherCount++;
                        }
                    }

                    if (otherCount > 0)
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            StartCoroutine(ours[i].ChangePow(0.1));
                            int preMorale = ours[i].currentMorale;
                            ours[i].currentMorale = Mathf.Clamp(ours[i].currentMorale + 50, 0, ours[i].MaxMorale);

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].MoraleAnim(preMorale, ours[i].currentMorale, tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 58:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        // Effect 68 for 1 on every troop.
                        if (!ours[i].actionOver)
                        {
                            metCount++;
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            ours[i].AddEffect(new TroopEffect(68, 1));

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                case 59:
                    yield return StartCoroutine(ITacticNameShow(commanderId));

                    // Unconditional: a PlayerAid turn zeroes the enemy and enemy-aid tactic
                    // points; an Enemy or EnemyAid turn zeroes the player and player-aid ones.
                    if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid)
                    {
                        owner.enemyTP = 0;
                        owner.enemyAidTP = 0;
                    }
                    else
                    {
                        owner.playerTP = 0;
                        owner.playerAidTP = 0;
                    }

                    yield return new WaitForSeconds(0.3f);
                    break;
                case 60:
                    for (int i = ours.Count - 1; i >= 0; i--)
                    {
                        count++;
                        if (!ours[i].actionOver)
                        {
                            metCount++;
                        }
                    }

                    if (metCount > 0 && ((float)count * 0.7 <= metCount))
                    {
                        yield return StartCoroutine(ITacticNameShow(commanderId));

                        for (int i = ours.Count - 1; i >= 0; i--)
                        {
                            // Every troop gets effect 69, and all but Type 5 have their movement
                            // set to MaxMove plus 2.
                            ours[i].AddEffect(new TroopEffect(69, 1));
                            if (ours[i].unit.Type != 5)
                            {
                                ours[i].currentMove = ours[i].MaxMove + 2;
                            }

                            if (owner.GetTile(ours[i].point).discover)
                            {
                                if ((ours[i].Side != Sides.Enemy && ours[i].Side != Sides.EnemyAid) 
                                    || !ours[i].EffectListContain(15))
                                {
                                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(ours[i].point)));
                                    yield return StartCoroutine(ours[i].TextAnim(tactic.name));
                                }
                            }
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    break;
                case 61:
                    yield return StartCoroutine(ITacticNameShow(commanderId));

                    for (int i = enemys.Count - 1; i >= 0; i--)
                    {
                        // Unconditional: every non-organic enemy without effect 15 is turned with
                        // Betray for 1.
                        if (!enemys[i].unit.Organism && !enemys[i].EffectListContain(15))
                        {
                            if (owner.GetTile(enemys[i].point).discover)
                            {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                SoundController.Instance.PlaySound("Effect/UI/join");
                                yield return StartCoroutine(enemys[i].TextAnim(tactic.name));
                            }
                            Betray(enemys[i], 1);
                        }
                    }


                    yield return new WaitForSeconds(0.3f);
                    break;
            }

            // A tactic may have destroyed or turned troops, so the end check follows any tactic
            // that ran.
            CheckBattleEnd();
        }
    }

    IEnumerator ITacticNameShow(int commander)
    {
        Commander co = Informations.Instance.GetCommander(commander);
        // The acting side's tactic points are cleared before the banner plays, so the tactic
        // counts as spent even if the rest is interrupted.
        owner.TPClear(owner.sideTurn[owner.currentSide]);

        owner.UIMask.SetActive(true);
        // The banner starts flattened to zero height, opens in 0.1 s, stays 2 s and closes in 0.1
        // s; owner.UIMask is switched on here and not switched off in this method.
        owner.tacticsShow.GetComponent<RectTransform>().localScale = new Vector3(1, 0, 1);
        owner.tacticsShow.gameObject.SetActive(true);
        owner.tacticsShow.Show(co.tactics);
        owner.tacticsShow.GetComponent<RectTransform>().ScaleTo(new Vector3(1, 1, 1), 0.1f);

        yield return new WaitForSeconds(2);

        owner.tacticsShow.GetComponent<RectTransform>().ScaleTo(new Vector3(1, 0, 1), 0.1f);
        yield return new WaitForSeconds(0.1f);


        owner.tacticsShow.gameObject.SetActive(false);
        //语音提示
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(commander, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTactics(co.tactics).speaking), null, true));
    }

    void Betray(Troop target, int time)
    {
        // Effect 65 runs for time turns; tempSide and tempFaction point the troop to the acting
        // side and its faction.
        target.AddEffect(new TroopEffect(65, time));
        target.tempSide = owner.sideTurn[owner.currentSide];
        switch (target.tempSide)
        {
            case Sides.Player:
                target.tempFaction = owner.playerFactionId;
                break;
            case Sides.PlayerAid:
                target.tempFaction = owner.playerAidFactionId;
                break;
            case Sides.Enemy:
                target.tempFaction = owner.enemyFactionId;
                break;
            case Sides.EnemyAid:
                target.tempFaction = owner.enemyAidFactionId;
                break;
        }

        // A turned troop loses effect 15 through RemoveDive, started without waiting.
        if (target.EffectListContain(15))
        {
            StartCoroutine(target.RemoveDive());
        }

        // The sprite is refreshed to show the new side, and ReActive is called last.
        owner.SetTroopSprite(target);
        target.ReActive();
    }
}
