using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Outcome of the last battle, read back by the strategy map after the battle ends.
/// </summary>
public class BattleReport
{
    public Fleet attackFleet;
    public Fleet defenceFleet;
    public Fleet attackAidFleet;
    public Fleet defenceAidFleet;
    /// <summary>
    /// Id of the planet fought over; 0 for a battle in open space.
    /// </summary>
    public int planetId;
    /// <summary>
    /// Battle result code passed to BattleController.DoBattleReport.
    /// </summary>
    public int result;
    /// <summary>
    /// Copy of BattleController.noPlanetFleetType.
    /// </summary>
    public int noPlanetFleetType;
}
