using System;
using UnityEngine;

/// <summary>
/// Fleet marker on the strategy map: the ship sprite in its faction's colours, with its
/// acted-this-month mark.
/// </summary>
public class MapFleetController : MonoBehaviour
{
    /// <summary>
    /// Fleet this marker shows; set right after the marker is created.
    /// </summary>
    public Fleet fleet;

    /// <summary>
    /// Redraws the marker from fleet's current state.
    /// </summary>
    public void Show()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Sets the sprites' sorting order from the marker's map row, so lower rows draw in front.
    /// </summary>
    public void SortingOrder()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Greys the marker out once fleet has acted this month.
    /// </summary>
    public void CheckActOver()
    {
        throw new NotImplementedException();
    }
}
