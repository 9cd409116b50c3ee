using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cell on the square battle or strategy grid. Value equality, so points can key a Dictionary
/// and be found by List.Contains and List.Remove. Up is +y (North), Right is +x (East).
/// </summary>
public struct Point : IEquatable<Point>
{
    public int x;
    public int y;

    public Point(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// The neighbour one cell up (y + 1).
    /// </summary>
    public Point Up
    {
        get { return new Point(x, y + 1); }
    }

    /// <summary>
    /// The neighbour one cell down (y - 1).
    /// </summary>
    public Point Down
    {
        get { return new Point(x, y - 1); }
    }

    /// <summary>
    /// The neighbour one cell left (x - 1).
    /// </summary>
    public Point Left
    {
        get { return new Point(x - 1, y); }
    }

    /// <summary>
    /// The neighbour one cell right (x + 1).
    /// </summary>
    public Point Right
    {
        get { return new Point(x + 1, y); }
    }

    /// <summary>
    /// Manhattan distance to other, matching the diamond shape of GetCircle.
    /// </summary>
    public int Distance(Point other)
    {
        return Mathf.Abs(x - other.x) + Mathf.Abs(y - other.y);
    }

    public static Point operator -(Point a, Point b)
    {
        return new Point(a.x - b.x, a.y - b.y);
    }

    public static bool operator ==(Point a, Point b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Point a, Point b)
    {
        return !(a == b);
    }

    public bool Equals(Point other)
    {
        return x == other.x && y == other.y;
    }

    public override bool Equals(object obj)
    {
        if (obj is Point)
        {
            return Equals((Point)obj);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return x * 397 ^ y;
    }
}
