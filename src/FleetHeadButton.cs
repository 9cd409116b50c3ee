using System;
using UnityEngine;

/// <summary>
/// Fleet head (commander portrait) in the bottom bar of the strategy map.
/// </summary>
public class FleetHeadButton : MonoBehaviour
{
    /// <summary>
    /// Shows the head as selected or not; locked is true while the current fleet still has an
    /// undoable move, so switching fleets is not allowed.
    /// </summary>
    public void Select(bool selected, bool locked)
    {
        throw new NotImplementedException();
    }
}
