using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One ship (or fortress) of a fleet, kept between battles. It holds the unit's live power and
/// energy; everything else (type, level, weapons, abilities and the experience rules) comes from
/// its unit type data, its experience and the fleet it belongs to.
/// </summary>
public class Unit
{
    public const int levelMax = 5;

    /// <summary>
    /// Experience needed for each level from 1 to levelMax. Example: 600 experience is level 2.
    /// </summary>
    private static readonly int[] levelExps = new int[] { 200, 500, 1000, 2000, 4000 };

    /// <summary>Current power (hit points), kept between battles.</summary>
    public int power;
    /// <summary>Current energy, kept between battles.</summary>
    public int energy;
    /// <summary>True for the commander's flagship, which never leaves its fleet.</summary>
    public bool flagShip;

    private int exp;
    private Fleet fleet;

    /// <summary>A new unit starts with full power and energy.</summary>
    /// <param name="mold">Unit type id (UnitTypeData id).</param>
    /// <param name="exp">Starting experience.</param>
    /// <param name="fleet">The fleet the unit belongs to.</param>
    /// <param name="flagShip">Whether the unit is the fleet's flagship.</param>
    public Unit(int mold, int exp, Fleet fleet, bool flagShip)
    {
        Mold = mold;
        this.exp = exp;
        this.fleet = fleet;
        this.flagShip = flagShip;
        power = PowerMax;
        energy = EnergyMax;
    }

    /// <summary>Unit type id (UnitTypeData id); also picks the sprite and prefab.</summary>
    public int Mold { get; private set; }

    private UnitTypeData Data
    {
        get { return Informations.Instance.GetUnitTypeData(Mold); }
    }

    /// <summary>Unit type: 1 battleship, 2 cruiser, 3 escort, 4 transport, 5 fortress (see UnitType).</summary>
    public int Type
    {
        get { return Data.type; }
    }

    public string Name
    {
        get { return LanguageCollect.Instance.GetMenuName(Data.name); }
    }

    /// <summary>Level reached with the current experience; 0 shows no level badge.</summary>
    public int Level
    {
        get
        {
            int level = 0;
            while (level < levelMax && exp >= levelExps[level])
            {
                level++;
            }
            return level;
        }
    }

    public int Exp
    {
        get { return exp; }
    }

    /// <summary>Experience given for destroying this unit: its type's, a fifth more per level.</summary>
    public int DestoryExp
    {
        get { return Data.destoryExp * (5 + Level) / 5; }
    }

    /// <summary>The type's power, a tenth more per level.</summary>
    public int PowerMax
    {
        get { return Data.power * (10 + Level) / 10; }
    }

    /// <summary>The type's energy, a tenth more per level.</summary>
    public int EnergyMax
    {
        get { return Data.energy * (10 + Level) / 10; }
    }

    /// <summary>The two weapon slots; an empty slot is null.</summary>
    public UnitWeapon[] Weapons
    {
        get
        {
            return new UnitWeapon[] { Informations.Instance.GetUnitWeapon(Data.weapon1), Informations.Instance.GetUnitWeapon(Data.weapon2) };
        }
    }

    /// <summary>Number of mounts for each of the two weapon slots.</summary>
    public int[] WeaponCounts
    {
        get { return new int[] { Data.weapon1Count, Data.weapon2Count }; }
    }

    /// <summary>The unit's shield, or null when it has none.</summary>
    public UnitWeapon Shield
    {
        get { return Informations.Instance.GetUnitWeapon(Data.shield); }
    }

    public List<UnitAbility> Ablitys
    {
        get { return AblityIds.ConvertAll(id => Informations.Instance.GetUnitAbility(id)); }
    }

    /// <summary>Ids of the unit's abilities (see UnitAblity).</summary>
    public List<int> AblityIds
    {
        get { return Data.ablitys; }
    }

    /// <summary>Move points per turn.</summary>
    public int Move
    {
        get { return Data.move; }
    }

    /// <summary>Vision radius in cells.</summary>
    public int Vision
    {
        get { return Data.vision; }
    }

    /// <summary>Radius of the flagship's leadership circle.</summary>
    public int LeadRange
    {
        get { return Data.leadRange; }
    }

    /// <summary>Morale recovered each turn from leadership: a fifth of the commander's military.</summary>
    public int LeadRecover
    {
        get { return Commander != null ? Commander.military / 5 : 0; }
    }

    /// <summary>Dodge ability.</summary>
    public int Agile
    {
        get { return Data.agile; }
    }

    /// <summary>True for living (bio) units, which use no energy for weapons and abilities.</summary>
    public bool Organism
    {
        get { return Data.organism; }
    }

    /// <summary>True for squad units, whose weapon count follows their remaining power.</summary>
    public bool Team
    {
        get { return Data.team; }
    }

    /// <summary>Durability class (1, 3 or 5 lower assassination and temptation odds): the type's
    /// limit per fleet, so the rarer a type, the harder to take.</summary>
    public int Limit
    {
        get { return Data.limit; }
    }

    /// <summary>The commander of the unit's fleet, or null.</summary>
    public Commander Commander
    {
        get { return Informations.Instance.GetCommander(fleet.commander); }
    }

    /// <summary>Faction id of the unit's fleet.</summary>
    public int Faction
    {
        get { return fleet.faction; }
    }

    /// <summary>Fleet condition: 0 normal, 1 and 2 lower the maximum morale. It is the fleet's
    /// count of months without supply.</summary>
    public int FleetStatus
    {
        get { return fleet.status; }
    }

    public void AddExp(int exp)
    {
        this.exp += exp;
    }

    /// <summary>Restores the experience to a saved value.</summary>
    public void SetExp(int exp)
    {
        this.exp = exp;
    }

    /// <summary>Experience for an action that spent the given energy: half of it.</summary>
    public int GetActionExp(int energy)
    {
        return energy / 2;
    }

    /// <summary>Experience for dealing the given damage: a tenth of it.</summary>
    public int GetDamageExp(int damage)
    {
        return damage / 10;
    }

    /// <summary>Experience for healing the given power: a tenth of it.</summary>
    public int GetHealExp(int heal)
    {
        return heal / 10;
    }

    /// <summary>Experience for supplying the given energy: half of it.</summary>
    public int GetSupplyExp(int energy)
    {
        return energy / 2;
    }

    /// <summary>Experience for destroying target in a fought battle: its DestoryExp.</summary>
    public int GetKillExp(Troop target)
    {
        return target.unit.DestoryExp;
    }

    /// <summary>Experience for destroying target in an auto battle.</summary>
    public int GetKillExp(TroopAuto target)
    {
        return target.unit.DestoryExp;
    }

    /// <summary>Experience for tempting target in a fought battle: as for destroying it.</summary>
    public int GetTemptExp(Troop target)
    {
        return target.unit.DestoryExp;
    }

    /// <summary>Experience for tempting target in an auto battle.</summary>
    public int GetTemptExp(TroopAuto target)
    {
        return target.unit.DestoryExp;
    }
}
