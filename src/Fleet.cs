using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fleet on the strategy map: a commander with his units, owned by a faction.
/// </summary>
public class Fleet
{
    /// <summary>
    /// Id of the owning faction.
    /// </summary>
    public int faction;
    /// <summary>
    /// Id of the commanding officer.
    /// </summary>
    public int commander;
    /// <summary>
    /// Cell on the strategy map; (-1, -1) when the fleet is not deployed.
    /// </summary>
    public Point point;
    public List<Unit> units = new List<Unit>();
    /// <summary>
    /// The map object showing this fleet.
    /// </summary>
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
    public Point moveBackPoint;
    /// <summary>
    /// Cell where the fleet was destroyed.
    /// </summary>
    public Point deadPoint;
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

    public Fleet(int faction, int commander, Point point)
    {
        this.faction = faction;
        this.commander = commander;
        this.point = point;
    }

    /// <summary>
    /// flag is false at every call site; what it selects is not shown by the callers, so it is
    /// not stored.
    /// </summary>
    public Fleet(int faction, int commander, Point point, bool flag)
    {
        this.faction = faction;
        this.commander = commander;
        this.point = point;
    }

    /// <summary>
    /// Move points on the strategy map.
    /// </summary>
    public int Move
    {
        get { throw new System.NotImplementedException(); }
    }

    /// <summary>
    /// True when the fleet can use a nuclear strike on a planet.
    /// </summary>
    public bool Nuclear
    {
        get { throw new System.NotImplementedException(); }
    }

    /// <summary>
    /// True when the fleet can spread plague on a planet.
    /// </summary>
    public bool Plague
    {
        get { throw new System.NotImplementedException(); }
    }

    /// <summary>
    /// Percentage of maximum power and energy units recover each fed month.
    /// </summary>
    public int RecoveryRate
    {
        get { throw new System.NotImplementedException(); }
    }

    public int TotalAssault
    {
        get { throw new System.NotImplementedException(); }
    }

    public int TotalBombing
    {
        get { throw new System.NotImplementedException(); }
    }

    /// <summary>
    /// Sum of the units' costs, checked against the commander's military.
    /// </summary>
    public int TotalCost
    {
        get { throw new System.NotImplementedException(); }
    }

    public int TotalEnergy
    {
        get { throw new System.NotImplementedException(); }
    }

    public int TotalEnergyMax
    {
        get { throw new System.NotImplementedException(); }
    }

    public int TotalPower
    {
        get { throw new System.NotImplementedException(); }
    }

    public int TotalPowerMax
    {
        get { throw new System.NotImplementedException(); }
    }

    /// <summary>
    /// Supply the fleet consumes each month.
    /// </summary>
    public int TotalUpKeep
    {
        get { throw new System.NotImplementedException(); }
    }

    /// <summary>
    /// Adds a new unit of the given unit type.
    /// </summary>
    public void RecruitUnit(int unitType, bool pay)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Removes the unit at the given index.
    /// </summary>
    public void DiscardUnit(int index)
    {
        throw new System.NotImplementedException();
    }

    public int GetTrainCost()
    {
        throw new System.NotImplementedException();
    }

    public void Train()
    {
        throw new System.NotImplementedException();
    }
}
