using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The action menu of a selected troop: a title and one button per menu entry.
/// </summary>
public class TroopActButtonController : MonoBehaviour
{
    /// <summary>One button per entry given to Show, in the same order.</summary>
    public List<Button> buttons;
    public Button closeButton;
    /// <summary>Backing of the close button; hidden while a move can be undone or a weapon is chosen.</summary>
    public GameObject closeBack;
    public Text title;

    /// <summary>
    /// Builds one button per menu string.
    /// </summary>
    public void Show(List<string> menuStrings)
    {
        throw new System.NotImplementedException();
    }
}
