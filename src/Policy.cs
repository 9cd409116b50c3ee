using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One node of a faction's policy tree.
/// </summary>
public class Policy
{
    /// <summary>
    /// The policy tree (Faction.policyId) and the order in it, 1 to policyNum.
    /// </summary>
    public int policyId;
    public int order;
    /// <summary>
    /// Menu text id of the policy's name.
    /// </summary>
    public int name;
    /// <summary>
    /// Months of research and gold it costs before the faction's modifiers.
    /// </summary>
    public int needTime;
    public int cost;

    /// <summary>
    /// Position in the tree: y is the row (1 for roots), x the column.
    /// </summary>
    public Point pos;
    /// <summary>
    /// Unit type id this policy makes buildable; 0 for none.
    /// </summary>
    public int unitPaper;
}
