/*
 * Holds the game's data tables and the state of the game in play, behind a single static instance.
 * NewGame fills a new instance table by table through LoadTable. LoadTable gets the text rows from
 * Rows and uses reflection, turning each cell into its field's type with Parse. NewGame then sets
 * the shared instance and derives per-faction state from the loaded data. The Get methods are
 * linear searches of the lists by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's data and the state of the game being played: factions, planets, commanders, lanes,
/// policies, unit types and their abilities and effects, loaded from the tables in Resources/Data;
/// the figures of the rules; and the month's bookkeeping.
/// </summary>
public class Informations
{
    /// <summary>
    /// The counts size arrays: policyNum sizes each faction's policyStatus, planetNum sizes
    /// spaceWarCount and planetWarCount, and factionNum sizes factionTextures.
    /// </summary>
    public const int factionNum = 20;
    public const int planetNum = 70;
    public const int spaceLaneNum = 81;
    public const int policyNum = 30;
    public const int commanderSkillNum = 45;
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
    public static readonly int[] assassinArrays = new int[] { };
    /// <summary>
    /// The colour-swap texture of each faction colour style.
    /// </summary>
    public static Texture2D[] factionTextures = new Texture2D[factionNum];

    private static Informations instance;

    /// <summary>
    /// The getter creates an instance with empty lists if none is set yet, so lookups before
    /// NewGame run on empty tables. The setter lets callers replace the shared instance.
    /// </summary>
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
    public List<UnitWeapon> unitWeapons = new List<UnitWeapon>();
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

    /// <summary>
    /// A fresh game from the data: every table loaded, each fleet of Fleet.txt with its units, each
    /// faction's planets, policies and relations set up.
    /// </summary>
    public static Informations NewGame()
    {
        // The tables load in this order, but no table is read while the others load. Each
        // LoadTable call reads its own Resources/Data asset.
        Informations info = new Informations();
        info.factions = LoadTable<Faction>("Faction");
        info.planets = LoadTable<Planet>("Planet");
        info.commanders = LoadTable<Commander>("Commander");
        info.lanes = LoadTable<Lane>("Lane");
        info.policies = LoadTable<Policy>("Policy");
        info.unitTypes = LoadTable<UnitTypeData>("UnitType");
        info.unitAbilities = LoadTable<UnitAbility>("UnitAbility");
        info.unitEffects = LoadTable<UnitEffect>("UnitEffect");
        info.unitWeapons = LoadTable<UnitWeapon>("UnitWeapon");
        info.commanderSkills = LoadTable<CommanderSkill>("CommanderSkill");
        info.commanderTactics = LoadTable<CommanderTactics>("CommanderTactics");
        // Assigned before the setup loops below, so any code they reach through Instance sees
        // these tables rather than an empty, lazily made instance.
        instance = info;
        foreach (Faction faction in info.factions)
        {
            // Each faction gets policyNum fresh statuses, replacing whatever its table row put in
            // policyStatus.
            faction.policyStatus = new PolicyStatus[policyNum];
            for (int i = 0; i < policyNum; i++)
            {
                faction.policyStatus[i] = new PolicyStatus();
            }
        }
        foreach (Planet planet in info.planets)
        {
            // A faction value of 0 or less means the planet is unowned, so it is listed under no
            // faction.
            if (planet.faction > 0)
            {
                info.GetFaction(planet.faction).planets.Add(planet.id);
            }
        }
        // Fleet rows are read by position, not through LoadTable. The first cell goes to the Fleet
        // constructor, then come the commander id, the point as x,y, and the unit molds separated
        // by |.
        foreach (string[] row in Rows("Fleet"))
        {
            Fleet fleet = new Fleet(int.Parse(row[0]));
            fleet.commander = int.Parse(row[1]);
            fleet.point = (Point)Parse(typeof(Point), row[2]);
            string[] molds = row[3].Split('|');
            for (int i = 0; i < molds.Length; i++)
            {
                // Every unit starts with 0 experience, and the last argument is true only for the
                // first mold. For example, "4|9|9" gives three units, with true for the mold-4
                // unit only.
                fleet.units.Add(new Unit(int.Parse(molds[i]), 0, fleet, i == 0));
            }
            info.GetFaction(fleet.faction).fleets.Add(fleet);
            // Marks the fleet's commander as busying.
            info.GetCommander(fleet.commander).busying = true;
        }
        foreach (Faction faction in info.factions)
        {
            foreach (Faction other in info.factions)
            {
                // Only pairs of distinct factions that both have active == 1 get an entry, and
                // each direction is set separately. Four active factions therefore give 12
                // InitRelation calls.
                if (faction.active == 1 && other.active == 1 && other != faction)
                {
                    faction.relationTable[other.id] = faction.InitRelation(other.id);
                }
            }
        }
        return info;
    }

    /// <summary>
    /// The rows of Resources/Data/&lt;name&gt;: tab-separated cells, the first row naming the
    /// columns; lines starting with # are comments.
    /// </summary>
    private static List<string[]> Rows(string name)
    {
        List<string[]> rows = new List<string[]>();
        TextAsset asset = Resources.Load<TextAsset>("Data/" + name);
        foreach (string line in asset.text.Split('\n'))
        {
            // Trimming '\r' handles CRLF files. Blank lines and lines starting with # are dropped
            // before splitting on tabs.
            string trimmed = line.TrimEnd('\r');
            if (trimmed.Length > 0 && !trimmed.StartsWith("#"))
            {
                rows.Add(trimmed.Split('\t'));
            }
        }
        // Drops the first kept row as the header. A file with no kept rows makes RemoveAt throw.
        rows.RemoveAt(0);
        return rows;
    }

    /// <summary>
    /// A table whose columns name the fields of T: numbers, 0 or 1 for bool, x,y for a Point, and
    /// lists of numbers separated by |.
    /// </summary>
    public static List<T> LoadTable<T>(string name) where T : new()
    {
        TextAsset asset = Resources.Load<TextAsset>("Data/" + name);
        // Header cells must be exact public field names of T. A name that matches no field leaves
        // field null, and SetValue then fails.
        string[] header = asset.text.Split('\n')[0].TrimEnd('\r').Split('\t');
        List<T> list = new List<T>();
        foreach (string[] row in Rows(name))
        {
            T item = new T();
            // A row shorter than the header leaves its remaining fields at their defaults, and
            // cells beyond the header are ignored.
            for (int i = 0; i < header.Length && i < row.Length; i++)
            {
                FieldInfo field = typeof(T).GetField(header[i]);
                field.SetValue(item, Parse(field.FieldType, row[i]));
            }
            list.Add(item);
        }
        return list;
    }

    private static object Parse(Type type, string cell)
    {
        if (type == typeof(bool))
        {
            // Any text other than "1" or "true" gives false, including "0", an empty cell and
            // "True".
            return cell == "1" || cell == "true";
        }
        if (type == typeof(string))
        {
            return cell;
        }
        if (type == typeof(Point))
        {
            string[] xy = cell.Split(',');
            // A Point cell must hold x,y as two integers, such as "3,7".
            return new Point(int.Parse(xy[0]), int.Parse(xy[1]));
        }
        if (type.IsArray || type.IsGenericType)
        {
            // For a generic type only the first type argument is used as the element type.
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            // An empty cell gives an empty array rather than one empty part. Each part is then
            // parsed by the element type, so "2|5" for int[] becomes {2, 5}.
            string[] parts = cell.Length == 0 ? new string[0] : cell.Split('|');
            Array values = Array.CreateInstance(element, parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                values.SetValue(Parse(element, parts[i]), i);
            }
            // A generic type such as List<int> is built by passing the array to its constructor,
            // so the list holds the same parsed values.
            return type.IsArray ? values : Activator.CreateInstance(type, values);
        }
        // The invariant culture makes a cell such as "0.5" parse the same on every system locale.
        return Convert.ChangeType(cell, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Each Get method scans its list for the first matching id and returns null when none matches.
    /// </summary>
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

    public Policy GetPolicy(int policyId, int order)
    {
        // Policies are keyed by the pair of policyId and order, not by a single id.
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

    public UnitWeapon GetUnitWeapon(int id)
    {
        return unitWeapons.Find(w => w.id == id);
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
