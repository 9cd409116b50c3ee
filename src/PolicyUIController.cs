using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Policy panel: the thirty policies of the player's faction, the selected one's details and the
/// button that starts it.
/// </summary>
public class PolicyUIController : MonoBehaviour
{
    /// <summary>
    /// One button per policy; button i is policy order i + 1, so it holds 30 entries.
    /// </summary>
    public Button[] policyButtons;

    /// <summary>
    /// Starts the selected policy.
    /// </summary>
    public Button actButton;

    /// <summary>
    /// Carries a RightUIButton.
    /// </summary>
    public Button backButton;

    /// <summary>
    /// Refreshes every policy's state for the player's faction.
    /// </summary>
    public void Show()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Selects policy order (1-based) and shows its details.
    /// </summary>
    public void SelectOrder(int order)
    {
        throw new NotImplementedException();
    }
}
