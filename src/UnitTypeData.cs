using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table data for one unit type (a mold): its class, build costs and limits, and the base stats
/// of its units.
/// </summary>
public class UnitTypeData
{
    public int id;
    /// <summary>Text id of the type's name.</summary>
    public int name;
    /// <summary>Unit class: 1 battleship, 2 cruiser, 3 escort, 4 transport, 5 fortress (see UnitType).</summary>
    public int type;
    /// <summary>Strength rating, used to rank buildable types.</summary>
    public int value;
    /// <summary>Command points the unit takes in a fleet.</summary>
    public int cost;
    /// <summary>Most units of this type one fleet may hold; 0 means no limit.</summary>
    public int limit;
    /// <summary>Base gold cost to build.</summary>
    public int buildGold;
    /// <summary>Base supply cost to build.</summary>
    public int buildSupply;
    /// <summary>Supply the unit consumes each month.</summary>
    public int upKeep;
    /// <summary>Power (hit points) at level 0.</summary>
    public int power;
    /// <summary>Energy at level 0.</summary>
    public int energy;
    /// <summary>Move points per battle turn; the slowest unit sets its fleet's move on the map.</summary>
    public int move;
    public int vision;
    public int agile;
    /// <summary>Radius of the leadership circle when the unit is a flagship.</summary>
    public int leadRange;
    /// <summary>Defence a planet loses to this unit's assault.</summary>
    public int assault;
    /// <summary>Defence a planet loses to this unit's bombing.</summary>
    public int bombing;
    /// <summary>Experience given for destroying a unit of this type at level 0.</summary>
    public int destoryExp;
    /// <summary>UnitWeapon id of the first weapon slot; 0 for none.</summary>
    public int weapon1;
    public int weapon1Count;
    /// <summary>UnitWeapon id of the second weapon slot; 0 for none.</summary>
    public int weapon2;
    public int weapon2Count;
    /// <summary>UnitWeapon id of the shield; 0 for none.</summary>
    public int shield;
    /// <summary>UnitAbility ids (see UnitAblity).</summary>
    public List<int> ablitys = new List<int>();
    public bool organism;
    public bool team;

    /// <summary>
    /// Gold cost to build one unit of this type for fleet: a fifth off when it is the type its
    /// commander favours most.
    /// </summary>
    public int BuildGold(Fleet fleet)
    {
        return buildGold * Discount(fleet) / 100;
    }

    /// <summary>Supply cost to build one unit of this type for fleet, with the same discount.</summary>
    public int BuildSupply(Fleet fleet)
    {
        return buildSupply * Discount(fleet) / 100;
    }

    private int Discount(Fleet fleet)
    {
        Commander commander = Informations.Instance.GetCommander(fleet.commander);
        return commander != null && commander.mostFaveourUnit == id ? 80 : 100;
    }
}
