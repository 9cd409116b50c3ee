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

    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Updates the sprite from whether the cell and its neighbours have been discovered: a
    /// discovered cell has no fog; an undiscovered one takes the fog sprite whose edges face its
    /// discovered neighbours (a bit each for left, up, right and down).
    /// </summary>
    public void CheckSprite()
    {
        BattleController battle = FindObjectOfType<BattleController>();
        if (battle.CheckCover(point))
        {
            spriteRenderer.enabled = false;
            return;
        }
        int id = 0;
        Point[] sides = { point.Left, point.Up, point.Right, point.Down };
        for (int i = 0; i < sides.Length; i++)
        {
            if (battle.CheckPoint(sides[i]) && battle.CheckCover(sides[i]))
            {
                id |= 1 << i;
            }
        }
        spriteRenderer.enabled = true;
        spriteRenderer.sprite = battle.fogSprite[id];
    }
}
