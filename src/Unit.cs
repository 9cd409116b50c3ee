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
    /// <summary>Current power (hit points), kept between battles.</summary>
    public int power;
    /// <summary>Current energy, kept between battles.</summary>
    public int energy;
    /// <summary>True for the commander's flagship, which never leaves its fleet.</summary>
    public bool flagShip;

    /// <param name="mold">Unit type id (UnitTypeData id).</param>
    /// <param name="exp">Starting experience.</param>
    /// <param name="fleet">The fleet the unit belongs to.</param>
    /// <param name="flagShip">Whether the unit is the fleet's flagship.</param>
    public Unit(int mold, int exp, Fleet fleet, bool flagShip)
    {
        Mold = mold;
        this.flagShip = flagShip;
    }

    /// <summary>Unit type id (UnitTypeData id); also picks the sprite and prefab.</summary>
    public int Mold { get; private set; }

    /// <summary>Unit type: 1 battleship, 2 cruiser, 3 escort, 4 transport, 5 fortress (see UnitType).</summary>
    public int Type
    {
        get { throw new NotImplementedException(); }
    }

    public string Name
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Level reached with the current experience; 0 shows no level badge.</summary>
    public int Level
    {
        get { throw new NotImplementedException(); }
    }

    public int Exp
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Experience given for destroying this unit.</summary>
    public int DestoryExp
    {
        get { throw new NotImplementedException(); }
    }

    public int PowerMax
    {
        get { throw new NotImplementedException(); }
    }

    public int EnergyMax
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>The two weapon slots; an empty slot is null.</summary>
    public UnitWeapon[] Weapons
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Number of mounts for each of the two weapon slots.</summary>
    public int[] WeaponCounts
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>The unit's shield, or null when it has none.</summary>
    public UnitWeapon Shield
    {
        get { throw new NotImplementedException(); }
    }

    public List<UnitAbility> Ablitys
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Ids of the unit's abilities (see UnitAblity).</summary>
    public List<int> AblityIds
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Move points per turn.</summary>
    public int Move
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Vision radius in cells.</summary>
    public int Vision
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Radius of the flagship's leadership circle.</summary>
    public int LeadRange
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Morale recovered each turn from leadership.</summary>
    public int LeadRecover
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Dodge ability.</summary>
    public int Agile
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>True for living (bio) units, which use no energy for weapons and abilities.</summary>
    public bool Organism
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>True for squad units, whose weapon count follows their remaining power.</summary>
    public bool Team
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Durability class (1, 3 or 5 lower assassination and temptation odds).</summary>
    public int Limit
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>The commander of the unit's fleet, or null.</summary>
    public Commander Commander
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Faction id of the unit's fleet.</summary>
    public int Faction
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Fleet condition: 0 normal, 1 and 2 lower the maximum morale.</summary>
    public int FleetStatus
    {
        get { throw new NotImplementedException(); }
    }

    public void AddExp(int exp)
    {
        throw new NotImplementedException();
    }

    /// <summary>Restores the experience to a saved value.</summary>
    public void SetExp(int exp)
    {
        throw new NotImplementedException();
    }

    /// <summary>Experience for an action that spent the given energy.</summary>
    public int GetActionExp(int energy)
    {
        throw new NotImplementedException();
    }

    /// <summary>Experience for dealing the given damage.</summary>
    public int GetDamageExp(int damage)
    {
        throw new NotImplementedException();
    }

    /// <summary>Experience for healing the given power.</summary>
    public int GetHealExp(int heal)
    {
        throw new NotImplementedException();
    }

    /// <summary>Experience for supplying the given energy.</summary>
    public int GetSupplyExp(int energy)
    {
        throw new NotImplementedException();
    }

    /// <summary>Experience for destroying target in a fought battle.</summary>
    public int GetKillExp(Troop target)
    {
        throw new NotImplementedException();
    }

    /// <summary>Experience for destroying target in an auto battle.</summary>
    public int GetKillExp(TroopAuto target)
    {
        throw new NotImplementedException();
    }

    /// <summary>Experience for tempting target in a fought battle.</summary>
    public int GetTemptExp(Troop target)
    {
        throw new NotImplementedException();
    }

    /// <summary>Experience for tempting target in an auto battle.</summary>
    public int GetTemptExp(TroopAuto target)
    {
        throw new NotImplementedException();
    }
}
