/*
 * Holds one faction's state (treasury, prestige, policy progress, fleets, planets and diplomatic
 * links) and the rules that read and change it. Other factions, planets, commanders and policies
 * are reached by id through the shared Informations.Instance. Most diplomatic actions edit both
 * this faction and the other one, so ally, vassal/suzerain and enemy lists stay mirrored on both
 * sides. The Check methods return a numeric code, 0 when no blocking condition holds, and a
 * matching action method applies the change, for example CheckAskGold followed by
 * AskGoldModifyRelation. Many costs and gains depend on this faction's id together with a policy
 * slot whose learned value is 2, on commanders' talents and on planet features. When this faction
 * is the player's (Controller.playFaction), gold and supply moves are also tallied in
 * Informations' policy and diplomacy totals.
 */
using System.Collections.Generic;
using UnityEngine;

public class Faction
{
    /// <summary>
    /// Faction id; other factions' peaceTime arrays and relationTables are indexed or keyed by it,
    /// and many bonuses apply only to one specific id value.
    /// </summary>
    public int id;
    public int name;
    public int info;
    public int active;
    public int factionSide;
    /// <summary>
    /// Id of the faction this one is a vassal of; values above 0 mark a vassal, and the code writes
    /// -1 whenever the link is cut.
    /// </summary>
    public int suzerain;
    /// <summary>
    /// Kept within 0 to 999 by ModifyPrestige and CheckPrestige; divided by ten it is added to the
    /// relation score used by the ask, annex, submit and alliance checks.
    /// </summary>
    public int prestige;
    public int gold;
    public int supply;
    public int leader;
    public int leaderTitle;
    public int policyId;
    /// <summary>
    /// Indexed by policy order minus one. StartPolicy sets learned to 1 with a countdown in
    /// learningTime, while every bonus check and GetAblePolicy test for learned == 2.
    /// </summary>
    public PolicyStatus[] policyStatus;
    public int flagShip;
    public int startDialogue;
    public int battleFallDialogue;
    /// <summary>
    /// Appointed counsellor commander id; 0 means none, which lets GetCounsellor pick one
    /// automatically.
    /// </summary>
    public int counsellor;
    /// <summary>
    /// Appointed marshal commander id; 0 means none, which lets GetChiefStaff pick one
    /// automatically.
    /// </summary>
    public int marshal;
    public int colorStyle;

    public List<int> vassals = new List<int>(); // 附庸国
    public List<int> allies = new List<int>(); // 盟友国
    public List<int> enemies = new List<int>(); // 敌对国
    /// <summary>
    /// Holds Fleet objects rather than ids; power, upkeep and most pickers skip fleets whose lost
    /// value is not 0.
    /// </summary>
    public List<Fleet> fleets = new List<Fleet>();  // 舰队目录
    public List<int> planets = new List<int>(); // 星球目录
    public List<int> buildableForts = new List<int>(); // 可建造港口级目录
    public List<int> buildableUnits = new List<int>(); // 可建造编成级目录
    /// <summary>
    /// Values stay within 0 to 100 after ModifyRelation. The check methods index this dictionary
    /// directly, so an entry must exist for the faction being asked about.
    /// </summary>
    public Dictionary<int, int> relationTable = new Dictionary<int, int>();    // 各国关系
    public bool[] diplomacyOver = new bool[Informations.factionNum];    // 外交目录
    /// <summary>
    /// Indexed by faction id. MakePeace sets 6 on both sides, DeclareWar and IndependenceWar reset
    /// both sides to 0, and the war-request checks refuse while the value is above 0.
    /// </summary>
    public int[] peaceTime = new int[Informations.factionNum];    // 各国和平时间
    public List<int> prisoners = new List<int>();   // 俘虏目录
    /// <summary>
    /// Only element 0 is read in this class, by random event 4, which needs it to be 0.
    /// </summary>
    public int[] tradeLog = new int[5]; // 各国交易记录

    /// <summary>
    /// 获取可采用政策号
    /// </summary>
    /// <returns></returns>
    public List<int> GetAblePolicy()
    {
        // Builds the list of policy orders that can be started next. The roots are orders 1 to 4,
        // and any root whose learned value is not 2 is offered itself. Below a root with value 2
        // the code searches row by row (pos.y 2 to 6), descends only through nodes with value 2,
        // and adds the first node in each branch that lacks it. A learned node therefore offers
        // the node under it, and an unlearned node ends that branch.
        List<int> result = new List<int>();

        // Each loop over a deeper row starts at order 5, 9, 13, 17 or 21 and skips earlier orders,
        // but the pos.y test is what actually picks the row.
        for (int i = 1; i <= 4; i++)
        {
            int index = i - 1;

            Policy poli = Informations.Instance.GetPolicy(policyId, i);

            if (policyStatus[index].learned == 2)
            {
                for (int j = 5; j <= Informations.policyNum; j++)
                {
                    int index2 = j - 1;

                    Policy poli2 = Informations.Instance.GetPolicy(policyId, j);

                    // Row 2 is the only level that branches sideways: a root at pos.x 3 reaches
                    // row-2 nodes at x 2, 3 and 4. Lower rows must share their parent's exact x. A
                    // row-2 node within reach of two learned roots is visited once per root, so
                    // its order can appear twice in the result.
                    if (poli2.pos.y == 2 && poli2.pos.x >= poli.pos.x - 1 && poli2.pos.x <= poli.pos.x + 1)
                    {
                        if (policyStatus[index2].learned == 2)
                        {
                            for (int k = 9; k <= Informations.policyNum; k++)
                            {
                                int index3 = k - 1;

                                Policy poli3 = Informations.Instance.GetPolicy(policyId, k);

                                if (poli3.pos.y == 3 && poli3.pos.x == poli2.pos.x)
                                {
                                    if (policyStatus[index3].learned == 2)
                                    {
                                        for (int l = 13; l <= Informations.policyNum; l++)
                                        {
                                            int index4 = l - 1;

                                            Policy poli4 = Informations.Instance.GetPolicy(policyId, l);

                                            if (poli4.pos.y == 4 && poli4.pos.x == poli3.pos.x)
                                            {
                                                if (policyStatus[index4].learned == 2)
                                                {
                                                    for (int m = 17; m <= Informations.policyNum; m++)
                                                    {
                                                        int index5 = m - 1;

                                                        Policy poli5 = Informations.Instance.GetPolicy(policyId, m);

                                                        if (poli5.pos.y == 5 && poli5.pos.x == poli4.pos.x)
                                                        {
                                                            if (policyStatus[index5].learned == 2)
                                                            {
                                                                for (int n = 21; n <= Informations.policyNum; n++)
                                                                {
                                                                    int index6 = n - 1;

                                                                    Policy poli6 = Informations.Instance.GetPolicy(policyId, n);

                                                                    if (poli6.pos.y == 6 && poli6.pos.x == poli5.pos.x)
                                                                    {
                                                                        // At row 6 a node with value 2 adds nothing, so a
                                                                        // branch learned all the way down contributes no
                                                                        // order.
                                                                        if (policyStatus[index6].learned != 2)
                                                                        {
                                                                            result.Add(n);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                result.Add(m);
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    result.Add(l);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        result.Add(k);
                                    }
                                }
                            }
                        }
                        else
                        {
                            result.Add(j);
                        }
                    }
                }
            }
            else
            {
                // An unlearned root is offered without looking at its children.
                result.Add(i);
            }
        }
        return result;
    }

    #region 外交功能

    /// <summary>
    /// 检查某国家是否是盟友关系
    /// </summary>
    /// <param name="target">检查国家</param>
    /// <returns>返回是否为盟友关系</returns>
    public bool CheckFriend(int target)
    {
        // Friendship is the union of several links. Each test only sets the flag, so the order of
        // the tests does not change the result.
        bool isFriend = false;
        // Direct links are ally, vassal, or this faction's own suzerain. The target > 0 guard
        // keeps an unset suzerain of 0 or -1 from matching.
        if (allies.Contains(target) || vassals.Contains(target) || (target > 0 && suzerain == target))
        {
            isFriend = true;
        }
        // Recurses up the vassal chain, so a vassal counts as friends everyone its suzerain does.
        // If A is a vassal of B and B is allied with C, A.CheckFriend(C) is true. The recursion
        // ends at a faction with no suzerain.
        if (suzerain > 0 && Informations.Instance.GetFaction(suzerain).CheckFriend(target))
        {
            isFriend = true;
        }
        // Vassals of allies also count, but vassals of vassals and allies of allies do not.
        if (allies.Count > 0)
        {
            for (int i = allies.Count - 1; i >= 0; i--)
            {
                if (Informations.Instance.GetFaction(allies[i]).vassals.Contains(target))
                {
                    isFriend = true;
                }
            }
        }
        return isFriend;
    }

    /// <summary>
    /// 获取所有敌对国(包括作为敌对国附庸)
    /// </summary>
    public List<int> Enemies
    {
        get
        {
            // Builds a fresh list on every read, so callers that read Enemies inside loops rebuild
            // it each time.
            List<int> result = new List<int>();
            // A vassal takes its suzerain's full enemy list, recursively, and ignores its own
            // enemies field. The suzerain's list is copied in reverse order.
            if (suzerain > 0)
            {
                Faction faction = Informations.Instance.GetFaction(suzerain);

                for (int i = faction.Enemies.Count - 1; i >= 0; i--)
                {
                    result.Add(faction.Enemies[i]);
                }
            }
            else
            {
                for (int i = 0; i < enemies.Count; i++)
                {
                    // An independent faction counts each enemy plus every vassal of that enemy. A
                    // faction that is listed directly and is also a vassal of another enemy
                    // appears twice.
                    result.Add(enemies[i]);

                    if (Informations.Instance.GetFaction(enemies[i]).vassals.Count > 0)
                    {
                        for (int j = Informations.Instance.GetFaction(enemies[i]).vassals.Count - 1; j >= 0; j--)
                        {
                            result.Add(Informations.Instance.GetFaction(enemies[i]).vassals[j]);
                        }
                    }
                }
            }
            return result;
        }
    }

    /// <summary>
    /// 获取各属性最高星球ID
    /// </summary>
    /// <returns>返回星球ID</returns>
    public int GetGreatestPlanet()
    {
        // Returns 0 when the faction has no planets or every summed value is 0.
        int id = 0;
        int greatestValue = 0;
        for (int i = 0; i < planets.Count; i++)
        {
            Planet planet = Informations.Instance.GetPlanet(planets[i]);
            // The score is the sum of the three maximums, e.g. 400 + 300 + 200 = 900. The strict
            // comparison keeps the earliest planet on ties.
            int planetValue = planet.tradeMax + planet.industryMax + planet.defenceMax;
            if (greatestValue < planetValue)
            {
                greatestValue = planetValue;
                id = planets[i];
            }
        }
        return id;
    }

    /// <summary>
    /// 获取国家外政官
    /// </summary>
    /// <returns>返回外政官ID，0为国主</returns>
    public int GetCounsellor()
    {
        // A faction with a single fleet uses its leader even when a counsellor is appointed.
        if (fleets.Count == 1)
        {
            return leader;
        }
        // An appointment made through AppiontCounsellor overrides the automatic pick.
        if (counsellor > 0)
        {
            return counsellor;
        }
        // The automatic pick is the non-leader fleet commander with the highest administer, which
        // must exceed 1. Starting at 1 means 1 is returned when no commander beats it. Fleets are
        // not filtered by lost here. Because the scan runs from the end with a strict test, the
        // later fleet in the list wins ties.
        int result = 1;
        int bestAdminister = 1;
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            int commanderId = fleets[i].commander;
            if (commanderId != leader)
            {
                if (Informations.Instance.GetCommander(commanderId).administer > bestAdminister)
                {
                    result = commanderId;
                    bestAdminister = Informations.Instance.GetCommander(commanderId).administer;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 获取国家武政官
    /// </summary>
    /// <returns>返回武政官ID，0为国主</returns>
    public int GetChiefStaff()
    {
        if (fleets.Count == 1)
        {
            return leader;
        }
        if (marshal > 0)
        {
            return marshal;
        }
        // The counsellor is resolved first so the same commander is not chosen for both posts.
        // When a counsellor is appointed, that appointee is the one excluded.
        int counsellor = GetCounsellor();
        int result = 1;
        // Same selection as GetCounsellor but on military: the value must exceed 1, and the result
        // falls back to 1.
        int bestMilitary = 1;
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            int commanderId = fleets[i].commander;
            if (commanderId != leader
                && commanderId != counsellor
                && Informations.Instance.GetCommander(commanderId).military > bestMilitary)
            {
                result = commanderId;
                bestMilitary = Informations.Instance.GetCommander(commanderId).military;
            }
        }
        return result;
    }

    /// <summary>
    /// 获取建造港口所需资金
    /// </summary>
    /// <param name="fortId"></param>
    /// <param name="planetId"></param>
    /// <returns></returns>
    public int GetFortCost(int fortId, int planetId)
    {
        int result = Informations.Instance.GetUnitTypeData(fortId).buildGold;
        // Each id can match at most one of the faction branches, so a faction gets at most one
        // policy discount, plus 0.3 more on a planet whose feature is 25.
        double costRate = 1;
        if (id == 2 && policyStatus[4].learned == 2)
        {
            costRate -= 0.2;
        }
        if (id == 6 && policyStatus[5].learned == 2)
        {
            costRate -= 0.2;
        }
        if (id == 8 && policyStatus[12].learned == 2)
        {
            costRate -= 0.2;
        }
        if (id == 9 && policyStatus[0].learned == 2)
        {
            costRate -= 0.15;
        }
        if (id == 14 && policyStatus[18].learned == 2)
        {
            costRate -= 0.2;
        }
        if (Informations.Instance.GetPlanet(planetId).feature == 25)
        {
            costRate -= 0.3;
        }
        // Truncates toward zero. For example, buildGold 1000 for faction 2 with slot 4 at value 2,
        // on a feature-25 planet, gives rate 1 - 0.2 - 0.3 = 0.5 and cost 500.
        result = (int)((double)result * costRate);
        return result;
    }

    /// <summary>
    /// 获取统帅开展贸易所需功绩点数
    /// </summary>
    /// <returns></returns>
    public int GetTradeCost()
    {
        // The base cost comes from Informations.costTrade and falls by 100 for faction 6 or
        // faction 7 when its listed policy slot has value 2. The industry, loyalty and defence
        // costs below follow the same pattern with their own constants, and none of them applies a
        // floor.
        int result = Informations.costTrade;
        if (id == 6 && policyStatus[0].learned == 2)
        {
            result -= 100;
        }
        if (id == 7 && policyStatus[4].learned == 2)
        {
            result -= 100;
        }
        return result;
    }

    /// <summary>
    /// 获取统帅开展工业所需功绩点数
    /// </summary>
    /// <returns></returns>
    public int GetIndustryCost()
    {
        int result = Informations.costIndustry;
        if (id == 14 && policyStatus[5].learned == 2)
        {
            result -= 100;
        }
        return result;
    }

    /// <summary>
    /// 获取统帅民情安抚所需功绩点数
    /// </summary>
    /// <returns></returns>
    public int GetLoyaltyCost()
    {
        int result = Informations.costLoyalty;
        if (id == 5 && policyStatus[11].learned == 2)
        {
            result -= 300;
        }
        return result;
    }

    /// <summary>
    /// 获取统帅开展防卫所需功绩点数
    /// </summary>
    /// <returns></returns>
    public int GetDefenceCost()
    {
        int result = Informations.costdefence;
        if (id == 4 && policyStatus[12].learned == 2)
        {
            result -= 300;
        }
        return result;
    }

    /// <summary>
    /// 获取政策所需时间
    /// </summary>
    /// <param name="order"></param>
    /// <returns></returns>
    public int GetPolicyNeedMonth(int order)
    {
        // order is 1-based, as GetPolicy expects. The policyStatus indexes below are fixed slots,
        // not this order.
        int result = Informations.Instance.GetPolicy(policyId, order).needTime;
        if (id == 7 && policyStatus[12].learned == 2)
        {
            --result;
        }
        if (id == 13 && policyStatus[12].learned == 2)
        {
            --result;
        }
        if (id == 15 && policyStatus[19].learned == 2)
        {
            --result;
        }
        // Each owned planet with feature 20 removes another month, and no lower bound is applied.
        // For example, needTime 6 for faction 7 with slot 12 at value 2 and two such planets gives
        // 3.
        foreach (int planetId in planets)
        {
            if (Informations.Instance.GetPlanet(planetId).feature == 20)
            {
                --result;
            }
        }
        return result;
    }

    /// <summary>
    /// 获取政策所需资金
    /// </summary>
    /// <param name="order"></param>
    /// <returns></returns>
    public int GetPolicyNeedGold(int order)
    {
        int cost = Informations.Instance.GetPolicy(policyId, order).cost;
        // All discounts add up on one rate before a single multiplication.
        double costRate = 1.0;
        if (id == 1 && policyStatus[18].learned == 2)
        {
            costRate -= 0.3;
        }
        if (id == 9 && policyStatus[11].learned == 2)
        {
            costRate -= 0.2;
        }
        if (id == 14 && policyStatus[12].learned == 2)
        {
            costRate -= 0.3;
        }
        // Each fleet whose commander has talent 5 takes 0.1 more off the rate, and each planet
        // with feature 22 takes 0.05. Lost fleets are counted too.
        foreach (Fleet fleet in fleets)
        {
            if (Informations.Instance.GetCommander(fleet.commander).talent == 5)
            {
                costRate -= 0.1;
            }
        }
        foreach (int p in planets)
        {
            if (Informations.Instance.GetPlanet(p).feature == 22)
            {
                costRate -= 0.05;
            }
        }
        // For example, cost 2000 for faction 1 with slot 18 at value 2 (0.3 off), two talent-5
        // commanders (0.2) and one feature-22 planet (0.05) gives rate 0.45 and cost 900.
        cost = (int)((double)cost * costRate);
        // Non-player factions pay a tenth of that amount, 90 in the example above; the integer
        // division truncates.
        if (id != Controller.playFaction)
        {
            cost /= 10;
        }
        return cost;
    }

    /// <summary>
    /// 开始政策
    /// </summary>
    /// <param name="order"></param>
    public void StartPolicy(int order)
    {
        // Cost and duration are both computed from the current state before anything changes.
        // learned 1 marks the policy as started, with learningTime taken from GetPolicyNeedMonth.
        // Gold is deducted without being compared against the balance.
        int cost = GetPolicyNeedGold(order);
        gold -= cost;
        policyStatus[order - 1].learned = 1;
        policyStatus[order - 1].learningTime = GetPolicyNeedMonth(order);

        if (id == Controller.playFaction)
        {
            // The player's spending is also tallied in Informations.policyGold as a negative
            // running total.
            Informations.Instance.policyGold -= cost;
        }
    }

    /// <summary>
    /// 获取所有舰队综合实力
    /// </summary>
    /// <returns></returns>
    public int TotalPower()
    {
        int total = 0;
        for (int i = fleets.Count - 1; i >= 0; i--)
        {
            // Fleets with lost != 0 add nothing.
            if (fleets[i].lost == 0)
            {
                total += fleets[i].TotalPower;
            }
        }
        return total;
    }

    /// <summary>
    /// 获取所有舰队综合实力（包括盟友）
    /// </summary>
    /// <returns></returns>
    public int TotalAlliancePower()
    {
        // Only vassals are added, each through its own TotalPower, so allies and vassals of
        // vassals are left out.
        int total = TotalPower();
        if (vassals.Count > 0)
        {
            foreach (int key in vassals)
            {
                total += Informations.Instance.GetFaction(key).TotalPower();
            }
        }
        return total;
    }

    /// <summary>
    /// 获取总资源
    /// </summary>
    /// <returns></returns>
    public int TotalResource()
    {
        return gold + supply;
    }

    /// <summary>
    /// 开局初始关系
    /// </summary>
    /// <param name="facionId"></param>
    /// <returns></returns>
    public int InitRelation(int facionId)
    {
        Commander commander = Informations.Instance.GetCommander(leader);
        // The starting relation is 80 minus the personality difference between the two leaders, as
        // returned by Commander.PersonalityDValue; a difference of 30 gives 50.
        return 80 - commander.PersonalityDValue(Informations.Instance.GetFaction(facionId).leader);
    }

    /// <summary>
    /// 修改某国家外交关系
    /// </summary>
    /// <param name="factionId"></param>
    /// <param name="value"></param>
    public void ModifyRelation(int factionId, int value)
    {
        // Does nothing unless this faction already has an entry for the other one, so entries are
        // never created here.
        if (relationTable.ContainsKey(factionId))
        {
            // Clamped to 0 to 100: 95 + 10 gives 100, and 5 - 10 gives 0.
            relationTable[factionId] = Mathf.Clamp(relationTable[factionId] + value, 0, 100);

            Faction asker = Informations.Instance.GetFaction(factionId);

            // The same delta goes to the other side's entry about this faction, if one exists.
            // Each side clamps separately, so the two values can differ afterwards.
            if (asker.relationTable.ContainsKey(id))
                asker.relationTable[id] = Mathf.Clamp(asker.relationTable[id] + value, 0, 100);
        }
    }

    /// <summary>
    /// 赠送金钱获得关系提升几点
    /// </summary>
    /// <returns></returns>
    public int GetOfferGold()
    {
        int offer = 0;
        // Below 1000 gold nothing is offered. Otherwise the offer is 10% of gold (0.001 * 100),
        // clamped to 500 to 5000: gold 1200 gives 120, raised to 500; gold 30000 gives 3000; gold
        // 80000 gives 8000, capped at 5000.
        if (gold >= 1000)
        {
            offer = (int)((double)gold * 0.001 * 100.0);
            offer = Mathf.Clamp(offer, 500, 5000);
        }
        return offer;
    }

    /// <summary>
    /// 赠送物资获得关系提升几点
    /// </summary>
    /// <returns></returns>
    public int GetOfferSupply()
    {
        // Same formula and bounds as GetOfferGold, applied to supply.
        int offer = 0;
        if (supply >= 1000)
        {
            offer = (int)((double)supply * 0.001 * 100.0);
            offer = Mathf.Clamp(offer, 500, 5000);
        }
        return offer;
    }

    /// <summary>
    /// 赠送金钱提升关系
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public int OfferGoldModifyRelation(int factionId)
    {
        // The amount comes from GetOfferGold on this faction's own gold and moves directly to the
        // receiver.
        int offerGold = GetOfferGold();
        gold -= offerGold;
        Informations.Instance.GetFaction(factionId).gold += offerGold;

        // diplomacyGold follows the player's net diplomatic gold: it falls when the player gives
        // and rises when the player receives.
        if (id == Controller.playFaction)
        {
            Informations.Instance.diplomacyGold -= offerGold;
        }
        if (factionId == Controller.playFaction)
        {
            Informations.Instance.diplomacyGold += offerGold;
        }

        // Offers between 500 and 5000 give a base gain of 5 to 14; for example, 2600 gives 5 +
        // 2100 / 500 = 5 + 4 = 9. An offer of 0 gives 5 + (-500 / 500) = 4, which the clamp leaves
        // unchanged.
        int relationGain = 5 + (offerGold - 500) / 500;
        relationGain = Mathf.Clamp(relationGain, 0, 15);
        // The multiplier gains 1 for faction 1 with slot 4 at value 2 and 1 per fleet whose
        // commander has talent 21. With both and one such fleet, the gain of 9 above becomes 27.
        double multiplier = 1;
        if (id == 1 && policyStatus[4].learned == 2)
        {
            ++multiplier;
        }
        foreach (Fleet fleet in fleets)
        {
            if (Informations.Instance.GetCommander(fleet.commander).talent == 21)
            {
                ++multiplier;
            }
        }
        relationGain = (int)((double)relationGain * multiplier);
        ModifyRelation(factionId, relationGain);
        return relationGain;
    }

    /// <summary>
    /// 赠送物资提升关系
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public int OfferSupplyModifyRelation(int factionId)
    {
        int offerSupply = GetOfferSupply();
        supply -= offerSupply;
        Informations.Instance.GetFaction(factionId).supply += offerSupply;

        if (id == Controller.playFaction)
        {
            Informations.Instance.diplomacySupply -= offerSupply;
        }
        if (factionId == Controller.playFaction)
        {
            Informations.Instance.diplomacySupply += offerSupply;
        }


        // Same gain rule as the gold offer, driven by the supply amount.
        int relationGain = 5 + (offerSupply - 500) / 500;
        relationGain = Mathf.Clamp(relationGain, 0, 15);
        double multiplier = 1;
        if (id == 1 && policyStatus[4].learned == 2)
        {
            ++multiplier;
        }
        foreach (Fleet fleet in fleets)
        {
            if (Informations.Instance.GetCommander(fleet.commander).talent == 21)
            {
                ++multiplier;
            }
        }
        relationGain = (int)((double)relationGain * multiplier);
        ModifyRelation(factionId, relationGain);
        return relationGain;
    }

    /// <summary>
    /// 检查索要金钱结果
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public int CheckAskGold(int factionId)
    {
        // Returns 1 when the asked faction holds under 1000 gold, 2 when this faction's score is
        // too low, and 0 otherwise.
        int result = 0;
        Faction faction = Informations.Instance.GetFaction(factionId);

        int addition = 0;
        if (id == 3 && policyStatus[10].learned == 2)
        {
            addition += 20;
        }

        if (faction.gold >= 1000)
        {
            // The score is prestige / 10, plus this side's relation value, plus 20 for faction 3
            // with slot 10 at value 2. The threshold depends on the link: 120 for an ally, 100 for
            // the suzerain, 80 for a vassal, 150 for anyone. A failed link test falls through to
            // the later ones, so a related faction can still pass at 150. For example, prestige
            // 300 and relation 85 give 115, which fails as an ally but passes as a vassal.
            if (allies.Contains(factionId) && (double)prestige * 0.1 + (double)relationTable[factionId] + addition >= 120)
            {
                result = 0;
            }
            else if (suzerain == factionId && (double)prestige * 0.1 + (double)relationTable[factionId] + addition >= 100)
            {
                result = 0;
            }
            else if (vassals.Contains(factionId) && (double)prestige * 0.1 + (double)relationTable[factionId] + addition >= 80)
            {
                result = 0;
            }
            else if ((double)prestige * 0.1 + (double)relationTable[factionId] + addition >= 150)
            {
                result = 0;
            }
            else
            {
                result = 2;
            }
        }
        else
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// 索要金钱提升关系
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public int AskGoldModifyRelation(int factionId)
    {
        // The amount is the other faction's GetOfferGold, so it depends on their gold: 0 below
        // 1000, otherwise 10% clamped to 500 to 5000.
        int offerGold = Informations.Instance.GetFaction(factionId).GetOfferGold();
        gold += offerGold;
        Informations.Instance.GetFaction(factionId).gold -= offerGold;

        // The ledger signs are the reverse of OfferGoldModifyRelation because the gold flows
        // toward this faction.
        if (id == Controller.playFaction)
        {
            Informations.Instance.diplomacyGold += offerGold;

        }
        if (factionId == Controller.playFaction)
        {
            Informations.Instance.diplomacyGold -= offerGold;
        }

        // Asking costs 10 relation on both sides whatever amount was received, even 0.
        ModifyRelation(factionId, -10);
        return offerGold;
    }

    /// <summary>
    /// 检查索要物资结果
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public int CheckAskSupply(int factionId)
    {
        int result = 0;
        Faction faction = Informations.Instance.GetFaction(factionId);

        int addition = 0;
        if (id == 3 && policyStatus[10].learned == 2)
        {
            addition += 20;
        }

        // Same codes and thresholds as CheckAskGold, with the 1000 floor applied to the asked
        // faction's supply.
        if (faction.supply >= 1000)
        {
            if (allies.Contains(factionId) && (double)prestige * 0.1 + (double)relationTable[factionId] + addition >= 120)
            {
                result = 0;
            }
            else if (suzerain == factionId && (double)prestige * 0.1 + (double)relationTable[factionId] + addition >= 100)
            {
                result = 0;
            }
            else if (vassals.Contains(factionId) && (double)prestige * 0.1 + (double)relationTable[factionId] + addition >= 80)
            {
                result = 0;
            }
            else if ((double)prestige * 0.1 + (double)relationTable[factionId] + addition >= 150)
            {
                result = 0;
            }
            else
            {
                result = 2;
            }
        }
        else
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// 索要物资提升关系
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public int AskSupplModifyRelation(int factionId)
    {
        // Mirror of AskGoldModifyRelation for supply, including the ledger signs and the -10
        // relation.
        int offerSupply = Informations.Instance.GetFaction(factionId).GetOfferSupply();
        supply += offerSupply;
        Informations.Instance.GetFaction(factionId).supply -= offerSupply;

        if (id == Controller.playFaction)
        {
            Informations.Instance.diplomacySupply += offerSupply;

        }
        if (factionId == Controller.playFaction)
        {
            Informations.Instance.diplomacySupply -= offerSupply;
        }

        ModifyRelation(factionId, -10);
        return offerSupply;
    }

    /// <summary>
    /// 脱离朝贡
    /// </summary>
    /// <returns></returns>
    public bool CheckIndependence()
    {
        bool result = false;
        if (suzerain > 0)
        {
            Faction suzerain = Informations.Instance.GetFaction(this.suzerain);

            // Both conditions must hold strictly: more fleet power than the suzerain and more
            // prestige. Equal values keep the vassal in place. The local variable shadows the
            // field, which is why the lookup above uses this.suzerain.
            if (suzerain.TotalPower() < TotalPower() && suzerain.prestige < prestige)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// 和平脱离朝贡
    /// </summary>
    public void IndependencePeace()
    {
        if (suzerain > 0)
        {
            // These steps run before suzerain is reset because the vassal removal and
            // ModifyRelation need the old id.
            Informations.Instance.GetFaction(suzerain).vassals.Remove(id);
            ModifyRelation(suzerain, -20);
            ModifyPrestige(-50);
            // -1 marks no suzerain; every suzerain test in this class uses > 0.
            suzerain = -1;
        }
    }

    /// <summary>
    /// 战争脱离朝贡
    /// </summary>
    public void IndependenceWar()
    {
        if (suzerain > 0)
        {
            Informations.Instance.GetFaction(suzerain).vassals.Remove(id);
            ModifyRelation(suzerain, -50);
            ModifyPrestige(-100);
            // Compared with the peaceful route this costs 50 relation and 100 prestige. It also
            // starts a war both ways and clears both peace counters, so a peace counter does not
            // block the new war.
            Informations.Instance.GetFaction(suzerain).enemies.Add(id);
            enemies.Add(suzerain);
            Informations.Instance.GetFaction(suzerain).peaceTime[id] = 0;
            peaceTime[suzerain] = 0;
            suzerain = -1;
        }
    }

    /// <summary>
    /// 检查吞并国家结果（包括附庸和盟友）
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public int CheckAnnex(int factionId)
    {
        // Returns 1 when this faction is too weak, 2 when it will not agree, and 0 otherwise.
        int result = 0;
        Faction asker = Informations.Instance.GetFaction(factionId);
        int addition = 0;
        if (id == 5 && policyStatus[0].learned == 2)
        {
            addition += 20;
        }
        // Strength is planets * 2000 plus fleet power. This faction needs at least 50000 alliance
        // power and must outweigh three times the other side, which is measured by TotalPower
        // without its vassals. For example, 3 planets and 10000 power give 16000, tripled to
        // 48000; against 10 planets and 60000 power (80000) the check passes.
        if (TotalAlliancePower() < 50000 || ((double)asker.planets.Count * 2000.0 + (double)asker.TotalPower()) * 3.0 > (double)planets.Count * 2000.0 + (double)TotalAlliancePower())
        {
            result = 1;
        }
        else if (id == 15 || (double)prestige * 0.1 + (double)relationTable[factionId] + addition < 170)
        {
            // Faction 15 always gets 2. Other factions need a score of at least 170, with 20 added
            // for faction 5 holding slot 0 at value 2.
            result = 2;
        }
        return result;
    }

    /// <summary>
    /// 放归附庸国
    /// </summary>
    /// <param name="factionId"></param>
    public void Release(int factionId)
    {
        Faction target = Informations.Instance.GetFaction(factionId);
        // Only acts on a faction that names this one as suzerain. The vassal entry is removed,
        // both relation entries rise by 50, and this faction gains 10 prestige.
        if (target.suzerain == id)
        {
            vassals.Remove(factionId);
            target.suzerain = -1;
            ModifyRelation(factionId, 50);
            ModifyPrestige(10);
        }
    }

    /// <summary>
    /// 检查要求和平臣服
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public int CheckAskSubmitPeace(int factionId)
    {
        int result = 0;
        Faction asker = Informations.Instance.GetFaction(factionId);
        int addition = 0;
        if (id == 5 && policyStatus[0].learned == 2)
        {
            addition += 20;
        }

        // While Informations.towerHeavenTime is above 0, any request involving faction 13 is
        // refused with 2 before the other checks run.
        if (id == 13 || factionId == 13)
        {
            if (Informations.Instance.towerHeavenTime > 0)
            {
                return 2;
            }
        }

        //大金强迫雪兰和拉文
        if (id == 17 && factionId == 18 || id == 18 && factionId == 17)
        {
            result = 2;
        }
        else if (TotalAlliancePower() < 50000 || ((double)asker.planets.Count * 2000.0 + (double)asker.TotalAlliancePower()) * 3.0 > (double)planets.Count * 2000.0 + (double)TotalAlliancePower())
        {
            // Like CheckAnnex, except that the other side's strength includes its vassals and the
            // relation bar below is 150.
            result = 1;
        }
        else if ((double)prestige * 0.1 + (double)relationTable[factionId] + addition < 150)
        {
            result = 2;
        }

        return result;
    }

    /// <summary>
    /// 和平臣服
    /// </summary>
    /// <param name="factionId"></param>
    public void AskSubmitPeace(int factionId)
    {
        Faction asker = Informations.Instance.GetFaction(factionId);
        // DiplomacyDie runs first on the new vassal and drops its suzerain, allies, vassals and
        // enemies on both sides before the new link is made. The link is then written on both
        // sides, as suzerain there and a vassals entry here.
        asker.DiplomacyDie();
        asker.suzerain = id;
        vassals.Add(factionId);
        ModifyRelation(factionId, -50);
        ModifyPrestige(-20);
    }

    /// <summary>
    /// 检查要求战争臣服
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public int CheckAskSubmitWar(int factionId)
    {
        int result = 0;
        Faction asker = Informations.Instance.GetFaction(factionId);
        int addition = 0;
        if (id == 5 && policyStatus[0].learned == 2)
        {
            // The bonus here is 10, against 20 in the peaceful checks.
            addition += 10;
        }

        if (id == 13 || factionId == 13)
        {
            if (Informations.Instance.towerHeavenTime > 0)
            {
                return 2;
            }
        }

        //大金强迫雪兰和拉文
        if (id == 17 && factionId == 18 || id == 18 && factionId == 17)
        {
            result = 2;
        }
        else if (asker.TotalAlliancePower() > 0 || TotalAlliancePower() < 20000)
        {
            // The other faction must have no living fleet power at all, and this faction needs at
            // least 20000 alliance power.
            result = 1;
        }
        else if (Informations.Instance.GetCommander(leader).PersonalityDValue(Informations.Instance.GetFaction(factionId).leader) - addition > 30)
        {
            // Next, the leaders' personality difference minus the bonus must not exceed 30; a
            // difference of 35 with the bonus of 10 gives 25 and passes.
            result = 2;
        }

        return result;
    }

    /// <summary>
    /// 战争臣服
    /// </summary>
    /// <param name="factionId"></param>
    public void AskSubmitWar(int factionId)
    {
        Faction asker = Informations.Instance.GetFaction(factionId);
        // Same link-up as AskSubmitPeace but without any relation or prestige change.
        asker.DiplomacyDie();
        asker.suzerain = id;
        vassals.Add(factionId);
    }

    /// <summary>
    /// 检查是否可以请求归顺
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public bool CheckBowDown(int factionId)
    {
        // Here this faction asks to become the vassal of factionId.
        bool result = false;

        if (id == 13 || factionId == 13)
        {
            if (Informations.Instance.towerHeavenTime > 0)
            {
                return false;
            }
        }
        //大金强迫雪兰和拉文
        if (id == 17 && factionId == 18 || id == 18 && factionId == 17)
        {
            return false;
        }

        // Faction 15 cannot bow down once history event flag 0 is set.
        if (id == 15 && Controller.historyEvents[0])
        {
            return false;
        }

        // Otherwise the answer depends only on the leaders' personality difference being 30 or
        // less.
        if (Informations.Instance.GetCommander(leader).PersonalityDValue(Informations.Instance.GetFaction(factionId).leader) <= 30)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// 请求归顺
    /// </summary>
    /// <param name="factionId"></param>
    public void BowDown(int factionId)
    {
        Faction target = Informations.Instance.GetFaction(factionId);
        // This faction's own ties, enemies included, are cleared before it becomes factionId's
        // vassal, at a cost of 50 prestige.
        DiplomacyDie();
        ModifyPrestige(-50);
        suzerain = factionId;
        target.vassals.Add(id);
    }

    /// <summary>
    /// 解除同盟关系
    /// </summary>
    /// <param name="factionId"></param>
    public void BreakUp(int factionId)
    {
        Faction asker = Informations.Instance.GetFaction(factionId);
        // Removes the alliance on both sides. List.Remove on an id that is not present leaves the
        // list unchanged, so calling this for a non-ally only costs relation and prestige.
        allies.Remove(factionId);
        asker.allies.Remove(id);
        ModifyRelation(factionId, -30);
        ModifyPrestige(-20);
    }

    /// <summary>
    /// AI和平条件判断
    /// </summary>
    /// <returns></returns>
    public int AICheckMakePeace()
    {
        int result = 0;

        // Picks the first peace term this faction can pay, using the codes MakePeace takes as
        // type: 1 for gold at 5000 or more, 2 for supply at 5000 or more, 3 for a planet when it
        // owns more than one, otherwise 4.
        if (gold >= 5000)
        {
            result = 1;
        }
        else if (supply >= 5000)
        {
            result = 2;
        }
        else if (planets.Count > 1)
        {
            result = 3;
        }
        else
        {
            result = 4;
        }
        return result;
    }

    /// <summary>
    /// 媾和判断
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public int CheckMakePeace(int factionId)
    {
        //大帝将军强迫和平
        if (id == 13 || factionId == 13)
        {
            if (Informations.Instance.towerHeavenTime > 0)
            {
                return 5;
            }
        }

        //大金强迫雪兰和拉文
        if (id == 17 && factionId == 18 || id == 18 && factionId == 17)
        {
            return 5;
        }

        int result = 0;
        Faction asker = Informations.Instance.GetFaction(factionId);

        // Leaders whose personality difference exceeds 20 refuse with 5, the same code as the
        // forced cases above.
        if (Informations.Instance.GetCommander(leader).PersonalityDValue(Informations.Instance.GetFaction(factionId).leader) <= 20)
        {
            // Returns 0 when the other side is less than half as strong as this one (planets *
            // 2000 plus alliance power) and this faction has over 20000 alliance power.
            if (((double)asker.planets.Count * 2000.0 + (double)asker.TotalAlliancePower()) * 2.0 < (double)planets.Count * 2000.0 + (double)TotalAlliancePower() && TotalAlliancePower() > 20000)
            {
                result = 0;
            }
            else if (((double)planets.Count * 2000.0 + (double)TotalAlliancePower()) * 2.0 < (double)asker.planets.Count * 2000.0 + (double)asker.TotalAlliancePower() && TotalAlliancePower() < 5000)
            {
                // Returns 6 when this faction is less than half as strong as the other side and
                // has under 5000 alliance power.
                result = 6;
            }
            else if (gold >= 5000)
            {

                // Otherwise the terms follow AICheckMakePeace.
                result = 1;
            }
            else if (supply >= 5000)
            {
                result = 2;
            }
            else if (planets.Count > 1)
            {
                result = 3;
            }
            else
            {
                result = 4;
            }
        }
        else
        {
            result = 5;
        }
        return result;
    }

    /// <summary>
    /// 媾和
    /// </summary>
    /// <param name="factionId">目标国</param>
    /// <param name="type">条件类型：1金钱，2物资，3星球，4互换; 0 (the default) makes peace with no condition</param>
    public void MakePeace(int factionId, int type = 0)
    {
        Faction asker = Informations.Instance.GetFaction(factionId);
        // Peace is recorded on both sides, and each side gets a peace counter of 6, which the
        // war-request checks read.
        enemies.Remove(factionId);
        asker.enemies.Remove(id);
        asker.peaceTime[id] = 6;
        peaceTime[factionId] = 6;

        switch (type)
        {
            case 1:
                {
                    // Pays half of gold, clamped to 3000 to 10000: gold 4000 pays 3000, and gold
                    // 30000 pays 10000.
                    int payment = Mathf.Clamp((int)((double)gold * 0.5), 3000, 10000);
                    gold -= payment;
                    asker.gold += payment;

                    if (id == Controller.playFaction)
                    {
                        Informations.Instance.diplomacyGold -= payment;

                    }
                    if (factionId == Controller.playFaction)
                    {
                        Informations.Instance.diplomacyGold += payment;
                    }

                    break;
                }

            case 2:
                {
                    int payment = Mathf.Clamp((int)((double)supply * 0.5), 3000, 10000);
                    supply -= payment;
                    asker.supply += payment;

                    if (id == Controller.playFaction)
                    {
                        Informations.Instance.diplomacySupply -= payment;

                    }
                    if (factionId == Controller.playFaction)
                    {
                        Informations.Instance.diplomacySupply += payment;
                    }

                    break;
                }

            case 3:
                {
                    // The ceded planet is the one of this faction's planets nearest to the centre
                    // of the receiving faction's planets. GiveUpPlanet ignores a result of 0 and
                    // refuses when this faction has only one planet, so in those cases peace comes
                    // with no transfer.
                    int nearestTargetPlanet = asker.GetNearestTargetPlanet(id);
                    GiveUpPlanet(nearestTargetPlanet, factionId);
                    break;
                }
            // Type 4 and the default 0 transfer nothing here.
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// 结盟判断
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public int CheckAlliance(int factionId)
    {
        int result = 0;
        Faction asker = Informations.Instance.GetFaction(factionId);
        // Returns 1 when the other side's strength, halved, still exceeds this one's, meaning it
        // is more than twice as strong; then 2 when the score is below 120; otherwise 0. No policy
        // bonus is added to the score here.
        if (((double)asker.planets.Count * 2000.0 + (double)asker.TotalAlliancePower()) * 0.5 > (double)planets.Count * 2000.0 + (double)TotalAlliancePower())
        {
            result = 1;
        }
        else if ((double)prestige * 0.1 + (double)relationTable[factionId] < 120)
        {
            result = 2;
        }
        return result;
    }

    /// <summary>
    /// 联盟
    /// </summary>
    /// <param name="factionId"></param>
    public void Alliance(int factionId)
    {
        // Adds the link on both sides without a duplicate check, then adds 10 relation.
        allies.Add(factionId);
        Informations.Instance.GetFaction(factionId).allies.Add(id);
        ModifyRelation(factionId, 10);
    }

    /// <summary>
    /// 宣战
    /// </summary>
    /// <param name="factionId"></param>
    public void DeclareWar(int factionId)
    {
        // Cuts every friendly link in both directions before recording enmity, so the two factions
        // end up only as enemies. The Contains tests keep the enemies lists free of duplicates.
        if (vassals.Contains(factionId))
        {
            vassals.Remove(factionId);
        }
        if (allies.Contains(factionId))
        {
            allies.Remove(factionId);
        }
        if (suzerain == factionId)
        {
            suzerain = -1;
        }
        if (!enemies.Contains(factionId))
        {
            enemies.Add(factionId);
        }

        Faction faction = Informations.Instance.GetFaction(factionId);
        if (faction.vassals.Contains(id))

        {
            faction.vassals.Remove(id);
        }
        if (faction.allies.Contains(id))
        {
            faction.allies.Remove(id);
        }
        if (faction.suzerain == id)
        {
            faction.suzerain = -1;
        }
        if (!faction.enemies.Contains(id))
        {
            faction.enemies.Add(id);
        }

        // Relation falls by 50 and both peace counters are cleared. Links of other factions, such
        // as allies of the target, are not touched.
        ModifyRelation(factionId, -50);
        faction.peaceTime[id] = 0;
        peaceTime[factionId] = 0;
    }

    /// <summary>
    /// 索要星球判断
    /// </summary>
    /// <param name="factionId"></param>
    /// <returns></returns>
    public int CheckAskPlanet(int planetId, int factionId)
    {
        int result = 0;
        Planet planet = Informations.Instance.GetPlanet(planetId);
        Faction asker = Informations.Instance.GetFaction(factionId);
        // Same power test as CheckAnnex.
        if (TotalAlliancePower() < 50000 || ((double)asker.planets.Count * 2000.0 + (double)asker.TotalPower()) * 3.0 > (double)planets.Count * 2000.0 + (double)TotalAlliancePower())
        {
            result = 1;
        }
        else if ((double)prestige * 0.1 + (double)relationTable[factionId] < (double)((planet.defence + planet.industry + planet.trade) / 50 + 100))
        {
            // The bar grows with the planet's current values: defence 300, industry 400 and trade
            // 500 sum to 1200, and 1200 / 50 gives 24, so the score must reach 124. Integer
            // division drops remainders.
            result = 2;
        }
        else if (asker.planets.Count <= 1)
        {
            result = 2;
        }
        return result;
    }

    /// <summary>
    /// 割出星球
    /// </summary>
    /// <param name="planetId"></param>
    /// <param name="target"></param>
    public void GiveUpPlanet(int planetId, int target)
    {
        // Refuses a planet this faction does not hold and refuses its last planet.
        if (planets.Contains(planetId) && planets.Count > 1)
        {
            planets.Remove(planetId);
            Planet planet = Informations.Instance.GetPlanet(planetId);
            planet.faction = target;
            // The governor is released with busying set to false, and the planet's four action
            // flags are reset so the new owner can act on it.
            if (planet.governor > 0)
            {
                Informations.Instance.GetCommander(planet.governor).busying = false;
            }
            planet.governor = 0;
            planet.tradeActOver = false;
            planet.industryActOver = false;
            planet.discontentActOver = false;
            planet.defenceActOver = false;
            // Only the receiving faction's planet list is updated; fleets and other state are left
            // as they are.
            Informations.Instance.GetFaction(target).planets.Add(planetId);
        }
    }

    /// <summary>
    /// 劝说参战状态
    /// </summary>
    /// <param name="factionId"></param>
    /// <param name="enemyId"></param>
    /// <returns></returns>
    public int CheckAskForWar(int factionId, int enemyId)
    {
        int result = 0;
        Faction asker = Informations.Instance.GetFaction(factionId);
        Faction faction = Informations.Instance.GetFaction(enemyId);
        // Returns 1 when the two sides together are weaker than the enemy's alliance power, or
        // when the asked faction has under 15000 fleet power.
        if (TotalAlliancePower() + asker.TotalAlliancePower() < faction.TotalAlliancePower() || asker.TotalPower() < 15000)
        {
            result = 1;
        }
        else if ((double)prestige * 0.1 + (double)relationTable[factionId] - asker.Enemies.Count * 20 < 100)
        {
            // Each enemy the asked faction already has, counted through Enemies and so including
            // enemies' vassals, lowers the score by 20. For example, prestige 400, relation 90 and
            // two enemies give 40 + 90 - 40 = 90, which is below 100.
            result = 2;
        }
        else if (asker.allies.Contains(enemyId))
        {
            // Codes 3 to 5 block when the enemy is the asked faction's ally, is already its enemy,
            // or is still under a peace counter with it.
            result = 3;
        }
        else if (asker.Enemies.Contains(enemyId))
        {
            result = 4;
        }
        else if (asker.peaceTime[enemyId] > 0)
        {
            result = 5;
        }
        return result;
    }

    /// <summary>
    /// 劝说参战状态
    /// </summary>
    /// <param name="factionId"></param>
    /// <param name="enemyId"></param>
    /// <returns></returns>
    public int CheckHireForWar(int factionId, int enemyId)
    {
        int result = 0;
        Faction asker = Informations.Instance.GetFaction(factionId);
        Faction faction = Informations.Instance.GetFaction(enemyId);

        // Hiring ignores this faction's own power. The asked side alone needs at least half the
        // enemy's alliance power and 15000 fleet power of its own, and it refuses with 2 when it
        // already has more than three enemies, with no relation test.
        if (asker.TotalAlliancePower() * 2 < faction.TotalAlliancePower() || asker.TotalPower() < 15000)
        {
            result = 1;
        }
        else if (asker.Enemies.Count > 3)
        {
            result = 2;
        }
        else if (asker.allies.Contains(enemyId))
        {
            result = 3;
        }
        else if (asker.Enemies.Contains(enemyId))
        {
            result = 4;
        }
        else if (asker.peaceTime[enemyId] > 0)
        {
            result = 5;
        }
        return result;
    }

    public int CheckProposalForWar(int factionId, int enemyId)
    {
        int result = 0;
        Faction asker = Informations.Instance.GetFaction(factionId);
        Faction faction = Informations.Instance.GetFaction(enemyId);
        if (asker.TotalPower() < 15000)
        {
            result = 1;
        }
        else if ((double)prestige * 0.1 + (double)relationTable[factionId] < 100 * faction.TotalAlliancePower() / asker.TotalAlliancePower())
        {
            // The relation bar scales with the enemy's strength: 100 * enemy power / asked power
            // with integer division, so 30000 against 20000 needs a score of 150.
            result = 2;
        }
        else if (asker.allies.Contains(enemyId))
        {
            result = 3;
        }
        else if (asker.Enemies.Contains(enemyId))
        {
            result = 4;
        }
        else if (asker.peaceTime[enemyId] > 0)
        {
            result = 5;
        }
        else if (asker.Enemies.Count > 2)
        {
            // Unlike the other war checks, having more than two existing enemies is tested last,
            // with code 6.
            result = 6;
        }
        return result;
    }
    #endregion

    #region 每月行动

    /// <summary>
    /// 通过战斗修改声望
    /// </summary>
    /// <param name="win"></param>
    public void BattleModifyPrestige(bool win)
    {
        if (win)
        {
            // Faction 4 with slot 5 at value 2 doubles the prestige gained from a win.
            int prestigeGain = Informations.winPrestige;
            if (id == 4 && policyStatus[5].learned == 2)
            {
                prestigeGain *= 2;
            }
            ModifyPrestige(prestigeGain);
        }
        else
        {
            ModifyPrestige(-1 * Informations.failPrestige);
        }
    }

    /// <summary>
    /// 修改声望
    /// </summary>
    /// <param name="value"></param>
    public void ModifyPrestige(int value)
    {
        prestige = Mathf.Clamp(prestige + value, 0, 999);
    }

    /// <summary>
    /// 通过战斗获取声望
    /// </summary>
    /// <param name="win"></param>
    /// <returns></returns>
    public int GetBattlePrestige(bool win)
    {
        // Returns the size of the prestige change that BattleModifyPrestige would make, trimmed to
        // what the 0 to 999 clamp allows, without changing any state. A loss is reported as a
        // positive number.
        int result = 0;
        if (win)
        {
            result = Informations.winPrestige;
            if (id == 4 && policyStatus[5].learned == 2)
            {
                result *= 2;
            }
            // With prestige 990 and a gain of 20, the result is 9.
            if (999 - prestige < result)
            {
                result = 999 - prestige;
            }
        }
        else
        {
            result = Informations.failPrestige;
            // With prestige 5 and a loss of 20, the result is 5.
            if (prestige < result)
            {
                result = prestige;
            }
        }
        return result;
    }

    /// <summary>
    /// 增加可建造船类
    /// </summary>
    /// <param name="dataId"></param>
    public void AddBuildableUnits(int dataId)
    {
        // Unit type 5 goes to the fort list and every other type to the unit list.
        if (Informations.Instance.GetUnitTypeData(dataId).type == 5)
        {
            // The new id is appended, then the whole list is rebuilt by insertion sort in
            // ascending UnitTypeData.value, with ties broken by ascending id. Values A = 300 (id
            // 9), B = 200 (id 4) and C = 300 (id 2) sort to B, C, A. Duplicates are kept.
            buildableForts.Add(dataId);

            List<int> result = new List<int>();
            for (int i = 0; i < buildableForts.Count; i++)
            {
                UnitTypeData unitTypeData = Informations.Instance.GetUnitTypeData(buildableForts[i]);
                if (result.Count == 0)
                {
                    result.Add(unitTypeData.id);
                }
                else
                {
                    bool inserted = false;
                    for (int j = 0; j < result.Count; j++)
                    {
                        if (unitTypeData.value < Informations.Instance.GetUnitTypeData(result[j]).value
                            || (unitTypeData.value == Informations.Instance.GetUnitTypeData(result[j]).value
                               && unitTypeData.id < result[j]))
                        {
                            result.Insert(j, unitTypeData.id);
                            inserted = true;
                            break;
                        }
                    }
                    if (!inserted)
                    {
                        result.Add(unitTypeData.id);
                    }
                }
            }

            buildableForts = result;
        }
        else
        {
            // Same append-and-sort as the fort branch.
            buildableUnits.Add(dataId);

            List<int> result = new List<int>();
            for (int i = 0; i < buildableUnits.Count; i++)
            {
                UnitTypeData unitTypeData = Informations.Instance.GetUnitTypeData(buildableUnits[i]);
                if (result.Count == 0)
                {
                    result.Add(unitTypeData.id);
                }
                else
                {
                    bool inserted = false;
                    for (int j = 0; j < result.Count; j++)
                    {
                        if (unitTypeData.value < Informations.Instance.GetUnitTypeData(result[j]).value
                            || (unitTypeData.value == Informations.Instance.GetUnitTypeData(result[j]).value
                               && unitTypeData.id < result[j]))
                        {
                            result.Insert(j, unitTypeData.id);
                            inserted = true;
                            break;
                        }
                    }
                    if (!inserted)
                    {
                        result.Add(unitTypeData.id);
                    }
                }
            }

            buildableUnits = result;
        }

        if (id == Controller.playFaction)
        {
            // unitCollections is indexed by data id minus one, and GainUnitCollection runs only
            // for types not yet collected.
            int index2 = dataId - 1;
            if (!Controller.unitCollections[index2])
            {
                RecordController.GainUnitCollection(index2);
            }
        }
    }

    #endregion

    /// <summary>
    /// 统计总贸易情况
    /// </summary>
    /// <returns></returns>
    public int TotalTrade()
    {
        // Sums current trade over owned planets; the totals that follow use the same pattern for
        // trade maximums, industry, industry maximums and fort counts.
        int total = 0;
        foreach (int planetId in planets)
        {
            total += Informations.Instance.GetPlanet(planetId).trade;
        }
        return total;
    }

    /// <summary>
    /// 统计总贸易上限
    /// </summary>
    /// <returns></returns>
    public int TotalTradeMax()
    {
        int total = 0;
        foreach (int planetId in planets)
        {
            total += Informations.Instance.GetPlanet(planetId).tradeMax;
        }
        return total;
    }

    /// <summary>
    /// 统计总工业情况
    /// </summary>
    /// <returns></returns>
    public int TotalIndustry()
    {
        int total = 0;
        foreach (int planetId in planets)
        {
            total += Informations.Instance.GetPlanet(planetId).industry;
        }
        return total;
    }

    /// <summary>
    /// 统计总工业上限
    /// </summary>
    /// <returns></returns>
    public int TotalIndustryMax()
    {
        int total = 0;
        foreach (int planetId in planets)
        {
            total += Informations.Instance.GetPlanet(planetId).industryMax;
        }
        return total;
    }

    /// <summary>
    /// 统计总港口情况
    /// </summary>
    /// <returns></returns>
    public int TotalFort()
    {
        int total = 0;
        foreach (int planetId in planets)
        {
            total += Informations.Instance.GetPlanet(planetId).FortCount();
        }
        return total;
    }

    /// <summary>
    /// 检查声望
    /// </summary>
    public void CheckPrestige(bool AI)
    {
        // Adds 1 for faction 5 with slot 19 at value 2, 1 per fleet whose commander has talent 1
        // or 61, and 1 per planet with feature 13. Lost fleets count too.
        int prestigeGain = 0;
        if (id == 5 && policyStatus[19].learned == 2)
        {
            ++prestigeGain;
        }
        foreach (Fleet fleet in fleets)
        {
            Commander commander = Informations.Instance.GetCommander(fleet.commander);
            if (commander.talent == 1)
            {
                ++prestigeGain;
            }
            else if (commander.talent == 61)
            {
                ++prestigeGain;
            }
        }
        foreach (int planetId in planets)
        {
            if (Informations.Instance.GetPlanet(planetId).feature == 13)
            {
                ++prestigeGain;
            }
        }
        if (AI)
        {
            // AI factions add 0 to 4 more, because the integer Random.Range excludes its upper
            // bound.
            prestigeGain += UnityEngine.Random.Range(0, 5);
        }
        prestige = Mathf.Clamp(prestige + prestigeGain, 0, 999);
    }

    /// <summary>
    /// 消除所有外交关系(不改变敌对关系)
    /// </summary>
    public void DiplomacyDie()
    {
        // Enemies are cleared too: each link is removed on the other side first, then the local
        // list is emptied.
        if (suzerain > 0)
        {
            Informations.Instance.GetFaction(suzerain).vassals.Remove(id);
            suzerain = -1;
        }
        if (allies.Count > 0)
        {
            foreach (int key in allies)
            {
                Informations.Instance.GetFaction(key).allies.Remove(id);
            }
            allies.Clear();
        }
        if (vassals.Count > 0)
        {
            foreach (int key in vassals)
            {
                // Former vassals become independent with suzerain -1.
                Informations.Instance.GetFaction(key).suzerain = -1;
            }
            vassals.Clear();
        }
        if (enemies.Count > 0)
        {
            foreach (int key in enemies)
            {
                Informations.Instance.GetFaction(key).enemies.Remove(id);
            }
            enemies.Clear();
        }
    }

    /// <summary>
    /// 获取开展贸易的目标星球
    /// </summary>
    /// <returns></returns>
    public Planet GetTradeTargetPlanet()
    {
        Planet result = null;
        // GameObject.Find runs on each call and needs an object named StrategyController in the
        // scene.
        StrategyController controller = GameObject.Find("StrategyController").GetComponent<StrategyController>();
        if (planets.Count > 0)
        {
            int greatestGap = 0;
            for (int i = 0; i < planets.Count; i++)
            {
                Planet planet = Informations.Instance.GetPlanet(planets[i]);
                // Eligible planets have a feature above 0, are not under siege (CheckSeige returns
                // -1) and have not had this action yet. The largest trade gap wins, and because
                // the gap must exceed 0, null is returned when no planet can grow.
                if (planet.feature > 0
                    && controller.CheckSeige(planet) == -1
                    && !planet.tradeActOver
                    && planet.tradeMax - planet.trade > greatestGap)
                {
                    greatestGap = planet.tradeMax - planet.trade;
                    result = planet;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 获取开展工业的目标星球
    /// </summary>
    /// <returns></returns>
    public Planet GetIndustryTargetPlanet()
    {
        Planet result = null;
        StrategyController controller = GameObject.Find("StrategyController").GetComponent<StrategyController>();
        if (planets.Count > 0)
        {
            int greatestGap = 0;
            for (int i = 0; i < planets.Count; i++)
            {
                Planet planet = Informations.Instance.GetPlanet(planets[i]);
                // Same rule as the trade picker, applied to the industry gap.
                if (planet.feature > 0
                    && controller.CheckSeige(planet) == -1
                    && !planet.industryActOver
                    && planet.industryMax - planet.industry > greatestGap)
                {
                    greatestGap = planet.industryMax - planet.industry;
                    result = planet;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 获取开展防卫的目标星球
    /// </summary>
    /// <returns></returns>
    public Planet GetDefenceTargetPlanet()
    {
        Planet result = null;
        StrategyController controller = GameObject.Find("StrategyController").GetComponent<StrategyController>();
        if (planets.Count > 0)
        {
            // Picks the lowest current defence among eligible planets still below their maximum.
            // Starting at 999 excludes planets whose defence is 999 or more, and ties keep the
            // earlier planet.
            int lowestDefence = 999;
            for (int i = 0; i < planets.Count; i++)
            {
                Planet planet = Informations.Instance.GetPlanet(planets[i]);
                if (planet.feature > 0
                    && controller.CheckSeige(planet) == -1
                    && !planet.defenceActOver
                    && planet.defence < planet.defenceMax
                    && planet.defence < lowestDefence)
                {
                    lowestDefence = planet.defence;
                    result = planet;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 获取开展民情安抚的目标星球
    /// </summary>
    /// <returns></returns>
    public Planet GetLoyalTargetPlanet()
    {
        Planet result = null;
        StrategyController controller = GameObject.Find("StrategyController").GetComponent<StrategyController>();
        if (planets.Count > 0)
        {
            // The lowest loyalty below 100 wins, and ties keep the earlier planet.
            int lowestLoyalty = 999;
            for (int i = 0; i < planets.Count; i++)
            {
                Planet planet = Informations.Instance.GetPlanet(planets[i]);
                if (planet.feature > 0
                    && controller.CheckSeige(planet) == -1
                    && !planet.discontentActOver
                    && planet.loyalty < 100
                    && planet.loyalty < lowestLoyalty)
                {
                    lowestLoyalty = planet.loyalty;
                    result = planet;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 移除星球总督
    /// </summary>
    /// <param name="gov"></param>
    public void RemoveGovernor(int gov)
    {
        for (int i = planets.Count - 1; i >= 0; i--)
        {
            // Only the first match, scanning from the end, is cleared, and the commander's busying
            // flag is left as it is.
            if (Informations.Instance.GetPlanet(planets[i]).governor == gov)
            {
                Informations.Instance.GetPlanet(planets[i]).governor = 0;
                break;
            }
        }
    }

    /// <summary>
    /// 获取非总督的统帅
    /// </summary>
    /// <returns></returns>
    public int GetAdminsterestNoBusy()
    {
        int bestAdminister = 0;
        int result = 0;
        foreach (Fleet fleet in fleets)
        {
            Commander commander = Informations.Instance.GetCommander(fleet.commander);
            // Returns 0 when no living, idle fleet commander has administer above 0; ties keep the
            // earlier fleet.
            if (fleet.lost == 0 && !commander.busying && commander.administer > bestAdminister)
            {
                bestAdminister = commander.administer;
                result = fleet.commander;
            }
        }
        return result;
    }

    /// <summary>
    /// 总督星球不够分配统帅
    /// </summary>
    public void FillGovernor()
    {
        List<Planet> ungovernedPlanets = new List<Planet>();
        List<int> freeCommanders = new List<int>();
        // Collects idle commanders of living fleets, then drops any who already govern a planet so
        // that no commander governs twice.
        foreach (Fleet fleet in fleets)
        {
            Commander commander = Informations.Instance.GetCommander(fleet.commander);
            if (fleet.lost == 0 && !commander.busying)
            {
                freeCommanders.Add(fleet.commander);
            }
        }
        foreach (int key in planets)
        {
            Planet planet = Informations.Instance.GetPlanet(key);
            if (planet.governor == 0)
            {
                ungovernedPlanets.Add(planet);
            }
            else if (freeCommanders.Contains(planet.governor))
            {
                freeCommanders.Remove(planet.governor);
            }
        }
        // Pairs entries from the ends of both lists: with free commanders [a, b, c] and ungoverned
        // planets [P, Q], Q gets c and P gets b. busying is not set here.
        while (freeCommanders.Count > 0 && ungovernedPlanets.Count > 0)
        {
            ungovernedPlanets[ungovernedPlanets.Count - 1].governor = freeCommanders[freeCommanders.Count - 1];
            ungovernedPlanets.RemoveAt(ungovernedPlanets.Count - 1);
            freeCommanders.RemoveAt(freeCommanders.Count - 1);
        }
    }

    /// <summary>
    /// 自动获取附近最近的目标星球
    /// </summary>
    /// <param name="target"></param>
    /// <returns>0为无可获取星球</returns>
    public int GetNearestTargetPlanet(int target)
    {
        int result = 0;
        Faction other = Informations.Instance.GetFaction(target);
        if (other.active == 1 && other.planets.Count > 0)
        {
            // The centre is the integer average of this faction's planet coordinates; points (2,4)
            // and (5,9) give (3,6). This faction needs at least one planet.
            int planetsNum = planets.Count;
            int sumX = 0;
            int sumY = 0;
            foreach (int p in planets)
            {
                Planet planet = Informations.Instance.GetPlanet(p);
                sumX += planet.point.x;
                sumY += planet.point.y;
            }
            sumX /= planetsNum;
            sumY /= planetsNum;
            Point mid = new Point(sumX, sumY);

            // Picks the target's planet closest to that centre by Point.Distance and ignores
            // distances of 999 or more. The backward scan with a strict test lets the later planet
            // win ties. Returns 0 when the target is inactive or has no planets.
            int nearestPlanetDistance = 999;
            for (int i = other.planets.Count - 1; i >= 0; i--)
            {
                Point ph = Informations.Instance.GetPlanet(other.planets[i]).point;
                if (ph.Distance(mid) < nearestPlanetDistance)
                {
                    nearestPlanetDistance = ph.Distance(mid);
                    result = other.planets[i];
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 检查随机事件
    /// </summary>
    /// <returns></returns>
    public int CheckRandomEvent()
    {
        // Events are tested in a fixed order and the first hit is returned, or 0 if none. Each
        // Random.Range(0, 100) roll is reached only when the other conditions in its block hold,
        // so blocks that fail consume no random numbers.
        if (factionSide == 4 && suzerain <= 0)
        {
            List<int> neutralFactions = new List<int>();
            // Candidates for event 1 are active factions other than this one that are neither
            // enemy nor friend and are not vassals. Index 0 is skipped.
            for (int i = 1; i < Informations.factionNum; i++)
            {
                Faction faction = Informations.Instance.GetFaction(i);
                if (faction.active == 1 && id != i && !Enemies.Contains(i) && !CheckFriend(i) && faction.suzerain <= 0)
                {
                    neutralFactions.Add(i);
                }
            }
            if (neutralFactions.Count > 0)
            {
                bool foundRichTarget = false;
                // A rich target is an enemy of a candidate that is active, is not this faction, is
                // not already its enemy, is not the player, is independent, and holds over 10000
                // gold or 12000 supply.
                for (int i = neutralFactions.Count - 1; i >= 0; i--)
                {
                    if (foundRichTarget)
                    {
                        break;
                    }
                    Faction faction = Informations.Instance.GetFaction(neutralFactions[i]);
                    if (faction.enemies.Count > 0)
                    {
                        for (int j = faction.enemies.Count - 1; j >= 0; j--)
                        {
                            Faction faction2 = Informations.Instance.GetFaction(faction.enemies[j]);
                            if (faction2.active == 1 && faction2.id != id && !Enemies.Contains(faction2.id) && faction2.id != Controller.playFaction && faction2.suzerain <= 0 && (faction2.gold > 10000 || faction2.supply > 12000))
                            {
                                foundRichTarget = true;
                                break;
                            }
                        }
                    }
                }
                // The chance is 10% with no enemies, 5% with one or two, and 0 with three or more.
                int chance = 10;
                if (Enemies.Count > 0)
                {
                    chance = 5;
                    if (Enemies.Count > 2)
                    {
                        chance = 0;
                    }
                }
                if (foundRichTarget && UnityEngine.Random.Range(0, 100) < chance)
                {
                    return 1;
                }
            }
        }
        // Event 2, faction 12: some other active faction at war with a rich enemy (over 5000 gold
        // or 7000 supply, not the player, not this faction's enemy) must have a living fleet
        // within distance 8 of one of this faction's living non-leader fleets; the chance is then
        // 10%.
        if (id == 12)
        {
            bool fleetNearby = false;
            for (int i = 1; i < Informations.factionNum; i++)
            {
                Faction faction3 = Informations.Instance.GetFaction(i);
                if (faction3.active == 1 && faction3.id != id && faction3.Enemies.Count > 0)
                {
                    bool hasRichEnemy = false;
                    for (int k = faction3.Enemies.Count - 1; k >= 0; k--)
                    {
                        Faction faction4 = Informations.Instance.GetFaction(faction3.Enemies[k]);
                        if (faction4.id != id && !Enemies.Contains(faction4.id) && faction4.id != Controller.playFaction && (faction4.gold > 5000 || faction4.supply > 7000))
                        {
                            hasRichEnemy = true;
                            break;
                        }
                    }
                    if (hasRichEnemy)
                    {
                        foreach (Fleet fleet in faction3.fleets)
                        {
                            if (fleetNearby)
                            {
                                break;
                            }
                            if (fleet.lost == 0)
                            {
                                foreach (Fleet fleet2 in fleets)
                                {
                                    if (fleet2.commander != leader && fleet2.lost == 0 && fleet.point.Distance(fleet2.point) <= 8)
                                    {
                                        fleetNearby = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (fleetNearby)
                    {
                        break;
                    }
                }
            }
            if (fleetNearby && UnityEngine.Random.Range(0, 100) < 10)
            {
                return 2;
            }
        }
        // Event 3 needs a side-3 faction with a living non-leader fleet within distance 8 of any
        // planet of an active enemy holding over 3000 gold or 5000 supply; the chance is 15%.
        if (factionSide == 3 && Enemies.Count > 0)
        {
            bool fleetNearby = false;
            for (int i = Enemies.Count - 1; i >= 0; i--)
            {
                Faction faction5 = Informations.Instance.GetFaction(Enemies[i]);
                if (faction5.active == 1 && (faction5.gold > 3000 || faction5.supply > 5000))
                {
                    foreach (int p in faction5.planets)
                    {
                        Planet planet = Informations.Instance.GetPlanet(p);
                        foreach (Fleet fleet3 in fleets)
                        {
                            if (fleet3.commander != leader && fleet3.lost == 0 && fleet3.point.Distance(planet.point) <= 8)
                            {
                                fleetNearby = true;
                                break;
                            }
                        }
                        if (fleetNearby)
                        {
                            break;
                        }
                    }
                }
                if (fleetNearby)
                {
                    break;
                }
            }
            if (fleetNearby && UnityEngine.Random.Range(0, 100) < 15)
            {
                return 3;
            }
        }
        // Event 4 has no position check; it needs only trade log slot 0 at 0 and gold above 5000.
        if (factionSide == 2 && tradeLog[0] == 0 && gold > 5000 && UnityEngine.Random.Range(0, 100) < 15)
        {
            return 4;
        }
        // Event 5: side 6 when some enemy can build a unit or fort that is in neither commonUnits nor
        // anything this faction can build or get through a policy blueprint. 7%.
        if (factionSide == 6 && Enemies.Count > 0 && gold > 10000)
        {
            List<int> commonUnits = new List<int>(new int[]
            {
                1,
                2,
                3,
                4,
                5,
                6,
                28,
                29,
                30,
                31,
                32,
                42,
                43,
                44,
                45,
                46,
                56,
                57,
                58,
                59,
                60,
                70,
                71,
                72,
                73,
                75,
                80,
                85,
                86,
                87,
                88,
                90,
                95
            });
            bool foundNewUnit = false;
            // Own units are everything buildable now plus every unit a policy of this tree unlocks
            // through unitPaper, whether that policy is learned or not.
            List<int> ownUnits = new List<int>();
            ownUnits.AddRange(buildableForts);
            ownUnits.AddRange(buildableUnits);
            for (int i = 0; i < Informations.policyNum; i++)
            {
                int order = i + 1;
                Policy policy = Informations.Instance.GetPolicy(policyId, order);
                if (policy.unitPaper > 0)
                {
                    if (!ownUnits.Contains(policy.unitPaper))
                    {
                        ownUnits.Add(policy.unitPaper);
                    }
                }
            }
            foreach (int key in Enemies)
            {
                Faction faction6 = Informations.Instance.GetFaction(key);
                foreach (int unitId in faction6.buildableUnits)
                {
                    if (!commonUnits.Contains(unitId) && !ownUnits.Contains(unitId))
                    {
                        foundNewUnit = true;
                        break;
                    }
                }
                if (foundNewUnit)
                {
                    break;
                }
                foreach (int unitId in faction6.buildableForts)
                {
                    if (!commonUnits.Contains(unitId) && !ownUnits.Contains(unitId))
                    {
                        foundNewUnit = true;
                        break;
                    }
                }
                if (foundNewUnit)
                {
                    break;
                }
            }
            if (foundNewUnit && UnityEngine.Random.Range(0, 100) < 7)
            {
                return 5;
            }
        }
        if (factionSide == 1 && suzerain == 1 && gold > 5000 && UnityEngine.Random.Range(0, 100) < 10)
        {
            return 6;
        }
        // Event 7, faction 13: target planets belong to active enemies and either have loyalty
        // under 90 or belong to an enemy with more than one planet. A living non-leader fleet must
        // be within distance 8 of one of them.
        if (id == 13 && supply > 3000 && Enemies.Count > 0 && supply > 3000)
        {
            bool fleetNearby = false;
            List<Planet> targetPlanets = new List<Planet>();
            foreach (int key2 in Enemies)
            {
                Faction faction7 = Informations.Instance.GetFaction(key2);
                if (faction7.active == 1)
                {
                    foreach (int p in faction7.planets)
                    {
                        Planet planet = Informations.Instance.GetPlanet(p);
                        if (planet.loyalty < 90 || faction7.planets.Count > 1)
                        {
                            targetPlanets.Add(planet);
                        }
                    }
                }
            }
            foreach (Planet planet2 in targetPlanets)
            {
                foreach (Fleet fleet4 in fleets)
                {
                    if (fleet4.commander != leader && fleet4.lost == 0 && fleet4.point.Distance(planet2.point) <= 8)
                    {
                        fleetNearby = true;
                        break;
                    }
                }
                if (fleetNearby)
                {
                    break;
                }
            }
            if (fleetNearby && UnityEngine.Random.Range(0, 100) < 12)
            {
                return 7;
            }
        }

        // Events 8 to 10 apply to faction 1 with no enemies: 8 needs a vassal, 9 an ally, and 10 a
        // vassal or ally with more than one planet. After one 20% roll, a second roll picks
        // uniformly, so with events [8, 10] each has 10% overall.
        if (id == 1 && Enemies.Count == 0)
        {
            List<int> events = new List<int>();
            bool partnerHasPlanets = false;

            if (vassals.Count > 0)
            {
                events.Add(8);
                foreach (int key3 in vassals)
                {
                    if (Informations.Instance.GetFaction(key3).planets.Count > 1)
                    {
                        partnerHasPlanets = true;
                        break;
                    }
                }
            }

            if (allies.Count > 0)
            {
                events.Add(9);
                if (!partnerHasPlanets)
                {
                    foreach (int key3 in allies)
                    {
                        if (Informations.Instance.GetFaction(key3).planets.Count > 1)
                        {
                            partnerHasPlanets = true;
                            break;
                        }
                    }
                }
            }

            if (partnerHasPlanets)
            {
                events.Add(10);
            }

            if (events.Count > 0 && UnityEngine.Random.Range(0, 100) < 20)
            {
                return events[UnityEngine.Random.Range(0, events.Count)];
            }
        }

        // Event 11 needs a living non-leader fleet whose commander is in
        // Informations.assassinArrays within distance 8 of a living fleet of an active enemy; the
        // chance is 7%.
        if (Enemies.Count > 0)
        {
            bool fleetNearby = false;
            List<int> assassins = new List<int>(Informations.assassinArrays);
            List<Fleet> enemyFleets = new List<Fleet>();
            foreach (int key4 in Enemies)
            {
                Faction faction8 = Informations.Instance.GetFaction(key4);
                if (faction8.active == 1)
                {
                    foreach (Fleet enemyFleet in faction8.fleets)
                    {
                        if (enemyFleet.lost == 0)
                        {
                            enemyFleets.Add(enemyFleet);
                        }
                    }
                }
            }
            foreach (Fleet fleet5 in fleets)
            {
                if (fleet5.commander != leader && fleet5.lost == 0 && assassins.Contains(fleet5.commander))
                {
                    foreach (Fleet fleet6 in enemyFleets)
                    {
                        if (fleet5.point.Distance(fleet6.point) <= 8)
                        {
                            fleetNearby = true;
                            break;
                        }
                    }
                }
                if (fleetNearby)
                {
                    break;
                }
            }
            if (fleetNearby && UnityEngine.Random.Range(0, 100) < 7)
            {
                return 11;
            }
        }
        return 0;
    }

    /// <summary>
    /// 统计总舰舰队总维护点数
    /// </summary>
    /// <returns></returns>
    public int TotalUpkeep()
    {
        int total = 0;
        foreach (Fleet fleet in fleets)
        {
            // Lost fleets add no upkeep.
            if (fleet.lost == 0)
            {
                total += fleet.TotalUpKeep;
            }
        }
        return total;
    }

    /// <summary>
    /// 任命外政官
    /// </summary>
    /// <param name="target">任命统帅编号,0为撤销任命</param>
    public void AppiontCounsellor(int target)
    {
        // Setting 0 hands the choice back to the automatic pick in GetCounsellor.
        counsellor = target;
    }

    /// <summary>
    /// 任命武政官
    /// </summary>
    /// <param name="target">任命统帅编号,0为撤销任命</param>
    public void AppiontMarshal(int target)
    {
        // Setting 0 hands the choice back to the automatic pick in GetChiefStaff.
        marshal = target;
    }

    /// <summary>
    /// 按发展需求由高到低排列星球
    /// </summary>
    public void SortPlanets()
    {

        // Expects at least one planet, since planets[0] is read without a check.
        int planetCount = planets.Count;
        List<int> result = new List<int>();
        result.Add(planets[0]);
        if (planetCount > 1)
        {
            for (int i = 1; i < planetCount; i++)
            {
                bool inserted = false;
                for (int j = 0; j < i; j++)
                {
                    // Inserts into result in descending NeedDevelopPlanet order. The >= test puts
                    // a later planet ahead of an earlier one with equal need. Scores are
                    // recomputed for every comparison.
                    if (NeedDevelopPlanet(planets[i]) >= NeedDevelopPlanet(result[j]))
                    {
                        inserted = true;
                        result.Insert(j, planets[i]);
                        break;
                    }
                }
                if (!inserted)
                {
                    result.Add(planets[i]);
                }
            }
        }
        // The field is replaced by the new list, so any reference still holding the old list keeps
        // the old order.
        planets = result;
    }

    private int NeedDevelopPlanet(int p)
    {
        int result = 0;
        Planet planet = Informations.Instance.GetPlanet(p);
        // Planets with feature 0 score 0 and sort last; the target-planet pickers also skip them.
        if (planet.feature == 0)
        {
            return 0;
        }
        // Loyalty weighs 4, trade and industry 2, and defence 1. A trade gap of 200, an industry
        // gap of 100, loyalty 80 and a defence gap of 50 give 400 + 200 + 80 + 50 = 730.
        result += (planet.tradeMax - planet.trade) * 2;
        result += (planet.industryMax - planet.industry) * 2;
        result += (100 - planet.loyalty) * 4;
        result += planet.defenceMax - planet.defence;
        return result;
    }

    /// <summary>
    /// 返回一支可行动的最高统领力舰队
    /// </summary>
    /// <returns></returns>
    public Fleet GetActFleet()
    {
        Fleet result = null;
        int bestMilitary = 0;
        foreach (Fleet fleet in fleets)
        {
            // Only living fleets that have not acted yet are considered. Military must exceed 0,
            // ties keep the earlier fleet, and null means no fleet can act.
            if (fleet.lost == 0 && !fleet.actOver)
            {
                Commander commander = Informations.Instance.GetCommander(fleet.commander);
                int military = commander.military;
                if (military > bestMilitary)
                {
                    bestMilitary = military;
                    result = fleet;
                }
            }
        }
        return result;
    }
}
