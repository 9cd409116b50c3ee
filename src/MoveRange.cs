using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry of a strategy-map move range: the cell the fleet came from and the move it has left.
/// </summary>
public class MoveRange
{
    /// <summary>
    /// The cell this one was reached from; (-1, -1) for the start cell.
    /// </summary>
    public Point previous;
    /// <summary>
    /// Move points left after entering this cell.
    /// </summary>
    public double moveLeft;

    public MoveRange(Point previous, double moveLeft)
    {
        this.previous = previous;
        this.moveLeft = moveLeft;
    }
}
