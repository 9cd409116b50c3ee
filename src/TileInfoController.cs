using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bottom panel describing a battle map tile and the troop on it.
/// </summary>
public class TileInfoController : MonoBehaviour
{
    /// <summary>Terrain of the tile: open space, reef or orbit.</summary>
    public Text tileName;
    /// <summary>Cover and recovery the tile gives.</summary>
    public Text tileEffect;
    /// <summary>Shown only while a visible troop stands on the tile.</summary>
    public GameObject troopPanel;
    public Text troopName;
    public Text power;
    public Text energy;
    public Text morale;

    public BattleController bCtrl;

    public void Show(Point point)
    {
        MapTile tile = bCtrl.GetTile(point);
        // 2301 reef, 2302 orbit, 2300 open space.
        tileName.text = LanguageCollect.Instance.GetMenuName(tile.isReef ? 2301 : tile.orbit ? 2302 : 2300);
        tileEffect.text = (int)(tile.cover * 100) + "% / +" + (int)(tile.powerRecover * 100) + "%";
        Troop t = tile.troop;
        // Hidden enemies are not given away.
        bool show = t != null && tile.discover && ((t.Side != Sides.Enemy && t.Side != Sides.EnemyAid) || !t.EffectListContain(15));
        troopPanel.SetActive(show);
        if (show)
        {
            troopName.text = t.Name;
            power.text = t.currentPower + "/" + t.MaxPower;
            energy.text = t.currentEnergy + "/" + t.MaxEnergy;
            morale.text = t.currentMorale + "/" + t.MaxMorale;
        }
    }
}
