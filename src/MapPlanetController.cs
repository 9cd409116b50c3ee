using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Planet marker on the strategy map: the planet sprite in its owner's colours, with its siege
/// mark.
/// </summary>
public class MapPlanetController : MonoBehaviour
{
    /// <summary>
    /// Planet this marker shows; set right after the marker is created.
    /// </summary>
    public Planet planet;

    public SpriteRenderer planetSprite;

    /// <summary>
    /// Ring in the owner's colours; hidden for an unowned planet.
    /// </summary>
    public SpriteRenderer factionRing;

    /// <summary>
    /// The planet's name and its owner's.
    /// </summary>
    public Text nameText;

    /// <summary>
    /// Shown while a hostile fleet besieges the planet.
    /// </summary>
    public GameObject seigeMark;

    /// <summary>
    /// Redraws the marker from planet's current owner and state.
    /// </summary>
    public void Show()
    {
        planetSprite.sprite = Resources.Load<Sprite>("Strategy/Planet/planet" + planet.planetType);
        string name = LanguageCollect.Instance.GetMenuName(planet.name);
        if (planet.faction > 0)
        {
            Faction faction = Informations.Instance.GetFaction(planet.faction);
            factionRing.sprite = Resources.Load<Sprite>("Strategy/Planet/ring" + faction.colorStyle);
            name += " (" + LanguageCollect.Instance.GetMenuName(faction.name) + ")";
        }
        factionRing.enabled = planet.faction > 0;
        nameText.text = name;
        CheckSeige();
    }

    /// <summary>
    /// Sets the sprites' sorting order from the marker's map row, so lower rows draw in front.
    /// </summary>
    public void SortingOrder()
    {
        planetSprite.sortingOrder = (100 - planet.point.y) * 2;
        factionRing.sortingOrder = planetSprite.sortingOrder;
    }

    /// <summary>
    /// Shows or hides the siege mark depending on whether planet is under siege.
    /// </summary>
    public void CheckSeige()
    {
        seigeMark.SetActive(transform.root.GetComponent<StrategyController>().CheckSeige(planet) != -1);
    }
}
