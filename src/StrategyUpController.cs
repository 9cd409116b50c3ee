using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Top bar of the strategy map: the player's resources, the menu tabs (policy, diplomacy,
/// manage, personnel, system), the clear/save/load/exit buttons and the minimap with its view box.
/// </summary>
public class StrategyUpController : MonoBehaviour
{
    /// <summary>
    /// Tab buttons; each carries a SelectButton that stays selected while its panel is open.
    /// </summary>
    public Button policyButton;

    public Button diplomacyButton;

    public Button manageButton;

    public Button personnelButton;

    public Button systemButton;

    /// <summary>
    /// Command buttons; each carries a TalkUIButton.
    /// </summary>
    public Button clearButton;

    public Button saveButton;

    public Button loadButton;

    public Button exitButton;

    /// <summary>
    /// Camera box on the minimap; its anchored position is three times the camera position.
    /// </summary>
    public RectTransform minmapBox;

    /// <summary>
    /// Parent of the minimap's planet icons, placed like minmapBox at three times the map
    /// position.
    /// </summary>
    public RectTransform minmapPlanets;

    public Text dateText;

    public Text factionText;

    public Text prestigeText;

    public Text goldText;

    public Text supplyText;

    /// <summary>
    /// Refreshes the whole bar: date, resources and faction data.
    /// </summary>
    public void Show()
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        dateText.text = LanguageCollect.Instance.ShowTime();
        factionText.text = LanguageCollect.Instance.GetMenuName(player.name);
        ShowResource();
    }

    /// <summary>
    /// Refreshes the player's prestige, gold and supply only.
    /// </summary>
    public void ShowResource()
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        prestigeText.text = player.prestige.ToString();
        goldText.text = player.gold.ToString();
        supplyText.text = player.supply.ToString();
    }

    /// <summary>
    /// Redraws the minimap planets in their owners' colours; the player's are marked.
    /// </summary>
    public void ShowMinmap()
    {
        for (int i = minmapPlanets.childCount - 1; i >= 0; i--)
        {
            Destroy(minmapPlanets.GetChild(i).gameObject);
        }
        StrategyController owner = transform.root.GetComponent<StrategyController>();
        for (int i = 1; i <= Informations.planetNum; i++)
        {
            Planet planet = Informations.Instance.GetPlanet(i);
            GameObject iconObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/MiniMap/planetIcon"));
            iconObject.transform.SetParent(minmapPlanets, false);
            Vector3 pos = owner.PointtoPos(planet.point);
            iconObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(pos.x * 3, pos.y * 3);
            PlanetIcon icon = iconObject.GetComponent<PlanetIcon>();
            icon.id = i;
            GameObject color = (GameObject)Instantiate(Resources.Load("Prefabs/UI/MiniMap/PlanetIconColor/planetIconColor" + Informations.Instance.GetFaction(planet.faction).colorStyle));
            color.transform.SetParent(icon.spriteBack, false);
            icon.selected.SetActive(planet.faction == Controller.playFaction);
        }
    }

    /// <summary>
    /// Moves minmapBox to match the current camera position.
    /// </summary>
    public void SetMinmapBox()
    {
        Vector3 cam = Camera.main.transform.position;
        minmapBox.anchoredPosition = new Vector2(cam.x * 3, cam.y * 3);
    }
}
