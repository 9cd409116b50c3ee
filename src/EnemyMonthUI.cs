using System;
using UnityEngine;

/// <summary>
/// Banner shown while the computer factions take their monthly turns.
/// </summary>
public class EnemyMonthUI : MonoBehaviour
{
    /// <summary>
    /// Shows which faction is acting.
    /// </summary>
    public void Show(int faction)
    {
        throw new NotImplementedException();
    }
}
