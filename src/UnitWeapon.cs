using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table data for one weapon or shield.
/// </summary>
public class UnitWeapon
{
    /// <summary>Weapon id; shields are 21 (all damage), 22 (damage type 3) and 23 (damage type 4).</summary>
    public int id;
    /// <summary>Text id of the weapon's name.</summary>
    public int name;
    /// <summary>Energy spent per attack, or per block for a shield.</summary>
    public int energy;
    /// <summary>Shape of the target area: 0 self, 1 circle, 2 adjacent cells, 3 and 4 straight lines.</summary>
    public int rangeType;
    public int range;
    /// <summary>Radius or length of the area hit.</summary>
    public int effectRange;
    /// <summary>What the weapon targets; 1 is a single enemy.</summary>
    public int target;
    /// <summary>Damage of one hit.</summary>
    public int damage;
    /// <summary>Damage type (1 to 6); shields and faults act on given types.</summary>
    public int damageType;
    /// <summary>Base hit rate, in percent.</summary>
    public int hit;
    /// <summary>UnitEffect id a hit puts on the target; 0 for none.</summary>
    public int effect;

    /// <summary>For the table loader.</summary>
    public UnitWeapon()
    {
    }

    /// <summary>Copies weapon, so that a battle can change the copy.</summary>
    public UnitWeapon(UnitWeapon weapon)
    {
        id = weapon.id;
        name = weapon.name;
        energy = weapon.energy;
        rangeType = weapon.rangeType;
        range = weapon.range;
        effectRange = weapon.effectRange;
        target = weapon.target;
        damage = weapon.damage;
        damageType = weapon.damageType;
        hit = weapon.hit;
        effect = weapon.effect;
    }
}
