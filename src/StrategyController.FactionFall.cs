/*
 * Holds the strategy map's rules for what happens around a faction's fall and a fleet's victory:
 * who besieges a planet, which star system a cell belongs to, and how fleets are pushed off
 * planets they may no longer sit on. FactionFleetOut decides which fleets must leave and hands
 * each one to SetFleetOut, which searches outward for a free cell and moves the fleet there on the
 * grid. CheckWinBonus and FactionFallEventCheck are coroutines that play dialogue through
 * dialogueCtrl before changing faction state. Each fall event ends by calling CreatePlanets and
 * CreateFleets after its changes, and sets a historyEvents flag so it plays at most once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;

public partial class StrategyController : StateMachine
{
	/// <summary>
	/// Returns the id of the faction whose fleet sits on the planet's cell when that faction counts
	/// the planet's owner as an enemy, or when the planet is unowned (faction 0); otherwise -1. The
	/// enemy test uses the fleet faction's Enemies list, not the planet owner's.
	/// </summary>
	public int CheckSeige(Planet planet)  //是否会被攻击方
	{
		if(GetStrategyPoint(planet.point).fleet != null)
		{
			Faction fleetFaction = Informations.Instance.GetFaction(GetStrategyPoint(planet.point).fleet.faction);
			// An unowned planet is open to any fleet, even one whose faction has no enemies at
			// all.
			if (fleetFaction.Enemies.Contains(planet.faction) || planet.faction == 0)
			{
				return fleetFaction.id;
			}
		}
		return -1;
	}
	/// <summary>
	/// Linear search for the planet nearest to the cell, over planet ids 1 to planetNum inclusive,
	/// starting from planet 1 as the best so far.
	/// </summary>
	public int GetSystem(Point point)  //属于哪个星系的编号
	{
		int nearest = 1;
		int dis = point.Distance(Informations.Instance.GetPlanet(1).point);
		for(int i = 2; i <= Informations.planetNum; i++)
		{
			Planet planet = Informations.Instance.GetPlanet(i);
			// Strict less-than keeps the lower id on a tie: if planets 3 and 5 are both at
			// distance 4, the result stays 3.
			if(point.Distance(planet.point) < dis)
			{
				nearest = i;
				dis = point.Distance(planet.point);
			}
		}
		return nearest;
	}
	/// <summary>
	/// Pushes fleets off planets where they may not stay, for the given faction and, through
	/// recursion, for each of its vassals.
	/// </summary>
	public void FactionFleetOut(int factionId)  //安排势力出兵攻击
	{
		Faction faction = Informations.Instance.GetFaction(factionId);
		// First pass: foreign fleets parked on this faction's planets. Only fleets with lost == 0
		// that stand on a valid map cell are considered.
		foreach(int i in faction.planets)
		{
			Point point = Informations.Instance.GetPlanet(i).point;
			if(GetStrategyPoint(point).fleet != null)
			{
				Fleet stationedFleet = GetStrategyPoint(point).fleet;
				if(stationedFleet.lost == 0 && CheckPoint(stationedFleet.point))
				{
					// A fleet of a neutral faction (not this one, not a friend, not an enemy) must
					// leave; an enemy fleet must leave only if the planet still has forts.
					if(stationedFleet.faction != factionId && !faction.CheckFriend(stationedFleet.faction) && !faction.Enemies.Contains(stationedFleet.faction))
					{
						SetFleetOut(stationedFleet);
					}
					else if(faction.Enemies.Contains(stationedFleet.faction) && Informations.Instance.GetPlanet(i).FortCount() > 0)
					{
						SetFleetOut(stationedFleet);
					}
				}
			}
		}
		// Second pass: this faction's own fleets parked on planets owned by another faction, with
		// the same neutral / enemy-with-forts rule. Unowned planets (faction 0) are skipped.
		foreach(Fleet fleet in faction.fleets)
		{
			if(fleet.lost == 0 && CheckPoint(fleet.point))
			{
				StrategyPoint strategyPoint = GetStrategyPoint(fleet.point);
				if(strategyPoint.planet != null && strategyPoint.planet.faction > 0)
				{
					if(strategyPoint.planet.faction != factionId && !faction.CheckFriend(strategyPoint.planet.faction) && !faction.Enemies.Contains(strategyPoint.planet.faction))
					{
						SetFleetOut(fleet);
					}
					else if(faction.Enemies.Contains(strategyPoint.planet.faction) && strategyPoint.planet.FortCount() > 0)
					{
						SetFleetOut(fleet);
					}
				}
			}
		}
		// Each vassal runs the same two passes, and its own vassals in turn.
		if(faction.vassals.Count > 0)
		{
			foreach(int i in faction.vassals)
			{
				FactionFleetOut(i);
			}
		}
	}
	/// <summary>
	/// Moves a fleet to a random free cell near its current one. The search grows one ring per
	/// round (index 1, 2, ...) and stops after the first round that finds any candidate.
	/// </summary>
	private void SetFleetOut(Fleet fleet)  //迫使舰队移动
	{
		Point initPoint = fleet.point;
		Faction beginFaction = Informations.Instance.GetFaction(fleet.faction);
		int index = 0;
		List<Point> avalibePoints = new List<Point>();
		// A cell is a candidate if it is on the map and has no fleet, and it is either empty
		// space, a planet of a friend of the fleet's faction, a planet without forts, or a planet
		// of the fleet's own faction.
		while(avalibePoints.Count == 0)
		{
			index++;
			// Left half: x offsets -index to -1, y offsets 0 to index-1, mirrored up and down
			// through p1 and p2.
			for(int x = -index; x < 0; x++)
			{
				for(int y = 0; y < index; y++)
				{
					Point p1 = new Point(initPoint.x + x, initPoint.y + y);
					if(CheckPoint(p1) && GetStrategyPoint(p1).fleet == null)
					{
						if(GetStrategyPoint(p1).planet == null)
						{
							avalibePoints.Add(p1);
						}
						else if(beginFaction.CheckFriend(GetStrategyPoint(p1).planet.faction) || GetStrategyPoint(p1).planet.FortCount() == 0)
						{
							avalibePoints.Add(p1);
						}
						else if(fleet.faction == GetStrategyPoint(p1).planet.faction)
						{
							avalibePoints.Add(p1);
						}
					}
					// At y = 0, p1 and p2 have the same coordinates; that is the case the p1 != p2
					// test below is written for.
					Point p2 = new Point(initPoint.x + x, initPoint.y - y);
					if(p1 != p2 && CheckPoint(p2) && GetStrategyPoint(p2).fleet == null)
					{
						if(GetStrategyPoint(p2).planet == null)
						{
							avalibePoints.Add(p2);
						}
						else if(beginFaction.CheckFriend(GetStrategyPoint(p2).planet.faction) || GetStrategyPoint(p2).planet.FortCount() == 0)
						{
							avalibePoints.Add(p2);
						}
						else if(fleet.faction == GetStrategyPoint(p2).planet.faction)
						{
							avalibePoints.Add(p2);
						}
					}
				}
			}
			// Right half including the fleet's own column: x offsets 0 to index, y offsets index
			// down to 0, mirrored through p3 and p4. For index 1 the two halves give (-1,0),
			// (0,±1), (1,0) and (1,±1) relative to the fleet; the origin is also scanned but holds
			// this fleet, so it is rejected.
			for(int y = 0; y <= index; y++)
			{
				for(int x = index; x >= 0; x--)
				{
					Point p3 = new Point(initPoint.x + y, initPoint.y + x);
					if(CheckPoint(p3) && GetStrategyPoint(p3).fleet == null)
					{
						if(GetStrategyPoint(p3).planet == null)
						{
							avalibePoints.Add(p3);
						}
						else if(beginFaction.CheckFriend(GetStrategyPoint(p3).planet.faction) || GetStrategyPoint(p3).planet.FortCount() == 0)
						{
							avalibePoints.Add(p3);
						}
						else if(fleet.faction == GetStrategyPoint(p3).planet.faction)
						{
							avalibePoints.Add(p3);
						}
					}
					Point p4 = new Point(initPoint.x + y, initPoint.y - x);
					if(p3 != p4 && CheckPoint(p4) && GetStrategyPoint(p4).fleet == null)
					{
						if(GetStrategyPoint(p4).planet == null)
						{
							avalibePoints.Add(p4);
						}
						else if(beginFaction.CheckFriend(GetStrategyPoint(p4).planet.faction) || GetStrategyPoint(p4).planet.FortCount() == 0)
						{
							avalibePoints.Add(p4);
						}
						else if(fleet.faction == GetStrategyPoint(p4).planet.faction)
						{
							avalibePoints.Add(p4);
						}
					}
				}
			}
		}
		// Random.Range with int bounds excludes the upper bound, so every candidate index from 0
		// to Count-1 is possible.
		Point finalPoint = avalibePoints[UnityEngine.Random.Range(0, avalibePoints.Count)];
		// The old cell is cleared before the new one is claimed, and fleet.point is updated to
		// match, so the grid and the fleet agree on where it is.
		GetStrategyPoint(initPoint).fleet = null;
		GetStrategyPoint(finalPoint).fleet = fleet;
		fleet.point = finalPoint;
		fleet.controller.SortingOrder();
	}

	/// <summary>
	/// Coroutine run for a winning fleet; it acts only when the fleet has a commander (id &gt; 0),
	/// and each talent branch finishes its dialogue before returning.
	/// </summary>
	public IEnumerator CheckWinBonus(Fleet fleet)  //有可能会发生的事件
	{
		if(fleet.commander > 0)
		{
			Commander commander = Informations.Instance.GetCommander(fleet.commander);
			Faction beginFaction = Informations.Instance.GetFaction(fleet.faction);
			if(commander.talent == 22)  //回复所有战舰能量
			{
				foreach(Unit unit in fleet.units)
				{
					// Energy is refilled to each unit's own maximum before the commander's line is
					// shown.
					unit.energy = unit.EnergyMax;
				}
				yield return StartCoroutine(dialogueCtrl.TalkShort(fleet.commander, LanguageCollect.Instance.GetMenuName(2583), null, true));
			}
			else if(commander.talent == 26)  //补给
			{
				// Integer Range excludes the upper bound, so the gain is 500 to 1999.
				int supplyGain = UnityEngine.Random.Range(500, 2000);
				yield return StartCoroutine(dialogueCtrl.TalkShort(fleet.commander, LanguageCollect.Instance.GetMenuName(2584), null, true));
				beginFaction.supply += supplyGain;
				// Every faction gains the supply, but the amount message and the resource bar
				// refresh happen only for the player's faction.
				if(fleet.faction == Controller.playFaction)
				{
					yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2586, supplyGain.ToString()), null, true));
					upUICtrl.ShowResource();
				}
			}
			else if(commander.talent == 43)  //回复所有战舰弹药
			{
				foreach(Unit unit in fleet.units)
				{
					unit.power = unit.PowerMax;
				}
				yield return StartCoroutine(dialogueCtrl.TalkShort(fleet.commander, LanguageCollect.Instance.GetMenuName(2588), null, true));
				// The fleet's map view is redrawn after the ammunition refill.
				fleet.controller.Show();
			}
		}
	}

	/// <summary>
	/// Coroutine that plays scripted events after defeatFaction falls to winFaction. Each block
	/// tests a different defeatFaction value, so at most one block runs per call.
	/// </summary>
	private IEnumerator FactionFallEventCheck(int winFaction, int defeatFaction)  //势力覆灭后能引发的事件
	{
		// The historyEvents[0] test sits in the outer condition here, while the other blocks test
		// their flag in the inner one; either way the event cannot replay once its flag is set.
		if(defeatFaction == 14 && !Controller.historyEvents[0])
		{
			// The event needs faction 15 to be the winner or its friend, to be active and to have
			// no suzerain.
			if((winFaction == 15 || Informations.Instance.GetFaction(15).CheckFriend(winFaction)) && Informations.Instance.GetFaction(15).active == 1 && Informations.Instance.GetFaction(15).suzerain <= 0)  //北圣皇 09至力康
			{
				SoundController.Instance.PlayBackgroundMusic("Music/02Event");
				Faction faction = Informations.Instance.GetFaction(15);
				int leaderID = faction.leader;
				int counsellorID = faction.GetCounsellor();
				int chiefID = faction.GetChiefStaff();
				// The panel starts at the top anchor and slides to the center over 0.2 seconds;
				// the 0.5 second wait lets it arrive before the first line is shown.
				dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
				dialogueCtrl.eventShowUI.gameObject.SetActive(true);
				dialogueCtrl.eventShow.Show(15, leaderID, counsellorID, chiefID, 0);
				dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
				yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefID, LanguageCollect.Instance.GetMenuName(3215), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3216), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellorID, LanguageCollect.Instance.GetMenuName(3217), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3218), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3219), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefID, LanguageCollect.Instance.GetMenuName(3220), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3221), null, false));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3222), null, false));
				// The gold is added for faction 15 whether or not it is the player's; only the
				// amount message depends on the player faction.
				faction.gold += 20000;
				if(Controller.playFaction == 15)
				{
					yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2587, "20000"), null, false));
				}
				upUICtrl.ShowResource();
				// Slide back up, wait out the 0.2 second animation, then hide the panel and the
				// mask.
				dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
				yield return new WaitForSeconds(0.2f);
				dialogueCtrl.eventShowUI.gameObject.SetActive(false);
				dialogueCtrl.mask.gameObject.SetActive(false);
				// Faction ids run from 1 to factionNum - 1, so every faction is in the war
				// declarations and fleet checks; faction 15 is rechecked after the loop.
				for(int i = 1; i < Informations.factionNum; i++)
				{
					Faction otherFaction = Informations.Instance.GetFaction(i);
					if(i != 15 && otherFaction.active == 1 && otherFaction.suzerain <= 0)
					{
						faction.DeclareWar(i);
					}
					FactionFleetOut(i);
				}
				FactionFleetOut(15);
				// The map views are rebuilt only after the wars and fleet moves above, so they
				// reflect the new state.
				CreatePlanets();
				CreateFleets();
				// The flag is set last, after all effects have been applied.
				Controller.historyEvents[0] = true;
				// Event collection 11 is recorded only if it was not already unlocked.
				if(!Controller.eventCollections[11])
				{
					RecordController.GainEventCollection(11);
				}
			}
		}
		if(defeatFaction == 7)  //虹の风 04穿风鱼
		{
			// Faction 6 benefits here only if factions 1 and 6 are both active, both have no
			// suzerain, and faction 1 is not already at war with 6.
			if((winFaction == 6 || Informations.Instance.GetFaction(6).CheckFriend(winFaction)) && Informations.Instance.GetFaction(1).active == 1 && Informations.Instance.GetFaction(6).active == 1 && Informations.Instance.GetFaction(1).suzerain <= 0 && Informations.Instance.GetFaction(6).suzerain <= 0 && !Informations.Instance.GetFaction(1).Enemies.Contains(6) && !Controller.historyEvents[1])
			{
				SoundController.Instance.PlayBackgroundMusic("Music/02Event");
				Faction faction = Informations.Instance.GetFaction(6);
				int leaderID = faction.leader;
				int counsellorID = faction.GetCounsellor();
				int chiefStaffID = faction.GetChiefStaff();
				dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
				dialogueCtrl.eventShowUI.gameObject.SetActive(true);
				dialogueCtrl.eventShow.Show(6, leaderID, counsellorID, chiefStaffID, 2);
				dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
				yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3223), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellorID, LanguageCollect.Instance.GetMenuName(3224), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3225), null, false));
				// Speaker 2 is a fixed id passed straight to RoomTalkShort, unlike the leader and
				// counsellor ids, which come from faction 6.
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3226), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3227), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3228), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3229), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3230), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3231), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3232), null, false));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3233), null, false));
				dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
				yield return new WaitForSeconds(0.2f);
				dialogueCtrl.eventShowUI.gameObject.SetActive(false);
				dialogueCtrl.mask.gameObject.SetActive(false);
				// Faction 6 declares war on faction 1; fleet checks then run for both sides so
				// each side's fleets leave planets of the other where they may no longer stay.
				faction.DeclareWar(1);
				FactionFleetOut(1);
				FactionFleetOut(6);
				CreatePlanets();
				CreateFleets();
				Controller.historyEvents[1] = true;
				if(!Controller.eventCollections[12])
				{
					RecordController.GainEventCollection(12);
				}
			}
		}
		if(defeatFaction == 6)  //浅蓝系联合 01真央
		{
			// Same pattern as the faction 7 event with the roles swapped: faction 7 benefits when
			// 6 falls, and war is declared on faction 1.
			if((winFaction == 7 || Informations.Instance.GetFaction(7).CheckFriend(winFaction)) && Informations.Instance.GetFaction(1).active == 1 && Informations.Instance.GetFaction(7).active == 1 && Informations.Instance.GetFaction(1).suzerain <= 0 && Informations.Instance.GetFaction(7).suzerain <= 0 && !Informations.Instance.GetFaction(1).Enemies.Contains(7) && !Controller.historyEvents[2])
			{
				SoundController.Instance.PlayBackgroundMusic("Music/02Event");
				Faction faction = Informations.Instance.GetFaction(7);
				int leaderID = faction.leader;
				int counsellorID = faction.GetCounsellor();
				int chiefStaffID = faction.GetChiefStaff();
				dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
				dialogueCtrl.eventShowUI.gameObject.SetActive(true);
				dialogueCtrl.eventShow.Show(7, leaderID, counsellorID, chiefStaffID, 2);
				dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
				yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3234), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellorID, LanguageCollect.Instance.GetMenuName(3235), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3236), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3237), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3238), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3239), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3240), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3241), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3242), null, false));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3243), null, false));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3244), null, false));
				dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
				yield return new WaitForSeconds(0.2f);
				dialogueCtrl.eventShowUI.gameObject.SetActive(false);
				dialogueCtrl.mask.gameObject.SetActive(false);
				faction.DeclareWar(1);
				FactionFleetOut(1);
				FactionFleetOut(7);
				CreatePlanets();
				CreateFleets();
				Controller.historyEvents[2] = true;
				if(!Controller.eventCollections[13])
				{
					RecordController.GainEventCollection(13);
				}
			}
		}
		if(defeatFaction == 18)  //千木物件 21锚止
		{
			// Faction 17 benefits when 18 falls, if it is the winner or its friend, active and
			// without a suzerain.
			if((winFaction == 17 || Informations.Instance.GetFaction(17).CheckFriend(winFaction)) && Informations.Instance.GetFaction(17).active == 1 && Informations.Instance.GetFaction(17).suzerain <= 0)
			{
				// The once-only flag is checked separately from the faction conditions.
				if(!Controller.historyEvents[5])
				{
					SoundController.Instance.PlayBackgroundMusic("Music/02Event");
					Faction faction = Informations.Instance.GetFaction(17);
					int leaderID = faction.leader;
					int counsellorID = faction.GetCounsellor();
					int chiefStaffID = faction.GetChiefStaff();
					dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
					dialogueCtrl.eventShowUI.gameObject.SetActive(true);
					dialogueCtrl.eventShow.Show(17, leaderID, counsellorID, chiefStaffID, 61);
					dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
					yield return new WaitForSeconds(0.5f);
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaffID, LanguageCollect.Instance.GetMenuName(3282), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3283), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaffID, LanguageCollect.Instance.GetMenuName(3284), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3285), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3286), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3287), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3288), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3289), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3290), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3291), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaffID, LanguageCollect.Instance.GetMenuName(3292), null, false));
					yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3293), null, false));
					dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
					yield return new WaitForSeconds(0.2f);
					dialogueCtrl.eventShowUI.gameObject.SetActive(false);
					dialogueCtrl.mask.gameObject.SetActive(false);
					// This event lowers faction 17's prestige by 100 and changes nothing on the
					// map.
					Informations.Instance.GetFaction(17).ModifyPrestige(-100);
					Controller.historyEvents[5] = true;
					if(!Controller.eventCollections[16])
					{
						RecordController.GainEventCollection(16);
					}
				}
			}
		}
		if(defeatFaction == 17)  //千木物件 21苍舟
		{
			// Faction 18 benefits when 17 falls, under the same winner, active and no-suzerain
			// conditions.
			if((winFaction == 18 || Informations.Instance.GetFaction(18).CheckFriend(winFaction)) && Informations.Instance.GetFaction(18).active == 1 && Informations.Instance.GetFaction(18).suzerain <= 0)
			{
				if(!Controller.historyEvents[6])
				{
					SoundController.Instance.PlayBackgroundMusic("Music/02Event");
					Faction faction = Informations.Instance.GetFaction(18);
					int leaderID = faction.leader;
					int counsellorID = faction.GetCounsellor();
					int chiefStaffID = faction.GetChiefStaff();
					dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
					dialogueCtrl.eventShowUI.gameObject.SetActive(true);
					dialogueCtrl.eventShow.Show(18, leaderID, counsellorID, chiefStaffID, 61);
					dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
					yield return new WaitForSeconds(0.5f);
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaffID, LanguageCollect.Instance.GetMenuName(3294), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3295), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3296), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3297), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3298), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3299), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3300), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3301), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3302), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3303), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3304), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leaderID, LanguageCollect.Instance.GetMenuName(3305), null, false));
					yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3306), null, false));
					yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3307), null, false));
					dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
					yield return new WaitForSeconds(0.2f);
					dialogueCtrl.eventShowUI.gameObject.SetActive(false);
					dialogueCtrl.mask.gameObject.SetActive(false);
					// After the dialogue, faction 18's name, leader title, prestige and color
					// style change, and the top UI is redrawn to show them.
					faction.name = 3184;
					faction.leaderTitle = 3195;
					faction.ModifyPrestige(100);
					faction.colorStyle = 19;  //改变势力配色
					this.upUICtrl.Show();
					// The new fleet starts at (-1, -1) and is added to the faction's fleet list
					// before it has a place on the map.
					Fleet crateFleet = new Fleet(18, 61, new Point(-1, -1), false);
					// lost is set to 0, the value FactionFleetOut requires before it will move a
					// fleet.
					crateFleet.lost = 0;
					faction.fleets.Add(crateFleet);
					List<int> planetPlaceable = new List<int>{};
					// Collects faction 18's planets whose cells hold no fleet; the backward order
					// has no effect because one is picked at random.
					for(int i = faction.planets.Count - 1; i >= 0; i--)
					{
						Planet planet = Informations.Instance.GetPlanet(faction.planets[i]);
						if(GetStrategyPoint(planet.point).fleet == null)
						{
							planetPlaceable.Add(faction.planets[i]);
						}
					}
					if(planetPlaceable.Count > 0)
					{
						// Placement on a free owned planet: create the view from the prefab, link
						// view and fleet both ways, put it at the planet's cell and register it on
						// the grid.
						int planetId = planetPlaceable[UnityEngine.Random.Range(0, planetPlaceable.Count)];
						GameObject fl = Instantiate(Resources.Load("Prefabs/Strategy/fleet")) as GameObject;
						// SetParent with worldPositionStays false keeps the prefab's local layout
						// under fleetList, and the localPosition set next fixes where it shows.
						fl.transform.SetParent(this.fleetList, false);
						fl.GetComponent<MapFleetController>().fleet = crateFleet;
						crateFleet.controller = fl.GetComponent<MapFleetController>();
						fl.GetComponent<MapFleetController>().Show();
						crateFleet.point = Informations.Instance.GetPlanet(planetId).point;
						fl.GetComponent<Transform>().localPosition = PointtoPos(crateFleet.point);
						GetStrategyPoint(crateFleet.point).fleet = crateFleet;
						fl.GetComponent<MapFleetController>().SortingOrder();
					}
					else
					{
						// No free owned planet: search rings of growing radius around the
						// faction's greatest planet and take the first cell in a ring that holds
						// no fleet.
						Planet greatestPlanet = Informations.Instance.GetPlanet(faction.GetGreatestPlanet());
						Point p = new Point(-1, -1);
						bool result = false;
						int radius = 0;
						// Each loop pass widens the ring by one; result becomes true once a free
						// cell is found.
						while(!result)
						{
							radius++;
							List<Point> ring = GetCircle(greatestPlanet.point, radius, false);
							foreach(Point p2 in ring)
							{
								if(GetStrategyPoint(p2).fleet == null)
								{
									p = p2;
									result = true;
									break;
								}
							}
						}
						// GetCircle gives on-map cells only, so p is on the map once a free cell is
						// found.
						if(CheckPoint(p))
						{
							GameObject fl = Instantiate(Resources.Load("Prefabs/Strategy/fleet")) as GameObject;
							fl.transform.SetParent(this.fleetList, false);
							fl.GetComponent<MapFleetController>().fleet = crateFleet;
							crateFleet.controller = fl.GetComponent<MapFleetController>();
							fl.GetComponent<MapFleetController>().Show();
							crateFleet.point = p;
							fl.GetComponent<Transform>().localPosition = PointtoPos(crateFleet.point);
							GetStrategyPoint(crateFleet.point).fleet = crateFleet;
							fl.GetComponent<MapFleetController>().SortingOrder();
						}
					}
					// The leader is replaced and battleFallDialogue is set only after the fleet is
					// placed; both are fixed ids.
					faction.leader = 61;
					faction.battleFallDialogue = 106;
					CreatePlanets();
					CreateFleets();
					// The flag and event collection 17 are recorded after the map views are
					// rebuilt.
					Controller.historyEvents[6] = true;
					if(!Controller.eventCollections[17])
					{
						RecordController.GainEventCollection(17);
					}
				}
			}
		}
	}
}
