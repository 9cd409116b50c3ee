using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mission given by an advisor, with its goal, time limit and rewards.
/// </summary>
public class Mission
{
    public int type;
    /// <summary>
    /// Menu text id of the mission name.
    /// </summary>
    public int missionName;
    public int needMissionResult;
    /// <summary>
    /// Goal kind; it decides what targetCount means (faction id, planet id, unit type id,
    /// policy id or a plain count).
    /// </summary>
    public int target;
    public int targetCount;
    /// <summary>
    /// Count that goes with targetCount when the goal needs one.
    /// </summary>
    public int targetCount2;
    /// <summary>
    /// Month by which the mission must be done.
    /// </summary>
    public int monthLimit;
    public int successType;
    public int successCount;
    public int failType;
    public int failCount;

    /// <summary>
    /// Whether the mission's goal is met now.
    /// </summary>
    public bool CheckSuccess()
    {
        throw new System.NotImplementedException();
    }
}
