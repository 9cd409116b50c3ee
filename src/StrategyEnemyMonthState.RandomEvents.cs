/*
 * Runs one faction's event step of the enemy month phase, yielding to each dialogue so state
 * changes land between messages in the order written. Two one-time scripted events come first,
 * guarded by history flags and the month: faction 4 declaring war on its suzerain, and faction 1
 * splitting into factions 17 and 18, after which the step ends. Otherwise a due trade is settled,
 * and the faction's random event id picks one of eleven schemes: paid wars, assassinations, raids,
 * trades, theft, gifts, subversion, or demands on vassals and allies. Ownership or war changes are
 * followed by FactionFleetOut, CreatePlanets and CreateFleets to rebuild the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Coroutine for the faction whose id is factionId. The split branch ends in yield break, so in
	/// that month this faction settles no trade and rolls no random event. Player choices are read
	/// by polling a local that a button listener sets, one frame at a time, so the month flow waits
	/// on the player inside this method.
	/// </summary>
	private IEnumerator RandomEvent(int factionId)
	{
		Faction currentFaction = Informations.Instance.GetFaction(factionId);
		// First scripted event. historyEvents[3] makes it fire at most once. It needs month past
		// 12, must run on faction 4's own turn, faction 4 must have faction 1 as suzerain, and
		// faction 1 must be active (active == 1).
		if (!Controller.historyEvents[3] && Controller.month > 12 && factionId == 4 && currentFaction.suzerain == 1 && Informations.Instance.GetFaction(1).active == 1)
		{
			// The percent chance equals the month: at month 13, Random.Range(0, 100) < 13 passes
			// 13 times in 100. From month 100 on it always passes, because the integer Range never
			// returns 100.
			int chance = Controller.month;
			if (Random.Range(0, 100) < chance)
			{
				SoundController.Instance.PlayBackgroundMusic("Music/02Event");
				int leader = currentFaction.leader;
				int counsellor = currentFaction.GetCounsellor();
				int chiefStaff = currentFaction.GetChiefStaff();
				// The panel is placed at menuTransformUp, shown, then anchored toward
				// menuTransformCenter with 0.2. The 0.5 second wait gives that slide time to end
				// before the first line. The same open and close pattern is used by every room
				// scene below.
				owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
				owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
				owner.dialogueCtrl.eventShow.Show(4, leader, counsellor, chiefStaff, 0);
				owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
				yield return new WaitForSeconds(0.5f);
				// Each RoomTalkShort is yielded, so the speakers take turns strictly in this order
				// and the war below is applied only after the last message.
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3245)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3246)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3247)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3248)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3249)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3250)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3251)));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3252)));
				// Closing mirrors opening: slide back up, wait 0.2 seconds, then hide the panel
				// and the dialogue mask.
				owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
				yield return new WaitForSeconds(0.2f);
				owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
				owner.dialogueCtrl.mask.gameObject.SetActive(false);
				// Both sides' fleets are sent out before the planet and fleet views are rebuilt,
				// so the map shows the new war state.
				currentFaction.DeclareWar(1);
				owner.FactionFleetOut(1);
				owner.FactionFleetOut(4);
				owner.CreatePlanets();
				owner.CreateFleets();
				// Setting the flag is what keeps this event from firing again. The collection
				// entry is granted only if it is not held yet.
				Controller.historyEvents[3] = true;
				if (!Controller.eventCollections[14])
				{
					RecordController.GainEventCollection(14);
				}
			}
		}
		// Second scripted event, once only through historyEvents[4]. It needs month past 24 and
		// must run on faction 1's own turn. Faction 1 must hold at least two planets, one of them
		// planet 40, and none of historyEvents 7 through 20 may be set.
		if (!Controller.historyEvents[4] && Controller.month > 24 && factionId == 1 && currentFaction.planets.Count >= 2 && !Controller.historyEvents[7] && !Controller.historyEvents[8] && !Controller.historyEvents[9] && !Controller.historyEvents[10] && !Controller.historyEvents[11] && !Controller.historyEvents[12] && !Controller.historyEvents[13] && !Controller.historyEvents[14] && !Controller.historyEvents[15] && !Controller.historyEvents[16] && !Controller.historyEvents[17] && !Controller.historyEvents[18] && !Controller.historyEvents[19] && !Controller.historyEvents[20] && currentFaction.planets.Contains(40))
		{
			// The chance ramps from month 25: 25 - 20 gives 5 percent, month 60 gives 40 percent,
			// and from month 120 it always passes.
			int chance = Controller.month - 20;
			if (Random.Range(0, 100) < chance)
			{
				SoundController.Instance.PlayBackgroundMusic("Music/02Event");
				owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
				owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
				owner.dialogueCtrl.eventShow.Show(1, 1, 0, 0, 7);
				owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
				yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(1, LanguageCollect.Instance.GetMenuName(3253)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(7, LanguageCollect.Instance.GetMenuName(3254)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(1, LanguageCollect.Instance.GetMenuName(3255)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(7, LanguageCollect.Instance.GetMenuName(3256)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(1, LanguageCollect.Instance.GetMenuName(3257)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(7, LanguageCollect.Instance.GetMenuName(3258)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(1, LanguageCollect.Instance.GetMenuName(3259)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(7, LanguageCollect.Instance.GetMenuName(3260)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(1, LanguageCollect.Instance.GetMenuName(3261)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(7, LanguageCollect.Instance.GetMenuName(3262)));
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(1, LanguageCollect.Instance.GetMenuName(3263)));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3264)));
				// Picks the planet that goes to faction 18: the highest defence among faction 1's
				// planets other than 40. maxDefence starts at -1, so a defence of 0 can still win.
				// The guard ensures at least one such planet exists. The scan runs backward and
				// uses a strict >, so on a tie the later list entry wins. Example: planets [40,
				// 12, 33] with 12 and 33 both at defence 50 gives 33.
				int loyalistPlanet = 0;
				int maxDefence = -1;
				// court is the same faction as currentFaction here, because the guard requires
				// factionId 1.
				Faction court = Informations.Instance.GetFaction(1);
				for (int i = court.planets.Count - 1; i >= 0; i--)
				{
					if (court.planets[i] != 40 && Informations.Instance.GetPlanet(court.planets[i]).defence > maxDefence)
					{
						maxDefence = Informations.Instance.GetPlanet(court.planets[i]).defence;
						loyalistPlanet = court.planets[i];
					}
				}
				// The planet's name field is a menu id, so it is resolved to text before being put
				// into message 3265.
				string loyalistPlanetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(loyalistPlanet).name);
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3265, loyalistPlanetName)));
				owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
				yield return new WaitForSeconds(0.2f);
				// From here faction 1 is replaced. Setting its active to 2 removes it from every
				// active == 1 check that follows, including the relation loop. Factions 17 and 18
				// are switched on and given commanders 7 and 2 as leaders.
				Faction regent = Informations.Instance.GetFaction(17);
				Faction loyalist = Informations.Instance.GetFaction(18);
				currentFaction.active = 2;
				regent.active = 1;
				loyalist.active = 1;
				regent.leader = 7;
				loyalist.leader = 2;
				// Both new factions inherit faction 1's learned flags and learning times for every
				// policy index, so they start with identical research.
				for (int i = 0; i < Informations.policyNum; i++)
				{
					regent.policyStatus[i].learned = currentFaction.policyStatus[i].learned;
					regent.policyStatus[i].learningTime = currentFaction.policyStatus[i].learningTime;
					loyalist.policyStatus[i].learned = currentFaction.policyStatus[i].learned;
					loyalist.policyStatus[i].learningTime = currentFaction.policyStatus[i].learningTime;
				}
				// Index 0 is skipped, so factions are numbered from 1. Each other active faction
				// gains relation entries for 17 and 18 from its own InitRelation, and 17 and 18
				// gain entries for it from theirs. Excluding 17 and 18 here keeps either from
				// getting an entry for itself. Their entries for each other are added just after.
				for (int i = 1; i < Informations.factionNum; i++)
				{
					Faction other = Informations.Instance.GetFaction(i);
					if (other.active == 1 && other.id != 17 && other.id != 18)
					{
						other.relationTable.Add(17, other.InitRelation(17));
						other.relationTable.Add(18, other.InitRelation(18));
						regent.relationTable.Add(other.id, regent.InitRelation(other.id));
						loyalist.relationTable.Add(other.id, loyalist.InitRelation(other.id));
					}
				}
				regent.relationTable.Add(18, regent.InitRelation(18));
				loyalist.relationTable.Add(17, loyalist.InitRelation(17));
				// Planets are shared out by walking faction 1's list backward. Planet 40 goes to
				// 17 and loyalistPlanet to 18, and the rest alternate starting with 17. toRegent
				// flips on every planet, including those two. Example: [5, 40, 9, 12] with
				// loyalistPlanet 9 gives 12 to 17, 9 to 18, 40 to 17 and 5 to 18. Every governor
				// is cleared.
				bool toRegent = true;
				for (int planetIndex = currentFaction.planets.Count - 1; planetIndex >= 0; planetIndex--)
				{
					int planetId = currentFaction.planets[planetIndex];
					Planet planet = Informations.Instance.GetPlanet(planetId);
					planet.governor = 0;
					if (planetId == 40)
					{
						planet.faction = 17;
						regent.planets.Add(planetId);
					}
					else if (planetId == loyalistPlanet)
					{
						planet.faction = 18;
						loyalist.planets.Add(planetId);
					}
					else if (toRegent)
					{
						planet.faction = 17;
						regent.planets.Add(planetId);
					}
					else
					{
						planet.faction = 18;
						loyalist.planets.Add(planetId);
					}
					// Removing while walking from the end leaves the indices still to be visited
					// unchanged.
					currentFaction.planets.Remove(planetId);
					toRegent = !toRegent;
				}
				// Fleets reset toRegent to false, so the first ordinary fleet goes to 18. A fleet
				// led by commander 1 joins neither side and is taken off the map. Commander 2's
				// fleet joins 18 and moves next to loyalistPlanet. Commander 7's fleet joins 17
				// and moves next to planet 40.
				toRegent = false;
				for (int fleetIndex = currentFaction.fleets.Count - 1; fleetIndex >= 0; fleetIndex--)
				{
					Fleet fleet = currentFaction.fleets[fleetIndex];
					currentFaction.fleets.Remove(fleet);
					if (fleet.commander == 1)
					{
						// Commander 1's fleet gets status and lost set to 0. If its point is
						// valid, the map point's fleet is cleared before CheckSeige runs, so the
						// planet sees an empty point. The fleet's own point is then set to (-1,
						// -1) and its map object is destroyed.
						fleet.status = 0;
						fleet.lost = 0;
						if (owner.CheckPoint(fleet.point))
						{
							StrategyPoint strategyPoint = owner.GetStrategyPoint(fleet.point);
							strategyPoint.fleet = null;
							if (strategyPoint.planet != null)
							{
								strategyPoint.planet.controller.CheckSeige();
							}
							fleet.point = new Point(-1, -1);
						}
						if (fleet.controller != null)
						{
							Object.Destroy(fleet.controller.gameObject);
						}
					}
					else if (fleet.commander == 2)
					{
						fleet.faction = 18;
						loyalist.fleets.Add(fleet);
						// A fleet with lost not 0 still changes faction but is not placed on the
						// map.
						if (fleet.lost != 0)
						{
							continue;
						}
						Planet targetPlanet = Informations.Instance.GetPlanet(loyalistPlanet);
						// The old point is freed first. If the fleet already sits on the target
						// planet's point, that point then reads as empty and the fleet stays where
						// it is.
						owner.GetStrategyPoint(fleet.point).fleet = null;
						if (owner.GetStrategyPoint(targetPlanet.point).fleet == null)
						{
							fleet.point = targetPlanet.point;
							fleet.controller.GetComponent<Transform>().localPosition = owner.PointtoPos(fleet.point);
							owner.GetStrategyPoint(fleet.point).fleet = fleet;
							fleet.controller.GetComponent<MapFleetController>().SortingOrder();
							continue;
						}
						// When the planet's own point is taken, rings of growing radius from
						// GetCircle are searched, starting at 1. The first point with no fleet is
						// taken, in the order the ring returns its points.
						Point freePoint = new Point(-1, -1);
						bool found = false;
						int radius = 0;
						while (!found)
						{
							radius++;
							foreach (Point circlePoint in owner.GetCircle(targetPlanet.point, radius))
							{
								if (owner.GetStrategyPoint(circlePoint).fleet == null)
								{
									freePoint = circlePoint;
									found = true;
									break;
								}
							}
						}
						// The chosen point is checked before the fleet is moved there. Its
						// transform is set from PointtoPos, the point records the fleet, and
						// SortingOrder is refreshed.
						if (owner.CheckPoint(freePoint))
						{
							fleet.point = freePoint;
							fleet.controller.GetComponent<Transform>().localPosition = owner.PointtoPos(fleet.point);
							owner.GetStrategyPoint(fleet.point).fleet = fleet;
							fleet.controller.GetComponent<MapFleetController>().SortingOrder();
						}
					}
					else if (fleet.commander == 7)
					{
						fleet.faction = 17;
						regent.fleets.Add(fleet);
						if (fleet.lost != 0)
						{
							continue;
						}
						// Same relocation as commander 2, but aimed at planet 40 and faction 17.
						Planet targetPlanet = Informations.Instance.GetPlanet(40);
						owner.GetStrategyPoint(fleet.point).fleet = null;
						if (owner.GetStrategyPoint(targetPlanet.point).fleet == null)
						{
							fleet.point = targetPlanet.point;
							fleet.controller.GetComponent<Transform>().localPosition = owner.PointtoPos(fleet.point);
							owner.GetStrategyPoint(fleet.point).fleet = fleet;
							fleet.controller.GetComponent<MapFleetController>().SortingOrder();
							continue;
						}
						Point freePoint = new Point(-1, -1);
						bool found = false;
						int radius = 0;
						while (!found)
						{
							radius++;
							foreach (Point circlePoint in owner.GetCircle(targetPlanet.point, radius))
							{
								if (owner.GetStrategyPoint(circlePoint).fleet == null)
								{
									freePoint = circlePoint;
									found = true;
									break;
								}
							}
						}
						if (owner.CheckPoint(freePoint))
						{
							fleet.point = freePoint;
							fleet.controller.GetComponent<Transform>().localPosition = owner.PointtoPos(fleet.point);
							owner.GetStrategyPoint(fleet.point).fleet = fleet;
							fleet.controller.GetComponent<MapFleetController>().SortingOrder();
						}
					}
					else
					{
						// Fleets with other commanders alternate between 18 and 17 and keep their
						// map positions.
						if (toRegent)
						{
							fleet.faction = 17;
							regent.fleets.Add(fleet);
						}
						else
						{
							fleet.faction = 18;
							loyalist.fleets.Add(fleet);
						}
						toRegent = !toRegent;
					}
				}
				// The player's counsellor is also the speaker for the messages about AI allies and
				// vassals below.
				Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
				int counsellor = playerFaction.GetCounsellor();
				string playerFactionName = LanguageCollect.Instance.GetMenuName(playerFaction.name);
				string regentName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(17).name);
				string loyalistName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(18).name);
				// The three options map to answers 0, 1 and 2: menu text 3788, then the names of
				// factions 17 and 18. The switches below rely on that order.
				List<int> optionsNames = new List<int>
				{
					3788,
					Informations.Instance.GetFaction(17).name,
					Informations.Instance.GetFaction(18).name
				};
				// Every alliance of faction 1 is dissolved on both sides, using the literal id 1,
				// which is currentFaction here. Each former ally may then re-ally with 17 or 18.
				// The index counts down one step per pass because the current entry has just been
				// removed.
				int allyIndex = currentFaction.allies.Count - 1;
				while (allyIndex >= 0)
				{
					int allyId = currentFaction.allies[allyIndex];
					Faction ally = Informations.Instance.GetFaction(allyId);
					ally.allies.Remove(1);
					currentFaction.allies.Remove(allyId);
					// When the ally is the player, a three-option prompt decides. answer stays -1
					// until the check button copies dialogueCtrl.selectOrder into it.
					if (allyId == Controller.playFaction)
					{
						int answer = -1;
						owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
						owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						owner.dialogueCtrl.eventShow.Show(Controller.playFaction, playerFaction.leader, counsellor, playerFaction.GetChiefStaff(), 0);
						owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(playerFaction.leader, LanguageCollect.Instance.GetMenuName(3270)));
						owner.dialogueCtrl.eventShow.Speak(counsellor);
						yield return StartCoroutine(owner.dialogueCtrl.SelectOptionOneButton(counsellor, LanguageCollect.Instance.GetMenuName(3271, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle), LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle)), 1829, optionsNames, false));
						// tempOrder is a fresh local each pass, so each button's closure selects
						// its own index rather than the loop's final value of 3.
						for (int optionIndex = 0; optionIndex < 3; optionIndex++)
						{
							int tempOrder = optionIndex;
							owner.dialogueCtrl.selectOptionButtons[optionIndex].onClick.AddListener(delegate
							{
								owner.dialogueCtrl.Select(tempOrder);
							});
						}
						owner.dialogueCtrl.checkButton.onClick.AddListener(delegate
						{
							answer = owner.dialogueCtrl.selectOrder;
						});
						// Yields one frame at a time until the check button has set answer to 0 or
						// more.
						while (answer < 0)
						{
							yield return 0;
						}
						// RemoveListeners runs as soon as an answer is in, before any later prompt
						// adds its own handlers to the same buttons.
						RemoveListeners();
						SoundController.Instance.PlaySound("Effect/UI/buttonH");
						// Answer 0 leaves the player without either new faction. Answer 1 or 2
						// adds the alliance to both sides' lists, with 17 or 18.
						switch (answer)
						{
						case 0:
							yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(playerFaction.leader, LanguageCollect.Instance.GetMenuName(3275)));
							yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3281)));
							break;
						case 1:
							yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(playerFaction.leader, LanguageCollect.Instance.GetMenuName(3276)));
							yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3280, regentName)));
							ally.allies.Add(17);
							Informations.Instance.GetFaction(17).allies.Add(allyId);
							break;
						case 2:
							yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(playerFaction.leader, LanguageCollect.Instance.GetMenuName(3277)));
							yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3280, loyalistName)));
							ally.allies.Add(18);
							Informations.Instance.GetFaction(18).allies.Add(allyId);
							break;
						}
						owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
						yield return new WaitForSeconds(0.2f);
					}
					else
					{
						// AI allies roll once: 0 to 19 (20 percent) stay out, 20 to 59 (40
						// percent) ally with 17, and 60 to 99 (40 percent) ally with 18.
						int roll = Random.Range(0, 100);
						if (roll < 20)
						{
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3269, LanguageCollect.Instance.GetMenuName(ally.name))));
						}
						else if (roll < 60)
						{
							ally.allies.Add(17);
							Informations.Instance.GetFaction(17).allies.Add(allyId);
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3268, LanguageCollect.Instance.GetMenuName(ally.name), regentName)));
						}
						else
						{
							ally.allies.Add(18);
							Informations.Instance.GetFaction(18).allies.Add(allyId);
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3268, LanguageCollect.Instance.GetMenuName(ally.name), loyalistName)));
						}
					}
					allyIndex--;
				}
				// Vassals are freed the same way. Each is removed from faction 1's list and its
				// suzerain set to -1 before any choice, so a refusal leaves it independent.
				int vassalIndex = currentFaction.vassals.Count - 1;
				while (vassalIndex >= 0)
				{
					int vassalId = currentFaction.vassals[vassalIndex];
					Faction vassal = Informations.Instance.GetFaction(vassalId);
					currentFaction.vassals.Remove(vassalId);
					vassal.suzerain = -1;
					// The player's prompt uses the same three options. Choosing 1 or 2 sets
					// suzerain to 17 or 18 and adds the player to that faction's vassal list.
					if (vassalId == Controller.playFaction)
					{
						int answer = -1;
						owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
						owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						owner.dialogueCtrl.eventShow.Show(Controller.playFaction, playerFaction.leader, counsellor, playerFaction.GetChiefStaff(), 0);
						owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(playerFaction.leader, LanguageCollect.Instance.GetMenuName(3270)));
						owner.dialogueCtrl.eventShow.Speak(counsellor);
						yield return StartCoroutine(owner.dialogueCtrl.SelectOptionOneButton(counsellor, LanguageCollect.Instance.GetMenuName(3271, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle), LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle)), 1829, optionsNames, false));
						for (int optionIndex = 0; optionIndex < 3; optionIndex++)
						{
							int tempOrder = optionIndex;
							owner.dialogueCtrl.selectOptionButtons[optionIndex].onClick.AddListener(delegate
							{
								owner.dialogueCtrl.Select(tempOrder);
							});
						}
						owner.dialogueCtrl.checkButton.onClick.AddListener(delegate
						{
							answer = owner.dialogueCtrl.selectOrder;
						});
						while (answer < 0)
						{
							yield return 0;
						}
						RemoveListeners();
						SoundController.Instance.PlaySound("Effect/UI/buttonH");
						switch (answer)
						{
						case 0:
							yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(playerFaction.leader, LanguageCollect.Instance.GetMenuName(3272)));
							yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3279)));
							break;
						case 1:
							yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(playerFaction.leader, LanguageCollect.Instance.GetMenuName(3273, playerFactionName)));
							yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3278, regentName)));
							vassal.suzerain = 17;
							Informations.Instance.GetFaction(17).vassals.Add(vassalId);
							break;
						case 2:
							yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(playerFaction.leader, LanguageCollect.Instance.GetMenuName(3274, playerFactionName)));
							yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3278, loyalistName)));
							vassal.suzerain = 18;
							Informations.Instance.GetFaction(18).vassals.Add(vassalId);
							break;
						}
						owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
						yield return new WaitForSeconds(0.2f);
						// Unlike the ally prompts, each vassal prompt also hides the panel after
						// it slides up.
						owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
					}
					else
					{
						// Same 20 / 40 / 40 split as for allies, but it sets suzerain and the
						// vassal list instead of alliances.
						int roll = Random.Range(0, 100);
						if (roll < 20)
						{
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3267, LanguageCollect.Instance.GetMenuName(vassal.name))));
						}
						else if (roll < 60)
						{
							vassal.suzerain = 17;
							Informations.Instance.GetFaction(17).vassals.Add(vassalId);
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3266, LanguageCollect.Instance.GetMenuName(vassal.name), regentName)));
						}
						else
						{
							vassal.suzerain = 18;
							Informations.Instance.GetFaction(18).vassals.Add(vassalId);
							yield return StartCoroutine(owner.dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3266, LanguageCollect.Instance.GetMenuName(vassal.name), loyalistName)));
						}
					}
					vassalIndex--;
				}
				owner.dialogueCtrl.mask.gameObject.SetActive(false);
				// Once every tie is handed over, DiplomacyDie runs on the old faction and 17
				// declares war on 18. Every active faction's fleets are sent out, then the map is
				// rebuilt.
				currentFaction.DiplomacyDie();
				regent.DeclareWar(18);
				for (int i = 1; i < Informations.factionNum; i++)
				{
					Faction faction = Informations.Instance.GetFaction(i);
					if (faction.active == 1)
					{
						owner.FactionFleetOut(faction.id);
					}
				}
				owner.CreatePlanets();
				owner.CreateFleets();
				Controller.historyEvents[4] = true;
				if (!Controller.eventCollections[15])
				{
					RecordController.GainEventCollection(15);
				}
				// courtDead is set and the coroutine stops, so the trade and random-event steps
				// below do not run for this faction this month.
				courtDead = true;
				yield break;
			}
		}
		// A trade is pending when tradeLog[0] is above 0, and tradeLog[3] holds the month it is
		// due. Both are written by case 4. It is settled on the first call where the month has
		// reached that value.
		if (currentFaction.tradeLog[0] > 0 && currentFaction.tradeLog[3] <= Controller.month)
		{
			yield return StartCoroutine(CheckTradeResult(factionId));
		}
		// CheckRandomEvent picks the event id. 0 or less means nothing happens this month.
		int eventId = currentFaction.CheckRandomEvent();
		if (eventId <= 0)
		{
			yield break;
		}
		// These strings and the player's counsellor are used by almost every case, because most
		// outcomes are reported to the player even when the player is not involved.
		string factionName = LanguageCollect.Instance.GetMenuName(currentFaction.name);
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		int playerCounsellor = player.GetCounsellor();
		string playerTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
		string playerName = LanguageCollect.Instance.GetMenuName(player.name);
		string playerLeaderName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(player.leader).name);
		// A copy of Informations.assassinArrays. Membership raises or lowers assassination odds,
		// and in case 11 it limits who may act.
		List<int> assassins = new List<int>(Informations.assassinArrays);
		// choice is captured by the ok and cancel listeners in cases 8 to 10 and polled until it
		// turns non-negative.
		int choice = 0;
		switch (eventId)
		{
		case 1:
		{
			// Case 1: this faction is paid to declare war. candidates are the possible targets,
			// and askers maps each target to the factions willing to pay.
			List<int> candidates = new List<int>();
			Dictionary<int, List<int>> askers = new Dictionary<int, List<int>>();
			for (int i = 1; i < Informations.factionNum; i++)
			{
				Faction faction = Informations.Instance.GetFaction(i);
				// A target must be active, not this faction, not already an enemy or friend of it,
				// and have no suzerain (0 or less).
				if (faction.active == 1 && factionId != i && !currentFaction.Enemies.Contains(i) && !currentFaction.CheckFriend(i) && faction.suzerain <= 0)
				{
					candidates.Add(i);
				}
			}
			if (candidates.Count > 0)
			{
				// Walking backward lets RemoveAt drop a candidate without skipping the next one.
				for (int i = candidates.Count - 1; i >= 0; i--)
				{
					Faction candidate = Informations.Instance.GetFaction(candidates[i]);
					if (candidate.enemies.Count <= 0)
					{
						candidates.RemoveAt(i);
						continue;
					}
					List<int> askerList = new List<int>();
					for (int j = candidate.enemies.Count - 1; j >= 0; j--)
					{
						Faction enemy = Informations.Instance.GetFaction(candidate.enemies[j]);
						// A payer is an active enemy of the target that is not this faction or the
						// player and not at war with this faction. It must have no suzerain and
						// hold more than 10000 gold or more than 12000 supply.
						if (enemy.active == 1 && enemy.id != factionId && enemy.id != Controller.playFaction && !currentFaction.Enemies.Contains(enemy.id) && enemy.suzerain <= 0 && (enemy.gold > 10000 || enemy.supply > 12000))
						{
							askerList.Add(enemy.id);
						}
					}
					if (askerList.Count > 0)
					{
						askers.Add(candidate.id, askerList);
					}
					else
					{
						candidates.RemoveAt(i);
					}
				}
			}
			// With no target that has a payer, the event does nothing.
			if (candidates.Count <= 0)
			{
				break;
			}
			// Target and payer are each picked uniformly, so a target with many payers is no more
			// likely than one with a single payer.
			int targetId = candidates[Random.Range(0, candidates.Count)];
			List<int> askerIds = askers[targetId];
			int askerId = askerIds[Random.Range(0, askerIds.Count)];
			Faction asker = Informations.Instance.GetFaction(askerId);
			// If the payer clears both thresholds, a coin flip picks gold or supply. If it clears
			// only the supply threshold, supply is used. Otherwise gold is used.
			bool isGold = true;
			if (asker.gold > 10000 && asker.supply > 12000)
			{
				if (Random.Range(0, 2) == 0)
				{
					isGold = false;
				}
			}
			else if (asker.supply > 12000)
			{
				isGold = false;
			}
			Faction target = Informations.Instance.GetFaction(targetId);
			// The price grows with the target's strength, rounded down to hundreds and kept
			// between 3000 and 10000. Example: TotalPower 30000 with 4 planets gives 38000, / 500
			// = 76, * 100 = 7600. TotalPower 7400 with 3 planets gives 2600, which is raised to
			// 3000.
			int moneyCount = target.TotalPower() + target.planets.Count * 2000;
			moneyCount /= 500;
			moneyCount *= 100;
			moneyCount = Mathf.Clamp(moneyCount, 3000, 10000);
			string targetName = LanguageCollect.Instance.GetMenuName(target.name);
			string askerName = LanguageCollect.Instance.GetMenuName(asker.name);
			owner.dialogueCtrl.mask.SetActive(true);
			// Faction 11's leader speaks message 2948, which also names the payer. Other factions
			// use message 2947.
			if (factionId == 11)
			{
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(currentFaction.leader, LanguageCollect.Instance.GetMenuName(2948, askerName, targetName)));
			}
			else
			{
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(currentFaction.leader, LanguageCollect.Instance.GetMenuName(2947, targetName)));
			}
			if (isGold)
			{
				asker.gold -= moneyCount;
				currentFaction.gold += moneyCount;
			}
			else
			{
				asker.supply -= moneyCount;
				currentFaction.supply += moneyCount;
			}
			// The payment, a +10 relation with the payer and the war are all applied together.
			// Then both sides' fleets go out and the map is rebuilt before the player is told.
			currentFaction.ModifyRelation(askerId, 10);
			currentFaction.DeclareWar(targetId);
			owner.FactionFleetOut(factionId);
			owner.FactionFleetOut(targetId);
			owner.CreatePlanets();
			owner.CreateFleets();
			// A targeted player also gets an event message, with 50 passed in as text.
			if (targetId == Controller.playFaction)
			{
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2953, playerTitle, askerName, factionName, factionName)));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2954, factionName, factionName, "50"), null, true));
			}
			else
			{
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2952, playerTitle, askerName, factionName, factionName, targetName), null, true));
			}
			break;
		}
		case 2:
		{
			// Case 2: another faction pays this faction to kill an enemy commander. payers maps
			// each possible victim faction to its paying enemies, and targetFleets to its fleets
			// within reach.
			List<int> targetFactions = new List<int>();
			Dictionary<int, List<int>> payers = new Dictionary<int, List<int>>();
			Dictionary<int, List<Fleet>> targetFleets = new Dictionary<int, List<Fleet>>();
			for (int i = 1; i < Informations.factionNum; i++)
			{
				Faction faction = Informations.Instance.GetFaction(i);
				// Any active faction other than this one that has enemies can be a victim.
				if (faction.active != 1 || faction.id == factionId || faction.Enemies.Count <= 0)
				{
					continue;
				}
				List<int> payerList = new List<int>();
				for (int j = faction.Enemies.Count - 1; j >= 0; j--)
				{
					Faction enemy = Informations.Instance.GetFaction(faction.Enemies[j]);
					// A payer is an enemy of the victim that is not this faction or the player and
					// not at war with this faction. It needs more than 5000 gold or more than 7000
					// supply. Unlike case 1, it is not checked for being active or having a
					// suzerain.
					if (enemy.id != factionId && enemy.id != Controller.playFaction && !currentFaction.Enemies.Contains(enemy.id) && (enemy.gold > 5000 || enemy.supply > 7000))
					{
						payerList.Add(enemy.id);
					}
				}
				if (payerList.Count > 0)
				{
					payers.Add(faction.id, payerList);
				}
			}
			foreach (int key in payers.Keys)
			{
				Faction faction = Informations.Instance.GetFaction(key);
				List<Fleet> fleetsInReach = new List<Fleet>();
				foreach (Fleet enemyFleet in faction.fleets)
				{
					if (enemyFleet.lost != 0)
					{
						continue;
					}
					foreach (Fleet ownFleet in currentFaction.fleets)
					{
						// An enemy fleet on the map is in reach when some fleet of this faction
						// that is also on the map and not led by its leader is within distance 8.
						// break stops it being added twice.
						if (ownFleet.commander != currentFaction.leader && ownFleet.lost == 0 && enemyFleet.point.Distance(ownFleet.point) <= 8)
						{
							fleetsInReach.Add(enemyFleet);
							break;
						}
					}
				}
				if (fleetsInReach.Count > 0)
				{
					targetFactions.Add(faction.id);
					targetFleets.Add(faction.id, fleetsInReach);
				}
			}
			int targetFactionId = targetFactions[Random.Range(0, targetFactions.Count)];
			List<Fleet> candidates = targetFleets[targetFactionId];
			Fleet targetFleet = candidates[Random.Range(0, candidates.Count)];
			// The nearest qualifying own fleet is chosen. <= means a later fleet at the same
			// distance wins. The target was found within 8 of a qualifying fleet, so the fleets[0]
			// starting value is always replaced.
			int minDistance = 999;
			Fleet assassinFleet = currentFaction.fleets[0];
			foreach (Fleet ownFleet in currentFaction.fleets)
			{
				if (ownFleet.commander != currentFaction.leader && ownFleet.lost == 0 && targetFleet.point.Distance(ownFleet.point) <= minDistance)
				{
					minDistance = targetFleet.point.Distance(ownFleet.point);
					assassinFleet = ownFleet;
				}
			}
			List<int> payerIds = payers[targetFactionId];
			int payerId = payerIds[Random.Range(0, payerIds.Count)];
			Faction payer = Informations.Instance.GetFaction(payerId);
			// Same gold or supply rule as case 1, with thresholds 5000 and 7000.
			bool isGold = true;
			if (payer.gold > 5000 && payer.supply > 7000)
			{
				if (Random.Range(0, 2) == 0)
				{
					isGold = false;
				}
			}
			else if (payer.supply > 7000)
			{
				isGold = false;
			}
			// Example: TotalPower 4500 gives 5500, / 200 = 27, * 100 = 2700, inside the 2000 to
			// 5000 clamp.
			int moneyCount = targetFleet.TotalPower + 1000;
			moneyCount /= 200;
			moneyCount *= 100;
			moneyCount = Mathf.Clamp(moneyCount, 2000, 5000);
			Faction targetFaction = Informations.Instance.GetFaction(targetFactionId);
			int assassinId = assassinFleet.commander;
			int targetId = targetFleet.commander;
			Commander target = Informations.Instance.GetCommander(targetId);
			Commander assassin = Informations.Instance.GetCommander(assassinId);
			// The fee and the +10 relation with the payer are applied before the attempt, so this
			// faction keeps them even if it fails.
			if (isGold)
			{
				payer.gold -= moneyCount;
				currentFaction.gold += moneyCount;
			}
			else
			{
				payer.supply -= moneyCount;
				currentFaction.supply += moneyCount;
			}
			currentFaction.ModifyRelation(payerId, 10);
			string targetFactionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			string targetName = LanguageCollect.Instance.GetMenuName(target.name);
			string assassinName = LanguageCollect.Instance.GetMenuName(assassin.name);
			// Base 50 percent, +15 if the assassin is on the assassin list, -15 if the target is.
			// The rate is therefore 35, 50 or 65.
			int successRate = 50;
			if (assassins.Contains(assassinId))
			{
				successRate += 15;
			}
			if (assassins.Contains(targetId))
			{
				successRate -= 15;
			}
			bool success = Random.Range(0, 100) < successRate;
			owner.dialogueCtrl.mask.SetActive(true);
			if (success)
			{
				// A killed commander's fleet gets lost = 3 and its last point is kept in
				// deadPoint. It is cleared from the map point and its point set to (-1, -1). It
				// loses any governor post and its map object is destroyed. The assassin gains 20
				// experience.
				targetFleet.status = 0;
				targetFleet.lost = 3;
				targetFleet.deadPoint = targetFleet.point;
				owner.GetStrategyPoint(targetFleet.point).fleet = null;
				targetFleet.point = new Point(-1, -1);
				targetFaction.RemoveGovernor(targetId);
				Object.Destroy(targetFleet.controller.gameObject);
				assassin.GetCommanderExp(20);
				owner.CreatePlanets();
				// When the victim is the player, the assassin speaks first: 4604 if the assassin
				// is commander 28 or 31, otherwise 4603.
				if (targetFactionId == Controller.playFaction)
				{
					SoundController.Instance.PlaySound("Effect/Fight/blade");
					if (assassinId == 28 || assassinId == 31)
					{
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(assassinId, LanguageCollect.Instance.GetMenuName(4604)));
					}
					else
					{
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(assassinId, LanguageCollect.Instance.GetMenuName(4603)));
					}
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2993, playerTitle, targetName)));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2994, targetName), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2989, playerTitle, targetFactionName, targetName), null, true));
				}
				break;
			}
			// On failure: 0 to 29 (30 percent) has no further effect, 30 to 69 (40 percent) costs
			// 20 relation with the victim's faction, and 70 to 99 (30 percent) also kills the
			// assassin's own fleet the same way.
			int roll = Random.Range(0, 100);
			if (roll < 30)
			{
				if (targetFactionId == Controller.playFaction)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2995, playerTitle, targetName, targetName), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2990, playerTitle, targetFactionName, targetName, targetName), null, true));
				}
			}
			else if (roll < 70)
			{
				currentFaction.ModifyRelation(targetFactionId, -20);
				if (targetFactionId == Controller.playFaction)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2996, playerTitle, factionName, assassinName, targetName, targetName)));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2079, factionName, "20"), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2991, playerTitle, factionName, assassinName, targetFactionName, targetName), null, true));
				}
			}
			else
			{
				assassinFleet.status = 0;
				assassinFleet.lost = 3;
				assassinFleet.deadPoint = assassinFleet.point;
				owner.GetStrategyPoint(assassinFleet.point).fleet = null;
				assassinFleet.point = new Point(-1, -1);
				currentFaction.RemoveGovernor(assassinId);
				Object.Destroy(assassinFleet.controller.gameObject);
				owner.CreatePlanets();
				currentFaction.ModifyRelation(targetFactionId, -20);
				if (targetFactionId == Controller.playFaction)
				{
					SoundController.Instance.PlaySound("Effect/UI/join");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2997, playerTitle, factionName, assassinName, targetName, targetName)));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2998, factionName, "20", assassinName), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2992, playerTitle, factionName, assassinName, targetFactionName, targetName), null, true));
				}
			}
			break;
		}
		case 3:
		{
			// Case 3: a fleet raids an enemy planet for gold or supply. Each candidate planet maps
			// to this faction's fleets near it.
			List<int> planetIds = new List<int>();
			Dictionary<int, List<Fleet>> fleetsByPlanet = new Dictionary<int, List<Fleet>>();
			for (int i = currentFaction.Enemies.Count - 1; i >= 0; i--)
			{
				Faction enemy = Informations.Instance.GetFaction(currentFaction.Enemies[i]);
				// Enemies that are inactive, or that hold 3000 gold or less and 5000 supply or
				// less, are skipped as not worth raiding.
				if (enemy.active != 1 || (enemy.gold <= 3000 && enemy.supply <= 5000))
				{
					continue;
				}
				foreach (int enemyPlanetId in enemy.planets)
				{
					List<Fleet> nearFleets = new List<Fleet>();
					Planet enemyPlanet = Informations.Instance.GetPlanet(enemyPlanetId);
					foreach (Fleet fleet in currentFaction.fleets)
					{
						// A raider must be on the map, not led by this faction's leader, and
						// within distance 8 of the planet.
						if (fleet.commander != currentFaction.leader && fleet.lost == 0 && fleet.point.Distance(enemyPlanet.point) <= 8)
						{
							nearFleets.Add(fleet);
						}
					}
					if (nearFleets.Count > 0)
					{
						planetIds.Add(enemyPlanetId);
						fleetsByPlanet.Add(enemyPlanetId, nearFleets);
					}
				}
			}
			int planetId = planetIds[Random.Range(0, planetIds.Count)];
			List<Fleet> candidates = fleetsByPlanet[planetId];
			Fleet raider = candidates[Random.Range(0, candidates.Count)];
			int raiderId = raider.commander;
			Commander raiderCommander = Informations.Instance.GetCommander(raiderId);
			Planet planet = Informations.Instance.GetPlanet(planetId);
			// The victim is the planet's owner, read from the planet rather than from the enemy
			// list.
			int victimId = planet.faction;
			Faction victim = Informations.Instance.GetFaction(victimId);
			// Same gold or supply rule as before, with thresholds 3000 and 5000.
			bool isGold = true;
			if (victim.gold > 3000 && victim.supply > 5000)
			{
				if (Random.Range(0, 2) == 0)
				{
					isGold = false;
				}
			}
			else if (victim.supply > 5000)
			{
				isGold = false;
			}
			// The take is the planet's trade for gold, or its industry for supply, times a random
			// 2 to 5 percent, truncated and then multiplied by 100. Example: trade 800 at 0.03
			// gives 24, so 2400. The result is kept between 1000 and 3000.
			int moneyCount = (int)(planet.trade * Random.Range(0.02f, 0.05f)) * 100;
			if (!isGold)
			{
				moneyCount = (int)(planet.industry * Random.Range(0.02f, 0.05f)) * 100;
			}
			moneyCount = Mathf.Clamp(moneyCount, 1000, 3000);
			string raiderName = LanguageCollect.Instance.GetMenuName(raiderCommander.name);
			string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
			int roll = Random.Range(0, 100);
			// The -10 relation with the victim applies whatever the outcome.
			currentFaction.ModifyRelation(victimId, -10);
			// Four outcomes: 0 to 29 takes the money with no loss, 30 to 54 takes it but damages
			// the raider, 55 to 79 only damages the raider, and 80 to 99 gains nothing.
			if (roll < 30)
			{
				if (isGold)
				{
					victim.gold -= moneyCount;
					currentFaction.gold += moneyCount;
				}
				else
				{
					victim.supply -= moneyCount;
					currentFaction.supply += moneyCount;
				}
				if (victimId == Controller.playFaction)
				{
					SoundController.Instance.PlaySound("Effect/UI/trick");
					owner.upUICtrl.ShowResource();
					if (isGold)
					{
						// When the player is robbed, the loss is also subtracted from
						// Informations.eventGold or eventSupply, and the resource bar is redrawn
						// first.
						Informations.Instance.eventGold -= moneyCount;
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3030, playerTitle, planetName, factionName, raiderName, moneyCount.ToString())));
					}
					else
					{
						Informations.Instance.eventSupply -= moneyCount;
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3031, playerTitle, planetName, factionName, raiderName, moneyCount.ToString())));
					}
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3028, playerTitle, raiderName, planetName), null, true));
				}
			}
			else if (roll < 55)
			{
				foreach (Unit unit in raider.units)
				{
					// Each unit loses 10 to 30 percent of its PowerMax, rounded down, but never
					// drops below 1. Example: PowerMax 1000 at 0.2 loses 200.
					unit.power -= (int)(unit.PowerMax * Random.Range(0.1f, 0.3f));
					if (unit.power <= 0)
					{
						unit.power = 1;
					}
				}
				if (isGold)
				{
					victim.gold -= moneyCount;
					currentFaction.gold += moneyCount;
				}
				else
				{
					victim.supply -= moneyCount;
					currentFaction.supply += moneyCount;
				}
				if (victimId == Controller.playFaction)
				{
					SoundController.Instance.PlaySound("Effect/UI/trick");
					owner.upUICtrl.ShowResource();
					if (isGold)
					{
						Informations.Instance.eventGold -= moneyCount;
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3030, playerTitle, planetName, factionName, raiderName, moneyCount.ToString())));
					}
					else
					{
						Informations.Instance.eventSupply -= moneyCount;
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3031, playerTitle, planetName, factionName, raiderName, moneyCount.ToString())));
					}
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3028, playerTitle, raiderName, planetName), null, true));
				}
			}
			else if (roll < 80)
			{
				foreach (Unit unit in raider.units)
				{
					unit.power -= (int)(unit.PowerMax * Random.Range(0.1f, 0.3f));
					if (unit.power <= 0)
					{
						unit.power = 1;
					}
				}
				if (victimId == Controller.playFaction)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3033, playerTitle, factionName, raiderName, planetName, raiderName)));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3029, playerTitle, raiderName, planetName), null, true));
				}
			}
			else if (victimId == Controller.playFaction)
			{
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3032, playerTitle, factionName, raiderName, planetName)));
			}
			else
			{
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3029, playerTitle, raiderName, planetName), null, true));
			}
			// A robbed player is told about the relation loss in every outcome.
			if (victimId == Controller.playFaction)
			{
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2079, factionName, "10"), null, true));
			}
			break;
		}
		case 4:
		{
			// Case 4: sets up a trade that is settled later through the check near the top of this
			// method. tradeLog holds five values.
			List<int> goods = new List<int>();
			goods.Add(1);
			goods.Add(2);
			goods.Add(3);
			goods.Add(4);
			goods.Add(5);
			goods.Add(6);
			goods.Add(7);
			int[] tradeLog = new int[5];
			// tradeLog[0] is 1 or 2, since the integer Range excludes 3. It decides the due month
			// below.
			tradeLog[0] = Random.Range(1, 3);
			// tradeLog[1] is one of goods 1 to 7. The goods group sets both the tier odds and the
			// price.
			tradeLog[1] = goods[Random.Range(0, goods.Count)];
			goods.Remove(tradeLog[1]);
			int roll = Random.Range(0, 100);
			// tradeLog[2] is tier 1, 2 or 3. Goods 1 to 2 roll 15/70/15 percent, goods 3 to 4 roll
			// 20/60/20, goods 5 to 6 roll 25/50/25, and good 7 rolls 30/40/30.
			if (tradeLog[1] <= 2)
			{
				if (roll < 15)
				{
					tradeLog[2] = 1;
				}
				else if (roll < 85)
				{
					tradeLog[2] = 2;
				}
				else
				{
					tradeLog[2] = 3;
				}
			}
			else if (tradeLog[1] <= 4)
			{
				if (roll < 20)
				{
					tradeLog[2] = 1;
				}
				else if (roll < 80)
				{
					tradeLog[2] = 2;
				}
				else
				{
					tradeLog[2] = 3;
				}
			}
			else if (tradeLog[1] <= 6)
			{
				if (roll < 25)
				{
					tradeLog[2] = 1;
				}
				else if (roll < 75)
				{
					tradeLog[2] = 2;
				}
				else
				{
					tradeLog[2] = 3;
				}
			}
			else if (roll < 30)
			{
				tradeLog[2] = 1;
			}
			else if (roll < 70)
			{
				tradeLog[2] = 2;
			}
			else
			{
				tradeLog[2] = 3;
			}
			// Kind 1 is due this month and kind 2 two months later. The due check already ran
			// before this case, so even kind 1 is settled on a later call.
			if (tradeLog[0] == 1)
			{
				tradeLog[3] = Controller.month;
			}
			else
			{
				tradeLog[3] = Controller.month + 2;
			}
			// tradeLog[4] is a random planet of the player's.
			tradeLog[4] = player.planets[Random.Range(0, player.planets.Count)];
			// The price is 2000, 3000, 4000 or 5000 gold by goods group, paid now. Replacing
			// tradeLog marks the trade as pending.
			int cost = 0;
			if (tradeLog[1] <= 2)
			{
				cost = 2000;
			}
			else if (tradeLog[1] <= 4)
			{
				cost = 3000;
			}
			else if (tradeLog[1] <= 6)
			{
				cost = 4000;
			}
			else
			{
				cost = 5000;
			}
			currentFaction.gold -= cost;
			currentFaction.tradeLog = tradeLog;
			break;
		}
		case 5:
		{
			// Case 5: this faction copies a unit or fort type from an enemy. These 33 type ids are
			// never taken.
			List<int> excludedTypes = new List<int>(new int[33]
			{
				1, 2, 3, 4, 5, 6, 28, 29, 30, 31,
				32, 42, 43, 44, 45, 46, 56, 57, 58, 59,
				60, 70, 71, 72, 73, 75, 80, 85, 86, 87,
				88, 90, 95
			});
			Dictionary<int, List<int>> stealableByFaction = new Dictionary<int, List<int>>();
			List<int> targetFactions = new List<int>();
			// ownTypes lists what this faction can already build or unlock: its buildable forts
			// and units plus each policy's unitPaper. Policies are fetched with 1-based indices.
			List<int> ownTypes = new List<int>();
			ownTypes.AddRange(currentFaction.buildableForts);
			ownTypes.AddRange(currentFaction.buildableUnits);
			for (int i = 0; i < Informations.policyNum; i++)
			{
				Policy policy = Informations.Instance.GetPolicy(currentFaction.policyId, i + 1);
				if (policy.unitPaper > 0 && !ownTypes.Contains(policy.unitPaper))
				{
					ownTypes.Add(policy.unitPaper);
				}
			}
			// Every enemy, active or not, offers its buildable units and forts that are neither
			// excluded nor already owned. Enemies with nothing to offer are left out.
			foreach (int enemyId in currentFaction.Enemies)
			{
				Faction enemy = Informations.Instance.GetFaction(enemyId);
				List<int> stealable = new List<int>();
				foreach (int unitType in enemy.buildableUnits)
				{
					if (!excludedTypes.Contains(unitType) && !ownTypes.Contains(unitType))
					{
						stealable.Add(unitType);
					}
				}
				foreach (int fortType in enemy.buildableForts)
				{
					if (!excludedTypes.Contains(fortType) && !ownTypes.Contains(fortType))
					{
						stealable.Add(fortType);
					}
				}
				if (stealable.Count > 0)
				{
					targetFactions.Add(enemyId);
					stealableByFaction.Add(enemyId, stealable);
				}
			}
			int targetId = targetFactions[Random.Range(0, targetFactions.Count)];
			List<int> types = stealableByFaction[targetId];
			int unitTypeId = types[Random.Range(0, types.Count)];
			UnitTypeData unitTypeData = Informations.Instance.GetUnitTypeData(unitTypeId);
			// Each cost is taken at 1.5 times and truncated, then 1000 is added, and the result is
			// kept between 4000 and 10000. Example: buildGold 2000 and buildSupply 1000 give 3000
			// + 1500 + 1000 = 5500, paid in gold.
			int cost = (int)(unitTypeData.buildGold * 1.5) + (int)(unitTypeData.buildSupply * 1.5) + 1000;
			cost = Mathf.Clamp(cost, 4000, 10000);
			string unitName = LanguageCollect.Instance.GetMenuName(unitTypeData.name);
			currentFaction.gold -= cost;
			// The type is added through AddBuildableUnits even when it came from the enemy's fort
			// list.
			currentFaction.AddBuildableUnits(unitTypeId);
			if (targetId == Controller.playFaction)
			{
				SoundController.Instance.PlaySound("Effect/UI/trick");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3071, playerTitle, factionName, unitName), null, true));
			}
			else
			{
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3070, playerTitle, factionName, unitName, unitName), null, true));
			}
			break;
		}
		case 6:
		{
			// Case 6: a gift for prestige. level is 1 to 3, and the gift's name is menu id 3082
			// plus level.
			int level = Random.Range(1, 4);
			int cost = 2000;
			int prestige = 10;
			string giftName = LanguageCollect.Instance.GetMenuName(3082 + level);
			// default covers level 1. The integer Range excludes its top, so prestige is 5 to 9
			// for 2000 gold, 11 to 19 for 3000, and 21 to 29 for 5000.
			switch (level)
			{
			default:
				cost = 2000;
				prestige = Random.Range(5, 10);
				break;
			case 2:
				cost = 3000;
				prestige = Random.Range(11, 20);
				break;
			case 3:
				cost = 5000;
				prestige = Random.Range(21, 30);
				break;
			}
			// 60 percent of the time the gold is paid and prestige is gained. Otherwise nothing is
			// paid and relation with faction 1 drops by 20.
			if (Random.Range(0, 100) < 60)
			{
				currentFaction.gold -= cost;
				currentFaction.ModifyPrestige(prestige);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3086, playerTitle, factionName, giftName, factionName), null, true));
			}
			else
			{
				currentFaction.ModifyRelation(1, -20);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3087, playerTitle, factionName, factionName), null, true));
			}
			break;
		}
		case 7:
		{
			List<int> planetIds = new List<int>();
			Dictionary<int, List<Fleet>> fleetsByPlanet = new Dictionary<int, List<Fleet>>();
			// Case 7: an agent tries to turn an enemy planet. An active enemy's planet qualifies
			// when its loyalty is under 90 or the enemy has more than one planet.
			List<Planet> targets = new List<Planet>();
			foreach (int enemyId in currentFaction.Enemies)
			{
				Faction enemy = Informations.Instance.GetFaction(enemyId);
				if (enemy.active != 1)
				{
					continue;
				}
				foreach (int enemyPlanetId in enemy.planets)
				{
					Planet enemyPlanet = Informations.Instance.GetPlanet(enemyPlanetId);
					if (enemyPlanet.loyalty < 90 || enemy.planets.Count > 1)
					{
						targets.Add(enemyPlanet);
					}
				}
			}
			// As in the other cases, a planet counts only if some fleet of this faction that is on
			// the map and not led by its leader is within distance 8. That fleet's commander
			// becomes the agent.
			foreach (Planet target in targets)
			{
				List<Fleet> nearFleets = new List<Fleet>();
				foreach (Fleet fleet in currentFaction.fleets)
				{
					if (fleet.commander != currentFaction.leader && fleet.lost == 0 && fleet.point.Distance(target.point) <= 8)
					{
						nearFleets.Add(fleet);
					}
				}
				if (nearFleets.Count > 0)
				{
					planetIds.Add(target.id);
					fleetsByPlanet.Add(target.id, nearFleets);
				}
			}
			int planetId = planetIds[Random.Range(0, planetIds.Count)];
			List<Fleet> candidates = fleetsByPlanet[planetId];
			int agentId = candidates[Random.Range(0, candidates.Count)].commander;
			Planet planet = Informations.Instance.GetPlanet(planetId);
			Commander agent = Informations.Instance.GetCommander(agentId);
			// Example: loyalty 60 and defence 400 give 300 + 400 + 500 = 1200, inside the 1000 to
			// 2500 clamp. The cost is paid in supply before the outcome is known.
			int cost = planet.loyalty * 5 + planet.defence + 500;
			cost = Mathf.Clamp(cost, 1000, 2500);
			Faction victim = Informations.Instance.GetFaction(planet.faction);
			currentFaction.supply -= cost;
			string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
			string victimName = LanguageCollect.Instance.GetMenuName(victim.name);
			// The planet changes hands when the agent's administer plus 20 reaches its loyalty and
			// the owner would keep at least one planet. Example: administer 55 against loyalty 80
			// gives 75, which fails.
			if (agent.administer + 20 >= planet.loyalty && victim.planets.Count > 1)
			{
				victim.GiveUpPlanet(planetId, factionId);
				owner.FactionFleetOut(factionId);
				owner.FactionFleetOut(victim.id);
				owner.CreatePlanets();
				owner.CreateFleets();
				if (victim.id == Controller.playFaction)
				{
					SoundController.Instance.PlaySound("Effect/UI/trick");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3104, playerTitle, planetName, planetName, factionName), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3101, playerTitle, planetName, planetName, factionName), null, true));
				}
			}
			else if (Random.Range(0, 100) < 50)
			{
				// Otherwise it is a coin flip for sabotage. Trade, industry and defence are each
				// cut to a separate random 50 to 70 percent.
				planet.trade = (int)(planet.trade * Random.Range(0.5f, 0.7f));
				planet.industry = (int)(planet.industry * Random.Range(0.5f, 0.7f));
				planet.defence = (int)(planet.defence * Random.Range(0.5f, 0.7f));
				// Loyalty falls by administer + 5, kept within 0 to 100. Example: administer 55
				// takes loyalty 80 down to 20.
				int loyaltyLoss = agent.administer + 5;
				planet.loyalty = Mathf.Clamp(planet.loyalty - loyaltyLoss, 0, 100);
				owner.CreatePlanets();
				if (victim.id == Controller.playFaction)
				{
					SoundController.Instance.PlaySound("Effect/UI/trick");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3105, playerTitle, planetName, planetName), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3102, playerTitle, planetName, victimName, planetName), null, true));
				}
			}
			else if (victim.id == Controller.playFaction)
			{
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3106, playerTitle, planetName), null, true));
			}
			else
			{
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3103, playerTitle, planetName, victimName), null, true));
			}
			break;
		}
		case 8:
		{
			// Case 8: demands on a vassal. With no vassals nothing happens.
			if (currentFaction.vassals.Count <= 0)
			{
				break;
			}
			int vassalId = currentFaction.vassals[Random.Range(0, currentFaction.vassals.Count)];
			// A vassal is picked uniformly. When the player is an active vassal, a further 30
			// percent roll replaces the pick with the player.
			if (currentFaction.vassals.Contains(Controller.playFaction) && player.active == 1 && Random.Range(0, 100) < 30)
			{
				vassalId = Controller.playFaction;
			}
			Faction vassal = Informations.Instance.GetFaction(vassalId);
			string vassalName = LanguageCollect.Instance.GetMenuName(vassal.name);
			if (vassalId != Controller.playFaction)
			{
				// An AI vassal with fewer than three planets is absorbed 20 percent of the time,
				// through IFactionFallResult and the prisoner handling. Only this faction's fleets
				// are then sent out.
				if (vassal.planets.Count < 3 && Random.Range(0, 100) < 20)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3124, playerTitle, vassalName, vassalName), null, true));
					yield return StartCoroutine(owner.IFactionFallResult(factionId, vassalId, true));
					yield return StartCoroutine(IAIPrisonerDeal(Informations.Instance.GetFaction(factionId), true));
					owner.FactionFleetOut(factionId);
					owner.CreatePlanets();
					owner.CreateFleets();
				}
				else if (currentFaction.relationTable[vassalId] >= 50)
				{
					// Otherwise a relation of 50 or more only costs 30 relation, and a lower
					// relation leads to war.
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3125, playerTitle, vassalName, vassalName), null, true));
					currentFaction.ModifyRelation(vassalId, -30);
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3126, playerTitle, vassalName, vassalName, vassalName), null, true));
					currentFaction.DeclareWar(vassalId);
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(vassalId);
					owner.CreatePlanets();
					owner.CreateFleets();
				}
				break;
			}
			// The player gets a room scene in which commander 2 presents the demand and two
			// buttons ask for the answer.
			owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
			owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
			owner.dialogueCtrl.eventShow.Show(Controller.playFaction, player.leader, playerCounsellor, player.GetChiefStaff(), 2);
			owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3107, playerTitle)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3108, playerTitle, playerLeaderName)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3109, playerTitle)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3110)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3111)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3112, playerLeaderName)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3113, playerTitle, playerName, playerName)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3114, playerName)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3115, playerTitle)));
			owner.dialogueCtrl.eventShow.Speak(2);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(2, LanguageCollect.Instance.GetMenuName(3116, playerTitle), 3175, 3176));
			// ok sets choice to 1 (accept) and cancel sets it to 0 (refuse).
			owner.dialogueCtrl.okButton.onClick.AddListener(delegate
			{
				choice = 1;
			});
			owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
			{
				choice = 0;
			});
			// Resetting choice after adding the listeners is harmless. No click is handled before
			// the next yield, so the loop waits for a real answer.
			choice = -1;
			while (choice < 0)
			{
				yield return 0;
			}
			RemoveListeners();
			if (choice > 0)
			{
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3117)));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3118, playerName), null, true));
			}
			else
			{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3119, playerName)));
				// Refusing follows the AI rule: relation 50 or more costs 30, and lower means war.
				if (currentFaction.relationTable[vassalId] >= 50)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(2, LanguageCollect.Instance.GetMenuName(3120)));
					currentFaction.ModifyRelation(vassalId, -30);
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3121, "30"), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(2, LanguageCollect.Instance.GetMenuName(3122, playerTitle)));
					currentFaction.DeclareWar(vassalId);
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(vassalId);
					owner.CreatePlanets();
					owner.CreateFleets();
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3123, "50"), null, true));
				}
			}
			owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
			yield return new WaitForSeconds(0.2f);
			owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
			// Accepting ends the game. gameOver is set, the fail music plays, message 2208 is
			// shown, and the fade-out is given the level name StartGame.
			if (choice > 0)
			{
				owner.gameOver = true;
				SoundController.Instance.PlayBackgroundMusic("Music/19Fail");
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2208), null, true));
				owner.fadeOut.SetLevelName("StartGame");
			}
			// The collection entry is granted whichever way the player answered, including after
			// game over.
			if (!Controller.eventCollections[7])
			{
				RecordController.GainEventCollection(7);
			}
			break;
		}
		case 9:
		{
			// Case 9 mirrors case 8 for allies, but submission goes through AskSubmitPeace instead
			// of a fall result.
			if (currentFaction.allies.Count <= 0)
			{
				break;
			}
			int allyId = currentFaction.allies[Random.Range(0, currentFaction.allies.Count)];
			// Same 30 percent override toward the player as for vassals.
			if (currentFaction.allies.Contains(Controller.playFaction) && player.active == 1 && Random.Range(0, 100) < 30)
			{
				allyId = Controller.playFaction;
			}
			Faction ally = Informations.Instance.GetFaction(allyId);
			string allyName = LanguageCollect.Instance.GetMenuName(ally.name);
			if (allyId != Controller.playFaction)
			{
				// An AI ally with fewer than three planets submits 30 percent of the time. Only
				// the ally's fleets are sent out before the rebuild.
				if (ally.planets.Count < 3 && Random.Range(0, 100) < 30)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3144, playerTitle, allyName, allyName), null, true));
					currentFaction.AskSubmitPeace(allyId);
					owner.FactionFleetOut(allyId);
					owner.CreatePlanets();
					owner.CreateFleets();
				}
				else if (currentFaction.relationTable[allyId] >= 50)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3145, playerTitle, allyName, allyName), null, true));
					currentFaction.ModifyRelation(allyId, -30);
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3146, playerTitle, allyName, allyName, allyName), null, true));
					currentFaction.DeclareWar(allyId);
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(allyId);
					owner.CreatePlanets();
					owner.CreateFleets();
				}
				break;
			}
			owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
			owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
			owner.dialogueCtrl.eventShow.Show(Controller.playFaction, player.leader, playerCounsellor, player.GetChiefStaff(), 2);
			owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3127, playerTitle)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3128, playerTitle, playerLeaderName)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3129, playerTitle)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3130)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3131)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3132, playerLeaderName)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3133, playerTitle, playerName, playerTitle)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3134, playerName)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(2, LanguageCollect.Instance.GetMenuName(3135, playerTitle, playerName)));
			owner.dialogueCtrl.eventShow.Speak(2);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(2, LanguageCollect.Instance.GetMenuName(3116, playerTitle), 3175, 3176));
			owner.dialogueCtrl.okButton.onClick.AddListener(delegate
			{
				choice = 1;
			});
			owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
			{
				choice = 0;
			});
			choice = -1;
			while (choice < 0)
			{
				yield return 0;
			}
			RemoveListeners();
			// Accepting here does not end the game. The player's faction submits through
			// AskSubmitPeace and play goes on.
			if (choice > 0)
			{
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3137, playerName)));
				currentFaction.AskSubmitPeace(allyId);
				owner.FactionFleetOut(allyId);
				owner.CreatePlanets();
				owner.CreateFleets();
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3138), null, true));
			}
			else
			{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3139)));
				if (currentFaction.relationTable[allyId] >= 50)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(2, LanguageCollect.Instance.GetMenuName(3140, playerTitle, playerTitle)));
					currentFaction.ModifyRelation(allyId, -30);
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3141, "30"), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(2, LanguageCollect.Instance.GetMenuName(3142, playerTitle, playerName)));
					currentFaction.DeclareWar(allyId);
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(allyId);
					owner.CreatePlanets();
					owner.CreateFleets();
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3143, "50"), null, true));
				}
			}
			owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
			yield return new WaitForSeconds(0.2f);
			owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
			// The collection entry is granted after the scene whatever the answer.
			if (!Controller.eventCollections[8])
			{
				RecordController.GainEventCollection(8);
			}
			break;
		}
		case 10:
		{
			// Case 10: this faction demands a planet from a vassal or ally holding more than one
			// planet. A faction that is both vassal and ally is listed twice, so it is twice as
			// likely to be picked.
			List<int> candidates = new List<int>();
			bool includesPlayer = false;
			// includesPlayer is set only when the player is active and passed the planet filter,
			// so the override below always yields a target with two or more planets.
			if (currentFaction.vassals.Count > 0)
			{
				foreach (int vassalId in currentFaction.vassals)
				{
					Faction vassal = Informations.Instance.GetFaction(vassalId);
					if (vassal.planets.Count > 1)
					{
						candidates.Add(vassal.id);
						if (vassalId == Controller.playFaction && player.active == 1)
						{
							includesPlayer = true;
						}
					}
				}
			}
			if (currentFaction.allies.Count > 0)
			{
				foreach (int allyId in currentFaction.allies)
				{
					Faction ally = Informations.Instance.GetFaction(allyId);
					if (ally.planets.Count > 1)
					{
						candidates.Add(ally.id);
						if (allyId == Controller.playFaction && player.active == 1)
						{
							includesPlayer = true;
						}
					}
				}
			}
			if (candidates.Count <= 0)
			{
				break;
			}
			// A uniform pick, then a 30 percent override toward the player when the player
			// qualifies.
			int targetId = candidates[Random.Range(0, candidates.Count)];
			if (includesPlayer && Random.Range(0, 100) < 30)
			{
				targetId = Controller.playFaction;
			}
			Faction target = Informations.Instance.GetFaction(targetId);
			// The demanded planet is picked uniformly from the target's planets.
			int planetId = target.planets[Random.Range(0, target.planets.Count)];
			Planet planet = Informations.Instance.GetPlanet(planetId);
			string targetName = LanguageCollect.Instance.GetMenuName(target.name);
			string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
			if (targetId != Controller.playFaction)
			{
				// An AI target hands the planet over 40 percent of the time. Otherwise relation 50
				// or more costs 30, and lower means war.
				if (target.planets.Count > 1 && Random.Range(0, 100) < 40)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3164, playerTitle, targetName, planetName), null, true));
					target.GiveUpPlanet(planetId, factionId);
					owner.FactionFleetOut(factionId);
					owner.CreatePlanets();
					owner.CreateFleets();
				}
				else if (currentFaction.relationTable[targetId] >= 50)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3165, playerTitle, targetName, planetName, targetName), null, true));
					currentFaction.ModifyRelation(targetId, -30);
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3166, playerTitle, targetName, planetName, targetName, targetName), null, true));
					currentFaction.DeclareWar(targetId);
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(targetId);
					owner.CreatePlanets();
					owner.CreateFleets();
				}
				break;
			}
			// The player's version is a scene with commander 3 speaking and two buttons, wired the
			// same way as case 8.
			owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
			owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
			owner.dialogueCtrl.eventShow.Show(Controller.playFaction, player.leader, playerCounsellor, player.GetChiefStaff(), 3);
			owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(3147, playerTitle)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3148, playerTitle, playerLeaderName)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(3, LanguageCollect.Instance.GetMenuName(3149, playerTitle)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3150)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(3, LanguageCollect.Instance.GetMenuName(3151, playerName, playerTitle)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3152)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(3, LanguageCollect.Instance.GetMenuName(3153, playerTitle, planetName, playerTitle, planetName)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3154, planetName)));
			yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(3, LanguageCollect.Instance.GetMenuName(3155, playerTitle, planetName)));
			owner.dialogueCtrl.eventShow.Speak(3);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(3, LanguageCollect.Instance.GetMenuName(3156, playerTitle, planetName), 3175, 3176));
			owner.dialogueCtrl.okButton.onClick.AddListener(delegate
			{
				choice = 1;
			});
			owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
			{
				choice = 0;
			});
			choice = -1;
			while (choice < 0)
			{
				yield return 0;
			}
			RemoveListeners();
			if (choice > 0)
			{
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3157, planetName)));
				// Accepting hands the planet over through GiveUpPlanet. Only this faction's fleets
				// go out before the rebuild.
				target.GiveUpPlanet(planetId, factionId);
				owner.FactionFleetOut(factionId);
				owner.CreatePlanets();
				owner.CreateFleets();
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3158, planetName), null, true));
			}
			else
			{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(player.leader, LanguageCollect.Instance.GetMenuName(3159, planetName, planetName)));
				if (currentFaction.relationTable[targetId] >= 50)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(3, LanguageCollect.Instance.GetMenuName(3160, playerTitle, playerTitle)));
					currentFaction.ModifyRelation(targetId, -30);
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3161, planetName, "30"), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(3, LanguageCollect.Instance.GetMenuName(3162, playerTitle, playerName)));
					currentFaction.DeclareWar(targetId);
					owner.FactionFleetOut(factionId);
					owner.FactionFleetOut(targetId);
					owner.CreatePlanets();
					owner.CreateFleets();
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3163, planetName, "50"), null, true));
				}
			}
			owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
			yield return new WaitForSeconds(0.2f);
			owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
			if (!Controller.eventCollections[9])
			{
				RecordController.GainEventCollection(9);
			}
			break;
		}
		case 11:
		{
			// Case 11: an assassin in this faction's own service strikes without a payer or a fee.
			// Each target fleet is keyed by its commander id.
			List<Fleet> targetFleets = new List<Fleet>();
			Dictionary<int, List<Fleet>> assassinsByTarget = new Dictionary<int, List<Fleet>>();
			foreach (int enemyId in currentFaction.Enemies)
			{
				Faction enemy = Informations.Instance.GetFaction(enemyId);
				for (int k = enemy.fleets.Count - 1; k >= 0; k--)
				{
					List<Fleet> nearFleets = new List<Fleet>();
					if (enemy.fleets[k].lost == 0)
					{
						foreach (Fleet ownFleet in currentFaction.fleets)
						{
							// Only own fleets whose commander is on the assassin list count, and
							// they must be on the map, not led by the leader, and within distance
							// 8 of an on-map enemy fleet.
							if (ownFleet.commander != currentFaction.leader && ownFleet.lost == 0 && assassins.Contains(ownFleet.commander) && enemy.fleets[k].point.Distance(ownFleet.point) <= 8)
							{
								nearFleets.Add(ownFleet);
							}
						}
					}
					if (nearFleets.Count > 0)
					{
						targetFleets.Add(enemy.fleets[k]);
						assassinsByTarget.Add(enemy.fleets[k].commander, nearFleets);
					}
				}
			}
			// The target is picked uniformly, then the assassin uniformly from the fleets that can
			// reach it.
			Fleet targetFleet = targetFleets[Random.Range(0, targetFleets.Count)];
			List<Fleet> candidates = assassinsByTarget[targetFleet.commander];
			Fleet assassinFleet = candidates[Random.Range(0, candidates.Count)];
			int targetId = targetFleet.commander;
			int assassinId = assassinFleet.commander;
			Commander target = Informations.Instance.GetCommander(targetId);
			Commander assassin = Informations.Instance.GetCommander(assassinId);
			int targetFactionId = targetFleet.faction;
			Faction targetFaction = Informations.Instance.GetFaction(targetFactionId);
			string targetName = LanguageCollect.Instance.GetMenuName(target.name);
			string assassinName = LanguageCollect.Instance.GetMenuName(assassin.name);
			string targetFactionName = LanguageCollect.Instance.GetMenuName(targetFaction.name);
			// The assassin is always on the list here, so the rate is 65 percent, or 50 when the
			// target is on it too.
			int successRate = 50;
			if (assassins.Contains(assassinId))
			{
				successRate += 15;
			}
			if (assassins.Contains(targetId))
			{
				successRate -= 15;
			}
			bool success = Random.Range(0, 100) < successRate;
			owner.dialogueCtrl.mask.SetActive(true);
			// Success kills the target fleet as in case 2: lost = 3, deadPoint kept, map point
			// freed, object destroyed, governor post removed and 20 experience to the assassin.
			if (success)
			{
				targetFleet.status = 0;
				targetFleet.lost = 3;
				targetFleet.deadPoint = targetFleet.point;
				owner.GetStrategyPoint(targetFleet.point).fleet = null;
				targetFleet.point = new Point(-1, -1);
				Object.Destroy(targetFleet.controller.gameObject);
				targetFaction.RemoveGovernor(targetId);
				assassin.GetCommanderExp(20);
				owner.CreatePlanets();
				if (targetFactionId == Controller.playFaction)
				{
					SoundController.Instance.PlaySound("Effect/Fight/blade");
					if (assassinId == 28 || assassinId == 31)
					{
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(assassinId, LanguageCollect.Instance.GetMenuName(4604)));
					}
					else
					{
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(assassinId, LanguageCollect.Instance.GetMenuName(4603)));
					}
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2993, playerTitle, targetName)));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2994, targetName), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2989, playerTitle, targetFactionName, targetName), null, true));
				}
				break;
			}
			// Failure uses case 2's split: 30 percent nothing, 40 percent -20 relation with the
			// target's faction, and 30 percent the assassin's fleet is lost as well.
			int roll = Random.Range(0, 100);
			if (roll < 30)
			{
				if (targetFactionId == Controller.playFaction)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2995, playerTitle, targetName, targetName), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2990, playerTitle, targetFactionName, targetName, targetName), null, true));
				}
			}
			else if (roll < 70)
			{
				currentFaction.ModifyRelation(targetFactionId, -20);
				if (targetFactionId == Controller.playFaction)
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2996, playerTitle, factionName, assassinName, targetName, targetName)));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2079, factionName, "20"), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2991, playerTitle, factionName, assassinName, targetFactionName, targetName), null, true));
				}
			}
			else
			{
				assassinFleet.status = 0;
				assassinFleet.lost = 3;
				assassinFleet.deadPoint = assassinFleet.point;
				owner.GetStrategyPoint(assassinFleet.point).fleet = null;
				assassinFleet.point = new Point(-1, -1);
				currentFaction.RemoveGovernor(assassinId);
				Object.Destroy(assassinFleet.controller.gameObject);
				owner.CreatePlanets();
				currentFaction.ModifyRelation(targetFactionId, -20);
				if (targetFactionId == Controller.playFaction)
				{
					SoundController.Instance.PlaySound("Effect/UI/join");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2997, playerTitle, factionName, assassinName, targetName, targetName)));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2998, factionName, "20", assassinName), null, true));
				}
				else
				{
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCounsellor, LanguageCollect.Instance.GetMenuName(2992, playerTitle, factionName, assassinName, targetFactionName, targetName), null, true));
				}
			}
			break;
		}
		}
	}
}
