using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lane on the strategy map linking two planets.
/// </summary>
public class Lane
{
    public int id;

    /// <summary>
    /// Id of the planet at one end.
    /// </summary>
    public int planet1;
    /// <summary>
    /// Id of the planet at the other end.
    /// </summary>
    public int planet2;
}
