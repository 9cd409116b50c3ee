using System;
using UnityEngine;

/// <summary>
/// Fog tile over one cell of the battle board.
/// </summary>
public class Fog : MonoBehaviour
{
    /// <summary>
    /// Board cell this tile covers.
    /// </summary>
    public Point point;

    /// <summary>
    /// Updates the sprite from whether the cell and its neighbours have been discovered.
    /// </summary>
    public void CheckSprite()
    {
        throw new NotImplementedException();
    }
}
