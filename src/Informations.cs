using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data and the state of the game being played: factions, planets, commanders, lanes,
/// policies, unit types and their abilities and effects, loaded from the tables in Resources/Data;
/// the figures of the rules; and the month's bookkeeping.
/// </summary>
public class Informations
{
    public const int factionNum = 20;
    public const int planetNum = 70;
    public const int spaceLaneNum = 80;
    public const int policyNum = 30;
    public const int commanderSkillNum = 30;
    public const int saveSoltNum = 9;
    public const int beginYear = 1000;
    public const int battleTurnLimit = 20;
    public const int radarRange = 4;
    public const int baseMorale = 100;
    public const int baseResouce = 100;
    public const int backHitMorale = 10;
    public const int sideHitMorale = 5;
    public const int flagFallMorale = 30;
    public const int nuclearHitMorale = 30;
    public const int blackHoleHitMorale = 30;
    public const int StarKillerHitMorale = 50;
    public const int costIndustry = 500;
    public const int costTrade = 500;
    public const int costdefence = 500;
    public const int costLoyalty = 500;
    public const int winPrestige = 10;
    public const int failPrestige = 10;
    public const int tacticsCost = 100;
    public const int tacticsCostAdd = 20;
    public const int tacticsAutoAdd = 10;
    public const double AIAutoUnitExp = 0.5;
    /// <summary>
    /// Commander ids (minus one) whose capture unlocks their collection entry.
    /// </summary>
    public static readonly int[] commandnerArrays = new int[] { };
    /// <summary>
    /// Commander ids of the assassins.
    /// </summary>
    public static readonly int[] assassinArrays = new int[] { };
    /// <summary>
    /// The colour-swap texture of each faction colour style.
    /// </summary>
    public static Texture2D[] factionTextures = new Texture2D[factionNum];

    private static Informations instance;

    public static Informations Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Informations();
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    public List<Faction> factions = new List<Faction>();
    public List<Planet> planets = new List<Planet>();
    public List<Commander> commanders = new List<Commander>();
    public List<Lane> lanes = new List<Lane>();
    public List<Policy> policies = new List<Policy>();
    public List<UnitTypeData> unitTypes = new List<UnitTypeData>();
    public List<UnitAbility> unitAbilities = new List<UnitAbility>();
    public List<UnitEffect> unitEffects = new List<UnitEffect>();
    public List<CommanderSkill> commanderSkills = new List<CommanderSkill>();
    public List<CommanderTactics> commanderTactics = new List<CommanderTactics>();

    public BattleReport battleReport;
    public Mission strategyMission;
    public int strategyMissionCurrentCount;
    public int strategyMissionBeginMonth;
    public bool teachStepSuccess;
    public int towerHeavenTime;
    public int[] spaceWarCount = new int[planetNum];
    public int[] planetWarCount = new int[planetNum];
    public bool isfightView = true;
    public bool isGridView = true;
    public int diplomacyGold;
    public int diplomacySupply;
    public int eventGold;
    public int eventSupply;
    public int policyGold;
    public int actingFaction;
    public List<int> RougeList = new List<int>();
    public bool skipMeeting;

    public Faction GetFaction(int id)
    {
        return factions.Find(f => f.id == id);
    }

    public Planet GetPlanet(int id)
    {
        return planets.Find(p => p.id == id);
    }

    public Commander GetCommander(int id)
    {
        return commanders.Find(c => c.id == id);
    }

    public Lane GetLane(int id)
    {
        return lanes.Find(l => l.id == id);
    }

    /// <summary>
    /// The policy of that order in a policy tree.
    /// </summary>
    public Policy GetPolicy(int policyId, int order)
    {
        return policies.Find(p => p.policyId == policyId && p.order == order);
    }

    public UnitTypeData GetUnitTypeData(int id)
    {
        return unitTypes.Find(u => u.id == id);
    }

    public UnitAbility GetUnitAbility(int id)
    {
        return unitAbilities.Find(a => a.id == id);
    }

    public UnitEffect GetUnitEffect(int id)
    {
        return unitEffects.Find(e => e.id == id);
    }

    public CommanderSkill GetCommanderSkill(int id)
    {
        return commanderSkills.Find(s => s.id == id);
    }

    public CommanderTactics GetCommanderTactics(int id)
    {
        return commanderTactics.Find(t => t.id == id);
    }
}
