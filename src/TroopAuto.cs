using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit in an auto-resolved battle: the plain-data counterpart of Troop, with live power,
/// energy and morale, timed effects and the units it destroyed. The rules follow Troop's, without
/// tiles or facing: the side of a hit is rolled by AutoBattleController and passed in.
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

    /// <summary>Starts from the unit's own power and energy and full morale; side is not used.</summary>
    public TroopAuto(Unit unit, Sides side)
    {
        this.unit = unit;
        currentPower = unit.power;
        currentEnergy = unit.energy;
        currentMorale = MaxMorale;
    }

    public int MaxPower
    {
        get { return unit.PowerMax; }
    }

    public int MaxEnergy
    {
        get { return unit.EnergyMax; }
    }

    /// <summary>
    /// Base morale less 30 or 70 for a hungry fleet (FleetStatus 1 or 2), plus faction policy and
    /// commander bonuses; at least 5. The same rule as Troop.MaxMorale.
    /// </summary>
    public int MaxMorale
    {
        get
        {
            int value = Informations.baseMorale;
            if (unit.FleetStatus == 2)
            {
                value -= 70;
            }
            else if (unit.FleetStatus == 1)
            {
                value -= 30;
            }

            Faction faction = Informations.Instance.GetFaction(Faction);
            if (Faction == 2 && faction.policyStatus[20].learned == 2)
            {
                value += 15;
            }
            if (Faction == 3 && faction.policyStatus[25].learned == 2)
            {
                value += 20;
            }
            if (Faction == 8 && faction.policyStatus[11].learned == 2)
            {
                value += 10;
            }
            if (Faction == 11 && faction.policyStatus[12].learned == 2)
            {
                value += 15;
            }

            if (unit.Commander != null && unit.Commander.SkillsContain(32))
            {
                value += 10;
            }
            if (unit.Commander != null && unit.Commander.talent == 57)
            {
                value += 10;
            }

            if (value <= 0)
            {
                value = 5;
            }
            return value;
        }
    }

    /// <summary>Agility, with +20 for a flagship under effect 60.</summary>
    public int Agile
    {
        get
        {
            int agile = unit.Agile;
            if (EffectListContain(60) && unit.flagShip)
            {
                agile += 20;
            }
            return agile;
        }
    }

    public int Faction
    {
        get { return unit.Faction; }
    }

    /// <summary>
    /// The two weapon slots; an empty slot is null. Built anew on every read; a team unit fires
    /// 3, 2 or 1 mounts as its power stands above two thirds, above one third or below.
    /// </summary>
    public Weapon[] Weapons
    {
        get
        {
            Weapon[] weapons = new Weapon[2];
            for (int i = 0; i < 2; i++)
            {
                if (unit.Weapons[i] != null)
                {
                    weapons[i] = new Weapon(unit.Weapons[i], unit.WeaponCounts[i]);
                    if (unit.Team)
                    {
                        if (currentPower > MaxPower * 0.667f)
                        {
                            weapons[i].count = 3;
                        }
                        else if (currentPower > MaxPower * 0.334f)
                        {
                            weapons[i].count = 2;
                        }
                        else
                        {
                            weapons[i].count = 1;
                        }
                    }
                }
            }
            return weapons;
        }
    }

    /// <summary>A copy of the unit's shield, or null when it has none.</summary>
    public UnitWeapon Shield
    {
        get
        {
            if (unit.Shield == null)
            {
                return null;
            }
            return new UnitWeapon(unit.Shield);
        }
    }

    public bool EffectListContain(int id)
    {
        foreach (TroopEffect troopEffect in effectList)
        {
            if (troopEffect.effect.id == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Adds the effect, or only resets the time of the same effect already on the unit.</summary>
    public void AddEffect(TroopEffect troopEffect)
    {
        foreach (TroopEffect item in effectList)
        {
            if (item.effect == troopEffect.effect)
            {
                item.time = troopEffect.time;
                return;
            }
        }
        effectList.Add(troopEffect);
    }

    /// <summary>
    /// Damage of one hit of weapon on enemy, by Troop.GetDamage's rules; hitType is 0 front, 1 side,
    /// 2 back and stands in for the facing. ambush (a superhit) replaces the side and back bonus.
    /// </summary>
    public int GetDamage(TroopAuto enemy, Weapon weapon, UnitWeapon enemyShield, bool countAttack, bool ambush, int hitType)
    {
        if (enemy.EffectListContain(63))
        {
            return 0;
        }
        if (enemyShield != null && enemyShield.id == 22 && weapon.ability.damageType == 3)
        {
            return 0;
        }
        if (enemyShield != null && enemyShield.id == 23 && weapon.ability.damageType == 4)
        {
            return 0;
        }

        Faction selfFaction = Informations.Instance.GetFaction(Faction);
        Faction enemyFaction = Informations.Instance.GetFaction(enemy.Faction);
        int damage = weapon.ability.damage;
        double dmgRate = 1.0;
        if (ambush)
        {
            dmgRate += 0.3;
            if (EffectListContain(43))
                dmgRate += 0.6;
        }
        else if (!enemy.unit.AblityIds.Contains(18) && hitType > 0 && weapon.ability.target == 1)
        {
            dmgRate += hitType == 2 ? 0.3 : 0.2;
            if (Faction == 5 && selfFaction.policyStatus[22].learned == 2)
            {
                dmgRate += 0.2;
            }
            if (EffectListContain(43))
                dmgRate += 0.6;
        }

        if (EffectListContain(38) && weapon.ability.id == 1)
        {
            dmgRate += 0.5;
        }
        if (enemy.EffectListContain(37))
        {
            dmgRate -= 0.3;
        }
        if (EffectListContain(42) && unit.Type == 1)
        {
            dmgRate += 0.5;
        }
        if (enemy.EffectListContain(45) && countAttack)
        {
            dmgRate -= 0.7;
        }
        if (EffectListContain(46) && unit.Type == 2)
        {
            dmgRate += 0.4;
        }
        if (EffectListContain(47) && unit.Type == 3)
        {
            dmgRate += 0.5;
        }
        if (EffectListContain(53) && unit.Type == 1)
        {
            dmgRate += 0.3;
        }
        if (EffectListContain(54) && weapon.ability.damageType == 2)
        {
            dmgRate += 0.5;
        }
        if (EffectListContain(56))
        {
            dmgRate += 0.5;
        }
        if (EffectListContain(57) && weapon.ability.id == 4)
        {
            dmgRate += 0.5;
        }
        if (EffectListContain(58) && weapon.ability.id == 10)
        {
            dmgRate += 0.5;
        }
        if (EffectListContain(59))
        {
            dmgRate += 0.2;
        }
        if (EffectListContain(60) && unit.flagShip)
        {
            dmgRate += 1.0;
        }
        if (EffectListContain(66))
        {
            dmgRate += 0.5;
        }
        if (EffectListContain(67))
        {
            dmgRate += 0.5;
        }
        if (EffectListContain(69))
        {
            dmgRate += 0.2;
        }

        //* Faction Buff
        if (enemyFaction.factionSide == 3 && Faction == 2 && selfFaction.policyStatus[3].learned == 2)
        {
            dmgRate += 0.1;
        }
        if (weapon.ability.damageType == 1 && enemy.Faction == 2 && enemyFaction.policyStatus[10].learned == 2)
        {
            dmgRate -= 0.1;
        }
        if (enemyFaction.factionSide != 1 && Faction == 3 && selfFaction.policyStatus[1].learned == 2)
        {
            dmgRate += 0.05;
        }
        if (enemy.unit.Type == 5 && Faction == 4 && selfFaction.policyStatus[11].learned == 2)
        {
            dmgRate += 0.2;
        }
        if (enemyFaction.factionSide == 1 && Faction == 8 && selfFaction.policyStatus[0].learned == 2)
        {
            dmgRate += 0.1;
        }
        if (enemyFaction.factionSide == 1 && Faction == 8 && selfFaction.policyStatus[18].learned == 2)
        {
            dmgRate += 0.15;
        }
        if (unit.Type == 1 && enemy.unit.Type > 1 && enemy.unit.Type < 5 && Faction == 8 && selfFaction.policyStatus[22].learned == 2)
        {
            dmgRate += 0.2;
        }
        if (unit.Type == 1 && enemy.unit.Type == 5 && Faction == 8 && selfFaction.policyStatus[24].learned == 2)
        {
            dmgRate += 0.2;
        }
        if (enemy.unit.Type == 5 && Faction == 10 && selfFaction.policyStatus[10].learned == 2)
        {
            dmgRate += 0.15;
        }
        if (weapon.ability.damageType == 1 || weapon.ability.damageType == 2)
        {
            if (enemy.unit.Type == 1 && enemy.Faction == 11 && enemyFaction.policyStatus[19].learned == 2)
            {
                dmgRate -= 0.3;
            }
        }
        if (enemy.Faction == 15 && Faction == 14 && selfFaction.policyStatus[3].learned == 2)
        {
            dmgRate += 0.15;
        }
        if (weapon.ability.damageType == 3 && enemy.Faction == 14 && enemyFaction.policyStatus[23].learned == 2)
        {
            dmgRate -= 0.15;
        }

        if (unit.Commander != null)
        {
            if (unit.Commander.talent == 9 && enemyFaction.factionSide == 3)
            {
                dmgRate += 0.2;
            }
            else if (unit.Commander.talent == 18 && enemyFaction.factionSide == 4)
            {
                dmgRate += 0.2;
            }
            else if (unit.Commander.talent == 28 && enemyFaction.factionSide == 1)
            {
                dmgRate += 0.2;
            }
            else if (unit.Commander.talent == 60 && enemyFaction.factionSide == 5)
            {
                dmgRate += 0.2;
            }

            if (unit.Commander.SkillsContain(26) && enemy.unit.Type == 5)
            {
                dmgRate += 0.1;
            }
            if (unit.Commander.SkillsContain(27) && enemy.unit.Type == 1)
            {
                dmgRate += 0.1;
            }
            if (unit.Commander.SkillsContain(28) && enemy.unit.Type == 2)
            {
                dmgRate += 0.1;
            }
            if (unit.Commander.SkillsContain(29) && enemy.unit.Type == 3)
            {
                dmgRate += 0.1;
            }
            if (unit.Commander.SkillsContain(30) && enemy.unit.Organism)
            {
                dmgRate += 0.2;
            }
        }

        // Low enemy morale raises the damage taken, unless the enemy has ability 20.
        if (!enemy.unit.AblityIds.Contains(20))
        {
            if (enemy.currentMorale <= 30)
            {
                dmgRate += 0.4;
            }
            else if (enemy.currentMorale <= 70)
            {
                dmgRate += 0.2;
            }
        }

        // Shield 21 halves every damage type but 2, more with the owner's policies and talent 52.
        if (enemyShield != null && enemyShield.id == 21 && weapon.ability.damageType != 2)
        {
            double reduceRate = 0.5;
            if (enemy.Faction == 1 && enemyFaction.policyStatus[15].learned == 2)
            {
                reduceRate += 0.1;
            }
            if (enemy.Faction == 2 && enemyFaction.policyStatus[16].learned == 2)
            {
                reduceRate += 0.1;
            }
            if (enemy.Faction == 4 && enemyFaction.policyStatus[16].learned == 2)
            {
                reduceRate += 0.1;
            }
            if (enemy.Faction == 10 && enemyFaction.policyStatus[15].learned == 2)
            {
                reduceRate += 0.1;
            }
            if (enemy.Faction == 11 && enemyFaction.policyStatus[15].learned == 2)
            {
                reduceRate += 0.15;
            }
            if (enemy.unit.Commander != null && enemy.unit.Commander.talent == 52)
            {
                reduceRate += 0.2;
            }
            dmgRate *= 1.0 - reduceRate;
        }
        damage = (int)(damage * dmgRate);

        // One hit on a team unit takes at most a third of its MaxPower (rounded up); any other
        // unit at most its MaxPower.
        if (enemy.unit.Team && weapon.ability.target == 1)
        {
            int read = enemy.MaxPower / 3;
            if (enemy.MaxPower % 3 > 0)
            {
                read++;
            }
            if (damage > read)
            {
                damage = read;
            }
        }
        else if (!enemy.unit.Team && damage > enemy.MaxPower)
        {
            damage = enemy.MaxPower;
        }

        if (damage < 0)
        {
            damage = 0;
        }
        return damage;
    }

    /// <summary>
    /// Hit rate of weapon on target, in percent (0 to 100), by Troop.CheckHit's rules without tile
    /// cover; dodge marks an attack after moving (-10, -10 more against talent 53).
    /// </summary>
    public int CheckHit(TroopAuto target, Weapon weapon, bool dodge)
    {
        if (weapon.ability.damageType == 1 || weapon.ability.damageType == 2 || weapon.ability.damageType == 6)
        {
            return 100;
        }
        if (weapon.ability.id == 1 && EffectListContain(18))
        {
            return 100;
        }
        if (weapon.ability.damageType == 4 && target.EffectListContain(55))
        {
            return 0;
        }
        if (EffectListContain(34) || EffectListContain(68))
        {
            return 100;
        }

        int value = weapon.ability.hit - target.DodgeAdd(this, weapon);
        if (dodge)
        {
            value -= 10;
            if (target.unit.Commander != null && target.unit.Commander.talent == 53)
            {
                value -= 10;
            }
        }
        if (target.unit.Commander != null && target.unit.Commander.talent == 59)
        {
            value -= 5;
        }
        if (target.unit.Commander != null && target.unit.Commander.SkillsContain(43))
        {
            value -= 5;
        }
        if (EffectListContain(59))
        {
            value += 10;
        }
        return Mathf.Clamp(value, 0, 100);
    }

    /// <summary>
    /// Dodge this unit adds against enemy's weapon: half its agility lead, faction policies against
    /// damage type 4, and effects 64 (-20), 39, 44 and 51.
    /// </summary>
    private int DodgeAdd(TroopAuto enemy, Weapon enemyWeapon)
    {
        int value = 0;
        int agileAdd = (Agile - enemy.Agile) / 2;
        if (agileAdd > 0)
        {
            value += agileAdd;
        }
        Faction faction = Informations.Instance.GetFaction(Faction);
        if (enemyWeapon.ability.damageType == 4)
        {
            if (Faction == 2 && faction.policyStatus[18].learned == 2)
            {
                value += 5;
            }
            if (Faction == 4 && faction.policyStatus[19].learned == 2)
            {
                value += 5;
            }
            if (unit.Type == 1 && Faction == 8 && faction.policyStatus[23].learned == 2)
            {
                value += 10;
            }
            if (Faction == 12 && faction.policyStatus[23].learned == 2)
            {
                value += 10;
            }
        }
        foreach (TroopEffect troopEffect in effectList)
        {
            int id = troopEffect.effect.id;
            if (id == 64)
            {
                value -= 20;
            }
            if (id == 39 && unit.Type == 1)
            {
                value += 30;
            }
            if (id == 44)
            {
                value += 20;
            }
            if (id == 51 && (unit.Type == 2 || unit.Type == 3 || unit.Type == 4))
            {
                value += 30;
            }
        }
        return value;
    }

    /// <summary>
    /// Success rate of an assassination of target, in percent: 25, policies, talent 39, skill 44
    /// and effect 50, up to +20 as the target is hurt, less for a sturdy target (Limit 1, 3, 5).
    /// </summary>
    public int GetAssassinRate(TroopAuto target)
    {
        int rate = 25;
        if (target.Faction == 2 && Informations.Instance.GetFaction(target.Faction).policyStatus[19].learned == 2)
        {
            rate -= 10;
        }
        if (Faction == 8 && Informations.Instance.GetFaction(Faction).policyStatus[29].learned == 2)
        {
            rate += 10;
        }
        if (Faction == 12 && Informations.Instance.GetFaction(Faction).policyStatus[29].learned == 2)
        {
            rate += 10;
        }
        if (unit.Commander != null && unit.Commander.talent == 39)
        {
            rate += 10;
        }
        if (unit.Commander != null && unit.Commander.SkillsContain(44))
        {
            rate += 5;
        }
        if (EffectListContain(50))
        {
            rate += 20;
        }
        rate += 20 - target.currentPower * 20 / target.MaxPower;
        rate -= LimitPenalty(target);
        return Mathf.Max(rate, 0);
    }

    /// <summary>
    /// Success rate of tempting target, in percent: 100 under effect 52, else 30, policies,
    /// talent 40 and skill 45, up to +25 as the target's morale falls, less for a sturdy target.
    /// </summary>
    public int GetTemptRate(TroopAuto target)
    {
        if (EffectListContain(52))
        {
            return 100;
        }
        int rate = 30;
        if (Faction == 9 && Informations.Instance.GetFaction(Faction).policyStatus[23].learned == 2)
        {
            rate += 10;
        }
        if (Faction == 12 && Informations.Instance.GetFaction(Faction).policyStatus[27].learned == 2)
        {
            rate += 10;
        }
        if (unit.Commander != null && unit.Commander.talent == 40)
        {
            rate += 15;
        }
        if (unit.Commander != null && unit.Commander.SkillsContain(45))
        {
            rate += 5;
        }
        rate += 25 - target.currentMorale * 25 / target.MaxMorale;
        rate -= LimitPenalty(target);
        return Mathf.Max(rate, 0);
    }

    /// <summary>Rate taken off an assassination or temptation by the target's Limit: 15, 10 or 5.</summary>
    private static int LimitPenalty(TroopAuto target)
    {
        switch (target.unit.Limit)
        {
            case 1:
                return 15;
            case 3:
                return 10;
            case 5:
                return 5;
        }
        return 0;
    }
}
