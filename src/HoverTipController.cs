using System;
using UnityEngine;

/// <summary>
/// Tooltip shown while the pointer hovers over a UI element; the content depends on the tip
/// type.
/// </summary>
public class HoverTipController : MonoBehaviour
{
    /// <summary>
    /// Tip showing a plain text.
    /// </summary>
    public void SetData(TipType type, string text)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Tip about a unit, or about its weapon or ability number index.
    /// </summary>
    public void SetData(TipType type, Unit unit, int index = 0)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Tip about an id, such as a faction's flag.
    /// </summary>
    public void SetData(TipType type, int style, int id)
    {
        throw new NotImplementedException();
    }
}
