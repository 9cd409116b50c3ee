/*
 * Runs one AI faction's monthly diplomacy pass as a Unity coroutine. For each other active faction
 * it sorts the pair into overlord and vassal, vassal and overlord, allies, enemies or neutrals,
 * then rolls weighted chances for gifts, requests, planet demands, annexation, war proposals,
 * independence, alliance breaks, submission demands, peace offers, war declarations and alliances.
 * When the other faction is the player's, the exchange plays in an event panel with dialogue and,
 * for proposals, a yes/no prompt awaited frame by frame. Otherwise the matching Check* method
 * decides and the player's counsellor reports the outcome. Results are written into the shared
 * Faction objects, so later targets in the same pass see them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Walks every other faction once on behalf of factionId. It must run through StartCoroutine,
	/// because it yields for dialogue coroutines, timed panel slides and player clicks, and can
	/// stay suspended indefinitely while a prompt is open. Each target goes through one nested
	/// branch chosen by suzerain and alliance or enemy status, and at most one event fires per
	/// target. A completed event either ends that target's checks with continue or sits at the end
	/// of an else-if chain. The only early exit from the whole pass is the player accepting
	/// annexation.
	/// </summary>
	private IEnumerator ICheckAIDiplomacy(int factionId)
	{
		Faction faction = Informations.Instance.GetFaction(factionId);
		Commander leader = Informations.Instance.GetCommander(faction.leader);
		// GetChiefStaff and GetCounsellor give character ids that are later passed to
		// eventShow.Show and the Talk calls as speakers. The acting faction's counsellor usually
		// delivers money matters, its chief of staff territorial and war matters, and its leader
		// (leader.id or faction.leader) peace, bowing down, alliances and anything a vassal says
		// to its overlord.
		int chiefStaff = faction.GetChiefStaff();
		int counsellor = faction.GetCounsellor();
		// Localized names are resolved once here and reused as format arguments. GetMenuName is
		// called throughout with a text id followed by the values that fill that text.
		string leaderName = LanguageCollect.Instance.GetMenuName(leader.name);
		string leaderTitle = LanguageCollect.Instance.GetMenuName(faction.leaderTitle);
		string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
		// The player's faction is looked up even when the player takes no part. Outcomes between
		// two AI factions are narrated to the player by the player's counsellor, with playerTitle
		// as the first argument of that text.
		Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
		string playerTitle = LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle);
		// Shared result slot for every yes/no prompt in this method. The OK and Cancel delegates
		// close over this local and write 1 or 0. Each prompt resets it to -1 before polling, so a
		// 0 or 1 left over from an earlier prompt cannot end a later wait at once.
		int answer = 0;

		// Visits faction ids 1 through factionNum - 1 in ascending order; with factionNum 8 that
		// is ids 1..7. Each target is handled completely, including any player dialogue, before
		// the next target is read. Changes made for an earlier target, such as a declared war or a
		// planet handover, are already visible when the next one is checked.
		for (int i = 1; i < Informations.factionNum; i++)
		{
			Faction targetFaction = Informations.Instance.GetFaction(i);
			// Skips the acting faction itself and any faction whose active flag is not 1, so no
			// relation entries are seeded for them.
			if (targetFaction.id != factionId && targetFaction.active == 1)
			{
				// Relation entries are created lazily and in pairs. When the acting faction has no
				// entry for the target, both directions are seeded with InitRelation, so every
				// relationTable[...] read below, in either direction, finds a key.
				if (!faction.relationTable.ContainsKey(targetFaction.id))
				{
					faction.relationTable.Add(targetFaction.id, faction.InitRelation(targetFaction.id));
					targetFaction.relationTable.Add(factionId, targetFaction.InitRelation(factionId));
				}
				// The target's speakers and names are read for each target. targetCounsellor opens
				// every player-facing scene, the target's leader answers, and targetChiefStaff
				// poses the yes/no question in war proposals.
				Commander targetCommander = Informations.Instance.GetCommander(targetFaction.leader);
				int targetChiefStaff = targetFaction.GetChiefStaff();
				int targetCounsellor = targetFaction.GetCounsellor();
				string targetLeaderName = LanguageCollect.Instance.GetMenuName(targetCommander.name);
				string targetLeaderTitle = LanguageCollect.Instance.GetMenuName(targetFaction.leaderTitle);
				string targetName = LanguageCollect.Instance.GetMenuName(targetFaction.name);

				//封臣规则
				if (targetFaction.suzerain > 0)
				{
					// Only the target's own overlord acts in this branch. A target whose suzerain
					// is some other faction still takes this outer branch, so the else-if branches
					// below are skipped and this faction produces no event with it at all.
					if (targetFaction.suzerain == factionId)
					{
						// Overlord's gift of gold to its vassal. It needs more than 20000 in the
						// acting treasury and under 3000 in the vassal's. The chance is 5 in 100,
						// doubled to 10 when the vassal's relation toward this faction is below
						// 90. Random.Range(0, 100) on ints yields 0..99, so a roll under 10 is
						// exactly a 10% chance.
						if (faction.gold > 20000 && targetFaction.gold < 3000)
						{
							int probability = 5;
							if (targetFaction.relationTable[factionId] < 90)
							{
								probability = 10;
							}
							if (UnityEngine.Random.Range(0, 100) < probability)
							{
								// The offer amount and the relation change are computed before any
								// dialogue, so the player sees the gift as news and is never
								// asked. The returned relationAdd is only used to fill the event
								// text.
								int offerGold = faction.GetOfferGold();
								int relationAdd = faction.OfferGoldModifyRelation(targetFaction.id);
								// Branches on whether the recipient is the human player. The
								// player gets a full scene in the event panel; any other recipient
								// only produces a one-line counsellor report to the player.
								if (targetFaction.id == Controller.playFaction)
								{
									// Opening sequence shared by every scene. The panel is snapped
									// to menuTransformUp, activated, given both sides' speakers,
									// and slid to menuTransformCenter over 0.2 s. The last
									// argument to Show is the character who then speaks for the
									// acting faction; here it is the counsellor.
									owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
									owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
									// The 0.5 s wait is longer than the 0.2 s slide, so the first
									// line of dialogue appears once the panel has settled in the
									// centre.
									yield return new WaitForSeconds(0.5f);

									// Each line is awaited with yield return StartCoroutine, so
									// the next speaker starts only after the previous line has
									// finished.
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3851, targetLeaderTitle, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3852)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3853, targetName, targetLeaderTitle, offerGold.ToString(), targetName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3854, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3855, factionName, offerGold.ToString(), relationAdd.ToString())));
									// ShowResource runs once the gift text has been shown,
									// redrawing the upper resource bar after the offer calls made
									// before the scene.
									owner.upUICtrl.ShowResource();

									// Closing sequence shared by every scene. The panel slides
									// back up over 0.2 s and the coroutine waits the same 0.2 s so
									// the slide completes before the panel and the dialogue mask
									// are hidden.
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
									yield return new WaitForSeconds(0.2f);
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
									owner.dialogueCtrl.mask.gameObject.SetActive(false);
								}
								else
								{
									// An AI recipient is not consulted, because a gift needs no
									// consent. The player's counsellor just reports it.
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3856, playerTitle, factionName, targetName)));
								}
								// A completed gift ends this target's turn, so the supply gift and
								// the requests below cannot also fire for the same vassal in this
								// pass. A failed roll instead falls through to the next check.
								continue;
							}
						}
						// The supply gift mirrors the gold gift, with the same 20000 and 3000
						// thresholds and the same 5 or 10 percent chance. It is tried only when no
						// gold gift went out to this target.
						if (faction.supply > 20000 && targetFaction.supply < 3000)
						{
							int probability = 5;
							if (targetFaction.relationTable[factionId] < 90)
							{
								probability = 10;
							}
							if (UnityEngine.Random.Range(0, 100) < probability)
							{
								int offerSupply = faction.GetOfferSupply();
								int relationAdd = faction.OfferSupplyModifyRelation(targetFaction.id);
								if (targetFaction.id == Controller.playFaction)
								{
									owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
									owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
									yield return new WaitForSeconds(0.5f);

									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3857, targetLeaderTitle, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3858)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3859, targetName, targetLeaderTitle, offerSupply.ToString(), targetName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3860, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3861, factionName, offerSupply.ToString(), relationAdd.ToString())));
									owner.upUICtrl.ShowResource();

									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
									yield return new WaitForSeconds(0.2f);
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
									owner.dialogueCtrl.mask.gameObject.SetActive(false);
								}
								else
								{
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3862, playerTitle, factionName, targetName)));
								}
								continue;
							}
						}
						// Overlord asks its vassal for gold: acting treasury under 20000, vassal's
						// over 10000, and a 15% roll. The roll comes last in the condition, so it
						// is only drawn when both thresholds pass. This check heads an else-if
						// chain, so at most one of the gold request, supply request, planet demand
						// or annexation runs per target.
						if (faction.gold < 20000 && targetFaction.gold > 10000 && UnityEngine.Random.Range(0, 100) < 15)
						{
							if (targetFaction.id == Controller.playFaction)
							{
								// The requested amount comes from the vassal's GetOfferGold, since
								// the vassal is the side that would give.
								int offerGold = targetFaction.GetOfferGold();
								owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
								owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
								yield return new WaitForSeconds(0.5f);

								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3887, targetLeaderTitle, factionName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3888)));
								// TalkTwoButton is awaited first and the handlers are attached
								// after it. No frame passes between these statements and the
								// polling loop, so a click cannot be missed between showing the
								// prompt and listening for it.
								yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(counsellor, LanguageCollect.Instance.GetMenuName(3889, factionName, targetLeaderTitle, targetName, offerGold.ToString())));
								owner.dialogueCtrl.okButton.onClick.AddListener(delegate
								{
									answer = 1;
								});
								owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
								{
									answer = 0;
								});

								// The loop polls once per frame until a handler writes 0 or 1.
								// Nothing else ends it, so the whole diplomacy pass stays paused
								// until the player answers.
								answer = -1;
								while (answer < 0)
								{
									yield return 0;
								}
								// RemoveListeners runs as soon as the answer is in, before the
								// next prompt adds its own pair of delegates to the same buttons.
								RemoveListeners();
								// The click sound plays once per answered prompt, after the
								// handlers have been dealt with.
								SoundController.Instance.PlaySound("Effect/UI/buttonH");

								// An answer of 1 (OK) makes the vassal side call
								// OfferGoldModifyRelation toward the overlord, and the returned
								// change goes into the text. Any other value is a refusal that
								// lowers the vassal's relation toward the overlord by 10, the same
								// "10" shown in the event text.
								if (answer > 0)
								{
									int relationAdd = targetFaction.OfferGoldModifyRelation(factionId);
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3890)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3891, factionName, offerGold.ToString(), relationAdd.ToString())));
									// ShowResource follows only the accepting path; the refusing
									// path changes only the relation.
									owner.upUICtrl.ShowResource();
								}
								else
								{
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3892)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3893, factionName, "10")));
								}

								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
								yield return new WaitForSeconds(0.2f);
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
								owner.dialogueCtrl.mask.gameObject.SetActive(false);
							}
							else
							{
								// AI vassal: CheckAskGold returning 0 means agreement, and the
								// vassal calls OfferGoldModifyRelation toward the overlord. Any
								// other result costs 10 relation. Either way the player's
								// counsellor reports which one happened.
								if (faction.CheckAskGold(targetFaction.id) == 0)
								{
									// The return value is dropped here; only the player-facing
									// path shows the relation change as a number.
									targetFaction.OfferGoldModifyRelation(factionId);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3894, playerTitle, factionName, targetName)));
								}
								else
								{
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3895, playerTitle, factionName, targetName)));
								}
							}
						}
						else if (faction.supply < 20000 && targetFaction.supply > 10000 && UnityEngine.Random.Range(0, 100) < 15)
						{
							// The supply request mirrors the gold request: acting supply under
							// 20000, vassal's supply over 10000, a 15% roll, and 10 relation lost
							// on refusal. It is reached only when the gold request's thresholds or
							// roll failed.
							if (targetFaction.id == Controller.playFaction)
							{
								int offerSupply = targetFaction.GetOfferSupply();
								owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
								owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
								yield return new WaitForSeconds(0.5f);

								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3896, targetLeaderTitle, factionName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3897)));
								yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(counsellor, LanguageCollect.Instance.GetMenuName(3898, factionName, targetLeaderTitle, targetName, offerSupply.ToString())));
								owner.dialogueCtrl.okButton.onClick.AddListener(delegate
								{
									answer = 1;
								});
								owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
								{
									answer = 0;
								});

								answer = -1;
								while (answer < 0)
								{
									yield return 0;
								}
								RemoveListeners();
								SoundController.Instance.PlaySound("Effect/UI/buttonH");

								if (answer > 0)
								{
									int relationAdd = targetFaction.OfferSupplyModifyRelation(factionId);
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3899)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3900, factionName, offerSupply.ToString(), relationAdd.ToString())));
									owner.upUICtrl.ShowResource();
								}
								else
								{
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3901)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3902, factionName, "10")));
								}

								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
								yield return new WaitForSeconds(0.2f);
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
								owner.dialogueCtrl.mask.gameObject.SetActive(false);
							}
							else
							{
								// Same acceptance rule as for gold: a 0 from CheckAskSupply means
								// acceptance.
								if (faction.CheckAskSupply(targetFaction.id) == 0)
								{
									targetFaction.OfferSupplyModifyRelation(factionId);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3903, playerTitle, factionName, targetName)));
								}
								else
								{
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3904, playerTitle, factionName, targetName)));
								}
							}
						}
						else if (faction.TotalAlliancePower() > 50000 && faction.planets.Count * 2000 + faction.TotalAlliancePower() > (targetFaction.planets.Count * 2000 + targetFaction.TotalPower()) * 3)
						{
							// Reached when the overlord's alliance power exceeds 50000 and its
							// planets*2000 plus alliance power is more than three times the
							// vassal's planets*2000 plus own power. Example: 5 planets and 60000
							// give 70000; a vassal with 2 planets and 15000 gives 19000, times 3
							// is 57000, so the test passes. A planet demand then also needs the
							// vassal to hold more than one planet and a 3% roll to pass.
							if (targetFaction.planets.Count > 1 && UnityEngine.Random.Range(0, 100) < 3)
							{
								// The demanded planet is the one GetNearestTargetPlanet picks
								// among the vassal's holdings for this faction. Its localized name
								// fills every line of the exchange.
								int offerPlanetId = faction.GetNearestTargetPlanet(targetFaction.id);
								Planet offerPlanet = Informations.Instance.GetPlanet(offerPlanetId);
								string planetName = LanguageCollect.Instance.GetMenuName(offerPlanet.name);
								if (targetFaction.id == Controller.playFaction)
								{
									owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
									// The chief of staff, not the counsellor, represents the
									// overlord in territorial demands; the last argument of Show
									// and the speaker of the prompt are the same character.
									owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, chiefStaff);
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
									yield return new WaitForSeconds(0.5f);

									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3941, targetLeaderTitle, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3942)));
									yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(chiefStaff, LanguageCollect.Instance.GetMenuName(3943, targetName, planetName, targetName, planetName, targetName)));
									owner.dialogueCtrl.okButton.onClick.AddListener(delegate
									{
										answer = 1;
									});
									owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
									{
										answer = 0;
									});

									answer = -1;
									while (answer < 0)
									{
										yield return 0;
									}
									RemoveListeners();
									SoundController.Instance.PlaySound("Effect/UI/buttonH");
									// Acceptance hands the planet over with GiveUpPlanet and
									// raises the vassal's relation by 20; refusal lowers it by 10.
									// Both figures match the ones written into the event text.
									if (answer > 0)
									{
										targetFaction.GiveUpPlanet(offerPlanetId, factionId);
										targetFaction.ModifyRelation(factionId, 20);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3944, planetName)));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3945, factionName, planetName, "20")));
										// After the ownership change, both factions' fleets go
										// through FactionFleetOut, and then the planet and fleet
										// objects are rebuilt with CreatePlanets and CreateFleets.
										owner.FactionFleetOut(targetFaction.id);
										owner.FactionFleetOut(factionId);
										owner.CreatePlanets();
										owner.CreateFleets();
									}
									else
									{
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3946, planetName)));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3947, factionName, planetName, "10")));
									}

									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
									yield return new WaitForSeconds(0.2f);
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
									owner.dialogueCtrl.mask.gameObject.SetActive(false);
								}
								else
								{
									// AI vassal: CheckAskPlanet returning 0 gives up the planet
									// with the same +20 relation and rebuild as the player's
									// acceptance. Any other result costs 10 relation.
									if (faction.CheckAskPlanet(offerPlanetId, targetFaction.id) == 0)
									{
										targetFaction.GiveUpPlanet(offerPlanetId, factionId);
										targetFaction.ModifyRelation(factionId, 20);
										// The report is spoken after the handover and before the
										// rebuild.
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3948, playerTitle, factionName, targetName, planetName)));
										owner.FactionFleetOut(targetFaction.id);
										owner.FactionFleetOut(factionId);
										owner.CreatePlanets();
										owner.CreateFleets();
									}
									else
									{
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3949, playerTitle, factionName, targetName, planetName)));
									}
								}
							}
							else if (UnityEngine.Random.Range(0, 100) < 2)
							{
								// Annexation attempt. It is reached when the planet demand was not
								// taken, because the vassal holds a single planet or the 3% roll
								// failed, and then a 2% roll passes. A planet is picked uniformly
								// with Random.Range(0, Count); with 4 planets the index is 0..3.
								int offerPlanetId = targetFaction.planets[UnityEngine.Random.Range(0, targetFaction.planets.Count)];
								Planet offerPlanet = Informations.Instance.GetPlanet(offerPlanetId);
								string planetName = LanguageCollect.Instance.GetMenuName(offerPlanet.name);
								if (targetFaction.id == Controller.playFaction)
								{
									owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
									owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, chiefStaff);
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
									yield return new WaitForSeconds(0.5f);

									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4011, targetLeaderTitle, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4012)));
									yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(chiefStaff, LanguageCollect.Instance.GetMenuName(4013, targetLeaderTitle, factionName, targetName, factionName)));
									owner.dialogueCtrl.okButton.onClick.AddListener(delegate
									{
										answer = 1;
									});
									owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
									{
										answer = 0;
									});

									answer = -1;
									while (answer < 0)
									{
										yield return 0;
									}
									RemoveListeners();
									SoundController.Instance.PlaySound("Effect/UI/buttonH");

									// If the player agrees to annexation the game ends. The
									// background music switches, the outcome text is shown,
									// owner.gameOver is set, a last EventShort runs with its extra
									// arguments, and the level to load is set to StartGame. yield
									// break then ends this coroutine, so later factions in the
									// loop are not processed and the closing slide below is not
									// reached.
									if (answer > 0)
									{
										SoundController.Instance.PlayBackgroundMusic("Music/19Fail");
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4014, targetName, factionName)));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4015, factionName)));
										owner.gameOver = true;
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2208), null, true));
										owner.fadeOut.SetLevelName("StartGame");

										yield break;
									}
									else
									{
										// Refusing annexation costs 20 relation, twice the penalty
										// for a refused request.
										targetFaction.ModifyRelation(factionId, -20);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4016, targetName)));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4017, factionName)));
									}

									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
									yield return new WaitForSeconds(0.2f);
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
									owner.dialogueCtrl.mask.gameObject.SetActive(false);
								}
								else
								{
									// AI vassal: CheckAnnex returning 0 passes the merge to
									// owner.IFactionFallResult, with the acting faction's id first
									// and the vassal's second, then runs IAIPrisonerDeal for the
									// acting faction, re-read by id, before the rebuild. The
									// player hears about it only afterwards.
									if (faction.CheckAnnex(targetFaction.id) == 0)
									{
										yield return StartCoroutine(owner.IFactionFallResult(faction.id, targetFaction.id, true));
										yield return StartCoroutine(IAIPrisonerDeal(Informations.Instance.GetFaction(factionId), true));
										// On this path only the acting faction goes through
										// FactionFleetOut before the planets and fleets are
										// rebuilt.
										owner.FactionFleetOut(factionId);
										owner.CreatePlanets();
										owner.CreateFleets();
										// The report comes after the merge and rebuild, so the map
										// already reflects the result when the counsellor speaks.
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4018, playerTitle, factionName, targetName)));
									}
									else
									{
										targetFaction.ModifyRelation(factionId, -20);
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4019, playerTitle, factionName, targetName, targetName)));
									}
								}
							}
						}
					}
				}
				else if (faction.suzerain == targetFaction.id)
				{
					// The acting faction is the target's vassal. Gifts up to the overlord use the
					// same 20000 and 3000 thresholds and the same 5 or 10 percent chance as gifts
					// down.
					if (faction.gold > 20000 && targetFaction.gold < 3000)
					{
						int probability = 5;
						if (targetFaction.relationTable[factionId] < 90)
						{
							probability = 10;
						}
						if (UnityEngine.Random.Range(0, 100) < probability)
						{
							int offerGold = faction.GetOfferGold();
							int relationAdd = faction.OfferGoldModifyRelation(targetFaction.id);
							if (targetFaction.id == Controller.playFaction)
							{
								owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
								// From here the acting faction's leader speaks in person:
								// faction.leader is the last argument to Show and the speaker of
								// the offer, and leaderName appears in the target counsellor's
								// opening line.
								owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, faction.leader);
								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
								yield return new WaitForSeconds(0.5f);

								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4029, targetLeaderTitle, factionName, leaderName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4030)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(4031, targetName, offerGold.ToString(), factionName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4032, factionName)));
								yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4033, factionName, offerGold.ToString(), relationAdd.ToString())));
								owner.upUICtrl.ShowResource();

								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
								yield return new WaitForSeconds(0.2f);
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
								owner.dialogueCtrl.mask.gameObject.SetActive(false);
							}
							else
							{
								yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4034, playerTitle, factionName, targetName)));
							}
							// As with the overlord's gifts, a completed gift ends this target's
							// checks.
							continue;
						}
					}
					// The supply gift to the overlord is tried only when the gold gift did not
					// happen.
					if (faction.supply > 20000 && targetFaction.supply < 3000)
					{
						int probability = 5;
						if (targetFaction.relationTable[factionId] < 90)
						{
							probability = 10;
						}
						if (UnityEngine.Random.Range(0, 100) < probability)
						{
							int offerSupply = faction.GetOfferSupply();
							int relationAdd = faction.OfferSupplyModifyRelation(targetFaction.id);
							if (targetFaction.id == Controller.playFaction)
							{
								owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
								owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, faction.leader);
								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
								yield return new WaitForSeconds(0.5f);

								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4035, targetLeaderTitle, factionName, leaderName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4036)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(4037, targetName, offerSupply.ToString(), factionName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4038, factionName)));
								yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4039, factionName, offerSupply.ToString(), relationAdd.ToString())));
								owner.upUICtrl.ShowResource();

								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
								yield return new WaitForSeconds(0.2f);
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
								owner.dialogueCtrl.mask.gameObject.SetActive(false);
							}
							else
							{
								yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4040, playerTitle, factionName, targetName)));
							}
							continue;
						}
					}
					// Vassal asks its overlord for gold. Its treasury must be under 3000, stricter
					// than the overlord's 20000 limit, the overlord's above 10000, and the roll is
					// only 5%. This heads an else-if chain, so at most one of the gold request,
					// supply request, war proposal or independence runs per target.
					if (faction.gold < 3000 && targetFaction.gold > 10000 && UnityEngine.Random.Range(0, 100) < 5)
					{
						if (targetFaction.id == Controller.playFaction)
						{
							int offerGold = targetFaction.GetOfferGold();
							owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
							owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
							owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, faction.leader);
							owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
							yield return new WaitForSeconds(0.5f);

							yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4041, targetLeaderTitle, factionName, leaderName)));
							yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4042)));
							// The vassal's leader makes the request directly. The OK and Cancel
							// handling and the 10-point penalty for refusal follow the same
							// pattern as the overlord's requests.
							yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, LanguageCollect.Instance.GetMenuName(4043, factionName, targetLeaderTitle, offerGold.ToString())));
							owner.dialogueCtrl.okButton.onClick.AddListener(delegate
							{
								answer = 1;
							});
							owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
							{
								answer = 0;
							});

							answer = -1;
							while (answer < 0)
							{
								yield return 0;
							}
							RemoveListeners();
							SoundController.Instance.PlaySound("Effect/UI/buttonH");

							if (answer > 0)
							{
								int relationAdd = targetFaction.OfferGoldModifyRelation(factionId);
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4044)));
								yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4045, factionName, offerGold.ToString(), relationAdd.ToString())));
								owner.upUICtrl.ShowResource();
							}
							else
							{
								targetFaction.ModifyRelation(factionId, -10);
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4046, leaderName)));
								yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4047, factionName, "10")));
							}

							owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
							yield return new WaitForSeconds(0.2f);
							owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
							owner.dialogueCtrl.mask.gameObject.SetActive(false);
						}
						else
						{
							if (faction.CheckAskGold(targetFaction.id) == 0)
							{
								targetFaction.OfferGoldModifyRelation(factionId);
								yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4048, playerTitle, factionName, targetName)));
							}
							else
							{
								targetFaction.ModifyRelation(factionId, -10);
								yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4049, playerTitle, factionName, targetName)));
							}
						}

					}
					else if (faction.supply < 3000 && targetFaction.supply > 10000 && UnityEngine.Random.Range(0, 100) < 5)
					{
						// Supply request from the vassal: supply under 3000, the overlord's above
						// 10000, and a 5% roll. It shares text ids with the gold request and fills
						// them with offerSupply.
						if (targetFaction.id == Controller.playFaction)
						{
							int offerSupply = targetFaction.GetOfferSupply();
							owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
							owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
							owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, faction.leader);
							owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
							yield return new WaitForSeconds(0.5f);

							yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4041, targetLeaderTitle, factionName, leaderName)));
							yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4042)));
							yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, LanguageCollect.Instance.GetMenuName(4043, factionName, targetLeaderTitle, offerSupply.ToString())));
							owner.dialogueCtrl.okButton.onClick.AddListener(delegate
							{
								answer = 1;
							});
							owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
							{
								answer = 0;
							});

							answer = -1;
							while (answer < 0)
							{
								yield return 0;
							}
							RemoveListeners();
							SoundController.Instance.PlaySound("Effect/UI/buttonH");

							if (answer > 0)
							{
								int relationAdd = targetFaction.OfferSupplyModifyRelation(factionId);
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4044)));
								yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4045, factionName, offerSupply.ToString(), relationAdd.ToString())));
								owner.upUICtrl.ShowResource();
							}
							else
							{
								targetFaction.ModifyRelation(factionId, -10);
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4046, leaderName)));
								yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4047, factionName, "10")));
							}

							owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
							yield return new WaitForSeconds(0.2f);
							owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
							owner.dialogueCtrl.mask.gameObject.SetActive(false);
						}
						else
						{
							if (faction.CheckAskSupply(targetFaction.id) == 0)
							{
								targetFaction.OfferSupplyModifyRelation(factionId);
								yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4048, playerTitle, factionName, targetName)));
							}
							else
							{
								targetFaction.ModifyRelation(factionId, -10);
								yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4049, playerTitle, factionName, targetName)));
							}
						}

					}
					else if (targetFaction.Enemies.Count < 3)
					{
						// War proposal. The vassal suggests that its overlord fight a third
						// faction, but only when the overlord has fewer than 3 entries in Enemies.
						List<int> canWar = new List<int>();
						for (int j = 0; j < Informations.factionNum; j++)
						{
							Faction candidate = Informations.Instance.GetFaction(j);
							// Candidates are scanned from id 0. Each must be active, have no
							// suzerain, not be this vassal's overlord, be neither an ally nor an
							// enemy of the overlord, and have no remaining peaceTime with it.
							if (candidate.active == 1 && candidate.suzerain <= 0 && candidate.id != faction.suzerain &&
							    !targetFaction.allies.Contains(candidate.id) && !targetFaction.enemies.Contains(candidate.id) &&
							    targetFaction.peaceTime[candidate.id] <= 0)
							{
								canWar.Add(candidate.id);
							}
						}
						// An empty list skips the roll. Otherwise there is a 3% chance, and then
						// one candidate is picked uniformly. When there is no candidate or the
						// roll fails, the independence check below is tried instead.
						if (canWar.Count > 0 && UnityEngine.Random.Range(0, 100) < 3)
						{
							// The chosen faction's localized name fills every line of the
							// proposal.
							int offerFactionId = canWar[UnityEngine.Random.Range(0, canWar.Count)];
							Faction offerFaction = Informations.Instance.GetFaction(offerFactionId);
							string offerFactionName = LanguageCollect.Instance.GetMenuName(offerFaction.name);
							if (targetFaction.id == Controller.playFaction)
							{
								owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
								owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, faction.leader);
								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
								yield return new WaitForSeconds(0.5f);

								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4711, targetLeaderTitle, factionName, leaderName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4712)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(4713, targetLeaderTitle, offerFactionName, targetName, offerFactionName)));
								// The player's own chief of staff poses the yes/no question, so
								// the prompt comes from the player's side rather than from the
								// proposing vassal.
								yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(targetChiefStaff, LanguageCollect.Instance.GetMenuName(4714, targetLeaderTitle, factionName, offerFactionName)));
								owner.dialogueCtrl.okButton.onClick.AddListener(delegate
								{
									answer = 1;
								});
								owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
								{
									answer = 0;
								});

								answer = -1;
								while (answer < 0)
								{
									yield return 0;
								}
								RemoveListeners();
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								// On acceptance the vassal's relation toward the overlord rises by
								// 20, the overlord declares war on the chosen faction, and both
								// warring sides' fleets and the map are rebuilt. A refusal costs
								// 10 of the overlord's relation toward the vassal.
								if (answer > 0)
								{
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4715, factionName, offerFactionName)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4716, offerFactionName, factionName, "20", offerFactionName, "50")));
									faction.ModifyRelation(targetFaction.id, 20);
									targetFaction.DeclareWar(offerFactionId);
									owner.FactionFleetOut(offerFactionId);
									owner.FactionFleetOut(targetFaction.id);
									owner.CreateFleets();
									owner.CreatePlanets();
								}
								else
								{
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4717, leaderName)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4718, factionName, factionName, "10")));
								}

								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
								yield return new WaitForSeconds(0.2f);
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
								owner.dialogueCtrl.mask.gameObject.SetActive(false);
							}
							else
							{
								// AI overlord: CheckProposalForWar returning 0 means war is
								// declared. The report differs when the chosen enemy is the
								// player, who also gets an event line. On refusal it is the
								// vassal's relation toward the overlord that drops by 10, whereas
								// on the player path the overlord's relation toward the vassal
								// drops.
								if (faction.CheckProposalForWar(targetFaction.id, offerFactionId) == 0)
								{
									if (Controller.playFaction != offerFactionId)
									{
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4719, playerTitle, targetName, factionName, offerFactionName)));
									}
									else
									{
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4721, playerTitle, targetName, factionName, targetName)));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4722, targetName, targetName, "50")));
									}
									// The same +20 relation and declaration as the player's
									// acceptance, applied after the report.
									faction.ModifyRelation(targetFaction.id, 20);
									targetFaction.DeclareWar(offerFactionId);
									owner.FactionFleetOut(offerFactionId);
									owner.FactionFleetOut(targetFaction.id);
									owner.CreateFleets();
									owner.CreatePlanets();
								}
								else
								{
									if (Controller.playFaction != offerFactionId)
									{
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4720, playerTitle, factionName, targetName, offerFactionName)));
									}
									else
									{
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4723, playerTitle, factionName, targetName)));
									}
									faction.ModifyRelation(targetFaction.id, -10);
								}
							}
						}
						else if (faction.relationTable[targetFaction.id] < leader.PersonalityDValue(targetFaction.leader) + 30 &&
						         (faction.planets.Count * 2000 + faction.TotalPower()) * 1.5 > targetFaction.planets.Count * 2000 + targetFaction.TotalPower() &&
						         UnityEngine.Random.Range(0, 100) < 15)
						{
							// Independence. It needs the vassal's relation toward its overlord
							// below the leaders' PersonalityDValue plus 30, (own planets*2000 +
							// own power)*1.5 above the overlord's planets*2000 + power, and a 15%
							// roll. Example: 3 planets and 10000 power give 16000*1.5 = 24000,
							// enough against an overlord at 20000.
							if (targetFaction.id == Controller.playFaction)
							{
								owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
								owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, faction.leader);
								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
								yield return new WaitForSeconds(0.5f);

								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4059, targetLeaderTitle, factionName, leaderName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4060)));
								yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, LanguageCollect.Instance.GetMenuName(4061, targetLeaderTitle, factionName, factionName, targetName, targetName)));
								owner.dialogueCtrl.okButton.onClick.AddListener(delegate
								{
									answer = 1;
								});
								owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
								{
									answer = 0;
								});

								answer = -1;
								while (answer < 0)
								{
									yield return 0;
								}
								RemoveListeners();
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								// Either answer ends the vassalage: OK leads to IndependencePeace
								// and Cancel to IndependenceWar, each followed by the fleet and
								// map rebuild. The player's choice only decides which of the two
								// happens.
								if (answer > 0)
								{
									// leaderTitle is the acting faction's title, used by the
									// overlord in its reply.
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4062, leaderTitle, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4063, factionName, "20")));
									faction.IndependencePeace();
									owner.FactionFleetOut(targetFaction.id);
									owner.FactionFleetOut(factionId);
									owner.CreatePlanets();
									owner.CreateFleets();
								}
								else
								{
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4064, leaderTitle)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4065, factionName, "50")));
									faction.IndependenceWar();
									owner.FactionFleetOut(targetFaction.id);
									owner.FactionFleetOut(factionId);
									owner.CreatePlanets();
									owner.CreateFleets();
								}

								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
								yield return new WaitForSeconds(0.2f);
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
								owner.dialogueCtrl.mask.gameObject.SetActive(false);
							}
							else
							{
								// AI overlord: CheckIndependence chooses between the peaceful and
								// the warlike outcome. The report text differs when the player is
								// also a vassal of the same overlord.
								if (faction.CheckIndependence())
								{
									if (playerFaction.suzerain == targetFaction.id)
									{
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4068, playerTitle, factionName, targetName)));
									}
									else
									{
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4066, playerTitle, factionName, targetName)));
									}
									// IndependencePeace and IndependenceWar are called on the
									// acting faction with no arguments.
									faction.IndependencePeace();
									owner.FactionFleetOut(targetFaction.id);
									owner.FactionFleetOut(factionId);
									owner.CreatePlanets();
									owner.CreateFleets();
								}
								else
								{
									if (playerFaction.suzerain == targetFaction.id)
									{
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4069, playerTitle, factionName, targetName, factionName)));
									}
									else
									{
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4067, playerTitle, factionName, targetName)));
									}
									faction.IndependenceWar();
									owner.FactionFleetOut(targetFaction.id);
									owner.FactionFleetOut(factionId);
									owner.CreatePlanets();
									owner.CreateFleets();
								}
							}
						}
					}
				}
				else if (faction.suzerain <= 0)
				{
					// The acting faction has no overlord. The rest splits on whether the target
					// lists it among its allies. Factions that are vassals of someone other than
					// the target never get this far, so they have no events with third parties.
					if (targetFaction.allies.Contains(factionId))
					{
						// Gifts to an ally use the same thresholds, chances and continue as gifts
						// to a vassal, with the counsellor speaking.
						if (faction.gold > 20000 && targetFaction.gold < 3000)
						{
							int probability = 5;
							if (targetFaction.relationTable[factionId] < 90)
							{
								probability = 10;
							}
							if (UnityEngine.Random.Range(0, 100) < probability)
							{
								int offerGold = faction.GetOfferGold();
								int relationAdd = faction.OfferGoldModifyRelation(targetFaction.id);
								if (targetFaction.id == Controller.playFaction)
								{
									owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
									owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
									yield return new WaitForSeconds(0.5f);

									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3863, targetLeaderTitle, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3864)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3865, targetName, offerGold.ToString(), targetName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3866, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3867, factionName, offerGold.ToString(), relationAdd.ToString())));
									owner.upUICtrl.ShowResource();

									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
									yield return new WaitForSeconds(0.2f);
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
									owner.dialogueCtrl.mask.gameObject.SetActive(false);
								}
								else
								{
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3868, playerTitle, factionName, targetName)));
								}
								// The same one-event-per-target rule as for the vassal gifts.
								continue;
							}
						}
						if (faction.supply > 20000 && targetFaction.supply < 3000)
						{
							int probability = 5;
							if (targetFaction.relationTable[factionId] < 90)
							{
								probability = 10;
							}
							if (UnityEngine.Random.Range(0, 100) < probability)
							{
								int offerSupply = faction.GetOfferSupply();
								int relationAdd = faction.OfferSupplyModifyRelation(targetFaction.id);
								if (targetFaction.id == Controller.playFaction)
								{
									owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
									owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
									yield return new WaitForSeconds(0.5f);

									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3869, targetLeaderTitle, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3870)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3871, targetName, offerSupply.ToString(), targetName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3872, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3873, factionName, offerSupply.ToString(), relationAdd.ToString())));
									owner.upUICtrl.ShowResource();

									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
									yield return new WaitForSeconds(0.2f);
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
									owner.dialogueCtrl.mask.gameObject.SetActive(false);
								}
								else
								{
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3874, playerTitle, factionName, targetName)));
								}
								continue;
							}
						}
						// Requests between allies: own gold under 5000 against the ally's over
						// 10000 with a 10% roll, then supply with the same numbers. A refusal
						// costs 10 relation as elsewhere.
						if (faction.gold < 5000 && targetFaction.gold > 10000 && UnityEngine.Random.Range(0, 100) < 10)
						{
							if (targetFaction.id == Controller.playFaction)
							{
								int offerGold = targetFaction.GetOfferGold();
								owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
								owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
								yield return new WaitForSeconds(0.5f);

								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3905, targetLeaderTitle, factionName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3906)));
								yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(counsellor, LanguageCollect.Instance.GetMenuName(3907, factionName, targetLeaderTitle, targetName, offerGold.ToString())));
								owner.dialogueCtrl.okButton.onClick.AddListener(delegate
								{
									answer = 1;
								});
								owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
								{
									answer = 0;
								});

								answer = -1;
								while (answer < 0)
								{
									yield return 0;
								}
								RemoveListeners();
								SoundController.Instance.PlaySound("Effect/UI/buttonH");

								if (answer > 0)
								{
									int relationAdd = targetFaction.OfferGoldModifyRelation(factionId);
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3908)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3909, factionName, offerGold.ToString(), relationAdd.ToString())));
									owner.upUICtrl.ShowResource();
								}
								else
								{
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3910)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3911, factionName, "10")));
								}

								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
								yield return new WaitForSeconds(0.2f);
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
								owner.dialogueCtrl.mask.gameObject.SetActive(false);
							}
							else
							{
								if (faction.CheckAskGold(targetFaction.id) == 0)
								{
									targetFaction.OfferGoldModifyRelation(factionId);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3912, playerTitle, factionName, targetName)));
								}
								else
								{
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3913, playerTitle, factionName, targetName)));
								}
							}
						}
						else if (faction.supply < 5000 && targetFaction.supply > 10000 && UnityEngine.Random.Range(0, 100) < 10)
						{
							if (targetFaction.id == Controller.playFaction)
							{
								int offerSupply = targetFaction.GetOfferSupply();
								owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
								owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
								yield return new WaitForSeconds(0.5f);

								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3914, targetLeaderTitle, factionName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3915)));
								yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(counsellor, LanguageCollect.Instance.GetMenuName(3916, factionName, targetLeaderTitle, targetName, offerSupply.ToString())));
								owner.dialogueCtrl.okButton.onClick.AddListener(delegate
								{
									answer = 1;
								});
								owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
								{
									answer = 0;
								});

								answer = -1;
								while (answer < 0)
								{
									yield return 0;
								}
								RemoveListeners();
								SoundController.Instance.PlaySound("Effect/UI/buttonH");

								if (answer > 0)
								{
									int relationAdd = targetFaction.OfferSupplyModifyRelation(factionId);
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3917)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3918, factionName, offerSupply.ToString(), relationAdd.ToString())));
									owner.upUICtrl.ShowResource();
								}
								else
								{
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3919)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3920, factionName, "10")));
								}

								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
								yield return new WaitForSeconds(0.2f);
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
								owner.dialogueCtrl.mask.gameObject.SetActive(false);
							}
							else
							{
								if (faction.CheckAskSupply(targetFaction.id) == 0)
								{
									targetFaction.OfferSupplyModifyRelation(factionId);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3921, playerTitle, factionName, targetName)));
								}
								else
								{
									targetFaction.ModifyRelation(factionId, -10);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3922, playerTitle, factionName, targetName)));
								}
							}
						}
						else if (faction.Enemies.Count == 0 && faction.relationTable[targetFaction.id] < leader.PersonalityDValue(targetFaction.leader) + 20 &&
						         faction.planets.Count * 2000 + faction.TotalAlliancePower() > targetFaction.planets.Count * 2000 + targetFaction.TotalAlliancePower() &&
						         UnityEngine.Random.Range(0, 100) < 10)
						{
							// Breaking the alliance. It happens only when the acting faction has
							// no entries in Enemies, its relation toward the ally is below
							// PersonalityDValue plus 20, its planets*2000 plus alliance power
							// beats the ally's, and a 10% roll passes. There is no prompt in
							// either path.
							if (targetFaction.id == Controller.playFaction)
							{
								owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
								owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
								yield return new WaitForSeconds(0.5f);

								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3996, targetLeaderTitle, factionName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3997)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3998, targetLeaderTitle, targetName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3999, factionName)));
								yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4000, factionName)));
								// BreakUp runs after the scene's last line, so the player has no
								// chance to refuse.
								faction.BreakUp(targetFaction.id);

								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
								yield return new WaitForSeconds(0.2f);
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
								owner.dialogueCtrl.mask.gameObject.SetActive(false);
							}
							else
							{
								// For an AI ally, BreakUp runs before the counsellor's report.
								faction.BreakUp(targetFaction.id);
								yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4001, playerTitle, factionName, targetName)));
							}
						}
						else if (faction.TotalAlliancePower() > 50000 && faction.planets.Count * 2000 + faction.TotalAlliancePower() > (targetFaction.planets.Count * 2000 + targetFaction.TotalAlliancePower()) * 2 && UnityEngine.Random.Range(0, 100) < 3)
						{
							// Demand that the ally submit: alliance power over 50000, planets*2000
							// plus alliance power more than double the ally's, and a 3% roll.
							// Example: 4 planets and 52000 give 60000; an ally with 2 planets and
							// 24000 gives 28000*2 = 56000, so the test passes.
							if (targetFaction.id == Controller.playFaction)
							{
								targetFaction.GetOfferSupply();
								owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
								owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, chiefStaff);
								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
								yield return new WaitForSeconds(0.5f);

								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4002, targetLeaderTitle, factionName)));
								yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4003)));
								yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(chiefStaff, LanguageCollect.Instance.GetMenuName(4004, targetLeaderTitle, factionName, targetName, factionName)));
								owner.dialogueCtrl.okButton.onClick.AddListener(delegate
								{
									answer = 1;
								});
								owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
								{
									answer = 0;
								});

								answer = -1;
								while (answer < 0)
								{
									yield return 0;
								}
								RemoveListeners();
								SoundController.Instance.PlaySound("Effect/UI/buttonH");

								// Acceptance calls AskSubmitPeace on the acting faction and
								// rebuilds the map; refusal lowers the ally's relation by 20.
								if (answer > 0)
								{
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4005, targetName, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4006, factionName)));
									faction.AskSubmitPeace(targetFaction.id);
									owner.FactionFleetOut(factionId);
									owner.FactionFleetOut(targetFaction.id);
									owner.CreateFleets();
									owner.CreatePlanets();
								}
								else
								{
									targetFaction.ModifyRelation(factionId, -20);
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4007, targetName)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4008, factionName)));
								}

								owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
								yield return new WaitForSeconds(0.2f);
								owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
								owner.dialogueCtrl.mask.gameObject.SetActive(false);
							}
							else
							{
								// AI ally: CheckAskSubmitPeace returning 0 means submission. The
								// counsellor's text is picked by the target's standing with the
								// player, checked in this order: the player's overlord, an enemy,
								// an ally, or none of these.
								if (faction.CheckAskSubmitPeace(targetFaction.id) == 0)
								{
									if (playerFaction.suzerain == targetFaction.id)
									{
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4070, playerTitle, targetName, factionName)));
									}
									else if (playerFaction.enemies.Contains(targetFaction.id))
									{
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4071, playerTitle, targetName, factionName)));
									}
									else if (playerFaction.allies.Contains(targetFaction.id))
									{
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4072, playerTitle, targetName, factionName)));
									}
									else
									{
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4009, playerTitle, factionName, targetName)));
									}
									faction.AskSubmitPeace(targetFaction.id);
									owner.FactionFleetOut(factionId);
									owner.FactionFleetOut(targetFaction.id);
									owner.CreateFleets();
									owner.CreatePlanets();
								}
								else
								{
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4010, playerTitle, factionName, targetName, targetName)));
								}
							}
						}
						else
						{
							// Bowing down to a far stronger ally. The ally's alliance power must
							// exceed 50000 and its planets*2000 plus alliance power must be over
							// three times the acting faction's. The chance is 2%, raised to 5%
							// when the acting faction has enemies and its own power is under
							// 10000.
							if (targetFaction.TotalAlliancePower() > 50000 && targetFaction.planets.Count * 2000 + targetFaction.TotalAlliancePower() > (faction.planets.Count * 2000 + faction.TotalAlliancePower()) * 3)
							{
								int probability = 2;
								if (faction.enemies.Count > 0 && faction.TotalPower() < 10000)
								{
									probability = 5;
								}

								if (UnityEngine.Random.Range(0, 100) < probability)
								{
									if (targetFaction.id == Controller.playFaction)
									{
										owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
										owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
										// The acting faction's leader speaks in person when bowing
										// down.
										owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, leader.id);
										owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
										yield return new WaitForSeconds(0.5f);

										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4020, targetLeaderTitle, factionName, leaderName)));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4021)));
										yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(leader.id, LanguageCollect.Instance.GetMenuName(4022, targetLeaderTitle, targetName)));
										owner.dialogueCtrl.okButton.onClick.AddListener(delegate
										{
											answer = 1;
										});
										owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
										{
											answer = 0;
										});

										answer = -1;
										while (answer < 0)
										{
											yield return 0;
										}
										RemoveListeners();
										SoundController.Instance.PlaySound("Effect/UI/buttonH");

										// Only acceptance changes anything: BowDown and the
										// rebuild. Unlike most refused proposals, a refusal leaves
										// relations unchanged.
										if (answer > 0)
										{
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4023, leaderTitle, factionName)));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4024, factionName)));
											// BowDown is called with the stronger ally's id,
											// followed by the usual fleet and map rebuild.
											faction.BowDown(targetFaction.id);
											owner.FactionFleetOut(factionId);
											owner.FactionFleetOut(targetFaction.id);
											owner.CreateFleets();
											owner.CreatePlanets();
										}
										else
										{
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4025, factionName)));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4026, factionName)));
										}

										owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
										yield return new WaitForSeconds(0.2f);
										owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
										owner.dialogueCtrl.mask.gameObject.SetActive(false);
									}
									else
									{
										// AI ally: CheckBowDown is used as a bool here, and true
										// means it accepts. The report text is chosen by the
										// acting faction's standing with the player.
										if (faction.CheckBowDown(targetFaction.id))
										{
											if (playerFaction.suzerain == factionId)
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4070, playerTitle, factionName, targetName)));
											}
											else if (playerFaction.enemies.Contains(factionId))
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4071, playerTitle, factionName, targetName)));
											}
											else if (playerFaction.allies.Contains(factionId))
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4072, playerTitle, factionName, targetName)));
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4027, playerTitle, factionName, targetName)));
											}
											faction.BowDown(targetFaction.id);
											owner.FactionFleetOut(factionId);
											owner.FactionFleetOut(targetFaction.id);
											owner.CreateFleets();
											owner.CreatePlanets();
										}
										else
										{
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4028, playerTitle, factionName, targetName, targetName)));
										}
									}
									// A successful bow-down roll ends this target's turn whatever
									// the answer, so the war request below is skipped; a failed
									// roll falls through to it.
									continue;
								}
							}

							// Asking the ally to join an existing war. It is tried only when the
							// acting faction has enemies; a non-empty candidate list and a 5% roll
							// then pick one of them at random.
							if (faction.enemies.Count > 0)
							{
								List<int> canWar = new List<int>();
								foreach (int enemyId in faction.enemies)
								{
									// A candidate enemy must not already be at war with the ally,
									// allied with it, or its vassal, and must have no remaining
									// peaceTime with the ally.
									if (!targetFaction.enemies.Contains(enemyId) && !targetFaction.allies.Contains(enemyId) &&
									    !targetFaction.vassals.Contains(enemyId) && targetFaction.peaceTime[enemyId] <= 0)
									{
										canWar.Add(enemyId);
									}
								}
								if (canWar.Count > 0 && UnityEngine.Random.Range(0, 100) < 5)
								{
									int offerFactionId = canWar[UnityEngine.Random.Range(0, canWar.Count)];
									Faction offerFaction = Informations.Instance.GetFaction(offerFactionId);
									string offerFactionName = LanguageCollect.Instance.GetMenuName(offerFaction.name);
									if (targetFaction.id == Controller.playFaction)
									{
										owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
										owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
										owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, chiefStaff);
										owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
										yield return new WaitForSeconds(0.5f);

										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4680, targetLeaderTitle, factionName)));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4681)));
										// The acting faction's chief of staff names the enemy, and
										// then the player's own chief of staff asks for the
										// decision.
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(4682, targetLeaderTitle, offerFactionName, targetName, offerFactionName)));
										yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(targetChiefStaff, LanguageCollect.Instance.GetMenuName(4683, targetLeaderTitle, factionName, offerFactionName)));
										owner.dialogueCtrl.okButton.onClick.AddListener(delegate
										{
											answer = 1;
										});
										owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
										{
											answer = 0;
										});

										answer = -1;
										while (answer < 0)
										{
											yield return 0;
										}
										RemoveListeners();
										SoundController.Instance.PlaySound("Effect/UI/buttonH");
										// Acceptance raises the acting faction's relation toward
										// the ally by 30, more than the +20 after a vassal's
										// proposal, and makes the ally declare war. Refusal costs
										// 10 of the ally's relation.
										if (answer > 0)
										{
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4684, offerFactionName)));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4685, offerFactionName, factionName, "30", offerFactionName, "50")));
											faction.ModifyRelation(targetFaction.id, 30);
											targetFaction.DeclareWar(offerFactionId);
											owner.FactionFleetOut(offerFactionId);
											owner.FactionFleetOut(targetFaction.id);
											owner.CreateFleets();
											owner.CreatePlanets();
										}
										else
										{
											targetFaction.ModifyRelation(factionId, -10);
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4686)));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4687, factionName, factionName, "10")));
										}

										owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
										yield return new WaitForSeconds(0.2f);
										owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
										owner.dialogueCtrl.mask.gameObject.SetActive(false);
									}
									else
									{
										// AI ally: CheckAskForWar returning 0 means it joins. As
										// in the vassal case, the report changes when the player
										// is the enemy in question, and a refusal lowers the
										// acting faction's relation toward the ally.
										if (faction.CheckAskForWar(targetFaction.id, offerFactionId) == 0)
										{
											if (Controller.playFaction != offerFactionId)
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4688, playerTitle, targetName, factionName, offerFactionName)));
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4690, playerTitle, factionName, targetName, targetName)));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4691, targetName, targetName, "50")));
											}
											faction.ModifyRelation(targetFaction.id, 30);
											targetFaction.DeclareWar(offerFactionId);
											owner.FactionFleetOut(offerFactionId);
											owner.FactionFleetOut(targetFaction.id);
											owner.CreateFleets();
											owner.CreatePlanets();
										}
										else
										{
											if (Controller.playFaction != offerFactionId)
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4689, playerTitle, factionName, targetName, offerFactionName)));
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4692, playerTitle, factionName, targetName)));
											}
											faction.ModifyRelation(targetFaction.id, -10);
										}
									}
								}
							}
						}
					}
					else
					{
						// Not allied: the target is either at war with the acting faction or
						// neither its ally nor its enemy.
						if (targetFaction.enemies.Contains(factionId))
						{
							// Peace offer from the losing side: own power under 10000, twice its
							// planets*2000 plus alliance power still under the enemy's, and a 10%
							// roll. Example: 2 planets and 6000 alliance power give 10000*2 =
							// 20000, so an enemy above 20000 qualifies.
							if (faction.TotalPower() < 10000 && (faction.planets.Count * 2000 + faction.TotalAlliancePower()) * 2 < (targetFaction.planets.Count * 2000 + targetFaction.TotalAlliancePower()) && UnityEngine.Random.Range(0, 100) < 10)
							{
								// AICheckMakePeace picks the terms before anyone is asked. The
								// switches below handle values 1 to 4 (gold, supply, a planet,
								// bowing down, judging by what each case does). Any other value
								// matches no case, so the player only sees the opening lines.
								int peaceTerm = faction.AICheckMakePeace();
								if (targetFaction.id == Controller.playFaction)
								{
									owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
									// The acting faction's leader leads the peace talks, and
									// leaderTitle appears in the enemy's replies.
									owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, leader.id);
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
									yield return new WaitForSeconds(0.5f);

									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3950, targetLeaderTitle, factionName, leaderName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3951)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(leader.id, LanguageCollect.Instance.GetMenuName(3952, targetLeaderTitle, targetName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3953, leaderTitle)));
									// Each case repeats the prompt and polling pattern with its
									// own text. break leaves the switch so the shared closing
									// sequence below runs.
									switch (peaceTerm)
									{
										case 1:
											// The gold figure is half the acting treasury clamped
											// to 3000..10000. Gold 4000 gives 2000, raised to
											// 3000; 12000 gives 6000; 30000 gives 15000, capped at
											// 10000.
											int needGold = Mathf.Clamp((int)(faction.gold * 0.5), 3000, 10000);
											yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(leader.id, LanguageCollect.Instance.GetMenuName(3954, targetName, needGold.ToString(), targetName)));
											owner.dialogueCtrl.okButton.onClick.AddListener(delegate
											{
												answer = 1;
											});
											owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
											{
												answer = 0;
											});

											answer = -1;
											while (answer < 0)
											{
												yield return 0;
											}
											RemoveListeners();
											SoundController.Instance.PlaySound("Effect/UI/buttonH");

											if (answer > 0)
											{
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3955, leaderTitle)));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3956, factionName, needGold.ToString())));
												// MakePeace receives only the term code, so needGold
												// here is used only for the text. Acceptance also
												// refreshes the resource bar.
												faction.MakePeace(targetFaction.id, 1);
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
												owner.upUICtrl.ShowResource();
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3957, leaderTitle)));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3958, factionName)));
											}
											break;
										case 2:
											// The supply figure uses the same halve-then-clamp
											// rule on supply; 9000 gives 4500.
											int needSupply = Mathf.Clamp((int)(faction.supply * 0.5), 3000, 10000);
											yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(leader.id, LanguageCollect.Instance.GetMenuName(3959, targetName, needSupply.ToString(), targetName)));
											owner.dialogueCtrl.okButton.onClick.AddListener(delegate
											{
												answer = 1;
											});
											owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
											{
												answer = 0;
											});

											answer = -1;
											while (answer < 0)
											{
												yield return 0;
											}
											RemoveListeners();
											SoundController.Instance.PlaySound("Effect/UI/buttonH");

											if (answer > 0)
											{
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3960, leaderTitle)));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3961, factionName, needSupply.ToString())));
												faction.MakePeace(targetFaction.id, 2);
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
												owner.upUICtrl.ShowResource();
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3962, leaderTitle)));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3963, factionName)));
											}
											break;
										case 3:
											// Term 3 names the planet that the enemy's
											// GetNearestTargetPlanet picks toward the acting
											// faction. Only its name is shown, and MakePeace is
											// again passed just the term code.
											int offerPlanetId = targetFaction.GetNearestTargetPlanet(factionId);
											string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(offerPlanetId).name);

											yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(leader.id, LanguageCollect.Instance.GetMenuName(3964, targetName, planetName, targetName)));
											owner.dialogueCtrl.okButton.onClick.AddListener(delegate
											{
												answer = 1;
											});
											owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
											{
												answer = 0;
											});

											answer = -1;
											while (answer < 0)
											{
												yield return 0;
											}
											RemoveListeners();
											SoundController.Instance.PlaySound("Effect/UI/buttonH");

											if (answer > 0)
											{
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3965, leaderTitle)));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3966, factionName, planetName)));
												faction.MakePeace(targetFaction.id, 3);
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
												owner.upUICtrl.ShowResource();
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3967, leaderTitle)));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3968, factionName)));
											}
											break;
										case 4:
											// Term 4 asks the player to accept the acting faction
											// bowing down. Acceptance calls BowDown, not
											// MakePeace.
											yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(leader.id, LanguageCollect.Instance.GetMenuName(3969, targetName, targetName)));
											owner.dialogueCtrl.okButton.onClick.AddListener(delegate
											{
												answer = 1;
											});
											owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
											{
												answer = 0;
											});

											answer = -1;
											while (answer < 0)
											{
												yield return 0;
											}
											RemoveListeners();
											SoundController.Instance.PlaySound("Effect/UI/buttonH");

											if (answer > 0)
											{
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3970, leaderTitle)));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3971, factionName)));
												faction.BowDown(targetFaction.id);
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreatePlanets();
												owner.CreateFleets();
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3972, factionName, leaderTitle)));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3973, factionName)));
											}
											break;
									}

									// The panel is closed after the switch, so all four terms
									// share one closing sequence.
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
									yield return new WaitForSeconds(0.2f);
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
									owner.dialogueCtrl.mask.gameObject.SetActive(false);
								}
								else
								{
									// AI enemy: for terms 1 to 3, peace is made only when
									// CheckMakePeace returns the same code that AICheckMakePeace
									// chose; a different code is treated as a refusal. The amount
									// for the report is computed before MakePeace runs, from the
									// treasury as it stood.
									switch (peaceTerm)
									{
										case 1:
											if (faction.CheckMakePeace(targetFaction.id) == peaceTerm)
											{
												int needGold = Mathf.Clamp((int)(faction.gold * 0.5), 3000, 10000);
												faction.MakePeace(targetFaction.id, 1);
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
												// The report is spoken after MakePeace and the
												// rebuild.
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3974, playerTitle, factionName, targetName, needGold.ToString())));
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3978, playerTitle, factionName, targetName, targetName)));
											}
											break;
										case 2:
											if (faction.CheckMakePeace(targetFaction.id) == peaceTerm)
											{
												int needSupply = Mathf.Clamp((int)(faction.supply * 0.5), 3000, 10000);
												faction.MakePeace(targetFaction.id, 2);
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3975, playerTitle, factionName, targetName, needSupply.ToString())));
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3978, playerTitle, factionName, targetName, targetName)));
											}
											break;
										case 3:
											if (faction.CheckMakePeace(targetFaction.id) == peaceTerm)
											{
												int offerPlanetId = targetFaction.GetNearestTargetPlanet(factionId);
												string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(offerPlanetId).name);
												faction.MakePeace(targetFaction.id, 3);
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3976, playerTitle, factionName, targetName, planetName)));
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3978, playerTitle, factionName, targetName, targetName)));
											}
											break;
										case 4:
											// Term 4 for an AI enemy is decided by the leaders'
											// PersonalityDValue alone. At 20 or less the bow-down
											// happens; above 20 the shared refusal text is
											// reported.
											if (leader.PersonalityDValue(targetFaction.leader) <= 20)
											{
												if (playerFaction.suzerain == factionId)
												{
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4070, playerTitle, factionName, targetName)));
												}
												else if (playerFaction.enemies.Contains(factionId))
												{
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4071, playerTitle, factionName, targetName)));
												}
												else if (playerFaction.allies.Contains(factionId))
												{
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4072, playerTitle, factionName, targetName)));
												}
												else
												{
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3977, playerTitle, factionName, targetName)));
												}
												faction.BowDown(targetFaction.id);
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreatePlanets();
												owner.CreateFleets();
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3978, playerTitle, factionName, targetName, targetName)));
											}
											break;
									}
								}
							}
						}
						else
						{
							// Neither allied nor at war. First the code looks for a shared enemy,
							// and the nested loops stop at the first id found in both enemy lists.
							bool isFoundCommonTarget = false;
							foreach (int ownEnemyId in faction.enemies)
							{
								foreach (int enemyId in targetFaction.enemies)
								{
									if (ownEnemyId == enemyId)
									{
										isFoundCommonTarget = true;
										break;
									}
								}

								// This second break leaves the outer loop once the inner loop has
								// found a match.
								if (isFoundCommonTarget)
								{
									break;
								}
							}

							// Gifts to a neutral need a shared enemy plus the usual 20000 and 3000
							// thresholds, at a flat 5%. There is no continue here; the else-if
							// chain alone keeps the later checks from running.
							if (isFoundCommonTarget && faction.gold > 20000 && targetFaction.gold < 3000 && UnityEngine.Random.Range(0, 100) < 5)
							{
								// As with the other gifts, the offer is applied before the scene,
								// and the player only watches.
								int offerGold = faction.GetOfferGold();
								int relationAdd = faction.OfferGoldModifyRelation(targetFaction.id);
								if (targetFaction.id == Controller.playFaction)
								{
									owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
									owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
									yield return new WaitForSeconds(0.5f);

									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3875, targetLeaderTitle, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3876)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3877, targetName, offerGold.ToString(), targetName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3878, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3879, factionName, offerGold.ToString(), relationAdd.ToString())));
									owner.upUICtrl.ShowResource();

									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
									yield return new WaitForSeconds(0.2f);
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
									owner.dialogueCtrl.mask.gameObject.SetActive(false);
								}
								else
								{
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3880, playerTitle, factionName, targetName)));
								}
							}
							else if (isFoundCommonTarget && faction.supply > 20000 && targetFaction.supply < 3000 && UnityEngine.Random.Range(0, 100) < 5)
							{
								int offerSupply = faction.GetOfferSupply();
								int relationAdd = faction.OfferSupplyModifyRelation(targetFaction.id);
								if (targetFaction.id == Controller.playFaction)
								{
									owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
									owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
									yield return new WaitForSeconds(0.5f);

									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3881, targetLeaderTitle, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3882)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3883, targetName, offerSupply.ToString(), targetName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3884, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3885, factionName, offerSupply.ToString(), relationAdd.ToString())));
									owner.upUICtrl.ShowResource();

									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
									yield return new WaitForSeconds(0.2f);
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
									owner.dialogueCtrl.mask.gameObject.SetActive(false);
								}
								else
								{
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3886, playerTitle, factionName, targetName)));
								}
							}
							else if (faction.gold < 5000 && targetFaction.gold > 10000 && UnityEngine.Random.Range(0, 100) < 5)
							{
								// Requests to a neutral: own gold under 5000 against the neutral's
								// over 10000 at 5%, then the supply version. No shared enemy is
								// needed.
								if (targetFaction.id == Controller.playFaction)
								{
									int offerGold = targetFaction.GetOfferGold();
									owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
									owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
									yield return new WaitForSeconds(0.5f);

									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3923, targetLeaderTitle, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3924)));
									yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(counsellor, LanguageCollect.Instance.GetMenuName(3925, factionName, targetLeaderTitle, targetName, offerGold.ToString())));
									owner.dialogueCtrl.okButton.onClick.AddListener(delegate
									{
										answer = 1;
									});
									owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
									{
										answer = 0;
									});

									answer = -1;
									while (answer < 0)
									{
										yield return 0;
									}
									RemoveListeners();
									SoundController.Instance.PlaySound("Effect/UI/buttonH");

									if (answer > 0)
									{
										int relationAdd = targetFaction.OfferGoldModifyRelation(factionId);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3926)));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3927, factionName, offerGold.ToString(), relationAdd.ToString())));
										owner.upUICtrl.ShowResource();
									}
									else
									{
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3928)));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3929, factionName, "10")));
									}

									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
									yield return new WaitForSeconds(0.2f);
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
									owner.dialogueCtrl.mask.gameObject.SetActive(false);
								}
								else
								{
									if (faction.CheckAskGold(targetFaction.id) == 0)
									{
										targetFaction.OfferGoldModifyRelation(factionId);
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3930, playerTitle, factionName, targetName)));
									}
									else
									{
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3931, playerTitle, factionName, targetName)));
									}
								}

							}
							else if (faction.supply < 5000 && targetFaction.supply > 10000 && UnityEngine.Random.Range(0, 100) < 5)
							{
								if (targetFaction.id == Controller.playFaction)
								{
									int offerSupply = targetFaction.GetOfferSupply();
									owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
									owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, counsellor);
									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
									yield return new WaitForSeconds(0.5f);

									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3932, targetLeaderTitle, factionName)));
									yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3933)));
									yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(counsellor, LanguageCollect.Instance.GetMenuName(3934, factionName, targetLeaderTitle, targetName, offerSupply.ToString())));
									owner.dialogueCtrl.okButton.onClick.AddListener(delegate
									{
										answer = 1;
									});
									owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
									{
										answer = 0;
									});

									answer = -1;
									while (answer < 0)
									{
										yield return 0;
									}
									RemoveListeners();
									SoundController.Instance.PlaySound("Effect/UI/buttonH");

									if (answer > 0)
									{
										int relationAdd = targetFaction.OfferSupplyModifyRelation(factionId);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3935)));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3936, factionName, offerSupply.ToString(), relationAdd.ToString())));
										owner.upUICtrl.ShowResource();
									}
									else
									{
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3937)));
										yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3938, factionName, "10")));
									}

									owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
									yield return new WaitForSeconds(0.2f);
									owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
									owner.dialogueCtrl.mask.gameObject.SetActive(false);
								}
								else
								{
									if (faction.CheckAskSupply(targetFaction.id) == 0)
									{
										targetFaction.OfferSupplyModifyRelation(factionId);
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3939, playerTitle, factionName, targetName)));
									}
									else
									{
										targetFaction.ModifyRelation(factionId, -10);
										yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3940, playerTitle, factionName, targetName)));
									}
								}
							}
							else
							{
								// A war declaration needs more alliance power than the target,
								// fewer than 2 entries in Enemies, the target's relation toward
								// the acting faction under 80, and peaceTime with it exactly 0.
								if (faction.TotalAlliancePower() > targetFaction.TotalAlliancePower() && faction.Enemies.Count < 2 &&
								    targetFaction.relationTable[factionId] < 80 && targetFaction.peaceTime[factionId] == 0)
								{
									// Border test: the faction borders the target when a lane at
									// one of its planets leads to a planet the target owns. Both
									// ends of each lane are compared because a lane may list the
									// faction's planet as either end. The first match stops both
									// loops.
									bool isBorder = false;
									foreach (int myId in faction.planets)
									{
										Planet myPlanet = Informations.Instance.GetPlanet(myId);
										foreach (int laneId in myPlanet.lanes)
										{
											// Lane ends are planet ids, and planet ownership is
											// read from Planet.faction.
											Lane lane = Informations.Instance.GetLane(laneId);
											if ((lane.planet1 == myId && Informations.Instance.GetPlanet(lane.planet2).faction == targetFaction.id) ||
											    lane.planet2 == myId && Informations.Instance.GetPlanet(lane.planet1).faction == targetFaction.id)
											{
												isBorder = true;
												break;
											}
										}

										if (isBorder)
										{
											break;
										}
									}

									if (isBorder)
									{
										// The chance is 5% with no current enemy and 2% with
										// exactly one; two or more already failed the test above.
										int probability = 5;
										if (faction.Enemies.Count == 1)
										{
											probability = 2;
										}
										if (UnityEngine.Random.Range(0, 100) < probability)
										{
											// A declaration has no prompt. The player sees the
											// scene and then DeclareWar and the rebuild run. For
											// an AI target they run first, and the report depends
											// on whether the player is a vassal of either side.
											if (targetFaction.id == Controller.playFaction)
											{
												owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
												owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
												owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, chiefStaff);
												owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
												yield return new WaitForSeconds(0.5f);

												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3979, targetLeaderTitle, factionName)));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3980)));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3981, targetLeaderTitle, factionName)));
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3982, factionName, targetName)));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3983, factionName)));
												// DeclareWar is called after the scene's last line,
												// while the panel is still shown.
												faction.DeclareWar(targetFaction.id);
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreatePlanets();
												owner.CreateFleets();

												owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
												yield return new WaitForSeconds(0.2f);
												owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
												owner.dialogueCtrl.mask.gameObject.SetActive(false);
											}
											else
											{
												faction.DeclareWar(targetFaction.id);
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreatePlanets();
												owner.CreateFleets();
												// The counsellor's text is picked by the player's
												// suzerain: the acting faction, the target, or
												// neither.
												if (playerFaction.suzerain == factionId)
												{
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(),
														LanguageCollect.Instance.GetMenuName(3985, playerTitle, factionName, targetName, targetName)));
												}
												else if (playerFaction.suzerain == targetFaction.id)
												{
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(),
														LanguageCollect.Instance.GetMenuName(3986, playerTitle, factionName, targetName)));
												}
												else
												{
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(),
														LanguageCollect.Instance.GetMenuName(3984, playerTitle, factionName, targetName)));
												}
											}
											// A declared war ends this target's turn. When the
											// faction does not border the target or the roll
											// fails, the alliance, submission and bow-down checks
											// follow.
											continue;
										}
									}
								}

								// Alliance offer. The target's relation toward the acting faction
								// must be at least 80, PersonalityDValue at most 30, the acting
								// faction's alliance power times 1.5 below the target's, and a 5%
								// roll must pass. Example: 20000 * 1.5 = 30000, so the target
								// needs more than 30000.
								if (targetFaction.relationTable[factionId] >= 80 && leader.PersonalityDValue(targetFaction.leader) <= 30 && faction.TotalAlliancePower() * 1.5f < targetFaction.TotalAlliancePower() && UnityEngine.Random.Range(0, 100) < 5)
								{
									if (targetFaction.id == Controller.playFaction)
									{
										owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
										owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
										owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, leader.id);
										owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
										yield return new WaitForSeconds(0.5f);

										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(3987, targetLeaderTitle, factionName, leaderName)));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3988)));
										yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(leader.id, LanguageCollect.Instance.GetMenuName(3989, targetLeaderTitle, targetName)));
										owner.dialogueCtrl.okButton.onClick.AddListener(delegate
										{
											answer = 1;
										});
										owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
										{
											answer = 0;
										});

										answer = -1;
										while (answer < 0)
										{
											yield return 0;
										}
										RemoveListeners();
										SoundController.Instance.PlaySound("Effect/UI/buttonH");

										// Acceptance calls Alliance and rebuilds fleets and
										// planets without FactionFleetOut. Refusal costs 10 of the
										// target's relation toward the acting faction.
										if (answer > 0)
										{
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3990, leaderTitle, targetName, factionName)));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3991, factionName, "10")));

											faction.Alliance(targetFaction.id);
											owner.CreateFleets();
											owner.CreatePlanets();
										}
										else
										{
											targetFaction.ModifyRelation(factionId, -10);
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(3992, leaderTitle, factionName)));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3993, factionName)));
										}

										owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
										yield return new WaitForSeconds(0.2f);
										owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
										owner.dialogueCtrl.mask.gameObject.SetActive(false);
									}
									else
									{
										// AI target: CheckAlliance returning 0 forms the alliance,
										// with the same rebuild as the player path.
										if (faction.CheckAlliance(targetFaction.id) == 0)
										{
											faction.Alliance(targetFaction.id);
											owner.CreateFleets();
											owner.CreatePlanets();
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3994, playerTitle, factionName, targetName)));
										}
										else
										{
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3995, playerTitle, factionName, targetName, targetName)));
										}
									}
								}
								else if (faction.TotalAlliancePower() > 50000 && faction.planets.Count * 2000 + faction.TotalAlliancePower() > (targetFaction.planets.Count * 2000 + targetFaction.TotalAlliancePower()) * 2 && UnityEngine.Random.Range(0, 100) < 5)
								{
									// Submission demand to a neutral. It uses the same
									// double-strength test and scene as the demand to an ally, at
									// 5% instead of 3%.
									if (targetFaction.id == Controller.playFaction)
									{
										owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
										owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
										owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, chiefStaff);
										owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
										yield return new WaitForSeconds(0.5f);

										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4002, targetLeaderTitle, factionName)));
										yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4003)));
										yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(chiefStaff, LanguageCollect.Instance.GetMenuName(4004, targetLeaderTitle, factionName, targetName, factionName)));
										owner.dialogueCtrl.okButton.onClick.AddListener(delegate
										{
											answer = 1;
										});
										owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
										{
											answer = 0;
										});

										answer = -1;
										while (answer < 0)
										{
											yield return 0;
										}
										RemoveListeners();
										SoundController.Instance.PlaySound("Effect/UI/buttonH");

										if (answer > 0)
										{
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4005, targetName, factionName)));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4006, factionName)));
											faction.AskSubmitPeace(targetFaction.id);
											owner.FactionFleetOut(factionId);
											owner.FactionFleetOut(targetFaction.id);
											owner.CreateFleets();
											owner.CreatePlanets();
										}
										else
										{
											targetFaction.ModifyRelation(factionId, -20);
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4007, targetName)));
											yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4008, factionName)));
										}

										owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
										yield return new WaitForSeconds(0.2f);
										owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
										owner.dialogueCtrl.mask.gameObject.SetActive(false);
									}
									else
									{
										// The same acceptance code and report selection as in the
										// ally case.
										if (faction.CheckAskSubmitPeace(targetFaction.id) == 0)
										{
											if (playerFaction.suzerain == targetFaction.id)
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4070, playerTitle, targetName, factionName)));
											}
											else if (playerFaction.enemies.Contains(targetFaction.id))
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4071, playerTitle, targetName, factionName)));
											}
											else if (playerFaction.allies.Contains(targetFaction.id))
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4072, playerTitle, targetName, factionName)));
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4009, playerTitle, factionName, targetName)));
											}
											faction.AskSubmitPeace(targetFaction.id);
											owner.FactionFleetOut(factionId);
											owner.FactionFleetOut(targetFaction.id);
											owner.CreateFleets();
											owner.CreatePlanets();
										}
										else
										{
											yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4010, playerTitle, factionName, targetName, targetName)));
										}
									}
								}
								else if (targetFaction.TotalAlliancePower() > 50000 && targetFaction.planets.Count * 2000 + targetFaction.TotalAlliancePower() > (faction.planets.Count * 2000 + faction.TotalAlliancePower()) * 3)
								{
									// Bowing down to a far stronger neutral repeats the ally rule:
									// 2%, or 5% when the acting faction has enemies and its own
									// power is under 10000. No continue is needed here because
									// nothing follows in this chain.
									int probability = 2;
									if (faction.enemies.Count > 0 && faction.TotalPower() < 10000)
									{
										probability = 5;
									}

									if (UnityEngine.Random.Range(0, 100) < probability)
									{
										// Player target: only acceptance applies BowDown and the
										// rebuild; a refusal changes nothing.
										if (targetFaction.id == Controller.playFaction)
										{
											owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
											owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
											owner.dialogueCtrl.eventShow.Show(Controller.playFaction, targetFaction.leader, targetChiefStaff, targetCounsellor, leader.id);
											owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
											yield return new WaitForSeconds(0.5f);

											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetCounsellor, LanguageCollect.Instance.GetMenuName(4020, targetLeaderTitle, factionName, leaderName)));
											yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4021)));
											yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(leader.id, LanguageCollect.Instance.GetMenuName(4022, targetLeaderTitle, targetName)));
											owner.dialogueCtrl.okButton.onClick.AddListener(delegate
											{
												answer = 1;
											});
											owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
											{
												answer = 0;
											});

											answer = -1;
											while (answer < 0)
											{
												yield return 0;
											}
											RemoveListeners();
											SoundController.Instance.PlaySound("Effect/UI/buttonH");

											if (answer > 0)
											{
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4023, leaderTitle, factionName)));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4024, factionName)));
												faction.BowDown(targetFaction.id);
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(targetFaction.leader, LanguageCollect.Instance.GetMenuName(4025, factionName)));
												yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4026, factionName)));
											}

											owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
											yield return new WaitForSeconds(0.2f);
											owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
											owner.dialogueCtrl.mask.gameObject.SetActive(false);
										}
										else
										{
											// AI target: CheckBowDown returning true means the
											// bow-down happens, the report is chosen by the acting
											// faction's standing with the player, and the rebuild
											// follows.
											if (faction.CheckBowDown(targetFaction.id))
											{
												if (playerFaction.suzerain == factionId)
												{
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4070, playerTitle, factionName, targetName)));
												}
												else if (playerFaction.enemies.Contains(factionId))
												{
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4071, playerTitle, factionName, targetName)));
												}
												else if (playerFaction.allies.Contains(factionId))
												{
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4072, playerTitle, factionName, targetName)));
												}
												else
												{
													yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4027, playerTitle, factionName, targetName)));
												}
												faction.BowDown(targetFaction.id);
												owner.FactionFleetOut(factionId);
												owner.FactionFleetOut(targetFaction.id);
												owner.CreateFleets();
												owner.CreatePlanets();
											}
											else
											{
												yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4028, playerTitle, factionName, targetName, targetName)));
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
