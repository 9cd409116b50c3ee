using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A faction's progress on one policy.
/// </summary>
public class PolicyStatus
{
    /// <summary>
    /// 2 once the policy is finished, 1 while it is being researched.
    /// </summary>
    public int learned;
    /// <summary>
    /// Months of research left.
    /// </summary>
    public int learningTime;
}
