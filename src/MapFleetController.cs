using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fleet marker on the strategy map: the ship sprite in its faction's colours, with its
/// acted-this-month mark.
/// </summary>
public class MapFleetController : MonoBehaviour
{
    /// <summary>
    /// Fleet this marker shows; set right after the marker is created.
    /// </summary>
    public Fleet fleet;

    public SpriteRenderer shipSprite;

    /// <summary>
    /// The commander's name under the ship.
    /// </summary>
    public Text nameText;

    /// <summary>
    /// Shown once the fleet has acted this month.
    /// </summary>
    public GameObject actOverMark;

    /// <summary>
    /// Redraws the marker from fleet's current state.
    /// </summary>
    public void Show()
    {
        Faction faction = Informations.Instance.GetFaction(fleet.faction);
        shipSprite.sprite = Resources.Load<Sprite>("Strategy/Fleet/fleet" + faction.colorStyle);
        nameText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(fleet.commander).name);
        CheckActOver();
    }

    /// <summary>
    /// Sets the sprites' sorting order from the marker's map row, so lower rows draw in front.
    /// Fleets draw over the planets of the same row.
    /// </summary>
    public void SortingOrder()
    {
        shipSprite.sortingOrder = (100 - fleet.point.y) * 2 + 1;
    }

    /// <summary>
    /// Greys the marker out once fleet has acted this month.
    /// </summary>
    public void CheckActOver()
    {
        actOverMark.SetActive(fleet.actOver);
        shipSprite.color = fleet.actOver ? Color.gray : Color.white;
    }
}
