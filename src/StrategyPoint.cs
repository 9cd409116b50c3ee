using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What stands on one cell of the strategy map: a fleet, a planet and/or a lane.
/// </summary>
public class StrategyPoint
{
    /// <summary>
    /// The fleet on this cell, or null.
    /// </summary>
    public Fleet fleet;
    /// <summary>
    /// The planet on this cell, or null.
    /// </summary>
    public Planet planet;
    /// <summary>
    /// Id of the lane through this cell; 0 when there is none.
    /// </summary>
    public int lane;
}
