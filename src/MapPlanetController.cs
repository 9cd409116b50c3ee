using System;
using UnityEngine;

/// <summary>
/// Planet marker on the strategy map: the planet sprite in its owner's colours, with its siege
/// mark.
/// </summary>
public class MapPlanetController : MonoBehaviour
{
    /// <summary>
    /// Planet this marker shows; set right after the marker is created.
    /// </summary>
    public Planet planet;

    /// <summary>
    /// Redraws the marker from planet's current owner and state.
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
    /// Shows or hides the siege mark depending on whether planet is under siege.
    /// </summary>
    public void CheckSeige()
    {
        throw new NotImplementedException();
    }
}
