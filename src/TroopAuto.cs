using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit in an auto-resolved battle: the plain-data counterpart of Troop, with live power,
/// energy and morale, timed effects and the units it destroyed.
/// </summary>
public class TroopAuto
{
    public Unit unit;
    public int currentPower;
    public int currentEnergy;
    public int currentMorale;
    public List<TroopEffect> effectList = new List<TroopEffect>();
    /// <summary>Units this one destroyed, for experience at the end of the battle.</summary>
    public List<TroopAuto> killTroops = new List<TroopAuto>();

    public TroopAuto(Unit unit, Sides side)
    {
        this.unit = unit;
    }

    public int MaxPower
    {
        get { throw new NotImplementedException(); }
    }

    public int MaxEnergy
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Faction id the unit fights for.</summary>
    public int Faction
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>The two weapon slots; an empty slot is null.</summary>
    public Weapon[] Weapons
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>The unit's shield, or null when it has none.</summary>
    public UnitWeapon Shield
    {
        get { throw new NotImplementedException(); }
    }

    public bool EffectListContain(int id)
    {
        throw new NotImplementedException();
    }

    public void AddEffect(TroopEffect troopEffect)
    {
        throw new NotImplementedException();
    }

    /// <summary>Damage of one hit of weapon on enemy; hitType is 0 front, 1 side, 2 back.</summary>
    public int GetDamage(TroopAuto enemy, Weapon weapon, UnitWeapon enemyShield, bool countAttack, bool ambush, int hitType)
    {
        throw new NotImplementedException();
    }

    /// <summary>Hit rate of weapon on target, in percent.</summary>
    public int CheckHit(TroopAuto target, Weapon weapon, bool dodge)
    {
        throw new NotImplementedException();
    }

    /// <summary>Success rate of an assassination of target, in percent.</summary>
    public int GetAssassinRate(TroopAuto target)
    {
        throw new NotImplementedException();
    }

    /// <summary>Success rate of tempting target, in percent.</summary>
    public int GetTemptRate(TroopAuto target)
    {
        throw new NotImplementedException();
    }
}
