using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fleet on the strategy map: a commander with his units, owned by a faction.
/// </summary>
public class Fleet
{
    public int faction;
    public int commander;
    /// <summary>
    /// Cell on the strategy map; (-1, -1) when the fleet is not deployed.
    /// </summary>
    public Point point = new Point(-1, -1);
    public List<Unit> units = new List<Unit>();
    public MapFleetController controller;
    /// <summary>
    /// 0 when the fleet is on the map; non-zero when it is lost or not deployed (set to 3 when
    /// destroyed, 1 for a new recruit).
    /// </summary>
    public int lost;
    /// <summary>
    /// True once the fleet has acted this month.
    /// </summary>
    public bool actOver;
    /// <summary>
    /// Cell the fleet moved from this month, so the move can be undone; (-1, -1) when none.
    /// </summary>
    public Point moveBackPoint = new Point(-1, -1);
    public Point deadPoint = new Point(-1, -1);
    /// <summary>
    /// Supply shortage counter: raised each unfed month, lowered each fed month.
    /// </summary>
    public int status;
    /// <summary>
    /// True while the fleet may not attack, transfer, train or recruit.
    /// </summary>
    public bool isSleep;

    public Fleet(int faction)
    {
        this.faction = faction;
    }

    /// <summary>
    /// A new fleet of the commander, made of its flagship: the commander's flagship type, or the
    /// faction's when the commander has none, as CreateFleets keeps it.
    /// </summary>
    public Fleet(int faction, int commander, Point point)
    {
        this.faction = faction;
        this.commander = commander;
        this.point = point;
        int flagShip = Informations.Instance.GetCommander(commander).flagShip;
        units.Add(new Unit(flagShip > 0 ? flagShip : Informations.Instance.GetFaction(faction).flagShip, 0, this, true));
    }

    /// <summary>
    /// flag is false at every call site; what it selects is not shown by the callers, so it is
    /// not stored.
    /// </summary>
    public Fleet(int faction, int commander, Point point, bool flag) : this(faction, commander, point)
    {
    }

    /// <summary>
    /// Move points on the strategy map: those of its slowest unit; 0 for a fleet without units.
    /// </summary>
    public int Move
    {
        get
        {
            int move = 0;
            for (int i = 0; i < units.Count; i++)
            {
                if (i == 0 || units[i].Move < move)
                {
                    move = units[i].Move;
                }
            }
            return move;
        }
    }

    /// <summary>
    /// True when the fleet can use a nuclear strike on a planet: one of its units carries the
    /// nuclear bomb (weapon 3, as in battle).
    /// </summary>
    public bool Nuclear
    {
        get { return units.Exists(u => Array.Exists(u.Weapons, w => w != null && w.id == 3)); }
    }

    /// <summary>
    /// True when the fleet can spread plague on a planet: one of its units has the plague ability.
    /// </summary>
    public bool Plague
    {
        get { return units.Exists(u => u.AblityIds.Contains((int)UnitAblity.Plague)); }
    }

    /// <summary>
    /// Percentage of maximum power and energy units recover each fed month: 20, doubled while the
    /// fleet lies at one of its faction's planets.
    /// </summary>
    public int RecoveryRate
    {
        get
        {
            Point at = point;
            return Informations.Instance.planets.Exists(p => p.point == at && p.faction == faction) ? 40 : 20;
        }
    }

    /// <summary>
    /// Defence a planet loses to the fleet's assault.
    /// </summary>
    public int TotalAssault
    {
        get { return Sum(u => Informations.Instance.GetUnitTypeData(u.Mold).assault); }
    }

    /// <summary>
    /// Defence a planet loses to the fleet's bombing.
    /// </summary>
    public int TotalBombing
    {
        get { return Sum(u => Informations.Instance.GetUnitTypeData(u.Mold).bombing); }
    }

    /// <summary>
    /// Sum of the units' costs, checked against the commander's military.
    /// </summary>
    public int TotalCost
    {
        get { return Sum(u => Informations.Instance.GetUnitTypeData(u.Mold).cost); }
    }

    public int TotalEnergy
    {
        get { return Sum(u => u.energy); }
    }

    public int TotalEnergyMax
    {
        get { return Sum(u => u.EnergyMax); }
    }

    public int TotalPower
    {
        get { return Sum(u => u.power); }
    }

    public int TotalPowerMax
    {
        get { return Sum(u => u.PowerMax); }
    }

    /// <summary>
    /// Supply the fleet consumes each month.
    /// </summary>
    public int TotalUpKeep
    {
        get { return Sum(u => Informations.Instance.GetUnitTypeData(u.Mold).upKeep); }
    }

    private int Sum(Func<Unit, int> value)
    {
        int sum = 0;
        foreach (Unit unit in units)
        {
            sum += value(unit);
        }
        return sum;
    }

    /// <summary>
    /// Adds a new unit of the given unit type; with pay, the faction pays its gold and supply.
    /// The callers check the limits and the faction's means first.
    /// </summary>
    public void RecruitUnit(int unitType, bool pay)
    {
        if (pay)
        {
            UnitTypeData data = Informations.Instance.GetUnitTypeData(unitType);
            Faction owner = Informations.Instance.GetFaction(faction);
            owner.gold -= data.BuildGold(this);
            owner.supply -= data.BuildSupply(this);
        }
        units.Add(new Unit(unitType, 0, this, false));
    }

    public void DiscardUnit(int index)
    {
        units.RemoveAt(index);
    }

    /// <summary>
    /// Supply to train the fleet: 100 per command point of each unit below the top level; 0 when
    /// no unit can learn more.
    /// </summary>
    public int GetTrainCost()
    {
        int cost = 0;
        foreach (Unit unit in units)
        {
            if (unit.Level < Unit.levelMax)
            {
                cost += Informations.Instance.GetUnitTypeData(unit.Mold).cost * 100;
            }
        }
        return cost;
    }

    /// <summary>
    /// The faction pays GetTrainCost in supply and each unit below the top level gains twice the
    /// commander's military in experience.
    /// </summary>
    public void Train()
    {
        Informations.Instance.GetFaction(faction).supply -= GetTrainCost();
        int exp = Informations.Instance.GetCommander(commander).military * 2;
        foreach (Unit unit in units)
        {
            if (unit.Level < Unit.levelMax)
            {
                unit.AddExp(exp);
            }
        }
    }
}
