using System;
using UnityEngine;

/// <summary>
/// Faction flag button on the diplomacy minimap, placed over the faction's greatest planet.
/// </summary>
public class FactionIcon : MonoBehaviour
{
    /// <summary>
    /// Faction id shown; set by Show.
    /// </summary>
    public int id;

    /// <summary>
    /// Shows faction id's flag and stores id.
    /// </summary>
    public void Show(int id)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Highlights the flag when it is the chosen diplomacy target.
    /// </summary>
    public void Select(bool selected)
    {
        throw new NotImplementedException();
    }
}
