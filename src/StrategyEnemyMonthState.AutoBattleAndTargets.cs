/*
 * Runs the player's side of an attack during the enemy month, and picks targets and moves for AI
 * fleets. AutoBattleWithAid and Retreat both fill Informations.Instance.battleReport from the
 * static BattleController fleet, planet and system fields. They then hand it to
 * AutoBattleCheckBattleReport, which applies losses, level-ups, prestige, bonuses and mission
 * counts, and finally clears the report and the four BattleController fleet fields. IAIMoveToPoint
 * steps a fleet toward a chosen point. NearestOurPlanet, NearestFriendPlanet, NearestNormalPlanet
 * and GetNearestEnemy each score planets or fleets by distance plus penalties and return the
 * cheapest point, or the fleet's own point when nothing qualifies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Asks an optional aid fleet to help defend, resolves the battle automatically, and passes the
	/// result to AutoBattleCheckBattleReport; order 0 skips the aid request, and order n picks
	/// aidFleets[n - 1].
	/// </summary>
	private IEnumerator AutoBattleWithAid(int order)
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		// With order 0 the defence aid slot is left as BattleController already holds it and the
		// battle starts at once.
		if (order > 0)
		{
			string reply = "";
			string relationText = "";
			Fleet selectFleet = this.aidFleets[order - 1];
			Faction aidFaction = Informations.Instance.GetFaction(selectFleet.faction);
			// One is taken off the distance, so a fleet standing next to the defender gets 0 and
			// one two steps away gets 1; the 0, 1 and other cases choose between three replies,
			// and the last two quote the number.
			int aidDistance = 0;
			if (BattleController.defenceFleet != null)
			{
				// The defence point is the defending fleet if there is one, otherwise the attacked
				// planet.
				aidDistance = selectFleet.point.Distance(BattleController.defenceFleet.point) - 1;
			}
			else
			{
				aidDistance = selectFleet.point.Distance(Informations.Instance.GetPlanet(BattleController.planetId).point) - 1;
			}
			if (selectFleet.faction == Controller.playFaction)
			{
				// The player's own fleet always joins, with no relation change.
				if (aidDistance == 0)
				{
					reply = LanguageCollect.Instance.GetMenuName(2251, null);
				}
				else if (aidDistance == 1)
				{
					reply = LanguageCollect.Instance.GetMenuName(2518, aidDistance.ToString(), null);
				}
				else
				{
					reply = LanguageCollect.Instance.GetMenuName(2519, aidDistance.ToString(), null);
				}
				yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(selectFleet.commander, reply, null, true));
				BattleController.defenceAidFleet = selectFleet;
			}
			else if (aidFaction.CheckFriend(BattleController.attackFleet.faction))
			{
				// A faction friendly with the attacker declines, and this branch does not touch
				// BattleController.defenceAidFleet, so whatever it held stays in place.
				reply = LanguageCollect.Instance.GetMenuName(2245, null);
				yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(selectFleet.commander, reply, null, true));
			}
			else if (player.suzerain == selectFleet.faction)
			{
				// The player's suzerain joins and the player's relation with it rises by 5; the
				// event text gets the aid faction's name and "5".
				if (aidDistance == 0)
				{
					reply = LanguageCollect.Instance.GetMenuName(2246, null);
				}
				else if (aidDistance == 1)
				{
					reply = LanguageCollect.Instance.GetMenuName(2520, aidDistance.ToString(), null);
				}
				else
				{
					reply = LanguageCollect.Instance.GetMenuName(2521, aidDistance.ToString(), null);
				}
				relationText = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(aidFaction.name, null), "5");
				yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(selectFleet.commander, reply, null, true));
				yield return base.StartCoroutine(this.owner.dialogueCtrl.EventShort(relationText, null, true));
				BattleController.defenceAidFleet = selectFleet;
				player.ModifyRelation(selectFleet.faction, 5);
			}
			else if (aidFaction.suzerain == Controller.playFaction)
			{
				// A vassal of the player joins on the same terms as the suzerain, and its reply
				// includes the player's leader title.
				if (aidDistance == 0)
				{
					reply = LanguageCollect.Instance.GetMenuName(2247, new string[]
					{
						LanguageCollect.Instance.GetMenuName(player.leaderTitle, null)
					});
				}
				else if (aidDistance == 1)
				{
					reply = LanguageCollect.Instance.GetMenuName(2522, new string[]
					{
						LanguageCollect.Instance.GetMenuName(player.leaderTitle, null),
						aidDistance.ToString()
					});
				}
				else
				{
					reply = LanguageCollect.Instance.GetMenuName(2523, new string[]
					{
						LanguageCollect.Instance.GetMenuName(player.leaderTitle, null),
						aidDistance.ToString()
					});
				}
				relationText = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(aidFaction.name, null), "5");
				yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(selectFleet.commander, reply, null, true));
				yield return base.StartCoroutine(this.owner.dialogueCtrl.EventShort(relationText, null, true));
				BattleController.defenceAidFleet = selectFleet;
				player.ModifyRelation(selectFleet.faction, 5);
			}
			else if (player.prestige * 0.1f + player.relationTable[selectFleet.faction] >= 100f)
			{
				if (aidDistance == 0)
				{
					reply = LanguageCollect.Instance.GetMenuName(2248, null);
				}
				else if (aidDistance == 1)
				{
					reply = LanguageCollect.Instance.GetMenuName(1726, aidDistance.ToString(), null);
				}
				else
				{
					reply = LanguageCollect.Instance.GetMenuName(1727, aidDistance.ToString(), null);
				}
				relationText = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(aidFaction.name, null), "5");
				yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(selectFleet.commander, reply, null, true));
				yield return base.StartCoroutine(this.owner.dialogueCtrl.EventShort(relationText, null, true));
				BattleController.defenceAidFleet = selectFleet;
				player.ModifyRelation(selectFleet.faction, 5);
			}
			else
			{
				// A refusal clears the defence aid slot and lowers the relation by 5.
				reply = LanguageCollect.Instance.GetMenuName(2249, new string[]
				{
					LanguageCollect.Instance.GetMenuName(player.leaderTitle, null)
				});
				relationText = LanguageCollect.Instance.GetMenuName(2079, LanguageCollect.Instance.GetMenuName(aidFaction.name, null), "5");
				yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(selectFleet.commander, reply, null, true));
				yield return base.StartCoroutine(this.owner.dialogueCtrl.EventShort(relationText, null, true));
				BattleController.defenceAidFleet = null;
				player.ModifyRelation(selectFleet.faction, -5);
			}
		}
		// Once the aid step is done, the defending commander speaks: the defence fleet's
		// commander, or for a bare planet the counsellor of the planet's owner.
		string talk = LanguageCollect.Instance.GetMenuName(2253, null);
		int defenceCo = 0;
		Planet planet = null;
		if (BattleController.defenceFleet != null)
		{
			// With a defending fleet, the battle system comes from the fleet's point and
			// noPlanetFleetType is 0; a bare planet uses its own id as the system and type 2.
			defenceCo = BattleController.defenceFleet.commander;
			BattleController.systemId = this.owner.GetSystem(BattleController.defenceFleet.point);
			BattleController.noPlanetFleetType = 0;
		}
		else
		{
			planet = Informations.Instance.GetPlanet(BattleController.planetId);
			defenceCo = Informations.Instance.GetFaction(planet.faction).GetCounsellor();
			BattleController.systemId = BattleController.planetId;
			BattleController.noPlanetFleetType = 2;
		}
		yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(defenceCo, talk, null, true));
		// War counts are 1-based ids stored at index id - 1; a planet battle counts against the
		// planet even when a fleet defends it, otherwise the system's space count grows.
		if (BattleController.planetId > 0)
		{
			int[] planetWarCount = Informations.Instance.planetWarCount;
			int planetId = BattleController.planetId;
			int warCount = planetWarCount[planetId - 1];
			planetWarCount[planetId - 1] = warCount + 1;
		}
		else
		{
			int[] spaceWarCount = Informations.Instance.spaceWarCount;
			int systemId = BattleController.systemId;
			int warCount = spaceWarCount[systemId - 1];
			spaceWarCount[systemId - 1] = warCount + 1;
		}
		// The planet is passed only when no defending fleet exists, because it stays null on the
		// fleet branch; the result is expected to be 0, 1 or 2.
		int battleResult = this.owner.autoCtrl.AutoBattle(BattleController.attackFleet, BattleController.defenceFleet, BattleController.attackAidFleet, BattleController.defenceAidFleet, planet);
		string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle, null);
		// Any result other than 0, 1 or 2 skips the closing line but still builds the report.
		if (battleResult == 0)
		{
			yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(defenceCo, LanguageCollect.Instance.GetMenuName(4081, new string[]
			{
				leaderTitle
			}), null, true));
		}
		else if (battleResult == 2)
		{
			yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(defenceCo, LanguageCollect.Instance.GetMenuName(4078, new string[]
			{
				leaderTitle
			}), null, true));
		}
		else if (battleResult == 1)
		{
			yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(defenceCo, LanguageCollect.Instance.GetMenuName(4080, new string[]
			{
				leaderTitle
			}), null, true));
		}
		// The report snapshots the BattleController fields so the follow-up can work from it
		// alone.
		Informations.Instance.battleReport = new BattleReport
		{
			attackFleet = BattleController.attackFleet,
			defenceFleet = BattleController.defenceFleet,
			attackAidFleet = BattleController.attackAidFleet,
			defenceAidFleet = BattleController.defenceAidFleet,
			planetId = BattleController.planetId,
			result = battleResult,
			noPlanetFleetType = BattleController.noPlanetFleetType
		};
		// AutoBattleCheckBattleReport is given true, so it opens each outcome with the
		// counsellor's announcement.
		yield return base.StartCoroutine(this.AutoBattleCheckBattleReport(true));
		yield break;
	}

	/// <summary>
	/// Gives up the defence without a battle: the counsellor names the lost fleet's commander or
	/// planet, and the report is written with result 0, the same code the attacker's full success
	/// uses.
	/// </summary>
	private IEnumerator Retreat()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		string name = LanguageCollect.Instance.GetMenuName(player.leaderTitle, null);
		int maxCounsellor = player.GetCounsellor();
		Planet attackPlanet = null;
		// Message 4077 gets the commander's name for both of its slots; the planet branch uses
		// 4083 with the planet's name.
		if (BattleController.defenceFleet != null)
		{
			BattleController.noPlanetFleetType = 0;
			string talk = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.defenceFleet.commander).name, null);
			yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(maxCounsellor, LanguageCollect.Instance.GetMenuName(4077, new string[]
			{
				talk,
				talk
			}), null, true));
		}
		else
		{
			BattleController.noPlanetFleetType = 2;
			attackPlanet = Informations.Instance.GetPlanet(BattleController.planetId);
			string talk2 = LanguageCollect.Instance.GetMenuName(attackPlanet.name, null);
			yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(maxCounsellor, LanguageCollect.Instance.GetMenuName(4083, new string[]
			{
				talk2
			}), null, true));
		}
		// Result 0 makes AutoBattleCheckBattleReport remove the defending fleets and clear the
		// planet's forts, just as after a lost battle.
		Informations.Instance.battleReport = new BattleReport
		{
			attackFleet = BattleController.attackFleet,
			defenceFleet = BattleController.defenceFleet,
			attackAidFleet = BattleController.attackAidFleet,
			defenceAidFleet = BattleController.defenceAidFleet,
			planetId = BattleController.planetId,
			result = 0,
			noPlanetFleetType = BattleController.noPlanetFleetType
		};
		yield return base.StartCoroutine(this.AutoBattleCheckBattleReport(true));
		yield break;
	}

	/// <summary>
	/// Applies Informations.Instance.battleReport and then clears it; with no report it does
	/// nothing. Result 0 removes the defenders, 1 keeps all fleets, 2 removes the attackers.
	/// </summary>
	private IEnumerator AutoBattleCheckBattleReport(bool playerFight)
	{
		if (Informations.Instance.battleReport != null)
		{
			BattleReport report = Informations.Instance.battleReport;
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			// For a planet defence the defender's faction is the planet owner, and the commander
			// id is playFaction + 100, which is later looked up as a commander for message 2271.
			Point defencePoint = new Point(-1, -1);
			int defenceFaction = 0;
			int defenceCoId = 0;
			if (report.defenceFleet != null)
			{
				defencePoint = report.defenceFleet.point;
				defenceFaction = report.defenceFleet.faction;
				defenceCoId = report.defenceFleet.commander;
			}
			else
			{
				defencePoint = Informations.Instance.GetPlanet(report.planetId).point;
				defenceFaction = Informations.Instance.GetPlanet(report.planetId).faction;
				defenceCoId = Controller.playFaction + 100;
			}
			switch (report.result)
			{
			// Result 0: defending fleet and defence aid fleet are taken off the map and the
			// attacker advances.
			case 0:
			{
				// The counsellor line names the attacker's faction and only plays when playFight
				// is true.
				if (playerFight)
				{
					string talk = LanguageCollect.Instance.GetMenuName(2270, new string[]
					{
						LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(report.attackFleet.faction).name, null)
					});
					yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(player.GetCounsellor(), talk, null, true));
				}
				// The attacking fleet's controller is shown before any camera moves.
				report.attackFleet.controller.Show();
				if (defenceFaction == Controller.playFaction)
				{
					yield return base.StartCoroutine(this.owner.MoveCam(this.owner.PointtoPos(defencePoint)));
					string talk2 = LanguageCollect.Instance.GetMenuName(2271, new string[]
					{
						LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(defenceCoId).name, null)
					});
					yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(player.GetCounsellor(), talk2, null, false));
				}
				if (report.defenceFleet != null)
				{
					// Taking a fleet off the map: status 0, lost 3, deadPoint set to where it
					// stood, its commander removed as governor, its map slot emptied, its point
					// moved to (-1, -1) and its GameObject destroyed.
					report.defenceFleet.status = 0;
					report.defenceFleet.lost = 3;
					report.defenceFleet.deadPoint = report.defenceFleet.point;
					Informations.Instance.GetFaction(defenceFaction).RemoveGovernor(report.defenceFleet.commander);
					// The map slot is found from a copy taken before point is reset to (-1, -1),
					// which would no longer address the real square.
					Point deadPoint = new Point(report.defenceFleet.point.x, report.defenceFleet.point.y);
					this.owner.GetStrategyPoint(deadPoint).fleet = null;
					report.defenceFleet.point = new Point(-1, -1);
					UnityEngine.Object.Destroy(report.defenceFleet.controller.gameObject);
				}
				// The defence aid fleet is removed the same way; the player first gets a camera
				// move and a counsellor line naming its commander.
				if (report.defenceAidFleet != null)
				{
					if (report.defenceAidFleet.faction == Controller.playFaction)
					{
						yield return base.StartCoroutine(this.owner.MoveCam(this.owner.PointtoPos(report.defenceAidFleet.point)));
						string talk3 = LanguageCollect.Instance.GetMenuName(2271, new string[]
						{
							LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(report.defenceAidFleet.commander).name, null)
						});
						yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(player.GetCounsellor(), talk3, null, false));
					}
					report.defenceAidFleet.status = 0;
					report.defenceAidFleet.lost = 3;
					report.defenceAidFleet.deadPoint = report.defenceAidFleet.point;
					Informations.Instance.GetFaction(report.defenceAidFleet.faction).RemoveGovernor(report.defenceAidFleet.commander);
					this.owner.GetStrategyPoint(report.defenceAidFleet.point).fleet = null;
					// Once the slot's fleet is cleared, a planet at that point has Show called on
					// its controller.
					if (this.owner.GetStrategyPoint(report.defenceAidFleet.point).planet != null)
					{
						this.owner.GetStrategyPoint(report.defenceAidFleet.point).planet.controller.Show();
					}
					report.defenceAidFleet.point = new Point(-1, -1);
					UnityEngine.Object.Destroy(report.defenceAidFleet.controller.gameObject);
				}
				// A commander levels up when below 10 stars and exp reaches StarExpTable[star];
				// with star 3, exp is compared to StarExpTable[3].
				Commander commander = Informations.Instance.GetCommander(report.attackFleet.commander);
				if (commander.star < 10 && commander.exp >= commander.StarExpTable[commander.star])
				{
					commander.AIGetLevelUp();
				}
				if (report.attackAidFleet != null)
				{
					Commander commander2 = Informations.Instance.GetCommander(report.attackAidFleet.commander);
					report.attackAidFleet.controller.Show();
					// A player-owned attack aid fleet only gets a camera move and a line;
					// level-ups here apply only to AI fleets.
					if (report.attackAidFleet.faction == Controller.playFaction)
					{
						yield return base.StartCoroutine(this.owner.MoveCam(this.owner.PointtoPos(report.attackAidFleet.point)));
						string talk4 = LanguageCollect.Instance.GetMenuName(2273, null);
						yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(report.attackAidFleet.commander, talk4, null, false));
					}
					else if (commander2.star < 10 && commander2.exp >= commander2.StarExpTable[commander2.star])
					{
						commander2.AIGetLevelUp();
					}
				}
				// Against a planet with any forts, all five fort slots are set to 0.
				if (report.planetId > 0 && Informations.Instance.GetPlanet(report.planetId).FortCount() > 0)
				{
					Planet planet = Informations.Instance.GetPlanet(report.planetId);
					for (int j = 0; j < 5; j = checked(j + 1))
					{
						planet.forts[j] = 0;
					}
					planet.controller.Show();
				}
				// The attacker walks to the defence point, which is now empty, and then
				// AIRestFleet is applied to it.
				yield return base.StartCoroutine(this.owner.RunPath(report.attackFleet, defencePoint));
				this.AIRestFleet(report.attackFleet);
				if (defenceFaction == Controller.playFaction)
				{
					// The prestige figure shown to the player is read from
					// GetBattlePrestige(false) before either faction's prestige is changed below.
					string talk5 = LanguageCollect.Instance.GetMenuName(2062, new string[]
					{
						player.GetBattlePrestige(false).ToString()
					});
					yield return base.StartCoroutine(this.owner.dialogueCtrl.EventShort(talk5, null, false));
				}
				Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige(true);
				Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(false);
				// The win bonus goes to the attacker and then to its aid fleet, in that order.
				yield return base.StartCoroutine(this.owner.CheckWinBonus(report.attackFleet));
				if (report.attackAidFleet != null)
				{
					yield return base.StartCoroutine(this.owner.CheckWinBonus(report.attackAidFleet));
				}
				// Mission progress counts only when the player was the attacking aid. Kind 2
				// counts every enemy fleet destroyed, and kind 3 counts only fleets whose faction
				// equals targetCount.
				if (report.attackAidFleet != null && report.attackAidFleet.faction == Controller.playFaction)
				{
					// The tutorial flag is set only during teach step 3 and only once.
					if (Controller.teachStep == 3 && !Informations.Instance.teachStepSuccess)
					{
						Informations.Instance.teachStepSuccess = true;
					}
					if (Informations.Instance.strategyMission != null)
					{
						if (Informations.Instance.strategyMission.target == 2)
						{
							if (report.defenceFleet != null)
							{
								Informations.Instance.strategyMissionCurrentCount = checked(Informations.Instance.strategyMissionCurrentCount + 1);
							}
							if (report.defenceAidFleet != null)
							{
								Informations.Instance.strategyMissionCurrentCount = checked(Informations.Instance.strategyMissionCurrentCount + 1);
							}
						}
						if (Informations.Instance.strategyMission.target == 3)
						{
							if (report.defenceFleet != null && report.defenceFleet.faction == Informations.Instance.strategyMission.targetCount)
							{
								Informations.Instance.strategyMissionCurrentCount = checked(Informations.Instance.strategyMissionCurrentCount + 1);
							}
							if (report.defenceAidFleet != null && report.defenceAidFleet.faction == Informations.Instance.strategyMission.targetCount)
							{
								Informations.Instance.strategyMissionCurrentCount = checked(Informations.Instance.strategyMissionCurrentCount + 1);
							}
						}
					}
				}
				break;
			}
			// Result 1: no fleet is destroyed, every fleet is shown again, and prestige goes to
			// the defender.
			case 1:
			{
				if (playerFight)
				{
					string talk6 = LanguageCollect.Instance.GetMenuName(2272, new string[]
					{
						LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(report.attackFleet.faction).name, null)
					});
					yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(player.GetCounsellor(), talk6, null, true));
				}
				// The attacker is checked for a level-up whatever faction owns it.
				Commander commander3 = Informations.Instance.GetCommander(report.attackFleet.commander);
				report.attackFleet.controller.Show();
				if (commander3.star < 10 && commander3.exp >= commander3.StarExpTable[commander3.star])
				{
					commander3.AIGetLevelUp();
				}
				if (report.attackAidFleet != null)
				{
					report.attackAidFleet.controller.Show();
					Commander commander4 = Informations.Instance.GetCommander(report.attackAidFleet.commander);
					if (report.attackAidFleet.faction == Controller.playFaction)
					{
						yield return base.StartCoroutine(this.owner.MoveCam(this.owner.PointtoPos(report.attackAidFleet.point)));
						string talk7 = LanguageCollect.Instance.GetMenuName(2278, null);
						yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(report.attackAidFleet.commander, talk7, null, false));
					}
					else if (commander4.star < 10 && commander4.exp >= commander4.StarExpTable[commander4.star])
					{
						commander4.AIGetLevelUp();
					}
				}
				// If the player was defending, the camera goes to the defence point and the
				// defending commander speaks; the player's defender gets no level-up check here.
				if (defenceFaction == Controller.playFaction)
				{
					yield return base.StartCoroutine(this.owner.MoveCam(this.owner.PointtoPos(defencePoint)));
					if (report.defenceFleet != null)
					{
						string talk8 = LanguageCollect.Instance.GetMenuName(2279, null);
						yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(report.defenceFleet.commander, talk8, null, false));
						report.defenceFleet.controller.Show();
					}
				}
				else if (report.defenceFleet != null)
				{
					// A defending fleet not owned by the player gets the level-up check instead.
					Commander commander5 = Informations.Instance.GetCommander(report.defenceFleet.commander);
					if (commander5.star < 10 && commander5.exp >= commander5.StarExpTable[commander5.star])
					{
						commander5.AIGetLevelUp();
					}
					report.defenceFleet.controller.Show();
				}
				if (report.defenceAidFleet != null)
				{
					report.defenceAidFleet.controller.Show();
					Commander commander6 = Informations.Instance.GetCommander(report.defenceAidFleet.commander);
					if (report.defenceAidFleet.faction == Controller.playFaction)
					{
						yield return base.StartCoroutine(this.owner.MoveCam(this.owner.PointtoPos(report.defenceAidFleet.point)));
						string talk9 = LanguageCollect.Instance.GetMenuName(2273, null);
						yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(report.defenceAidFleet.commander, talk9, null, false));
					}
					else if (commander6.star < 10 && commander6.exp >= commander6.StarExpTable[commander6.star])
					{
						commander6.AIGetLevelUp();
					}
				}
				// AIRestFleet is applied to the attacker even though it stays where it was.
				this.AIRestFleet(report.attackFleet);
				if (defenceFaction == Controller.playFaction)
				{
					string talk10 = LanguageCollect.Instance.GetMenuName(2078, new string[]
					{
						player.GetBattlePrestige(true).ToString()
					});
					yield return base.StartCoroutine(this.owner.dialogueCtrl.EventShort(talk10, null, false));
				}
				// The attacker's faction loses battle prestige and the defender's faction gains
				// it.
				Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige(false);
				Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(true);
				// Each defending fleet that exists gets a win bonus, the main one first and then
				// the aid.
				if (report.defenceFleet != null)
				{
					yield return base.StartCoroutine(this.owner.CheckWinBonus(report.defenceFleet));
				}
				if (report.defenceAidFleet != null)
				{
					yield return base.StartCoroutine(this.owner.CheckWinBonus(report.defenceAidFleet));
				}
				break;
			}
			// Result 2: the attacking fleet and its aid are destroyed, and the defence side keeps
			// its place.
			case 2:
			{
				if (playerFight)
				{
					// The counsellor line here names the defender's faction.
					string talk11 = LanguageCollect.Instance.GetMenuName(2270, new string[]
					{
						LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFaction).name, null)
					});
					yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(player.GetCounsellor(), talk11, null, true));
				}
				// The attacker is removed in the same steps as a defeated defender.
				report.attackFleet.status = 0;
				report.attackFleet.lost = 3;
				report.attackFleet.deadPoint = report.attackFleet.point;
				Informations.Instance.GetFaction(report.attackFleet.faction).RemoveGovernor(report.attackFleet.commander);
				this.owner.GetStrategyPoint(report.attackFleet.point).fleet = null;
				if (this.owner.GetStrategyPoint(report.attackFleet.point).planet != null)
				{
					this.owner.GetStrategyPoint(report.attackFleet.point).planet.controller.Show();
				}
				report.attackFleet.point = new Point(-1, -1);
				UnityEngine.Object.Destroy(report.attackFleet.controller.gameObject);
				if (report.attackAidFleet != null)
				{
					if (report.attackAidFleet.faction == Controller.playFaction)
					{
						yield return base.StartCoroutine(this.owner.MoveCam(this.owner.PointtoPos(report.attackAidFleet.point)));
						string talk12 = LanguageCollect.Instance.GetMenuName(2271, new string[]
						{
							LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(report.attackAidFleet.commander).name, null)
						});
						yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(player.GetCounsellor(), talk12, null, false));
					}
					report.attackAidFleet.status = 0;
					report.attackAidFleet.lost = 3;
					report.attackAidFleet.deadPoint = report.attackAidFleet.point;
					Informations.Instance.GetFaction(report.attackAidFleet.faction).RemoveGovernor(report.attackAidFleet.commander);
					this.owner.GetStrategyPoint(report.attackAidFleet.point).fleet = null;
					if (this.owner.GetStrategyPoint(report.attackAidFleet.point).planet != null)
					{
						this.owner.GetStrategyPoint(report.attackAidFleet.point).planet.controller.Show();
					}
					report.attackAidFleet.point = new Point(-1, -1);
					UnityEngine.Object.Destroy(report.attackAidFleet.controller.gameObject);
				}
				// Apart from its message text, the defence side is handled as in result 1.
				if (defenceFaction == Controller.playFaction)
				{
					yield return base.StartCoroutine(this.owner.MoveCam(this.owner.PointtoPos(defencePoint)));
					if (report.defenceFleet != null)
					{
						string talk13 = LanguageCollect.Instance.GetMenuName(2280, new string[]
						{
							LanguageCollect.Instance.GetMenuName(player.name, null)
						});
						yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(report.defenceFleet.commander, talk13, null, false));
						report.defenceFleet.controller.Show();
					}
				}
				else if (report.defenceFleet != null)
				{
					report.defenceFleet.controller.Show();
					Commander commander7 = Informations.Instance.GetCommander(report.defenceFleet.commander);
					if (commander7.star < 10 && commander7.exp >= commander7.StarExpTable[commander7.star])
					{
						commander7.AIGetLevelUp();
					}
				}
				if (report.defenceAidFleet != null)
				{
					report.defenceAidFleet.controller.Show();
					Commander commander8 = Informations.Instance.GetCommander(report.defenceAidFleet.commander);
					if (report.defenceAidFleet.faction == Controller.playFaction)
					{
						yield return base.StartCoroutine(this.owner.MoveCam(this.owner.PointtoPos(report.defenceAidFleet.point)));
						string talk14 = LanguageCollect.Instance.GetMenuName(2273, null);
						yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(report.defenceAidFleet.commander, talk14, null, false));
					}
					else if (commander8.star < 10 && commander8.exp >= commander8.StarExpTable[commander8.star])
					{
						commander8.AIGetLevelUp();
					}
				}
				if (defenceFaction == Controller.playFaction)
				{
					string talk15 = LanguageCollect.Instance.GetMenuName(2078, new string[]
					{
						player.GetBattlePrestige(true).ToString()
					});
					yield return base.StartCoroutine(this.owner.dialogueCtrl.EventShort(talk15, null, false));
				}
				// Prestige moves from the attacker to the defender, as in result 1.
				Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige(false);
				Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(true);
				if (report.defenceFleet != null)
				{
					yield return base.StartCoroutine(this.owner.CheckWinBonus(report.defenceFleet));
				}
				if (report.defenceAidFleet != null)
				{
					yield return base.StartCoroutine(this.owner.CheckWinBonus(report.defenceAidFleet));
				}
				// Mission progress counts when the player owned the defending fleet or its aid, or
				// when the player owned the planet defending alone.
				if ((report.defenceFleet != null && report.defenceFleet.faction == Controller.playFaction) || (report.defenceAidFleet != null && report.defenceAidFleet.faction == Controller.playFaction) || (report.defenceFleet == null && report.planetId > 0 && Informations.Instance.GetPlanet(report.planetId).faction == Controller.playFaction))
				{
					if (Controller.teachStep == 3 && !Informations.Instance.teachStepSuccess)
					{
						Informations.Instance.teachStepSuccess = true;
					}
					if (Informations.Instance.strategyMission != null)
					{
						if (Informations.Instance.strategyMission.target == 2)
						{
							// For mission kind 2 the main attacker always counts, and the aid
							// counts when present.
							Informations.Instance.strategyMissionCurrentCount = checked(Informations.Instance.strategyMissionCurrentCount + 1);
							if (report.attackAidFleet != null)
							{
								Informations.Instance.strategyMissionCurrentCount = checked(Informations.Instance.strategyMissionCurrentCount + 1);
							}
						}
						// Mission kind 3 counts an attacking fleet only when its faction equals
						// targetCount.
						if (Informations.Instance.strategyMission.target == 3)
						{
							if (report.attackFleet != null && report.attackFleet.faction == Informations.Instance.strategyMission.targetCount)
							{
								Informations.Instance.strategyMissionCurrentCount = checked(Informations.Instance.strategyMissionCurrentCount + 1);
							}
							if (report.attackAidFleet != null && report.attackAidFleet.faction == Informations.Instance.strategyMission.targetCount)
							{
								Informations.Instance.strategyMissionCurrentCount = checked(Informations.Instance.strategyMissionCurrentCount + 1);
							}
						}
					}
				}
				break;
			}
			}
			// After every outcome the dialogue mask is hidden and the report and the four fleet
			// fields are cleared; planetId and systemId are left as they were.
			this.owner.dialogueCtrl.mask.SetActive(false);
			Informations.Instance.battleReport = null;
			BattleController.attackFleet = null;
			BattleController.defenceFleet = null;
			BattleController.attackAidFleet = null;
			BattleController.defenceAidFleet = null;
		}
		yield break;
	}

	/// <summary>
	/// Moves a fleet to target when that point can be reached this turn, otherwise to the reachable
	/// point closest to it; does nothing for an invalid target or the fleet's own point.
	/// </summary>
	public IEnumerator IAIMoveToPoint(Fleet fleet, Point target)
	{
		if (this.owner.CheckPoint(target) && !(target == fleet.point))
		{
			// GetMovePoints is called with true in both places it is used here; a reachable target
			// is walked to directly.
			if (this.owner.GetMovePoints(fleet, true).Contains(target))
			{
				yield return base.StartCoroutine(this.owner.IMovePath(fleet, target));
			}
			else if (!(target == fleet.point.Up) && !(target == fleet.point.Down) && !(target == fleet.point.Left) && !(target == fleet.point.Right))
			{
				// With no reachable points the fleet does not move.
				List<Point> points = this.owner.GetMovePoints(fleet, true);
				if (points.Count > 0)
				{
					Point selectPoint = points[0];
					if (points.Count > 1)
					{
						for (int i = 1; i < points.Count; i = checked(i + 1))
						{
							// A strict less-than keeps the earliest point on ties; for example
							// distances 5, 3, 3 pick the second point.
							if (points[i].Distance(target) < selectPoint.Distance(target))
							{
								selectPoint = points[i];
							}
						}
					}
					yield return base.StartCoroutine(this.owner.IMovePath(fleet, selectPoint));
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Picks a planet for the fleet, preferring its own faction's planets and penalising other
	/// owners and planets with a fleet on them; returns the fleet's point if it already stands on
	/// its own planet or nothing scores under 999.
	/// </summary>
	public Point NearestOurPlanet(Fleet fleet)
	{
		Faction faction = Informations.Instance.GetFaction(fleet.faction);
		Point target = fleet.point;
		StrategyPoint startPoint = this.owner.GetStrategyPoint(target);
		if (startPoint.planet != null && startPoint.planet.faction == fleet.faction)
		{
			return target;
		}
		float bestOrder = 999f;
		checked
		{
			for (int i = 1; i <= Informations.planetNum; i++)
			{
				Planet planet = Informations.Instance.GetPlanet(i);
				// Score: an own planet costs its distance, an enemy or neutral planet (faction 0)
				// costs distance + 20, and any other owner stays at 999, so it can never win.
				float order = 999f;
				if (planet.faction == fleet.faction)
				{
					order = fleet.point.Distance(planet.point);
				}
				else if (faction.Enemies.Contains(planet.faction) || planet.faction == 0)
				{
					order = fleet.point.Distance(planet.point) + 20;
				}
				// A fleet already on the planet adds 20 if it is the same faction or a friend,
				// otherwise 60; the searching fleet itself counts when it stands on a planet it
				// does not own.
				if (this.owner.GetStrategyPoint(planet.point).fleet != null)
				{
					Fleet targetFleet = this.owner.GetStrategyPoint(planet.point).fleet;
					if (fleet.faction == targetFleet.faction || faction.CheckFriend(targetFleet.faction))
					{
						order += 20f;
					}
					else
					{
						order += 60f;
					}
				}
				// Example: an own planet 15 away holding an enemy fleet scores 75, while an empty
				// neutral planet 30 away scores 50 and wins; ties keep the lower planet id.
				if (order < bestOrder)
				{
					bestOrder = order;
					target = planet.point;
				}
			}
			return target;
		}
	}

	/// <summary>
	/// Same search as NearestOurPlanet with an extra tier for friendly factions; it stops at once
	/// if the fleet stands on its own or a friend's planet.
	/// </summary>
	public Point NearestFriendPlanet(Fleet fleet)
	{
		Faction faction = Informations.Instance.GetFaction(fleet.faction);
		Point target = fleet.point;
		StrategyPoint startPoint = this.owner.GetStrategyPoint(target);
		if (startPoint.planet != null && (startPoint.planet.faction == fleet.faction || faction.CheckFriend(startPoint.planet.faction)))
		{
			return target;
		}
		float bestOrder = 999f;
		checked
		{
			for (int i = 1; i <= Informations.planetNum; i++)
			{
				// Scores are whole numbers here: own planet distance, friend distance + 10, enemy
				// or neutral distance + 20, anything else 999, before the occupancy penalty.
				int order = 999;
				Planet planet = Informations.Instance.GetPlanet(i);
				if (fleet.faction == planet.faction)
				{
					order = fleet.point.Distance(planet.point);
				}
				else if (faction.CheckFriend(planet.faction))
				{
					// Example: a friend's planet 8 away costs 18, which beats an enemy planet 5
					// away at 25.
					order = fleet.point.Distance(planet.point) + 10;
				}
				else if (faction.Enemies.Contains(planet.faction) || planet.faction == 0)
				{
					order = fleet.point.Distance(planet.point) + 20;
				}
				if (this.owner.GetStrategyPoint(planet.point).fleet != null)
				{
					Fleet targetFleet = this.owner.GetStrategyPoint(planet.point).fleet;
					if (fleet.faction == targetFleet.faction || faction.CheckFriend(targetFleet.faction))
					{
						order += 20;
					}
					else
					{
						order += 60;
					}
				}
				// Only scores below 999 are taken, and the first one wins ties.
				if ((float)order < bestOrder)
				{
					bestOrder = (float)order;
					target = planet.point;
				}
			}
			return target;
		}
	}

	/// <summary>
	/// Looks for the closest planet owned by faction 0 that is less than 40 away, falling back to
	/// NearestFriendPlanet when there is none.
	/// </summary>
	public Point NearestNormalPlanet(Fleet fleet)
	{
		Faction faction = Informations.Instance.GetFaction(fleet.faction);
		Point target = fleet.point;
		StrategyPoint startPoint = this.owner.GetStrategyPoint(target);
		// A fleet already on a neutral planet keeps its point.
		if (startPoint.planet != null && startPoint.planet.faction == 0)
		{
			return target;
		}
		List<Point> planetList = new List<Point>();
		checked
		{
			for (int i = 1; i <= Informations.planetNum; i++)
			{
				Point point = Informations.Instance.GetPlanet(i).point;
				if (Informations.Instance.GetPlanet(i).faction == 0)
				{
					planetList.Add(point);
				}
			}
			// 40 is the starting limit, and only a strictly shorter distance replaces it, so a
			// neutral planet exactly 40 away is ignored.
			int bestOrder = 40;
			if (planetList.Count > 0)
			{
				for (int j = 0; j < planetList.Count; j++)
				{
					if (fleet.point.Distance(planetList[j]) < bestOrder)
					{
						bestOrder = fleet.point.Distance(planetList[j]);
						target = planetList[j];
					}
				}
			}
			// Still 40 means no neutral planet qualified, and the friend search chooses the point
			// instead.
			if (bestOrder == 40)
			{
				target = this.NearestFriendPlanet(fleet);
			}
			return target;
		}
	}

	/// <summary>
	/// Picks the cheapest enemy fleet or attackable planet within a radius that grows with the
	/// month; returns the fleet's point when the faction has no enemies or nothing is cheap enough.
	/// </summary>
	public Point GetNearestEnemy(Fleet fleet)
	{
		Point target = fleet.point;
		// The radius is 4 + 4 per month, capped at 150: month 3 gives 16, and month 37 would give
		// 152 and is cut to 150.
		float maxDistance = (float)checked(4 + 4 * Controller.month);
		maxDistance = Mathf.Clamp(maxDistance, 0f, 150f);
		Faction faction = Informations.Instance.GetFaction(fleet.faction);
		checked
		{
			// maxDistance serves both as the radius and as the best cost so far; each accepted
			// candidate lowers it, so later ones must be strictly cheaper.
			if (faction.Enemies.Count > 0)
			{
				for (int i = faction.Enemies.Count - 1; i >= 0; i--)
				{
					Faction enFaction = Informations.Instance.GetFaction(faction.Enemies[i]);
					for (int j = enFaction.fleets.Count - 1; j >= 0; j--)
					{
						// Only fleets with lost equal to 0 and a point that passes CheckPoint are
						// considered.
						if (enFaction.fleets[j].lost == 0 && this.owner.CheckPoint(enFaction.fleets[j].point))
						{
							Point fleetPoint = enFaction.fleets[j].point;
							// Fleet cost is distance × 1.5 truncated, so distance 7 costs 10; with
							// a radius of 12 it would be taken.
							int adjacency = (int)((float)fleetPoint.Distance(fleet.point) * 1.5f);
							// An enemy fleet sitting on one of this faction's planets costs just
							// its distance, which puts it ahead of equally distant targets.
							if (this.owner.GetStrategyPoint(fleetPoint).planet != null && this.owner.GetStrategyPoint(fleetPoint).planet.faction == fleet.faction)
							{
								adjacency = fleetPoint.Distance(fleet.point);
							}
							if ((float)adjacency < maxDistance)
							{
								maxDistance = (float)adjacency;
								target = fleetPoint;
							}
						}
					}
				}
				// Planets are scanned from the highest id down after all fleets; a planet only
				// wins if it is strictly cheaper than the best fleet.
				for (int k = Informations.planetNum; k >= 1; k--)
				{
					Planet planet = Informations.Instance.GetPlanet(k);
					Point planetPoint = planet.point;
					if (faction.Enemies.Contains(planet.faction))
					{
						// An empty enemy planet costs distance × 1.5 truncated, while one guarded
						// by an enemy fleet costs distance × 2; an enemy planet holding a
						// non-enemy fleet is skipped.
						if (this.owner.GetStrategyPoint(planetPoint).fleet == null)
						{
							float adjacency2 = (float)((int)((float)planetPoint.Distance(fleet.point) * 1.5f));
							if (adjacency2 < maxDistance)
							{
								maxDistance = adjacency2;
								target = planetPoint;
							}
						}
						else if (faction.Enemies.Contains(this.owner.GetStrategyPoint(planetPoint).fleet.faction))
						{
							int adjacency3 = planetPoint.Distance(fleet.point) * 2;
							if ((float)adjacency3 < maxDistance)
							{
								maxDistance = (float)adjacency3;
								target = planetPoint;
							}
						}
					}
					else if (planet.faction == 0 && (this.owner.GetStrategyPoint(planetPoint).fleet == null || faction.Enemies.Contains(this.owner.GetStrategyPoint(planetPoint).fleet.faction)))
					{
						// A neutral planet counts when it is empty or held by an enemy fleet, at
						// distance × 1.5 truncated; it is only checked when the faction has at
						// least one enemy.
						int adjacency4 = (int)((float)planetPoint.Distance(fleet.point) * 1.5f);
						if ((float)adjacency4 < maxDistance)
						{
							maxDistance = (float)adjacency4;
							target = planetPoint;
						}
					}
				}
			}
			// Without any candidate under the radius the fleet's own point comes back, which
			// callers can compare against fleet.point.
			return target;
		}
	}
}
