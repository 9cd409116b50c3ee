using UnityEngine;

/// <summary>
/// Candidate entry of the governor selection list.
/// </summary>
public class GovernorButton : MonoBehaviour
{
    /// <summary>
    /// Commander id of the candidate this entry shows.
    /// </summary>
    public int candidate;
}
