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
    /// <summary>
    /// The map object showing this planet.
    /// </summary>
    public MapPlanetController controller;
    public bool tradeActOver;
    public bool industryActOver;
    public bool defenceActOver;
    public bool discontentActOver;

    /// <summary>
    /// Position of the planet icon on the mini map.
    /// </summary>
    public Point MiniMapPoint
    {
        get { throw new System.NotImplementedException(); }
    }

    /// <summary>
    /// Number of occupied fort slots.
    /// </summary>
    public int FortCount()
    {
        throw new System.NotImplementedException();
    }

    public void AppointGovernor(int commanderId)
    {
        throw new System.NotImplementedException();
    }

    public void TradeAct()
    {
        throw new System.NotImplementedException();
    }

    public void IndustryAct()
    {
        throw new System.NotImplementedException();
    }

    public void DefenceAct()
    {
        throw new System.NotImplementedException();
    }

    public void LoyaltyAct()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Monthly change of trade.
    /// </summary>
    public int GetTradeChange()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Monthly change of industry.
    /// </summary>
    public int GetIndustryChange()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Monthly change of defence.
    /// </summary>
    public int GetDefenceChange()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Monthly change of loyalty.
    /// </summary>
    public int GetLoyaltyChange()
    {
        throw new System.NotImplementedException();
    }

    public void MonthGoldTax()
    {
        throw new System.NotImplementedException();
    }

    public void MonthSupplyTax()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Loyalty drop when the planet is captured by fleet.
    /// </summary>
    public void CaptureDiscontent(Fleet fleet)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerator Asault(Fleet fleet)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerator Bombing(Fleet fleet)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerator Nuclear(Fleet fleet)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerator Plague(Fleet fleet)
    {
        throw new System.NotImplementedException();
    }
}
