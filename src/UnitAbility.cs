using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table data for one unit ability (stealth, radar, focus, torpedoes...).
/// </summary>
public class UnitAbility
{
    public int id;
    /// <summary>Text id of the ability's name.</summary>
    public int name;
    /// <summary>Text id of the ability's description.</summary>
    public int info;
    /// <summary>Energy spent on use.</summary>
    public int energy;
    /// <summary>True when the ability is used as an action (shown in the action menu).</summary>
    public bool isAct;
    /// <summary>Shape of the target area: 0 self, 1 circle, 2 adjacent cells, 3 and 4 straight lines.</summary>
    public int rangeType;
    public int range;
    /// <summary>Radius of the area affected around the target cell.</summary>
    public int effectRange;
    /// <summary>What can be targeted: 0 self, 1 enemies, 4 friends.</summary>
    public int target;
}
