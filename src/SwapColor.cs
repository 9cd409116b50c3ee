using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recolours a fight-view sprite to a faction's colours.
/// </summary>
public class SwapColor : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Gives the sprite the swap material of the faction's colour style.
    /// </summary>
    public void Show(int faction)
    {
        spriteRenderer.material = Resources.Load<Material>("Materials/SwapColor/swapColor" + Informations.Instance.GetFaction(faction).colorStyle);
    }
}
