using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table data for one unit type (a mold): its class, build costs and limits.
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

    /// <summary>Gold cost to build one unit of this type for fleet.</summary>
    public int BuildGold(Fleet fleet)
    {
        throw new NotImplementedException();
    }

    /// <summary>Supply cost to build one unit of this type for fleet.</summary>
    public int BuildSupply(Fleet fleet)
    {
        throw new NotImplementedException();
    }
}
