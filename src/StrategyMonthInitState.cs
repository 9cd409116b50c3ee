using UnityEngine;
using System.Collections;

/// <summary>
/// The start of a new month, after every computer faction has acted: the date moves on, and the
/// player's faction gets the monthly bookkeeping the computer factions do at the start of their
/// turns (peace timers, taxes and growth, income, upkeep, research, returning fleets, act-over
/// flags). The month is saved to the automatic slot 0, then the player's month begins, with its
/// council meeting.
/// </summary>
public class StrategyMonthInitState : StrategyState
{
    public override void Enter()
    {
        base.Enter();
        owner.isCamControll = false;
        Controller.month++;
        Controller.Year = Informations.beginYear + (Controller.month - 1) / 12;
        Informations.Instance.skipMeeting = false;
        MonthBookkeeping(Informations.Instance.GetFaction(Controller.playFaction));
        owner.CreateFleets();
        RecordController.SaveGame(0);
        owner.ChangeState<StrategyMainState>();
    }

    /// <summary>
    /// The player's monthly bookkeeping, by the same rules as a computer faction's.
    /// </summary>
    void MonthBookkeeping(Faction faction)
    {
        for (int j = 0; j < Informations.factionNum; j++)
        {
            if (faction.peaceTime[j] > 0)
            {
                faction.peaceTime[j]--;
            }
            faction.diplomacyOver[j] = false;
        }
        faction.CheckPrestige(false);
        // A besieged planet neither grows nor pays tax.
        foreach (int id in faction.planets)
        {
            Planet planet = Informations.Instance.GetPlanet(id);
            planet.tradeActOver = false;
            planet.industryActOver = false;
            planet.discontentActOver = false;
            planet.defenceActOver = false;
            if (owner.CheckSeige(planet) == -1)
            {
                planet.trade = Mathf.Clamp(planet.trade + planet.GetTradeChange(), 0, planet.tradeMax);
                planet.industry = Mathf.Clamp(planet.industry + planet.GetIndustryChange(), 0, planet.industryMax);
                planet.defence = Mathf.Clamp(planet.defence + planet.GetDefenceChange(), 0, planet.defenceMax);
                planet.loyalty = Mathf.Clamp(planet.loyalty + planet.GetLoyaltyChange(), 0, 100);
                planet.MonthGoldTax();
                planet.MonthSupplyTax();
            }
        }
        int monthIncome = Controller.month * 20 + Informations.baseResouce * 2;
        faction.gold += monthIncome;
        faction.supply += monthIncome;
        foreach (Fleet fleet in faction.fleets)
        {
            Informations.Instance.GetCommander(fleet.commander).busying = false;
            fleet.moveBackPoint = new Point(-1, -1);
            fleet.actOver = false;
            if (fleet.lost == 0)
            {
                // Unfed fleets wear down; after three unfed months only the flagship is left
                // and it is off the map for three months.
                faction.supply -= fleet.TotalUpKeep;
                if (faction.supply < 0)
                {
                    fleet.status++;
                    if (fleet.status >= 3)
                    {
                        fleet.units.RemoveAll(u => !u.flagShip);
                        fleet.status = 0;
                        fleet.lost = 3;
                        fleet.deadPoint = fleet.point;
                        faction.RemoveGovernor(fleet.commander);
                        owner.GetStrategyPoint(fleet.point).fleet = null;
                        fleet.point = new Point(-1, -1);
                    }
                }
                else
                {
                    if (fleet.status > 0)
                    {
                        fleet.status--;
                    }
                    foreach (Unit unit in fleet.units)
                    {
                        unit.power = Mathf.Clamp(unit.power + (int)(unit.PowerMax * fleet.RecoveryRate * 0.01), 1, unit.PowerMax);
                        unit.energy = Mathf.Clamp(unit.energy + (int)(unit.EnergyMax * fleet.RecoveryRate * 0.01), 1, unit.EnergyMax);
                    }
                }
            }
            else if (fleet.lost > 0 && --fleet.lost == 0)
            {
                ReturnFleet(faction, fleet);
            }
        }
        for (int m = 0; m < Informations.policyNum; m++)
        {
            if (faction.policyStatus[m].learned == 1 && --faction.policyStatus[m].learningTime <= 0)
            {
                faction.policyStatus[m].learned = 2;
                faction.ModifyPrestige(5);
                Policy policy = Informations.Instance.GetPolicy(faction.policyId, m + 1);
                if (policy.unitPaper > 0 && !faction.buildableForts.Contains(policy.unitPaper) && !faction.buildableUnits.Contains(policy.unitPaper))
                {
                    faction.AddBuildableUnits(policy.unitPaper);
                }
            }
        }
    }

    /// <summary>
    /// Puts a fleet back on the map, at full strength, on the free cell nearest to the owned
    /// planet closest to where it was lost (the greatest planet when that is unknown).
    /// </summary>
    void ReturnFleet(Faction faction, Fleet fleet)
    {
        foreach (Unit unit in fleet.units)
        {
            unit.power = unit.PowerMax;
            unit.energy = unit.EnergyMax;
        }
        int planetId = faction.GetGreatestPlanet();
        if (planetId <= 0)
        {
            return;
        }
        if (owner.CheckPoint(fleet.deadPoint))
        {
            foreach (int id in faction.planets)
            {
                if (fleet.deadPoint.Distance(Informations.Instance.GetPlanet(id).point) < fleet.deadPoint.Distance(Informations.Instance.GetPlanet(planetId).point))
                {
                    planetId = id;
                }
            }
        }
        Point target = Informations.Instance.GetPlanet(planetId).point;
        for (int radius = 1; owner.GetStrategyPoint(target).fleet != null; radius++)
        {
            foreach (Point point in owner.GetCircle(Informations.Instance.GetPlanet(planetId).point, radius))
            {
                if (owner.GetStrategyPoint(point).fleet == null)
                {
                    target = point;
                    break;
                }
            }
        }
        fleet.point = target;
        fleet.deadPoint = new Point(-1, -1);
        owner.GetStrategyPoint(target).fleet = fleet;
    }
}
