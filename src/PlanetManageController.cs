using UnityEngine;

/// <summary>
/// Planet management panel.
/// </summary>
public class PlanetManageController : MonoBehaviour
{
    /// <summary>
    /// Id plus one of the planet the panel should reopen on, stored before returning to it.
    /// </summary>
    public int recordPlanetId;
}
