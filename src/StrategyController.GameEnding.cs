/*
 * Decides whether the player's campaign has ended and, if it has, plays the matching ending
 * cutscene. The single coroutine first reads shared state from Informations and Controller to
 * choose one of three victory kinds, a defeat, or the tower ending, in that order of priority. It
 * then drives dialogueCtrl line by line, yielding on each nested coroutine so the caller resumes
 * only after the whole scene is over. Each ending path sets gameOver and names "StartGame" as
 * fadeOut's next level, and several also record history flags and collection unlocks. When no
 * condition holds, the coroutine finishes without setting any of these flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class StrategyController : StateMachine
{

	/// <summary>
	/// Must be run through StartCoroutine, since every dialogue step is a yield. Victory is checked
	/// before defeat and defeat before the tower ending, so a faction that has won and also has
	/// active == 2 still gets the victory scene. At most one ending runs per call.
	/// </summary>
	public IEnumerator ICheckGameEnding()
	{
		// Victory code: 0 means no victory, 1 means no other faction is still active, 2 means an
		// independent player holds at least 50 planets, and 3 means the player has a suzerain and
		// either the player or that suzerain holds at least 50 planets.
		int win = 0;
		bool fail = false;
		// Stays true only if every other active faction passes CheckFriend with the player. A
		// single active faction that fails the check clears it.
		bool onlyMe = true;
		// Stays true only while no faction other than the player's has active == 1. It decides
		// victory code 1.
		bool isConquriorOrIsolated = true;
		bool tower = false;
		// The tower ending needs all three conditions: a positive towerHeavenTime, a month that
		// has reached it, and planet 40 held by faction 13. For example, with towerHeavenTime 24,
		// month 24 qualifies and month 23 does not. A towerHeavenTime of 0 turns the check off.
		if (Informations.Instance.towerHeavenTime > 0 && Informations.Instance.towerHeavenTime <= Controller.month && Informations.Instance.GetPlanet(40).faction == 13)
			tower = true;
		// Faction ids run from 1 up to factionNum - 1, so index 0 is never read.
		for (int i = 1; i < Informations.factionNum; i++)
		{
			Faction f = Informations.Instance.GetFaction(i);
			// Only factions with active == 1 count as rivals. Any other active value, and the
			// player's own faction, are skipped and change neither flag.
			if (f.id != Controller.playFaction && f.active == 1)
			{
				// Any active faction besides the player rules out victory code 1, whether or not
				// it is friendly.
				isConquriorOrIsolated = false;
				if (!f.CheckFriend(Controller.playFaction))
					onlyMe = false;
			}
		}
		// The player's faction record is fetched once here. Every later branch reads its suzerain,
		// planet count, active state and officers from it.
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		// Code 1 is checked first and does not look at tower or planet counts, so a lone surviving
		// faction wins even when the tower condition holds.
		if (isConquriorOrIsolated)
			win = 1;
		else if (!tower && onlyMe)
		{
			// A suzerain id above 0 marks the player as a vassal. For example, a suzerain with 52
			// planets and a player with 10 gives code 3. A vassal below 50 whose suzerain is also
			// below 50 gets no victory.
			if (player.suzerain > 0)
			{
				if (Informations.Instance.GetFaction(player.suzerain).planets.Count >= 50 || player.planets.Count >= 50)
					win = 3;
			}
			else if (player.planets.Count >= 50)
				win = 2;
		}
		// active == 2 marks the player's faction as defeated. This is acted on only when win is
		// still 0.
		if (player.active == 2)
			fail = true;
		// Officer ids and display names are gathered before branching because several endings
		// share them. The tower branch later overwrites leader, counsellor and chiefStaff with
		// faction 13's officers.
		int leader = player.leader;
		int counsellor = player.GetCounsellor();
		int chiefStaff = player.GetChiefStaff();
		// GetMenuName turns a stored text id into display text. With extra arguments, as in the
		// calls below, it fills them into the text for that id.
		string title = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
		string leaderName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(leader).name);
		string playerNmae = LanguageCollect.Instance.GetMenuName(player.name);
		if (win > 0)
		{
			// All victory kinds share the win music. The fail and tower endings use the fail
			// track.
			SoundController.Instance.PlayBackgroundMusic("Music/18Win");
			// The first part of every victory is the counsellor's short speech followed by one
			// narration line that includes the current time from ShowTime.
			switch (win)
			{
				case 1:
					// Code 1 passes the leader's title to text 3484, and the player faction's name
					// to 3485.
					yield return StartCoroutine(dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3484, title), null, true));
					yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3485, LanguageCollect.Instance.ShowTime(), playerNmae)));
					break;
				case 2:
					// Code 2 also passes the player's planet count as a string, so text 3482 can
					// show a figure such as 50 or 57.
					yield return StartCoroutine(dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3482, title, player.planets.Count.ToString()), null, true));
					yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3483, LanguageCollect.Instance.ShowTime(), playerNmae)));
					break;
				case 3:
					// Code 3 names the suzerain rather than the player's faction in both lines.
					// The suzerain is looked up again in the following block.
					Faction suzerain = Informations.Instance.GetFaction(player.suzerain);
					string suzerainNmae = LanguageCollect.Instance.GetMenuName(suzerain.name);
					yield return StartCoroutine(dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3786, title, suzerainNmae), null, true));
					yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3787, LanguageCollect.Instance.ShowTime(), suzerainNmae)));
					break;
			}
			// The second part is a full room scene. Code 3 always gets the vassal scene, whatever
			// the player's leader or faction. Otherwise leader 61 is checked before the
			// per-faction scenes.
			if (win == 3)
			{
				Faction suzerain = Informations.Instance.GetFaction(player.suzerain);
				string suzerainNmae = LanguageCollect.Instance.GetMenuName(suzerain.name);
				string suzerainTitle = LanguageCollect.Instance.GetMenuName(suzerain.leaderTitle);
				string suzerainLeaderName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(suzerain.leader).name);
				// Placing the panel at menuTransformUp before activating it and then calling
				// AnchorTo(menuTransformCenter) moves it from the top to the centre. The 0.5
				// second wait comes before the first spoken line.
				dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
				dialogueCtrl.eventShowUI.gameObject.SetActive(true);
				// The panel shows the suzerain's faction with its leader, counsellor and chief of
				// staff. The player's leader goes in the fifth slot, which the other scenes fill
				// with 0.
				dialogueCtrl.eventShow.Show(player.suzerain, suzerain.leader, suzerain.GetCounsellor(), suzerain.GetChiefStaff(), leader);
				dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
				yield return new WaitForSeconds(0.5f);
				// The exchange alternates between the suzerain's leader and the player's leader.
				// The player's leader's name and the suzerain's title are filled into the text.
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(suzerain.leader, LanguageCollect.Instance.GetMenuName(3796, leaderName, suzerainNmae)));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3797, suzerainTitle)));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(suzerain.leader, LanguageCollect.Instance.GetMenuName(3798)));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3799)));
				// Text 3800 receives the player faction's name and both leaders' names.
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3800, playerNmae, leaderName, suzerainLeaderName)));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3801)));
				// Every scene closes the same way: the panel moves back to menuTransformUp, a 0.2
				// second wait follows, then both the panel and dialogueCtrl.mask are hidden.
				dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
				yield return new WaitForSeconds(0.2f);
				dialogueCtrl.eventShowUI.gameObject.SetActive(false);
				dialogueCtrl.mask.gameObject.SetActive(false);
				// The history flag is set on every pass. The collection entry is granted only if
				// it is not already held, so replaying an ending does not grant it twice.
				Controller.historyEvents[36] = true;
				if (!Controller.eventCollections[47])
				{
					RecordController.GainEventCollection(47);
				}
			}
			else if (leader == 61)
			{
				dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
				dialogueCtrl.eventShowUI.gameObject.SetActive(true);
				// The player's own faction and officers fill the panel, with 0 in the fifth slot.
				dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
				dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
				yield return new WaitForSeconds(0.5f);
				// The speaking order is chief of staff, leader, counsellor, leader, followed by
				// three narration lines, texts 3486 to 3492.
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3486)));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3487)));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3488)));
				yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3489)));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3490)));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3491)));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3492)));
				dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
				yield return new WaitForSeconds(0.2f);
				dialogueCtrl.eventShowUI.gameObject.SetActive(false);
				dialogueCtrl.mask.gameObject.SetActive(false);
				// This scene records history flag 21, event collection 32 and commander collection
				// 60.
				Controller.historyEvents[21] = true;
				if (!Controller.eventCollections[32])
				{
					RecordController.GainEventCollection(32);
				}
				if (!Controller.commanderCollections[60])
				{
					RecordController.GainCommanderCollection(60);
				}
			}
			else
			{
				// Factions 2 to 15 each have a scene built to one pattern. For faction f, the
				// texts start at 3493 + 7 × (f − 2), the history flag is f + 20, the event
				// collection is f + 31, and the commander collection is 3f + 1. For example,
				// faction 5 uses texts 3514 to 3520, flag 25, event 36 and commander 16. Any other
				// faction id matches no case and goes straight to gameOver after the counsellor's
				// speech.
				switch (Controller.playFaction)
				{
					// Faction 2 uses texts 3493 to 3499, history flag 22, event collection 33 and
					// commander collection 7.
					case 2:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3493)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3494)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3495)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3496)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3497)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3498)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3499)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[22] = true;
						if (!Controller.eventCollections[33])
						{
							RecordController.GainEventCollection(33);
						}
						if (!Controller.commanderCollections[7])
						{
							RecordController.GainCommanderCollection(7);
						}
						break;
					// Faction 3 uses texts 3500 to 3506, flag 23, event 34 and commander 10.
					case 3:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3500)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3501)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3502)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3503)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3504)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3505)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3506)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[23] = true;
						if (!Controller.eventCollections[34])
						{
							RecordController.GainEventCollection(34);
						}
						if (!Controller.commanderCollections[10])
						{
							RecordController.GainCommanderCollection(10);
						}
						break;
					// Faction 4 uses texts 3507 to 3513, flag 24, event 35 and commander 13.
					case 4:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3507)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3508)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3509)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3510)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3511)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3512)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3513)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[24] = true;
						if (!Controller.eventCollections[35])
						{
							RecordController.GainEventCollection(35);
						}
						if (!Controller.commanderCollections[13])
						{
							RecordController.GainCommanderCollection(13);
						}
						break;
					// Faction 5 uses texts 3514 to 3520, flag 25, event 36 and commander 16.
					case 5:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3514)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3515)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3516)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3517)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3518)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3519)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3520)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[25] = true;
						if (!Controller.eventCollections[36])
						{
							RecordController.GainEventCollection(36);
						}
						if (!Controller.commanderCollections[16])
						{
							RecordController.GainCommanderCollection(16);
						}
						break;
					// Faction 6 uses texts 3521 to 3527, flag 26, event 37 and commander 19.
					case 6:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3521)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3522)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3523)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3524)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3525)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3526)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3527)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[26] = true;
						if (!Controller.eventCollections[37])
						{
							RecordController.GainEventCollection(37);
						}
						if (!Controller.commanderCollections[19])
						{
							RecordController.GainCommanderCollection(19);
						}
						break;
					// Faction 7 uses texts 3528 to 3534, flag 27, event 38 and commander 22.
					case 7:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3528)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3529)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3530)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3531)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3532)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3533)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3534)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[27] = true;
						if (!Controller.eventCollections[38])
						{
							RecordController.GainEventCollection(38);
						}
						if (!Controller.commanderCollections[22])
						{
							RecordController.GainCommanderCollection(22);
						}
						break;
					// Faction 8 uses texts 3535 to 3541, flag 28, event 39 and commander 25.
					case 8:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3535)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3536)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3537)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3538)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3539)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3540)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3541)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[28] = true;
						if (!Controller.eventCollections[39])
						{
							RecordController.GainEventCollection(39);
						}
						if (!Controller.commanderCollections[25])
						{
							RecordController.GainCommanderCollection(25);
						}
						break;
					// Faction 9 uses texts 3542 to 3548, flag 29, event 40 and commander 28.
					case 9:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3542)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3543)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3544)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3545)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3546)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3547)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3548)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[29] = true;
						if (!Controller.eventCollections[40])
						{
							RecordController.GainEventCollection(40);
						}
						if (!Controller.commanderCollections[28])
						{
							RecordController.GainCommanderCollection(28);
						}
						break;
					// Faction 10 uses texts 3549 to 3555, flag 30, event 41 and commander 31.
					case 10:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3549)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3550)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3551)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3552)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3553)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3554)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3555)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[30] = true;
						if (!Controller.eventCollections[41])
						{
							RecordController.GainEventCollection(41);
						}
						if (!Controller.commanderCollections[31])
						{
							RecordController.GainCommanderCollection(31);
						}
						break;
					// Faction 11 uses texts 3556 to 3562, flag 31, event 42 and commander 34.
					case 11:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3556)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3557)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3558)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3559)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3560)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3561)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3562)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[31] = true;
						if (!Controller.eventCollections[42])
						{
							RecordController.GainEventCollection(42);
						}
						if (!Controller.commanderCollections[34])
						{
							RecordController.GainCommanderCollection(34);
						}
						break;
					// Faction 12 uses texts 3563 to 3569, flag 32, event 43 and commander 37.
					case 12:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3563)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3564)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3565)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3566)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3567)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3568)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3569)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[32] = true;
						if (!Controller.eventCollections[43])
						{
							RecordController.GainEventCollection(43);
						}
						if (!Controller.commanderCollections[37])
						{
							RecordController.GainCommanderCollection(37);
						}
						break;
					// Faction 13 departs from the pattern. It has only three spoken lines (chief
					// of staff, counsellor, leader), opening with text 3576. It then reuses texts
					// 3571 to 3575 and the records of the tower ending below: flag 33, event 44
					// and commander 40.
					case 13:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3576)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3571)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3572)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3573)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3574)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3575)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[33] = true;
						if (!Controller.eventCollections[44])
						{
							RecordController.GainEventCollection(44);
						}
						if (!Controller.commanderCollections[40])
						{
							RecordController.GainCommanderCollection(40);
						}
						break;
					// Faction 14 returns to the pattern, with texts 3577 to 3583, flag 34, event
					// 45 and commander 43.
					case 14:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3577)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3578)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3579)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3580)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3581)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3582)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3583)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[34] = true;
						if (!Controller.eventCollections[45])
						{
							RecordController.GainEventCollection(45);
						}
						if (!Controller.commanderCollections[43])
						{
							RecordController.GainCommanderCollection(43);
						}
						break;
					// Faction 15 uses texts 3584 to 3590, flag 35, event 46 and commander 46.
					case 15:
						dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
						dialogueCtrl.eventShowUI.gameObject.SetActive(true);
						dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3584)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3585)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3586)));
						yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3587)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3588)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3589)));
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3590)));
						dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
						yield return new WaitForSeconds(0.2f);
						dialogueCtrl.eventShowUI.gameObject.SetActive(false);
						dialogueCtrl.mask.gameObject.SetActive(false);
						Controller.historyEvents[35] = true;
						if (!Controller.eventCollections[46])
						{
							RecordController.GainEventCollection(46);
						}
						if (!Controller.commanderCollections[46])
						{
							RecordController.GainCommanderCollection(46);
						}
						break;
				}
			}
			// These two lines are reached only after every yielded dialogue step has finished, so
			// the ending scene plays out in full before the game is marked over.
			gameOver = true;
			fadeOut.SetLevelName("StartGame");
		}
		else if (fail)
		{
			SoundController.Instance.PlayBackgroundMusic("Music/19Fail");
			string talk = LanguageCollect.Instance.GetMenuName(2208);
			yield return StartCoroutine(dialogueCtrl.EventShort(talk, null, true));
			gameOver = true;
			fadeOut.SetLevelName("StartGame");
		}
		else if (tower)
		{
			SoundController.Instance.PlayBackgroundMusic("Music/19Fail");
			// Faction 13's officers replace the player's in the shared locals, so they are the
			// ones who speak and appear in the scene.
			Faction tFaction = Informations.Instance.GetFaction(13);
			leader = tFaction.leader;
			counsellor = tFaction.GetCounsellor();
			chiefStaff = tFaction.GetChiefStaff();
			dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
			dialogueCtrl.eventShowUI.gameObject.SetActive(true);
			// The player's faction id still goes in the first slot while faction 13's leader,
			// counsellor and chief of staff fill the officer slots.
			dialogueCtrl.eventShow.Show(Controller.playFaction, leader, counsellor, chiefStaff, 0);
			dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter);
			yield return new WaitForSeconds(0.5f);
			// This scene uses texts 3570 to 3575. Its last five lines match the faction 13 victory
			// scene.
			yield return StartCoroutine(dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3570)));
			yield return StartCoroutine(dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3571)));
			yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3572)));
			yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3573)));
			yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3574)));
			yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3575)));
			dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp);
			yield return new WaitForSeconds(0.2f);
			dialogueCtrl.eventShowUI.gameObject.SetActive(false);
			dialogueCtrl.mask.gameObject.SetActive(false);
			// The records match the faction 13 victory: flag 33, event 44 and commander 40.
			// Whichever of these two endings the player reaches first grants those collection
			// entries.
			Controller.historyEvents[33] = true;
			if (!Controller.eventCollections[44])
			{
				RecordController.GainEventCollection(44);
			}
			if (!Controller.commanderCollections[40])
			{
				RecordController.GainCommanderCollection(40);
			}
			// The tower ending closes the game and returns to "StartGame", just as the victory and
			// defeat endings do.
			gameOver = true;
			fadeOut.SetLevelName("StartGame");
		}
	}
}
