using UnityEngine;

/// <summary>
/// Direction helpers for the battle grid, where North is +y and East is +x.
/// </summary>
public static class DirectionsExtensions
{
    /// <summary>
    /// The facing that looks from one point toward another, by angle: the axis with the larger
    /// offset wins, so each direction covers an even quarter turn. An exact diagonal goes to East
    /// or West (the horizontal axis takes precedence, as for battle entry facings), and no offset
    /// gives North.
    /// </summary>
    public static Directions GetDirection(this Point from, Point to)
    {
        int dx = to.x - from.x;
        int dy = to.y - from.y;
        if (dx != 0 && Mathf.Abs(dx) >= Mathf.Abs(dy))
        {
            return dx > 0 ? Directions.East : Directions.West;
        }
        return dy < 0 ? Directions.South : Directions.North;
    }
}
