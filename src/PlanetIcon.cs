using UnityEngine;

/// <summary>
/// Planet icon on the diplomacy minimap.
/// </summary>
public class PlanetIcon : MonoBehaviour
{
    /// <summary>
    /// Planet id, 1 to Informations.planetNum.
    /// </summary>
    public int id;

    /// <summary>
    /// Parent of the colour sprite, which is replaced by the owner faction's colour prefab.
    /// </summary>
    public Transform spriteBack;

    /// <summary>
    /// Highlight shown on the player's own planets.
    /// </summary>
    public GameObject selected;
}
