using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lane on the strategy map linking two planets.
/// </summary>
public class Lane
{
    public int id;

    public int planet1;
    public int planet2;
}
