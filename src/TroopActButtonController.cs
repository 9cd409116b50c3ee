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
    /// <summary>Parent of the entry buttons.</summary>
    public RectTransform buttonRoot;

    /// <summary>
    /// Builds one button per menu string. The old buttons go with their listeners and tips, since
    /// the state binds new ones by position.
    /// </summary>
    public void Show(List<string> menuStrings)
    {
        foreach (Button b in buttons)
        {
            Destroy(b.gameObject);
        }
        buttons.Clear();
        foreach (string s in menuStrings)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Battle/troopActButton"));
            go.transform.SetParent(buttonRoot, false);
            go.GetComponentInChildren<Text>().text = s;
            buttons.Add(go.GetComponent<Button>());
        }
    }
}
