using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mission given by an advisor, with its goal, time limit and rewards.
/// </summary>
public class Mission
{
    public int type;
    /// <summary>
    /// Menu text id of the mission name.
    /// </summary>
    public int missionName;
    public int needMissionResult;
    /// <summary>
    /// Goal kind; it decides what targetCount means (faction id, planet id, unit type id,
    /// policy id or a plain count).
    /// </summary>
    public int target;
    public int targetCount;
    /// <summary>
    /// Count that goes with targetCount when the goal needs one.
    /// </summary>
    public int targetCount2;
    /// <summary>
    /// Month by which the mission must be done.
    /// </summary>
    public int monthLimit;
    public int successType;
    public int successCount;
    public int failType;
    public int failCount;

    /// <summary>
    /// Whether the mission's goal is met now: its Progress has reached its Goal.
    /// </summary>
    public bool CheckSuccess()
    {
        return Progress() >= Goal();
    }

    /// <summary>
    /// What the goal asks Progress to reach: targetCount2 where targetCount names a faction, a
    /// unit mold or a planet (kinds 3, 11, 18 to 22), 1 for the kinds that are met or not (1, 4,
    /// 17), targetCount for the other counts; an unknown kind is never met.
    /// </summary>
    public int Goal()
    {
        if (target == 3 || target == 11 || (target >= 18 && target <= 22))
        {
            return targetCount2;
        }
        if (target == 1 || target == 4 || target == 17)
        {
            return 1;
        }
        return target >= 2 && target <= 16 ? targetCount : int.MaxValue;
    }

    /// <summary>
    /// How far the goal is met now, in the measure Goal names.
    /// </summary>
    public int Progress()
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        int count = Informations.Instance.strategyMissionCurrentCount;
        // Only read by the kinds whose targetCount is a planet id.
        Planet planet = Informations.Instance.GetPlanet(targetCount);
        switch (target)
        {
            case 1: // Defeat faction targetCount: it is no longer an active faction.
                return Informations.Instance.GetFaction(targetCount).active != 1 ? 1 : 0;
            case 2: // Destroy targetCount enemy fleets, counted as battles are won.
                return count;
            case 3: // Destroy targetCount2 fleets of faction targetCount.
                return count;
            case 4: // Take planet targetCount.
                return planet.faction == player.id ? 1 : 0;
            case 5: // Hold targetCount planets.
                return player.planets.Count;
            case 6: // targetCount units across the fleets on the map.
                return CountUnits(player, u => true);
            case 7: // targetCount units of type 1 (battleship); 8 to 10 are types 2 to 4.
            case 8:
            case 9:
            case 10:
                return CountUnits(player, u => u.Type == target - 6);
            case 11: // targetCount2 units of mold targetCount.
                return CountUnits(player, u => u.Mold == targetCount);
            case 12:
                return player.gold;
            case 13:
                return player.supply;
            case 14:
                return player.TotalTrade();
            case 15:
                return player.TotalIndustry();
            case 16:
                return player.TotalFort();
            case 17: // Policy of order targetCount finished.
                return player.policyStatus[targetCount - 1].learned == 2 ? 1 : 0;
            // 18 to 22: planet targetCount, still the player's, reaches targetCount2.
            case 18:
                return planet.faction == player.id ? planet.trade : 0;
            case 19:
                return planet.faction == player.id ? planet.industry : 0;
            case 20:
                return planet.faction == player.id ? planet.loyalty : 0;
            case 21:
                return planet.faction == player.id ? planet.defence : 0;
            case 22: // Forts on the planet.
                return planet.faction == player.id ? planet.FortCount() : 0;
        }
        return 0;
    }

    /// <summary>
    /// Units matching match across the faction's fleets that are on the map.
    /// </summary>
    static int CountUnits(Faction faction, System.Func<Unit, bool> match)
    {
        int count = 0;
        foreach (Fleet f in faction.fleets)
        {
            if (f.lost == 0)
            {
                foreach (Unit unit in f.units)
                {
                    if (match(unit))
                        count++;
                }
            }
        }
        return count;
    }
}
