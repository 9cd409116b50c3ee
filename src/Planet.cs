using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A planet on the strategy map, with its owner, governor, development values and forts.
/// </summary>
public class Planet
{
    public int id;
    /// <summary>
    /// Menu text id of the planet name.
    /// </summary>
    public int name;
    /// <summary>
    /// Sprite variant used for the planet in battle.
    /// </summary>
    public int planetType;
    /// <summary>
    /// Id of the owning faction; 0 for none.
    /// </summary>
    public int faction;
    /// <summary>
    /// Commander id of the governor; 0 for none.
    /// </summary>
    public int governor;
    public Point point;
    /// <summary>
    /// Special feature id; 0 for none.
    /// </summary>
    public int feature;

    /// <summary>
    /// The battle map (Map/MapDatas/mapP&lt;battleField&gt;) fought on over this planet.
    /// </summary>
    public int battleField;
    public int trade;
    public int tradeMax;
    public int industry;
    public int industryMax;
    public int defence;
    public int defenceMax;
    /// <summary>
    /// 0 to 100.
    /// </summary>
    public int loyalty;
    /// <summary>
    /// Five fort slots holding unit type ids; 0 is an empty slot.
    /// </summary>
    public int[] forts;
    /// <summary>
    /// Ids of the lanes that start or end here.
    /// </summary>
    public List<int> lanes;
    public MapPlanetController controller;
    public bool tradeActOver;
    public bool industryActOver;
    public bool defenceActOver;
    public bool discontentActOver;

    /// <summary>
    /// Position of the planet icon on the mini map, which shows the map at three times its world
    /// size around the map's centre, as the top bar's mini map does.
    /// </summary>
    public Point MiniMapPoint
    {
        get { return new Point(point.x * 3 / 2 - 90, point.y * 3 / 2 - 45); }
    }

    private Commander Governor
    {
        get { return Informations.Instance.GetCommander(governor); }
    }

    /// <summary>The governor's administer; 0 without a governor.</summary>
    private int Administer
    {
        get { return governor > 0 ? Governor.administer : 0; }
    }

    private Faction Owner
    {
        get { return Informations.Instance.GetFaction(faction); }
    }

    /// <summary>
    /// Number of occupied fort slots.
    /// </summary>
    public int FortCount()
    {
        return Array.FindAll(forts, f => f > 0).Length;
    }

    /// <summary>
    /// The old governor is freed; the new one (0 for none) leaves any other post of the faction's
    /// planets and is busy here.
    /// </summary>
    public void AppointGovernor(int commanderId)
    {
        if (governor > 0)
        {
            Governor.busying = false;
        }
        if (commanderId > 0)
        {
            Owner.RemoveGovernor(commanderId);
            Informations.Instance.GetCommander(commanderId).busying = true;
        }
        governor = commanderId;
    }

    /// <summary>
    /// The faction pays GetTradeCost; trade rises by 50 plus the governor's administer, once a
    /// month.
    /// </summary>
    public void TradeAct()
    {
        Owner.gold -= Owner.GetTradeCost();
        trade = Mathf.Min(trade + 50 + Administer, tradeMax);
        tradeActOver = true;
    }

    /// <summary>
    /// The faction pays GetIndustryCost; industry rises by 50 plus the governor's administer, once
    /// a month.
    /// </summary>
    public void IndustryAct()
    {
        Owner.gold -= Owner.GetIndustryCost();
        industry = Mathf.Min(industry + 50 + Administer, industryMax);
        industryActOver = true;
    }

    /// <summary>
    /// The faction pays GetDefenceCost; defence rises by 50 plus the governor's military, once a
    /// month.
    /// </summary>
    public void DefenceAct()
    {
        Owner.gold -= Owner.GetDefenceCost();
        defence = Mathf.Min(defence + 50 + (governor > 0 ? Governor.military : 0), defenceMax);
        defenceActOver = true;
    }

    /// <summary>
    /// The faction pays GetLoyaltyCost; loyalty rises by 5 plus a tenth of the governor's
    /// administer, once a month.
    /// </summary>
    public void LoyaltyAct()
    {
        Owner.gold -= Owner.GetLoyaltyCost();
        loyalty = Mathf.Min(loyalty + 5 + Administer / 10, 100);
        discontentActOver = true;
    }

    /// <summary>
    /// Monthly change of trade: a tenth of the governor's administer, less 10 while loyalty is
    /// under 30.
    /// </summary>
    public int GetTradeChange()
    {
        return Administer / 10 - Unrest;
    }

    /// <summary>
    /// Monthly change of industry: as for trade.
    /// </summary>
    public int GetIndustryChange()
    {
        return Administer / 10 - Unrest;
    }

    /// <summary>
    /// Monthly change of defence: a tenth of the governor's military and 5 a fort, less 10 while
    /// loyalty is under 30.
    /// </summary>
    public int GetDefenceChange()
    {
        return (governor > 0 ? Governor.military / 10 : 0) + FortCount() * 5 - Unrest;
    }

    /// <summary>
    /// Monthly change of loyalty: a twentieth of the governor's administer; 2 down without one.
    /// </summary>
    public int GetLoyaltyChange()
    {
        return governor > 0 ? Administer / 20 : -2;
    }

    private int Unrest
    {
        get { return loyalty < 30 ? 10 : 0; }
    }

    /// <summary>
    /// The owner's gold grows by trade times loyalty over 200. Example: trade 300 at loyalty 80
    /// pays 120.
    /// </summary>
    public void MonthGoldTax()
    {
        Owner.gold += trade * loyalty / 200;
    }

    /// <summary>
    /// The owner's supply grows by industry times loyalty over 200.
    /// </summary>
    public void MonthSupplyTax()
    {
        Owner.supply += industry * loyalty / 200;
    }

    /// <summary>
    /// Loyalty drop when the planet is captured by fleet: 50 less half its commander's administer,
    /// never a rise. Example: administer 60 drops loyalty by 20.
    /// </summary>
    public void CaptureDiscontent(Fleet fleet)
    {
        int drop = Mathf.Max(0, 50 - Informations.Instance.GetCommander(fleet.commander).administer / 2);
        loyalty = Mathf.Max(0, loyalty - drop);
    }

    /// <summary>
    /// Troops land: defence drops by the fleet's TotalAssault, and each landing unit loses a tenth
    /// of its maximum power (keeping at least 1).
    /// </summary>
    public IEnumerator Asault(Fleet fleet)
    {
        defence = Mathf.Max(0, defence - fleet.TotalAssault);
        foreach (Unit unit in fleet.units)
        {
            if (Informations.Instance.GetUnitTypeData(unit.Mold).assault > 0)
            {
                unit.power = Mathf.Max(1, unit.power - unit.PowerMax / 10);
            }
        }
        yield break;
    }

    /// <summary>
    /// Bombardment: defence drops by the fleet's TotalBombing, trade and industry by half of it
    /// and loyalty by 10; each bombing unit spends a tenth of its maximum energy.
    /// </summary>
    public IEnumerator Bombing(Fleet fleet)
    {
        int bombing = fleet.TotalBombing;
        defence = Mathf.Max(0, defence - bombing);
        trade = Mathf.Max(0, trade - bombing / 2);
        industry = Mathf.Max(0, industry - bombing / 2);
        loyalty = Mathf.Max(0, loyalty - 10);
        foreach (Unit unit in fleet.units)
        {
            if (Informations.Instance.GetUnitTypeData(unit.Mold).bombing > 0)
            {
                unit.energy = Mathf.Max(0, unit.energy - unit.EnergyMax / 10);
            }
        }
        yield break;
    }

    /// <summary>
    /// A nuclear strike leaves nothing standing: defence, trade, industry, loyalty and forts go to
    /// 0, so the planet falls. The fleet's faction loses 20 prestige.
    /// </summary>
    public IEnumerator Nuclear(Fleet fleet)
    {
        defence = 0;
        trade = 0;
        industry = 0;
        loyalty = 0;
        forts = new int[forts.Length];
        Informations.Instance.GetFaction(fleet.faction).ModifyPrestige(-20);
        yield break;
    }

    /// <summary>
    /// A plague kills the defenders: defence and loyalty go to 0 and trade and industry are
    /// halved, so the planet falls. The fleet's faction loses 10 prestige.
    /// </summary>
    public IEnumerator Plague(Fleet fleet)
    {
        defence = 0;
        loyalty = 0;
        trade /= 2;
        industry /= 2;
        Informations.Instance.GetFaction(fleet.faction).ModifyPrestige(-10);
        yield break;
    }
}
