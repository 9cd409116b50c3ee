/*
 * Handles grid overlays, movement and faction defeat for the strategy map. The grid builders clear
 * and refill the child objects of the overlay transforms around selectPoint, and ClearGrid empties
 * all of them. GetMoveRange floods outward from a fleet using PointMoveCost. GetMovePoints lists
 * the cells it reaches, and IMovePath walks its parent links back to animate a move cell by cell.
 * RunPath slides a fleet straight to a target instead. IFactionFallResult removes a defeated
 * faction's fleets, may hand one of its designs to the winner through GetOtherUnit, and plays the
 * matching dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class StrategyController : StateMachine
{
    /// <summary>
    /// Rebuilds the enemy-target overlay on the cells next to selectPoint. Only the target and
    /// fleet layers are emptied here; the move layer is left as it is, and CreateSelectGrid runs
    /// last.
    /// </summary>
    public void CreateAttackGrid()
    {
        // The index walk runs from the last child down, so each GetChild(i) stays valid while the
        // loop destroys children.
        for (int i = targetGridBack.childCount - 1; i >= 0; i--)
        {
            Destroy(targetGridBack.GetChild(i).gameObject);
        }
        for (int j = fleetGridBack.childCount - 1; j >= 0; j--)
        {
            Destroy(fleetGridBack.GetChild(j).gameObject);
        }
        // With radius 1 and no center, this yields at most the four orthogonal neighbours that lie
        // on the map.
        List<Point> circle = GetCircle(selectPoint, 1, hasCenter: false);
        for (int i = circle.Count - 1; i >= 0; i--)
        {
            GameObject marker = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/fleetTarget/fleetTargetEnemy"));
            marker.transform.SetParent(targetGridBack, worldPositionStays: false);
            marker.GetComponent<Transform>().localPosition = PointtoPos(circle[i]);
            // Any neighbour holding a fleet gets a fleet tag, whichever faction that fleet belongs
            // to.
            if (GetStrategyPoint(circle[i]).fleet != null)
            {
                CreateFleetTag(GetStrategyPoint(circle[i]).fleet);
            }
        }
        CreateSelectGrid();
    }

    /// <summary>
    /// Same steps as CreateAttackGrid, but it places the ally marker prefab.
    /// </summary>
    public void CreateFriendGrid()
    {
        for (int i = targetGridBack.childCount - 1; i >= 0; i--)
        {
            Destroy(targetGridBack.GetChild(i).gameObject);
        }
        for (int j = fleetGridBack.childCount - 1; j >= 0; j--)
        {
            Destroy(fleetGridBack.GetChild(j).gameObject);
        }
        List<Point> circle = GetCircle(selectPoint, 1, hasCenter: false);
        for (int i = circle.Count - 1; i >= 0; i--)
        {
            GameObject marker = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/fleetTarget/fleetTagetAlly"));
            marker.transform.SetParent(targetGridBack, worldPositionStays: false);
            marker.GetComponent<Transform>().localPosition = PointtoPos(circle[i]);
            if (GetStrategyPoint(circle[i]).fleet != null)
            {
                CreateFleetTag(GetStrategyPoint(circle[i]).fleet);
            }
        }
        CreateSelectGrid();
    }

    /// <summary>
    /// Empties all four overlay layers; IMovePath calls this once a move has finished.
    /// </summary>
    public void ClearGrid()
    {
        for (int i = moveGridBack.childCount - 1; i >= 0; i--)
        {
            Destroy(moveGridBack.GetChild(i).gameObject);
        }
        for (int i = fleetGridBack.childCount - 1; i >= 0; i--)
        {
            Destroy(fleetGridBack.GetChild(i).gameObject);
        }
        for (int i = targetGridBack.childCount - 1; i >= 0; i--)
        {
            Destroy(targetGridBack.GetChild(i).gameObject);
        }
        for (int i = selectGridBack.childCount - 1; i >= 0; i--)
        {
            Destroy(selectGridBack.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Collects the diamond of cells within Manhattan distance radius of origin, skipping cells
    /// that fail CheckPoint. Example: origin (5,5) with radius 1 gives (4,5), (5,4), (5,5), (5,6)
    /// and (6,5), and then (5,5) is dropped.
    /// </summary>
    public List<Point> GetCircle(Point origin,int radius, bool hasCenter = false)
    {
        List<Point> points = new List<Point>();
        for (int i = -radius; i <= radius; i++)
        {
            for (int j = -(radius - Mathf.Abs(i)); j <= radius - Mathf.Abs(i); j++)
            {
                Point point = new Point(origin.x + i, origin.y + j);
                if (CheckPoint(point))
                {
                    points.Add(point);
                }
            }
        }
        // Remove has no effect when origin is not in the list, so an off-map origin leaves the
        // result unchanged.
        if (!hasCenter)
        {
            points.Remove(origin);
        }
        return points;
    }

    /// <summary>
    /// Flood fill of reachable cells. frontier holds the open cells and settled the settled ones;
    /// each entry keeps the move left and the cell it was reached from, which IMovePath walks back.
    /// Example: Move 3 over cells of cost 1 reaches distance 3 with 0 left; over cells of cost 0.5
    /// it reaches distance 6.
    /// </summary>
    public Dictionary<Point, MoveRange> GetMoveRange(Fleet fleet)
    {
        // A player-faction fleet that has acted, or whose moveBackPoint is on the map because
        // IMovePath set it, gets an empty range. Fleets of other factions skip this check.
        if (fleet.actOver || CheckPoint(fleet.moveBackPoint))
        {
            if (fleet.faction == Controller.playFaction)
            {
                return new Dictionary<Point, MoveRange>();
            }
        }
        Dictionary<Point, MoveRange> frontier = new Dictionary<Point, MoveRange>();
        Dictionary<Point, MoveRange> settled = new Dictionary<Point, MoveRange>();
        // The start cell carries the marker parent (-1,-1) and the full Move. It is settled in the
        // first pass, so it is always a key of the result.
        frontier.Add(fleet.point, new MoveRange(new Point(-1, -1), fleet.Move));
        while (frontier.Count > 0)
        {
            // Snapshot of the frontier, since frontier is changed while this pass runs.
            List<Point> snapshot = new List<Point>(frontier.Keys);
            for (int k = snapshot.Count - 1; k >= 0; k--)
            {
                Point[] neighbours = new Point[4]
                {
                    snapshot[k].Up,
                    snapshot[k].Down,
                    snapshot[k].Left,
                    snapshot[k].Right
                };
                for (int i = 0; i < 4; i++)
                {
                    // A settled cell is never reopened, so a cheaper route found in a later pass
                    // does not change it.
                    if (!settled.ContainsKey(neighbours[i]))
                    {
                        // A cost of 100 makes moveLeft negative for any fleet with Move below 100,
                        // which keeps that cell out of the range.
                        double moveLeft = frontier[snapshot[k]].moveLeft - PointMoveCost(fleet, neighbours[i]);
                        if (moveLeft >= 0.0)
                        {
                            if (frontier.ContainsKey(neighbours[i]))
                            {
                                // When two open cells reach the same neighbour, the parent that
                                // leaves more move wins; on a tie the first one stays.
                                if (moveLeft > frontier[neighbours[i]].moveLeft)
                                {
                                    frontier[neighbours[i]] = new MoveRange(snapshot[k], moveLeft);
                                }
                            }
                            else
                            {
                                frontier.Add(neighbours[i], new MoveRange(snapshot[k], moveLeft));
                            }
                        }
                    }
                }
                // Each snapshot cell is settled after one pass of expansion, so the loop ends once
                // a pass adds no new open cells.
                settled.Add(snapshot[k], frontier[snapshot[k]]);
                frontier.Remove(snapshot[k]);
            }
        }
        return settled;
    }

    public List<Point> GetMovePoints(Fleet fleet, bool target)
    {
        List<Point> points = new List<Point>(GetMoveRange(fleet).Keys);
        // With target set, cells holding any fleet are dropped, so the list keeps only cells where
        // the fleet can end its move.
        if (points.Count > 0 & target)
        {
            for (int i = points.Count - 1; i >= 0; i--)
            {
                if (GetStrategyPoint(points[i]).fleet != null)
                {
                    points.Remove(points[i]);
                }
            }
        }
        return points;
    }

    /// <summary>
    /// The checks run in order and the first match returns: off-map, then blocking fleet, then
    /// planet, then lane, then the default.
    /// </summary>
    public double PointMoveCost(Fleet fleet, Point point)
    {
        if (!CheckPoint(point))
        {
            return 100.0;
        }
        StrategyPoint strategyPoint = GetStrategyPoint(point);
        Faction faction = Informations.Instance.GetFaction(fleet.faction);
        if (strategyPoint.fleet != null)
        {
            // A cell held by a fleet of another faction that is not a friend blocks movement. Own
            // and friendly fleets can be passed through.
            if (strategyPoint.fleet.faction != fleet.faction && !faction.CheckFriend(strategyPoint.fleet.faction))
            {
                return 100.0;
            }
        }
        Planet planet = strategyPoint.planet;
        if (planet != null)
        {
            // An enemy planet blocks only when FortCount is above 0. An enemy planet without forts
            // falls through to the lane and default checks. An own or friendly planet costs 0.5.
            if (planet.faction != fleet.faction && !faction.CheckFriend(planet.faction))
            {
                if (planet.FortCount() > 0)
                {
                    return 100.0;
                }
            }
            else if (planet.faction == fleet.faction || faction.CheckFriend(planet.faction))
            {
                return 0.5;
            }
        }
        if (strategyPoint.lane > 0)
        {
            Planet lanePlanet1 = Informations.Instance.GetPlanet(Informations.Instance.GetLane(strategyPoint.lane).planet1);
            Planet lanePlanet2 = Informations.Instance.GetPlanet(Informations.Instance.GetLane(strategyPoint.lane).planet2);
            // A lane costs 0.5 only when both end planets are own or friendly and CheckSeige
            // returns -1 for both of them.
            if ((fleet.faction == lanePlanet1.faction || faction.CheckFriend(lanePlanet1.faction)) && (fleet.faction == lanePlanet2.faction || faction.CheckFriend(lanePlanet2.faction)) && CheckSeige(lanePlanet1) == -1 && CheckSeige(lanePlanet2) == -1)
            {
                return 0.5;
            }
        }
        return 1.0;
    }

    /// <summary>
    /// Animates a fleet along the parent chain from GetMoveRange and then moves its map occupancy
    /// to point. point must be a key of the range, or the dictionary indexer throws.
    /// </summary>
    public IEnumerator IMovePath(Fleet fleet, Point point)
    {
        if (fleet.point != point)
        {
            Dictionary<Point, MoveRange> range = GetMoveRange(fleet);
            // Setting moveBackPoint to a valid cell is what makes GetMoveRange return an empty
            // range for this player fleet afterwards.
            fleet.moveBackPoint = new Point(fleet.point.x, fleet.point.y);
            List<Point> path = new List<Point>();
            Point previous = fleet.point;
            Point key;
            // Walks the parents back from point until the parent is the start cell. Example: for a
            // route A, B, C with the fleet at A, range[C].previous is B, so C is added;
            // range[B].previous is A, so the loop stops and B is added. After the reverse, the
            // path is B, C.
            for (key = point; range[key].previous != previous; key = range[key].previous)
            {
                path.Add(key);
            }
            path.Add(key);
            path.Reverse();
            StrategyPoint strategyPoint = GetStrategyPoint(previous);
            // The start cell is cleared before the animation, and its planet controller refreshes
            // through Show.
            strategyPoint.fleet = null;
            if (strategyPoint.planet != null)
            {
                strategyPoint.planet.controller.Show();
            }
            for (int i = 0; i < path.Count; i++)
            {
                Vector3 cellPos = PointtoPos(path[i]);
                float duration = 0.02f;
                // Each cell takes 0.05 s for the player faction and 0.02 s for others.
                if (fleet.faction == Controller.playFaction)
                {
                    duration = 0.05f;
                }
                fleet.controller.transform.MoveToLocal(cellPos, duration);
                yield return new WaitForSeconds(duration);
            }
            if (fleet.faction == Controller.playFaction)
            {
                yield return StartCoroutine(MoveCam(fleet.controller.transform.position));
            }
            // The destination cell is taken only after the animation and any camera move have
            // finished.
            fleet.point = point;
            StrategyPoint strategyPoint2 = GetStrategyPoint(point);
            strategyPoint2.fleet = fleet;
            if (strategyPoint2.planet != null)
            {
                strategyPoint2.planet.controller.Show();
            }
            fleet.controller.SortingOrder();
            ClearGrid();
        }
    }

    /// <summary>
    /// Slides the fleet in a straight line, ignoring terrain costs and parent chains, and then
    /// updates occupancy.
    /// </summary>
    public IEnumerator RunPath(Fleet fleet, Point target)
    {
        if (fleet.point != target)
        {
            int distance = fleet.point.Distance(target);
            // Example: a distance of 2 gives 10 steps. Each step covers a tenth of the world
            // distance and is followed by a 0.01 s wait.
            int steps = 5 * distance;
            Vector3 startPos = PointtoPos(fleet.point);
            Vector3 targetPos = PointtoPos(target);
            Point start = fleet.point;
            float stepLength = Vector3.Distance(startPos, targetPos) / (float)steps;
            for (int i = 0; i < steps; i++)
            {
                // MoveTowards never overshoots, so the last step lands exactly on targetPos.
                fleet.controller.transform.localPosition = Vector3.MoveTowards(fleet.controller.transform.localPosition, targetPos, stepLength);
                yield return new WaitForSeconds(0.01f);
            }
            if (fleet.faction == Controller.playFaction)
            {
                yield return StartCoroutine(MoveCam(fleet.controller.transform.position));
            }
            // Unlike IMovePath, the start cell is cleared only after the slide.
            StrategyPoint strategyPoint = GetStrategyPoint(start);
            strategyPoint.fleet = null;
            if (strategyPoint.planet != null)
            {
                strategyPoint.planet.controller.Show();
            }
            fleet.point = target;
            StrategyPoint strategyPoint2 = GetStrategyPoint(target);
            strategyPoint2.fleet = fleet;
            if (strategyPoint2.planet != null)
            {
                strategyPoint2.planet.controller.Show();
            }
            fleet.controller.SortingOrder();
        }
    }

    /// <summary>
    /// Ends defeatFaction in one of two ways. When diplomacy is true, its planets pass to the
    /// winner. Otherwise its planets are left untouched. In both cases its fleets are removed, a
    /// design may be granted, and dialogue follows.
    /// </summary>
    public IEnumerator IFactionFallResult(int winFaction, int defeatFaction, bool diplomacy)
    {
        Faction winner = Informations.Instance.GetFaction(winFaction);
        Faction defeat = Informations.Instance.GetFaction(defeatFaction);
        if (diplomacy)
        {
            // The lower menu slides down over 0.2 s and is then hidden, so it is out of the way
            // before the dialogue starts.
            if (strategyDownUI.gameObject.activeSelf)
            {
                strategyDownUI.AnchorTo(downMenuTransformDown, 0.2f);
                yield return new WaitForSeconds(0.2f);
                strategyDownUI.gameObject.SetActive(value: false);
            }
            foreach (int planet in defeat.planets)
            {
                // Each transferred planet loses its governor and is added to the winner's planet
                // list.
                Informations.Instance.GetPlanet(planet).governor = 0;
                Informations.Instance.GetPlanet(planet).faction = winFaction;
                winner.planets.Add(planet);
            }
            winner.ModifyPrestige(-50);
            defeat.active = 2;
            // The reverse walk reads each fleet while the list stays whole; the list is cleared in
            // one go afterwards.
            for (int i = defeat.fleets.Count - 1; i >= 0; i--)
            {
                Fleet fleet = defeat.fleets[i];
                fleet.status = 0;
                fleet.lost = 3;
                fleet.deadPoint = fleet.point;
                // Only a fleet that stands on the map frees its cell and triggers CheckSeige on a
                // planet there.
                if (CheckPoint(fleet.point))
                {
                    StrategyPoint strategyPoint = GetStrategyPoint(fleet.point);
                    strategyPoint.fleet = null;
                    if (strategyPoint.planet != null)
                    {
                        strategyPoint.planet.controller.CheckSeige();
                    }
                    fleet.point = new Point(-1, -1);
                }
                // Unity's bool conversion is false for a missing or destroyed controller, so only
                // live objects are destroyed.
                if ((bool)fleet.controller)
                {
                    Destroy(fleet.controller.gameObject);
                }
                // Every fleet commander except the defeated leader becomes the winner's prisoner.
                if (fleet.commander != defeat.leader)
                {
                    winner.prisoners.Add(fleet.commander);
                }
            }
            defeat.fleets.Clear();
            defeat.DiplomacyDie();
            // FactionFleetOut runs only in this diplomacy branch, before the fleets and planets
            // are rebuilt.
            FactionFleetOut(winFaction);
            CreateFleets();
            CreatePlanets();
            // The design is chosen after the fleets are removed but from the defeated faction's
            // lists, which this method reads as they stand.
            int otherUnit = GetOtherUnit(winner, defeat);
            if (otherUnit > 0)
            {
                winner.AddBuildableUnits(otherUnit);
            }
            string menuName = "";
            // This leader id takes priority over the per-faction switch.
            if (defeat.leader == 61)
            {
                menuName = LanguageCollect.Instance.GetMenuName(3214, LanguageCollect.Instance.GetMenuName(winner.leaderTitle), LanguageCollect.Instance.GetMenuName(winner.leaderTitle));
            }
            else
            {
                // Faction ids without a case, such as 16, leave menuName empty.
                switch (defeatFaction)
                {
                case 1:
                    menuName = LanguageCollect.Instance.GetMenuName(2705, LanguageCollect.Instance.GetMenuName(winner.leaderTitle));
                    break;
                case 2:
                    menuName = LanguageCollect.Instance.GetMenuName(2706);
                    break;
                case 3:
                    menuName = LanguageCollect.Instance.GetMenuName(2707, LanguageCollect.Instance.GetMenuName(winner.leaderTitle));
                    break;
                case 4:
                    menuName = LanguageCollect.Instance.GetMenuName(2708);
                    break;
                case 5:
                    menuName = LanguageCollect.Instance.GetMenuName(2709, LanguageCollect.Instance.GetMenuName(winner.leaderTitle));
                    break;
                case 6:
                    menuName = LanguageCollect.Instance.GetMenuName(2710, LanguageCollect.Instance.GetMenuName(winner.leaderTitle));
                    break;
                case 7:
                    menuName = LanguageCollect.Instance.GetMenuName(2711, LanguageCollect.Instance.GetMenuName(winner.leaderTitle));
                    break;
                case 8:
                    menuName = LanguageCollect.Instance.GetMenuName(2712, LanguageCollect.Instance.GetMenuName(winner.leaderTitle));
                    break;
                case 9:
                    menuName = LanguageCollect.Instance.GetMenuName(2713, LanguageCollect.Instance.GetMenuName(winner.leaderTitle));
                    break;
                case 10:
                    menuName = LanguageCollect.Instance.GetMenuName(2714, LanguageCollect.Instance.GetMenuName(winner.leaderTitle));
                    break;
                case 11:
                    menuName = LanguageCollect.Instance.GetMenuName(2715, LanguageCollect.Instance.GetMenuName(winner.leaderTitle));
                    break;
                case 12:
                    menuName = LanguageCollect.Instance.GetMenuName(2716);
                    break;
                case 13:
                    menuName = LanguageCollect.Instance.GetMenuName(2717);
                    break;
                case 14:
                    menuName = LanguageCollect.Instance.GetMenuName(2718, LanguageCollect.Instance.GetMenuName(winner.leaderTitle));
                    break;
                case 15:
                    menuName = LanguageCollect.Instance.GetMenuName(2719);
                    break;
                case 17:
                    menuName = LanguageCollect.Instance.GetMenuName(3212);
                    break;
                case 18:
                    menuName = LanguageCollect.Instance.GetMenuName(3213, LanguageCollect.Instance.GetMenuName(winner.leaderTitle));
                    break;
                }
            }
            // The mask stays active for every dialogue step and is turned off at the end of each
            // branch.
            dialogueCtrl.mask.SetActive(true);
            yield return StartCoroutine(dialogueCtrl.TalkShort(defeat.leader, menuName, null));
            string leaderName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(defeat.leader).name);
            string fallText = LanguageCollect.Instance.GetMenuName(2736, LanguageCollect.Instance.GetMenuName(defeat.name), LanguageCollect.Instance.GetMenuName(winner.name), LanguageCollect.Instance.GetMenuName(winner.name), leaderName);
            yield return StartCoroutine(dialogueCtrl.EventShort(fallText, null));
            // The counsellor announces the new design only when the player faction is the winner.
            if (otherUnit > 0 && winFaction == Controller.playFaction)
            {
                string unitText = LanguageCollect.Instance.GetMenuName(2201, LanguageCollect.Instance.GetMenuName(winner.leaderTitle), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(otherUnit).name));
                yield return StartCoroutine(dialogueCtrl.TalkShort(winner.GetCounsellor(), unitText, null));
            }
            dialogueCtrl.mask.SetActive(false);
        }
        else
        {
            if (strategyDownUI.gameObject.activeSelf)
            {
                strategyDownUI.AnchorTo(downMenuTransformDown, 0.2f);
                yield return new WaitForSeconds(0.2f);
                strategyDownUI.gameObject.SetActive(value: false);
            }
            // In this branch no planets change hands and prestige is unchanged.
            defeat.active = 2;
            for (int i = defeat.fleets.Count - 1; i >= 0; i--)
            {
                Fleet fleet2 = defeat.fleets[i];
                fleet2.status = 0;
                fleet2.lost = 3;
                fleet2.deadPoint = fleet2.point;
                if (CheckPoint(fleet2.point))
                {
                    StrategyPoint strategyPoint2 = GetStrategyPoint(fleet2.point);
                    strategyPoint2.fleet = null;
                    if (strategyPoint2.planet != null)
                    {
                        strategyPoint2.planet.controller.CheckSeige();
                    }
                }
                // Here the fleet's point is reset even when it was off the map.
                fleet2.point = new Point(-1, -1);
                if ((bool)fleet2.controller)
                {
                    Destroy(fleet2.controller.gameObject);
                }
                if (fleet2.commander != defeat.leader)
                {
                    winner.prisoners.Add(fleet2.commander);
                }
            }
            defeat.fleets.Clear();
            defeat.DiplomacyDie();
            CreateFleets();
            CreatePlanets();
            int otherUnit2 = GetOtherUnit(winner, defeat);
            if (otherUnit2 > 0)
            {
                winner.AddBuildableUnits(otherUnit2);
            }
            dialogueCtrl.mask.SetActive(true);
            // A faction-specific dialogue plays only when battleFallDialogue is positive.
            if (defeat.battleFallDialogue > 0)
            {
                yield return StartCoroutine(dialogueCtrl.Dialogue(defeat.battleFallDialogue, null));
            }
            string fallText = LanguageCollect.Instance.GetMenuName(2200, LanguageCollect.Instance.GetMenuName(winner.name), LanguageCollect.Instance.GetMenuName(defeat.name), LanguageCollect.Instance.GetMenuName(defeat.name));
            yield return StartCoroutine(dialogueCtrl.EventShort(fallText, null));
            if (otherUnit2 > 0 && winFaction == Controller.playFaction)
            {
                string unitText = LanguageCollect.Instance.GetMenuName(2201, LanguageCollect.Instance.GetMenuName(winner.leaderTitle), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(otherUnit2).name));
                yield return StartCoroutine(dialogueCtrl.TalkShort(winner.GetCounsellor(), unitText, null));
            }
            dialogueCtrl.mask.SetActive(false);
        }
        if (winFaction == Controller.playFaction)
        {
            // Defeating faction 1, 18 or 17 as the player grants collection slot 0, 1 or 6, but
            // only if that slot is not already held.
            if (defeatFaction == 1 && !Controller.commanderCollections[0])
            {
                RecordController.GainCommanderCollection(0);
            }
            if (defeatFaction == 18 && !Controller.commanderCollections[1])
            {
                RecordController.GainCommanderCollection(1);
            }
            if (defeatFaction == 17 && !Controller.commanderCollections[6])
            {
                RecordController.GainCommanderCollection(6);
            }
        }
        // The follow-up event check runs last, after all dialogue has finished.
        yield return StartCoroutine(FactionFallEventCheck(winFaction, defeatFaction));
    }

    /// <summary>
    /// Returns a design id from the defeated faction that the winner cannot build yet, or 0 if
    /// there is none.
    /// </summary>
    private int GetOtherUnit(Faction winner, Faction defeat)
    {
        int result = 0;
        int[] picks = new int[2];
        int bestValue = 0;
        int secondValue = 0;
        // The winner knows its buildable forts and units plus any unitPaper from its policies, for
        // technologies 1 through policyNum.
        List<int> known = new List<int>();
        known.AddRange(winner.buildableForts);
        known.AddRange(winner.buildableUnits);
        for (int i = 0; i < Informations.policyNum; i++)
        {
            int technology = i + 1;
            Policy policy = Informations.Instance.GetPolicy(winner.policyId, technology);
            if (policy.unitPaper > 0 && !known.Contains(policy.unitPaper))
            {
                known.Add(policy.unitPaper);
            }
        }
        // picks[0]/bestValue hold the best id and value, picks[1]/secondValue the runner-up; a new best
        // pushes the old best down. Designs with value 0 or less are never picked. Example: values
        // 30, 50, 40 give best 50 and runner-up 40.
        for (int i = defeat.buildableForts.Count - 1; i >= 0; i--)
        {
            int fortId = defeat.buildableForts[i];
            if (!known.Contains(fortId))
            {
                if (Informations.Instance.GetUnitTypeData(fortId).value > bestValue)
                {
                    picks[1] = picks[0];
                    secondValue = bestValue;
                    picks[0] = fortId;
                    bestValue = Informations.Instance.GetUnitTypeData(fortId).value;
                }
                else if (Informations.Instance.GetUnitTypeData(fortId).value > secondValue)
                {
                    picks[1] = fortId;
                    secondValue = Informations.Instance.GetUnitTypeData(fortId).value;
                }
            }
        }
        for (int i = defeat.buildableUnits.Count - 1; i >= 0; i--)
        {
            int unitId = defeat.buildableUnits[i];
            if (!known.Contains(unitId))
            {
                if (Informations.Instance.GetUnitTypeData(unitId).value > bestValue)
                {
                    picks[1] = picks[0];
                    secondValue = bestValue;
                    picks[0] = unitId;
                    bestValue = Informations.Instance.GetUnitTypeData(unitId).value;
                }
                else if (Informations.Instance.GetUnitTypeData(unitId).value > secondValue)
                {
                    picks[1] = unitId;
                    secondValue = Informations.Instance.GetUnitTypeData(unitId).value;
                }
            }
        }
        if (picks[0] > 0 && picks[1] > 0)
        {
            // Random.Range with int bounds returns 0 to 99, so each of the two candidates is
            // picked half the time.
            if (Random.Range(0, 100) < 50)
            {
                result = picks[0];
                return result;
            }
            result = picks[1];
            return result;
        }
        if (picks[0] > 0)
        {
            result = picks[0];
            return result;
        }
        // Returns 0 when no unknown design has a value above 0.
        return result;
    }
}
