using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A reachable tile in a move search: the movement left on arrival and the tile it was reached
/// from, so a path can be traced back. previousPoint (-1,-1) marks the start.
/// </summary>
public class MoveCost
{
    public int movementLeft;
    public Point previousPoint;

    public MoveCost(int movementLeft, Point previousPoint)
    {
        this.movementLeft = movementLeft;
        this.previousPoint = previousPoint;
    }
}
