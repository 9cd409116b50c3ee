/*
 * Fills a unit detail panel for one Troop. ShowTroop first destroys every child left in the
 * weapon, shield, ability, buff and flag containers. It then sets the text fields, loads the unit
 * sprite with its faction texture, and instantiates icon prefabs from Resources, each given a
 * HoverTipController. Buff rows are counted, sized and added in effect order, and help tooltips
 * are attached to the fixed labels. Each call rebuilds the panel from scratch, so one panel can
 * show any troop in turn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TroopDataController : MonoBehaviour
{
    //基础显示面板
    public Button backButton;
    public Image selectUnitSprite;
    public Text selectUnitName;
    public Text selectUnitType;
    public GameObject flag;

    /// <summary>
    /// The clearing and filling loops use weapon slots 0 and 1 and ability slots 0 to 2, each
    /// indexed by position.
    /// </summary>
    public RectTransform[] weapons;
    public RectTransform shield;
    public RectTransform[] ablitys;

    public Text power;
    public Text energy;
    public Text morale;
    public Text moblity;
    public Text move;

    public RectTransform troopBuffList;

    //TitleToolTip
    public Text powerTitle;//战舰威力数据文字
    public Text energyTitle;//能量数据文字
    public Text moraleTitle;//士气数据文字
    public Text moblityTitle;//机动数据文字
    public Text moveTitle;//移动数据文字
    public RectTransform flagBack;//舰队旗章框底图

    //兵种数据部分功能
    //展示兵种基础面板
    public void ShowTroop(Troop troop)
    {
        //先清空里面的东西
        
        for (int i = 0; i < 2; i++) 
        {
            // Children are destroyed from the last index down. Destroy takes effect after the
            // current frame's update, so childCount stays the same during the loop.
            for(int j = weapons[i].childCount-1; j >=0 ; j--)
            {
                Destroy(weapons[i].GetChild(j).gameObject);
            }
        }
        for (int j = shield.childCount - 1; j >= 0; j--)
        {
            Destroy(shield.GetChild(j).gameObject);
        }

        for (int i = 0; i < 3; i++)
        {
            for (int j = ablitys[i].childCount - 1; j >= 0; j--)
            {
                Destroy(ablitys[i].GetChild(j).gameObject);
            }
        }
        for (int j = troopBuffList.childCount - 1; j >= 0; j--)
        {
            Destroy(troopBuffList.GetChild(j).gameObject);
        }

        for (int j = flagBack.childCount - 1; j >= 0; j--)
        {
            Destroy(flagBack.GetChild(j).gameObject);
        }

        // Resets the buff list to its empty height before the shown effects are counted.
        troopBuffList.sizeDelta = new Vector2(108, 15);


        flag.SetActive(troop.unit.flagShip);
        selectUnitName.text = troop.Name;
        // The type name text id is 1961 plus the unit type.
        selectUnitType.text = LanguageCollect.Instance.GetMenuName(1961 + troop.unit.Type);

        power.text = troop.currentPower + "/" + troop.MaxPower;
        energy.text = troop.currentEnergy + "/" + troop.MaxEnergy;
        morale.text = troop.currentMorale + "/" + troop.MaxMorale;
        moblity.text = troop.Agile.ToString();
        move.text = troop.MaxMove.ToString();

        string troopKind = troop.unit.Mold.ToString();
        string troopSpritePath = "UnitSprites/unit" + troopKind;
        // Type 1 sprites load as a multi-sprite asset and take the first sprite; other types load
        // a single sprite.
        if (troop.unit.Type == 1)
        {
            selectUnitSprite.sprite = Resources.LoadAll<Sprite>(troopSpritePath)[0];
        }
        else
        {
            selectUnitSprite.sprite = Resources.Load<Sprite>(troopSpritePath);
        }
        selectUnitSprite.SetNativeSize();

        int colorStyle = Informations.Instance.GetFaction(troop.Faction).colorStyle;
        // Sets the faction's colorStyle texture as the image material's _SwapTex.
        selectUnitSprite.material.SetTexture("_SwapTex", Informations.factionTextures[colorStyle]);
        

        // 武器
        for (int i = 0; i < 2; i++)
        {
            // An empty weapon slot stays empty; otherwise the icon prefab is chosen by the weapon
            // ability id.
            if(troop.Weapons[i] != null)
            {
                GameObject weaponIcon = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitWeaponIcon/unitWeapon" + troop.Weapons[i].ability.id));
                weaponIcon.transform.SetParent(weapons[i], false);
                weaponIcon.AddComponent<HoverTipController>().SetData(TipType.UnitWeapon, troop.unit, i);
            }
        }

        //防具
        if (troop.Shield != null)
        {
            
            GameObject shieldIcon = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitWeaponIcon/unitWeapon" + troop.Shield.id));
            shieldIcon.transform.SetParent(shield, false);
            shieldIcon.AddComponent<HoverTipController>().SetData(TipType.UnitShield, troop.unit);
        }

        // 特性
        for (int i = 0; i < troop.unit.AblityIds.Count; ++i)
        {
            // Ability i goes into ablitys[i], so each ability id needs a matching slot.
            GameObject ablity = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitAblityIcon/unitAblityIcon" + troop.unit.AblityIds[i]));
            ablity.transform.SetParent(ablitys[i], false);
            ablity.AddComponent<HoverTipController>().SetData(TipType.UnitAblity, troop.unit, i);
        }
        //兵种当前带来的buff
        int showCount = 0;
        List<TroopEffect> troopEffectShows = new List<TroopEffect>();
        // Collected from the end backward, so troopEffectShows holds the shown effects in reverse
        // order.
        for (int i = troop.effectList.Count - 1; i >= 0; --i)
        {
            TroopEffect troopEffect = troop.effectList[i];
            if (troopEffect.effect.showInBattle)
            {
                ++showCount;
                troopEffectShows.Add(troopEffect);
            }
        }
        // Height is 15 plus 20 per shown row; for example, three shown effects give 75.
        int contentSizeY = 15 + showCount * 20;
        //这部分再从下往上显示
        troopBuffList.sizeDelta = new Vector2(108, contentSizeY);
        // Iterating troopEffectShows backward restores effectList order: effects A, B, C are
        // collected as C, B, A and added as A, B, C.
        for (int i = troopEffectShows.Count - 1; i >= 0; --i)
        {
            GameObject buffRow = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Battle/buffShow"));
            buffRow.GetComponent<BuffShow>().Show(troopEffectShows[i], false);
            buffRow.transform.SetParent(troopBuffList, false);

        }
        //显示兵种指挥官的信息
        GameObject flagRound = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/FlagRound/flagRound" + Informations.Instance.GetFaction(troop.Faction).colorStyle));
        flagRound.transform.SetParent(flagBack, false);
        string flagTip = LanguageCollect.Instance.GetMenuName(troop.unit.Commander.name);
        // For English text, a space is inserted between the commander name and the appended label.
        if (Controller.languageSelect == "EN")
        {
            flagTip += " ";
        }
        flagTip += LanguageCollect.Instance.GetMenuName(2339);
        flagRound.AddComponent<HoverTipController>().SetData(TipType.Help, flagTip);
        //初始化其他底版显示的数据信息
        flag.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4487));
        //框的那些数据
        powerTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4476));
        energyTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4477));
        moraleTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4556));
        moblityTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4488));
        moveTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4489));
    }
}
