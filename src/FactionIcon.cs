using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Faction flag button on the diplomacy minimap, placed over the faction's greatest planet.
/// </summary>
public class FactionIcon : MonoBehaviour
{
    /// <summary>
    /// Faction id shown; set by Show.
    /// </summary>
    public int id;

    public Image flag;

    /// <summary>
    /// The faction's name under the flag.
    /// </summary>
    public Text nameText;

    /// <summary>
    /// Frame shown around the chosen flag.
    /// </summary>
    public GameObject selectMark;

    /// <summary>
    /// Shows faction id's flag and stores id.
    /// </summary>
    public void Show(int id)
    {
        this.id = id;
        Faction faction = Informations.Instance.GetFaction(id);
        flag.sprite = Resources.Load<Sprite>("UI/Flag/flag" + faction.colorStyle);
        nameText.text = LanguageCollect.Instance.GetMenuName(faction.name);
        selectMark.SetActive(false);
    }

    /// <summary>
    /// Highlights the flag when it is the chosen diplomacy target.
    /// </summary>
    public void Select(bool selected)
    {
        selectMark.SetActive(selected);
    }
}
