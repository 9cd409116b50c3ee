using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A weapon slot of a troop in battle: the weapon data and how many mounts fire it.
/// </summary>
public class Weapon
{
    public UnitWeapon ability;
    /// <summary>Number of shots per attack.</summary>
    public int count;

    public Weapon(UnitWeapon ability, int count)
    {
        this.ability = ability;
        this.count = count;
    }

    /// <summary>Energy spent per attack.</summary>
    public int Energy
    {
        get { return ability.energy; }
    }

    /// <summary>Id of the effect a hit puts on the target; 0 for none.</summary>
    public int Effect
    {
        get { return ability.effect; }
    }

    /// <summary>Display name for the action menu.</summary>
    public string Name
    {
        get { return LanguageCollect.Instance.GetMenuName(ability.name); }
    }
}
