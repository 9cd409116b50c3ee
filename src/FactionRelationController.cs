using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Relation chart of the diplomacy panel: one faction's relations with the others.
/// </summary>
public class FactionRelationController : MonoBehaviour
{
    /// <summary>
    /// Redraws the chart for faction factionId.
    /// </summary>
    public IEnumerator Show(int factionId)
    {
        throw new NotImplementedException();
    }
}
