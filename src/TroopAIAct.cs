using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One candidate action of an AI troop: move to point, then act (actType 0 none, 1 weapon,
/// 2 ability; actOrder is the weapon or ability index) toward target, with the facing to take
/// first (dir, -1 for none). The highest score is kept through Check.
/// </summary>
public class TroopAIAct
{
    public int score;
    public Troop troop;
    /// <summary>Tile to move to before acting.</summary>
    public Point point;
    /// <summary>0 no attack (fallback), 1 weapon, 2 ability.</summary>
    public int actType;
    /// <summary>Index of the weapon or ability used.</summary>
    public int actOrder;
    /// <summary>Facing to take before acting, as (int)Directions; -1 keeps the current one.</summary>
    public int dir;
    /// <summary>Tile the act aims at.</summary>
    public Point target;

    /// <summary>
    /// A seed act with no troop, holding only a score.
    /// </summary>
    public TroopAIAct(int score)
    {
        this.score = score;
    }

    public TroopAIAct(int score, Troop troop, Point point, int actType, int actOrder, int dir, Point target)
    {
        this.score = score;
        this.troop = troop;
        this.point = point;
        this.actType = actType;
        this.actOrder = actOrder;
        this.dir = dir;
        this.target = target;
    }

    /// <summary>
    /// Takes over the other act when it scores strictly higher; on a tie the current act stays.
    /// </summary>
    public void Check(TroopAIAct other)
    {
        if (other != null && other.score > score)
        {
            score = other.score;
            troop = other.troop;
            point = other.point;
            actType = other.actType;
            actOrder = other.actOrder;
            dir = other.dir;
            target = other.target;
        }
    }
}
