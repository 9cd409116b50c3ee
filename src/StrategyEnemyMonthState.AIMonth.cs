/*
 * Runs one AI faction's monthly turn as a coroutine and holds the recruitment checks its fleets
 * use. IAIMonth first does the monthly bookkeeping: planet growth and taxes, income, fleet upkeep
 * and experience, policy progress and the return of lost fleets. It skips that bookkeeping when
 * battleBack is set, and otherwise follows it with random events and diplomacy. It then sends each
 * ready fleet through a recruit, capture, move and attack sequence, and spends gold above a
 * reserve on planet development and forts. AICheckRecruit and IAIRecruit match the fleet against
 * the commander's nine favoured unit types in the same way, and CheckSupply gates both.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Yields to the nested coroutines in turn, so each fleet's moves and battles finish before the
	/// next step. It can end early after a random event sets courtDead, on game over, or when
	/// isBreak is set.
	/// </summary>
	private IEnumerator IAIMonth(int factionId)
	{
		Faction faction = Informations.Instance.GetFaction(factionId);
		// Picks the strategy music by factionSide. Values outside 1 to 7 leave the current music
		// playing.
		switch (faction.factionSide)
		{
		case 1:
			SoundController.Instance.PlayBackgroundMusic("Music/04FactionSide1Strategy");
			break;
		case 2:
			SoundController.Instance.PlayBackgroundMusic("Music/05FactionSide2Strategy");
			break;
		case 3:
			SoundController.Instance.PlayBackgroundMusic("Music/06FactionSide3Strategy");
			break;
		case 4:
			SoundController.Instance.PlayBackgroundMusic("Music/07FactionSide4Strategy");
			break;
		case 5:
			SoundController.Instance.PlayBackgroundMusic("Music/08FactionSide5Strategy");
			break;
		case 6:
			SoundController.Instance.PlayBackgroundMusic("Music/09FactionSide6Strategy");
			break;
		case 7:
			SoundController.Instance.PlayBackgroundMusic("Music/10FactionSide7Strategy");
			break;
		}
		Faction baseFaction = Informations.Instance.GetFaction(1);
		// Factions 17, 18 and 19 get their fort and unit lists replaced by copies of faction 1's
		// lists whenever theirs are shorter. They are copied rather than shared, so later
		// additions to one faction do not reach the other.
		if (factionId == 17 || factionId == 18 || factionId == 19)
		{
			if (faction.buildableForts.Count < baseFaction.buildableForts.Count)
			{
				faction.buildableForts = new List<int>();
				foreach (int fortId in baseFaction.buildableForts)
				{
					faction.buildableForts.Add(fortId);
				}
			}
			if (faction.buildableUnits.Count < baseFaction.buildableUnits.Count)
			{
				faction.buildableUnits = new List<int>();
				foreach (int unitId in baseFaction.buildableUnits)
				{
					faction.buildableUnits.Add(unitId);
				}
			}
		}
		// When battleBack is set, the whole monthly bookkeeping block is skipped and the flag is
		// only cleared further down. The next call therefore runs the bookkeeping again.
		if (!this.battleBack)
		{
			// Peace counters with every faction tick down to zero and never go below it. The
			// per-faction diplomacy flags are reset so diplomacy can act again this month.
			for (int j = 0; j < Informations.factionNum; j++)
			{
				if (faction.peaceTime[j] > 0)
				{
					faction.peaceTime[j]--;
				}
				faction.diplomacyOver[j] = false;
			}
			faction.CheckPrestige(true);
			for (int k = faction.planets.Count - 1; k >= 0; k--)
			{
				Planet planet = Informations.Instance.GetPlanet(faction.planets[k]);
				// Only planets that are not under siege (CheckSeige returns -1) grow and pay
				// taxes. Each stat is clamped to its range; for example trade 95 with a change of
				// +10 and a tradeMax of 100 becomes 100. Loyalty is capped at 100.
				if (this.owner.CheckSeige(planet) == -1)
				{
					planet.trade = Mathf.Clamp(planet.trade + planet.GetTradeChange(), 0, planet.tradeMax);
					planet.industry = Mathf.Clamp(planet.industry + planet.GetIndustryChange(), 0, planet.industryMax);
					planet.defence = Mathf.Clamp(planet.defence + planet.GetDefenceChange(), 0, planet.defenceMax);
					planet.loyalty = Mathf.Clamp(planet.loyalty + planet.GetLoyaltyChange(), 0, 100);
					planet.controller.Show();
				}
				// The four development-action flags are reset even for besieged planets, so those
				// planets can still be targeted by the spending loop later in the turn.
				planet.tradeActOver = false;
				planet.industryActOver = false;
				planet.discontentActOver = false;
				planet.defenceActOver = false;
				if (this.owner.CheckSeige(planet) == -1)
				{
					planet.MonthGoldTax();
					planet.MonthSupplyTax();
				}
			}
			// The flat income grows with the month. For example, month 3 with baseResouce 50 gives
			// 3*20 + 50*2 = 160, added to both gold and supply.
			int monthIncome = Controller.month * 20 + Informations.baseResouce * 2;
			faction.gold += monthIncome;
			faction.supply += monthIncome;
			// Every fleet's commander is freed, but only fleets still on the map (lost == 0) gain
			// experience, pay upkeep and recover.
			for (int i = faction.fleets.Count - 1; i >= 0; i--)
			{
				Fleet fleet = faction.fleets[i];
				Commander commander = Informations.Instance.GetCommander(fleet.commander);
				commander.busying = false;
				if (fleet.lost == 0)
				{
					foreach (Unit unit in fleet.units)
					{
						// The experience multiplier grows by 0.02 per elapsed year on top of
						// AIAutoUnitExp. For example, 10 years and 0.5 give 0.7, so a DestoryExp
						// of 100 yields 70. The random factor then turns that into roughly 35 to
						// 105.
						int exp = (int)(unit.DestoryExp * ((Controller.Year - Informations.beginYear) * 0.02 + Informations.AIAutoUnitExp));
						unit.AddExp((int)(exp * UnityEngine.Random.Range(0.5f, 1.5f)));
					}
					// A commander below 10 stars levels up once their experience reaches the table
					// entry for their current star.
					if (commander.star < 10 && commander.exp >= commander.StarExpTable[commander.star])
					{
						commander.AIGetLevelUp();
					}
					fleet.moveBackPoint = new Point(-1, -1);
					fleet.actOver = false;
					fleet.controller.Show();
					// Upkeep is taken from supply one fleet at a time. The fleets checked after
					// supply turns negative are the ones that build up starvation status.
					faction.supply = faction.supply - fleet.TotalUpKeep;
					if (faction.supply < 0)
					{
						fleet.status++;
						// After three starving months the fleet loses every escort and keeps only
						// its flagship. It is taken off the map with lost set to 3, and its
						// commander stops being a governor. The countdown loop below lowers lost
						// to 2 in this same pass, so the fleet returns two monthly passes later.
						if (fleet.status >= 3)
						{
							for (int l = fleet.units.Count - 1; l >= 0; l--)
							{
								Unit escort = fleet.units[l];
								if (!escort.flagShip)
								{
									fleet.units.Remove(escort);
								}
							}
							fleet.status = 0;
							fleet.lost = 3;
							fleet.deadPoint = fleet.point;
							faction.RemoveGovernor(fleet.commander);
							this.owner.GetStrategyPoint(fleet.point).fleet = null;
							fleet.point = new Point(-1, -1);
							UnityEngine.Object.Destroy(fleet.controller.gameObject);
						}
					}
					else
					{
						// A supplied fleet's starvation status drops by one. Its units also
						// recover RecoveryRate percent of their maximum power and energy; for
						// example PowerMax 1000 at rate 20 gives +200. Both values stay between 1
						// and the maximum.
						if (fleet.status > 0)
						{
							fleet.status--;
						}
						foreach (Unit recovering in fleet.units)
						{
							recovering.power += (int)(recovering.PowerMax * fleet.RecoveryRate * 0.01);
							recovering.energy += (int)(recovering.EnergyMax * fleet.RecoveryRate * 0.01);
							recovering.power = Mathf.Clamp(recovering.power, 1, recovering.PowerMax);
							recovering.energy = Mathf.Clamp(recovering.energy, 1, recovering.EnergyMax);
						}
						fleet.controller.Show();
					}
				}
			}
			// policyStatus.learned is 1 while a policy is being learned and 2 once done. Finishing
			// a policy grants 5 prestige and unlocks its unitPaper unless that id is already a
			// buildable fort or unit. GetPolicy takes a 1-based policy index, hence m + 1.
			for (int m = 0; m < Informations.policyNum; m++)
			{
				if (faction.policyStatus[m].learned == 1)
				{
					faction.policyStatus[m].learningTime--;
					if (faction.policyStatus[m].learningTime <= 0)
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
			// Counts down each lost fleet. When lost reaches zero, the fleet is rebuilt and placed
			// back on the map.
			for (int n = faction.fleets.Count - 1; n >= 0; n--)
			{
				Fleet lostFleet = faction.fleets[n];
				if (lostFleet.lost > 0)
				{
					lostFleet.lost--;
					if (lostFleet.lost == 0)
					{
						Commander lostCommander = Informations.Instance.GetCommander(lostFleet.commander);
						for (int unitIndex = 0; unitIndex < lostFleet.units.Count; unitIndex++)
						{
							Unit lostUnit = lostFleet.units[unitIndex];
							if (lostUnit.flagShip)
							{
								// A commander without their own flagship (flagShip 0) gets the
								// faction's default flagship mold, and one with their own gets
								// that mold. In both cases the new unit keeps the old flagship's
								// experience and its place in the list.
								if (lostCommander.flagShip == 0 && lostUnit.Mold != faction.flagShip)
								{
									int oldExp = lostUnit.Exp;
									lostFleet.units.RemoveAt(unitIndex);
									lostFleet.units.Insert(unitIndex, new Unit(faction.flagShip, oldExp, lostFleet, true));
								}
								else if (lostCommander.flagShip > 0 && lostUnit.Mold != lostCommander.flagShip)
								{
									int previousExp = lostUnit.Exp;
									lostFleet.units.RemoveAt(unitIndex);
									lostFleet.units.Insert(unitIndex, new Unit(lostCommander.flagShip, previousExp, lostFleet, true));
								}
							}
							lostUnit.power = lostUnit.PowerMax;
							lostUnit.energy = lostUnit.EnergyMax;
						}
						lostFleet.moveBackPoint = new Point(-1, -1);
						lostFleet.actOver = false;
						// When the fleet's last position is a valid map point, it returns to the
						// owned planet nearest to that point. The search starts from
						// GetGreatestPlanet with a distance of 999, so that planet is used only if
						// no owned planet is closer.
						if (this.owner.CheckPoint(lostFleet.deadPoint))
						{
							int nearestPlanet = faction.GetGreatestPlanet();
							int nearestDistance = 999;
							for (int planetIndex = faction.planets.Count - 1; planetIndex >= 0; planetIndex--)
							{
								Planet ownPlanet = Informations.Instance.GetPlanet(faction.planets[planetIndex]);
								if (lostFleet.deadPoint.Distance(ownPlanet.point) < nearestDistance)
								{
									nearestDistance = lostFleet.deadPoint.Distance(ownPlanet.point);
									nearestPlanet = faction.planets[planetIndex];
								}
							}
							Point planetPoint = Informations.Instance.GetPlanet(nearestPlanet).point;
							if (this.owner.GetStrategyPoint(planetPoint).fleet == null)
							{
								GameObject fleetObject = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Strategy/fleet"));
								fleetObject.transform.SetParent(this.owner.fleetList, false);
								fleetObject.GetComponent<MapFleetController>().fleet = lostFleet;
								lostFleet.controller = fleetObject.GetComponent<MapFleetController>();
								fleetObject.GetComponent<MapFleetController>().Show();
								lostFleet.point = planetPoint;
								lostFleet.deadPoint = new Point(-1, -1);
								fleetObject.GetComponent<Transform>().localPosition = this.owner.PointtoPos(lostFleet.point);
								this.owner.GetStrategyPoint(lostFleet.point).fleet = lostFleet;
								fleetObject.GetComponent<MapFleetController>().SortingOrder();
							}
							else
							{
								// The target planet is occupied, so the search scans rings of
								// growing radius around it and takes the first point without a
								// fleet. It keeps widening until one is found.
								Point freePoint = new Point(-1, -1);
								bool found = false;
								int radius = 0;
								while (!found)
								{
									radius++;
									foreach (Point circlePoint in this.owner.GetCircle(planetPoint, radius, false))
									{
										if (this.owner.GetStrategyPoint(circlePoint).fleet == null)
										{
											freePoint = circlePoint;
											found = true;
											break;
										}
									}
								}
								if (this.owner.CheckPoint(freePoint))
								{
									GameObject fleetObject = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Strategy/fleet"));
									fleetObject.transform.SetParent(this.owner.fleetList, false);
									fleetObject.GetComponent<MapFleetController>().fleet = lostFleet;
									lostFleet.controller = fleetObject.GetComponent<MapFleetController>();
									fleetObject.GetComponent<MapFleetController>().Show();
									lostFleet.point = freePoint;
									lostFleet.deadPoint = new Point(-1, -1);
									fleetObject.GetComponent<Transform>().localPosition = this.owner.PointtoPos(lostFleet.point);
									this.owner.GetStrategyPoint(lostFleet.point).fleet = lostFleet;
									fleetObject.GetComponent<MapFleetController>().SortingOrder();
								}
							}
						}
						else
						{
							// With no valid last position, the fleet appears on a random owned
							// planet that has no fleet. If every planet is occupied, it takes the
							// first free ring point around the greatest planet instead.
							List<int> freePlanets = new List<int>();
							for (int planetIndex = faction.planets.Count - 1; planetIndex >= 0; planetIndex--)
							{
								Planet candidate = Informations.Instance.GetPlanet(faction.planets[planetIndex]);
								if (this.owner.GetStrategyPoint(candidate.point).fleet == null)
								{
									freePlanets.Add(faction.planets[planetIndex]);
								}
							}
							if (freePlanets.Count > 0)
							{
								int targetPlanet = freePlanets[UnityEngine.Random.Range(0, freePlanets.Count)];
								GameObject fleetObject = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Strategy/fleet"));
								fleetObject.transform.SetParent(this.owner.fleetList, false);
								fleetObject.GetComponent<MapFleetController>().fleet = lostFleet;
								lostFleet.controller = fleetObject.GetComponent<MapFleetController>();
								fleetObject.GetComponent<MapFleetController>().Show();
								lostFleet.point = Informations.Instance.GetPlanet(targetPlanet).point;
								fleetObject.GetComponent<Transform>().localPosition = this.owner.PointtoPos(lostFleet.point);
								this.owner.GetStrategyPoint(lostFleet.point).fleet = lostFleet;
								fleetObject.GetComponent<MapFleetController>().SortingOrder();
							}
							else
							{
								Planet greatestPlanet = Informations.Instance.GetPlanet(faction.GetGreatestPlanet());
								Point freePoint = new Point(-1, -1);
								bool found = false;
								int radius = 0;
								while (!found)
								{
									radius++;
									foreach (Point circlePoint in this.owner.GetCircle(greatestPlanet.point, radius, false))
									{
										if (this.owner.GetStrategyPoint(circlePoint).fleet == null)
										{
											freePoint = circlePoint;
											found = true;
											break;
										}
									}
								}
								if (this.owner.CheckPoint(freePoint))
								{
									GameObject fleetObject = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Strategy/fleet"));
									fleetObject.transform.SetParent(this.owner.fleetList, false);
									fleetObject.GetComponent<MapFleetController>().fleet = lostFleet;
									lostFleet.controller = fleetObject.GetComponent<MapFleetController>();
									lostFleet.point = freePoint;
									fleetObject.GetComponent<Transform>().localPosition = this.owner.PointtoPos(lostFleet.point);
									this.owner.GetStrategyPoint(lostFleet.point).fleet = lostFleet;
									fleetObject.GetComponent<MapFleetController>().Show();
								}
							}
						}
					}
				}
			}
			// Random events run before diplomacy. If courtDead gets set, the flag is cleared and
			// the rest of this faction's turn is skipped.
			yield return base.StartCoroutine(this.RandomEvent(factionId));
			if (this.courtDead)
			{
				this.courtDead = false;
				yield break;
			}
			yield return base.StartCoroutine(this.ICheckAIDiplomacy(factionId));
			if (this.owner.gameOver)
			{
				yield break;
			}
		}
		if (this.battleBack)
		{
			this.battleBack = false;
		}
		bool learning = false;
		// A faction whose total power exceeds 20000 starts a random affordable policy before its
		// fleets act, but only when no policy is already being learned.
		if (faction.TotalPower() > 20000)
		{
			for (int i = 0; i < Informations.policyNum; i++)
			{
				if (faction.policyStatus[i].learned == 1)
				{
					learning = true;
					break;
				}
			}
			if (!learning)
			{
				List<int> ablePolicy = faction.GetAblePolicy();
				if (ablePolicy.Count > 0)
				{
					List<int> affordablePolicies = new List<int>();
					for (int j = ablePolicy.Count - 1; j >= 0; j--)
					{
						if (faction.gold >= faction.GetPolicyNeedGold(ablePolicy[j]))
						{
							affordablePolicies.Add(ablePolicy[j]);
						}
					}
					if (affordablePolicies.Count > 0)
					{
						int index = UnityEngine.Random.Range(0, affordablePolicies.Count);
						faction.StartPolicy(affordablePolicies[index]);
					}
				}
			}
		}
		// Keeps taking fleets from GetActFleet until it returns null. Each action sequence or
		// AIRestFleet sets actOver, so the next call moves on to another fleet.
		while (faction.GetActFleet() != null)
		{
			Fleet actFleet = faction.GetActFleet();
			if (actFleet.lost == 0 && !actFleet.actOver)
			{
				// With no enemies, a fleet recruits on its own planet if it is weaker than 4000
				// power or can recruit. It captures on an unowned planet (faction 0). It goes home
				// to recruit if it can with the stricter need check, and otherwise heads for the
				// point NearestNormalPlanet returns.
				if (faction.Enemies.Count == 0)
				{
					if (this.owner.GetStrategyPoint(actFleet.point).planet != null && this.owner.GetStrategyPoint(actFleet.point).planet.faction == factionId && (actFleet.TotalPower < 4000 || this.AICheckRecruit(actFleet, false)))
					{
						yield return base.StartCoroutine(this.IAIRecruit(actFleet));
						yield return base.StartCoroutine(this.IAICheckAttack(actFleet));
					}
					else if (this.owner.GetStrategyPoint(actFleet.point).planet != null && this.owner.GetStrategyPoint(actFleet.point).planet.faction == 0)
					{
						yield return base.StartCoroutine(this.IAICheckCapture(actFleet));
						yield return base.StartCoroutine(this.IAICheckAttack(actFleet));
					}
					else if (this.AICheckRecruit(actFleet, true))
					{
						Point ourPlanet = this.NearestOurPlanet(actFleet);
						yield return base.StartCoroutine(this.IAIMoveToPoint(actFleet, ourPlanet));
						yield return base.StartCoroutine(this.IAIRecruit(actFleet));
						yield return base.StartCoroutine(this.IAICheckCapture(actFleet));
						yield return base.StartCoroutine(this.IAICheckAttack(actFleet));
					}
					else
					{
						Point normalPlanet = this.NearestNormalPlanet(actFleet);
						yield return base.StartCoroutine(this.IAIMoveToPoint(actFleet, normalPlanet));
						yield return base.StartCoroutine(this.IAICheckCapture(actFleet));
						yield return base.StartCoroutine(this.IAICheckAttack(actFleet));
					}
				}
				else if (this.owner.GetStrategyPoint(actFleet.point).planet != null && this.owner.GetStrategyPoint(actFleet.point).planet.faction == factionId && (actFleet.TotalPower < 4000 || this.AICheckRecruit(actFleet, false)))
				{
					yield return base.StartCoroutine(this.IAIRecruit(actFleet));
					yield return base.StartCoroutine(this.IAICheckAttack(actFleet));
				}
				else if (this.owner.GetStrategyPoint(actFleet.point).planet != null && (faction.Enemies.Contains(this.owner.GetStrategyPoint(actFleet.point).planet.faction) || this.owner.GetStrategyPoint(actFleet.point).planet.faction == 0))
				{
					yield return base.StartCoroutine(this.IAICheckCapture(actFleet));
					yield return base.StartCoroutine(this.IAICheckAttack(actFleet));
				}
				else
				{
					float powerRate = (float)actFleet.TotalPower / (float)actFleet.TotalPowerMax;
					float energyRate = (float)actFleet.TotalEnergy / (float)actFleet.TotalEnergyMax;
					if (actFleet.TotalPower >= 4000 && powerRate > 0.66 && energyRate > 0.66 && !this.AICheckRecruit(actFleet, true))
					{
						Point enemyPoint = this.GetNearestEnemy(actFleet);
						yield return base.StartCoroutine(this.IAIMoveToPoint(actFleet, enemyPoint));
						yield return base.StartCoroutine(this.IAICheckCapture(actFleet));
						yield return base.StartCoroutine(this.IAICheckAttack(actFleet));
					}
					else if (this.AICheckRecruit(actFleet, false))
					{
						Point ourPlanet = this.NearestOurPlanet(actFleet);
						yield return base.StartCoroutine(this.IAIMoveToPoint(actFleet, ourPlanet));
						yield return base.StartCoroutine(this.IAIRecruit(actFleet));
						yield return base.StartCoroutine(this.IAICheckCapture(actFleet));
						yield return base.StartCoroutine(this.IAICheckAttack(actFleet));
					}
					else
					{
						Point friendPlanet = this.NearestFriendPlanet(actFleet);
						yield return base.StartCoroutine(this.IAIMoveToPoint(actFleet, friendPlanet));
						yield return base.StartCoroutine(this.IAICheckCapture(actFleet));
						yield return base.StartCoroutine(this.IAICheckAttack(actFleet));
					}
				}
				// isBreak ends the fleet loop at once and then the whole turn, skipping policies,
				// development and forts.
				if (this.isBreak)
				{
					break;
				}
				// A fleet whose action sequence did not finish it is rested, so the loop cannot
				// pick it again this month.
				if (actFleet.lost == 0 && !actFleet.actOver)
				{
					this.AIRestFleet(actFleet);
				}
			}
		}
		if (this.isBreak)
		{
			yield break;
		}
		// A second chance to start a policy after fleets have spent or captured resources. It
		// reuses learning, so a policy found in progress earlier still blocks this.
		for (int i = 0; i < Informations.policyNum; i++)
		{
			if (faction.policyStatus[i].learned == 1)
			{
				learning = true;
				break;
			}
		}
		if (!learning)
		{
			List<int> ablePolicies = faction.GetAblePolicy();
			if (ablePolicies.Count > 0)
			{
				List<int> affordable = new List<int>();
				for (int j = ablePolicies.Count - 1; j >= 0; j--)
				{
					if (faction.gold >= faction.GetPolicyNeedGold(ablePolicies[j]))
					{
						affordable.Add(ablePolicies[j]);
					}
				}
				if (affordable.Count > 0)
				{
					int chosen = UnityEngine.Random.Range(0, affordable.Count);
					faction.StartPolicy(affordable[chosen]);
				}
			}
		}
		for (int i = 0; i < Informations.policyNum; i++)
		{
			if (faction.policyStatus[i].learned == 1)
			{
				learning = true;
				break;
			}
		}
		// When a policy could be started but none is being learned, gold is saved for it:
		// month*200 clamped to between 1000 and 15000. For example, month 3 keeps 1000 and month
		// 10 keeps 2000. Otherwise 1000 is kept.
		int goldReserve = 1000;
		if (!learning && faction.GetAblePolicy().Count > 0)
		{
			goldReserve = Mathf.Clamp(Controller.month * 200, 1000, 15000);
		}
		// While gold stays above the reserve, each of the four development targets that exists
		// gets one action per pass. The loop stops once no target is left.
		while (faction.gold > goldReserve)
		{
			if (faction.GetTradeTargetPlanet() == null && faction.GetIndustryTargetPlanet() == null && faction.GetDefenceTargetPlanet() == null && faction.GetLoyalTargetPlanet() == null)
			{
				break;
			}
			if (faction.GetTradeTargetPlanet() != null)
			{
				Planet tradeTargetPlanet = faction.GetTradeTargetPlanet();
				// The faction's best free administrator is appointed when the planet has no
				// governor. They also replace a current governor who is not busy and has a lower
				// administer value.
				if (tradeTargetPlanet.governor == 0 || (tradeTargetPlanet.governor != 0 && !Informations.Instance.GetCommander(tradeTargetPlanet.governor).busying && faction.GetAdminsterestNoBusy() != 0 && Informations.Instance.GetCommander(tradeTargetPlanet.governor).administer < Informations.Instance.GetCommander(faction.GetAdminsterestNoBusy()).administer))
				{
					tradeTargetPlanet.AppointGovernor(faction.GetAdminsterestNoBusy());
				}
				tradeTargetPlanet.TradeAct();
			}
			if (faction.GetIndustryTargetPlanet() != null)
			{
				Planet industryTargetPlanet = faction.GetIndustryTargetPlanet();
				if (industryTargetPlanet.governor == 0 || (industryTargetPlanet.governor != 0 && !Informations.Instance.GetCommander(industryTargetPlanet.governor).busying && faction.GetAdminsterestNoBusy() != 0 && Informations.Instance.GetCommander(industryTargetPlanet.governor).administer < Informations.Instance.GetCommander(faction.GetAdminsterestNoBusy()).administer))
				{
					industryTargetPlanet.AppointGovernor(faction.GetAdminsterestNoBusy());
				}
				industryTargetPlanet.IndustryAct();
			}
			if (faction.GetDefenceTargetPlanet() != null)
			{
				Planet defenceTargetPlanet = faction.GetDefenceTargetPlanet();
				if (defenceTargetPlanet.governor == 0 || (defenceTargetPlanet.governor != 0 && !Informations.Instance.GetCommander(defenceTargetPlanet.governor).busying && faction.GetAdminsterestNoBusy() != 0 && Informations.Instance.GetCommander(defenceTargetPlanet.governor).administer < Informations.Instance.GetCommander(faction.GetAdminsterestNoBusy()).administer))
				{
					defenceTargetPlanet.AppointGovernor(faction.GetAdminsterestNoBusy());
				}
				defenceTargetPlanet.DefenceAct();
			}
			if (faction.GetLoyalTargetPlanet() != null)
			{
				Planet loyalTargetPlanet = faction.GetLoyalTargetPlanet();
				if (loyalTargetPlanet.governor == 0 || (loyalTargetPlanet.governor != 0 && !Informations.Instance.GetCommander(loyalTargetPlanet.governor).busying && faction.GetAdminsterestNoBusy() != 0 && Informations.Instance.GetCommander(loyalTargetPlanet.governor).administer < Informations.Instance.GetCommander(faction.GetAdminsterestNoBusy()).administer))
				{
					loyalTargetPlanet.AppointGovernor(faction.GetAdminsterestNoBusy());
				}
				loyalTargetPlanet.LoyaltyAct();
			}
		}
		// Yields one frame between development spending and fort building.
		yield return 0;
		faction.FillGovernor();
		// Forts are built only while gold exceeds 5000, on a random planet that is not under siege
		// and has fewer than five forts.
		while (faction.gold > 5000)
		{
			List<Planet> candidates = new List<Planet>();
			foreach (int planetId in faction.planets)
			{
				Planet planet = Informations.Instance.GetPlanet(planetId);
				if (this.owner.CheckSeige(planet) == -1 && planet.FortCount() < 5)
				{
					candidates.Add(planet);
				}
			}
			if (candidates.Count == 0)
			{
				foreach (int planetId in faction.planets)
				{
					Planet planet = Informations.Instance.GetPlanet(planetId);
					if (this.owner.CheckSeige(planet) == -1 && planet.FortCount() < 5)
					{
						candidates.Add(planet);
					}
				}
			}
			if (candidates.Count == 0)
			{
				break;
			}
			Planet target = candidates[UnityEngine.Random.Range(0, candidates.Count)];
			bool built = false;
			// Each empty slot of the five takes the first affordable fort, scanning buildableForts
			// from last to first. The loop stops when a pass builds nothing, which prevents
			// spinning on a planet nothing can be afforded for.
			for (int slot = 0; slot < 5; slot++)
			{
				if (target.forts[slot] == 0)
				{
					for (int index = faction.buildableForts.Count - 1; index >= 0; index--)
					{
						int fortId = faction.buildableForts[index];
						if (faction.gold >= faction.GetFortCost(fortId, target.id))
						{
							faction.gold -= faction.GetFortCost(fortId, target.id);
							target.forts[slot] = fortId;
							built = true;
							break;
						}
					}
				}
			}
			target.controller.Show();
			if (!built)
			{
				break;
			}
		}
		yield return 0;
		yield break;
	}

	/// <summary>
	/// Tells whether the fleet could recruit at least one unit now. The commander needs at least 3
	/// military to spare beyond the fleet's cost, the fleet must have fewer than 10 units and
	/// CheckSupply must pass. A buildable unit must also fill a missing favoured type, be
	/// affordable and stay under its per-fleet limit. With need true, it also requires the fleet's
	/// cost to be at most 66% of military; for example military 30 and cost 20 gives false.
	/// </summary>
	public bool AICheckRecruit(Fleet fleet, bool need)
	{
		Commander commander = Informations.Instance.GetCommander(fleet.commander);
		Faction faction = Informations.Instance.GetFaction(fleet.faction);
		bool result = false;
		if (commander.military - fleet.TotalCost >= 3 && fleet.units.Count < 10 && this.CheckSupply(fleet.faction))
		{
			// Flagships are left out, so only escorts count toward the favoured types.
			List<Unit> escorts = new List<Unit>(fleet.units);
			for (int i = escorts.Count - 1; i >= 0; i--)
			{
				if (escorts[i].flagShip)
				{
					escorts.RemoveAt(i);
				}
			}
			List<int> missingTypes = new List<int>();
			// Each escort can satisfy only one of the nine favoured entries, because a match
			// removes it from the working copy. If type 2 appears twice in favourUnits and the
			// fleet has one type-2 escort, one type 2 is still missing.
			for (int j = 0; j < 9; j++)
			{
				int type = commander.favourUnits[j];
				bool missing = true;
				for (int k = escorts.Count - 1; k >= 0; k--)
				{
					if (escorts[k].Type == type)
					{
						escorts.RemoveAt(k);
						missing = false;
						break;
					}
				}
				if (missing)
				{
					missingTypes.Add(type);
				}
			}
			if (missingTypes.Count > 0)
			{
				for (int l = 0; l < missingTypes.Count; l++)
				{
					for (int m = 0; m < faction.buildableUnits.Count; m++)
					{
						UnitTypeData unitTypeData = Informations.Instance.GetUnitTypeData(faction.buildableUnits[m]);
						// The cost check is against the full military value. For example, military
						// 30 and fleet cost 26 leaves 4 spare, yet a unit of cost 5 would reach 31
						// and is rejected.
						if (unitTypeData.type == missingTypes[l] && faction.gold >= unitTypeData.BuildGold(fleet) && faction.supply >= unitTypeData.BuildSupply(fleet) && fleet.TotalCost + unitTypeData.cost <= commander.military)
						{
							if (unitTypeData.limit > 0)
							{
								int count = 0;
								foreach (Unit unit in fleet.units)
								{
									if (unit.Mold == unitTypeData.id)
									{
										count++;
									}
								}
								if (count < unitTypeData.limit)
								{
									result = true;
								}
							}
							else
							{
								result = true;
							}
						}
					}
				}
			}
		}
		if (need && result && commander.military * 0.66 < fleet.TotalCost)
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Recruits only on the fleet's own planet, if it has not acted and supply allows. For each
	/// missing favoured type, it buys the commander's mostFaveourUnit when that unit qualifies, and
	/// otherwise the qualifying unit with the highest value. The fleet is then marked as acted even
	/// if nothing was bought.
	/// </summary>
	public IEnumerator IAIRecruit(Fleet fleet)
	{
		StrategyPoint sp = this.owner.GetStrategyPoint(fleet.point);
		Faction faction = Informations.Instance.GetFaction(fleet.faction);
		if (sp.planet != null && sp.planet.faction == fleet.faction && !fleet.actOver && this.CheckSupply(fleet.faction))
		{
			Commander commander = Informations.Instance.GetCommander(fleet.commander);
			if (commander.military - fleet.TotalCost >= 3 && fleet.units.Count < 10)
			{
				List<Unit> units = new List<Unit>(fleet.units);
				for (int i = units.Count - 1; i >= 0; i--)
				{
					if (units[i].flagShip)
					{
						units.RemoveAt(i);
					}
				}
				List<int> noFavourUnits = new List<int>();
				for (int favourIndex = 0; favourIndex < 9; favourIndex++)
				{
					int type = commander.favourUnits[favourIndex];
					bool isNoFavour = true;
					for (int j = units.Count - 1; j >= 0; j--)
					{
						if (units[j].Type == type)
						{
							units.RemoveAt(j);
							isNoFavour = false;
							break;
						}
					}
					if (isNoFavour)
					{
						noFavourUnits.Add(type);
					}
				}
				if (noFavourUnits.Count > 0)
				{
					for (int typeIndex = 0; typeIndex < noFavourUnits.Count; typeIndex++)
					{
						int bestValue = 0;
						int bestBuild = 0;
						for (int buildIndex = 0; buildIndex < faction.buildableUnits.Count; buildIndex++)
						{
							UnitTypeData unitTypeData = Informations.Instance.GetUnitTypeData(faction.buildableUnits[buildIndex]);
							// Gold, supply, command cost, unit count and CheckSupply are
							// re-checked for every candidate, because each recruit spends
							// resources and adds cost.
							if (unitTypeData.type == noFavourUnits[typeIndex] && faction.gold >= unitTypeData.BuildGold(fleet) && faction.supply >= unitTypeData.BuildSupply(fleet) && fleet.TotalCost + unitTypeData.cost <= commander.military && fleet.units.Count < 10 && this.CheckSupply(fleet.faction))
							{
								bool isCanRecruit = true;
								if (unitTypeData.limit > 0)
								{
									int count = 0;
									foreach (Unit unit in fleet.units)
									{
										if (unit.Mold == unitTypeData.id)
										{
											count++;
										}
									}
									if (count >= unitTypeData.limit)
									{
										isCanRecruit = false;
									}
								}
								if (isCanRecruit)
								{
									if (commander.mostFaveourUnit > 0 && unitTypeData.id == commander.mostFaveourUnit)
									{
										fleet.RecruitUnit(commander.mostFaveourUnit, true);
										// Clearing bestBuild stops the unit with the highest value
										// from also being bought for this type after the favourite
										// was taken.
										bestBuild = 0;
										break;
									}
									if (unitTypeData.value > bestValue)
									{
										bestValue = unitTypeData.value;
										bestBuild = unitTypeData.id;
									}
								}
							}
						}
						// Recruiting stops as soon as under 3 military remains or the fleet holds
						// 10 units, even if favoured types are still missing.
						if (commander.military - fleet.TotalCost < 3 || fleet.units.Count >= 10)
						{
							break;
						}
						if (bestBuild > 0)
						{
							fleet.RecruitUnit(bestBuild, true);
						}
					}
				}
			}
			fleet.moveBackPoint = new Point(-1, -1);
			fleet.actOver = true;
			fleet.controller.Show();
			yield return 0;
		}
		yield break;
	}

	/// <summary>
	/// Supply is enough when planets*300 plus half the supply, minus 1500, exceeds total upkeep,
	/// and supply is above 2000. For example, 10 planets with 4000 supply give 3000 + 2000 - 1500 =
	/// 3500.
	/// </summary>
	private bool CheckSupply(int factionId)
	{
		Faction faction = Informations.Instance.GetFaction(factionId);
		return faction.planets.Count * 300 + (int)(faction.supply * 0.5) - 1500 > faction.TotalUpkeep() && faction.supply > 2000;
	}

	/// <summary>
	/// Ends a fleet's turn without action. It clears its move-back point and refreshes its map
	/// display.
	/// </summary>
	public void AIRestFleet(Fleet fleet)
	{
		fleet.moveBackPoint = new Point(-1, -1);
		fleet.actOver = true;
		fleet.controller.Show();
	}
}
