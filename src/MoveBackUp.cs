using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A troop's position, facing, move and energy saved before a move, so the move can be undone
/// until the action ends.
/// </summary>
public class MoveBackUp
{
    public Point point;
    public Directions dir;
    public int move;
    public int energy;

    public MoveBackUp(Point point, Directions dir, int move, int energy)
    {
        this.point = point;
        this.dir = dir;
        this.move = move;
        this.energy = energy;
    }
}
