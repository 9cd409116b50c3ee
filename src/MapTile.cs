using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of the battle map: its terrain, fog state and the troop standing on it.
/// </summary>
public class MapTile
{
    public Point point;
    /// <summary>The troop on this tile, or null.</summary>
    public Troop troop;
    /// <summary>True when the tile is outside the fog (visible to the player).</summary>
    public bool discover;
    /// <summary>Reef tiles cost extra to enter and give cover.</summary>
    public bool isReef;
    /// <summary>Defence bonus of the tile as a fraction (0.1 = 10%).</summary>
    public float cover;
    /// <summary>True for the tiles around the planet.</summary>
    public bool orbit;
    /// <summary>Fraction of MaxPower recovered per turn on this tile.</summary>
    public float powerRecover;
    /// <summary>Fraction of MaxEnergy recovered per turn on this tile.</summary>
    public float energyRecover;
}
