/*
 * Plays the one-time story scene that follows a faction's victory, picked by the winner's id, and
 * then settles a deadline that one of those scenes can start. ShenduFallEventCheck is a Unity
 * coroutine. Each scene slides the dialogueCtrl event panel in and plays its lines through nested
 * coroutines. It then waits frame by frame for a human button press, or rolls a random choice for
 * an AI winner. Next it changes Faction, Fleet and Planet data held by Informations and rebuilds
 * the map with CreatePlanets and CreateFleets. Controller.historyEvents flags keep each scene from
 * replaying and make several scenes shut each other out, while Controller.eventCollections and
 * RecordController record unlocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Rewired;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public partial class StrategyController : StateMachine
{
	#region 慎毒谷地特殊事件解锁
	/// <summary>
	/// Start this with StartCoroutine after a faction wins; winFaction is the winner's id. The
	/// switch runs only for a winner without a suzerain, and only ids 2 to 15 have a case. Every
	/// other id, and every vassal winner, goes straight to the deadline block after the switch.
	/// Each case is guarded by Controller.historyEvents flags, so calling this again for the same
	/// winner after its flag is set replays nothing and only runs the deadline block.
	/// </summary>
	public IEnumerator ShenduFallEventCheck(int winFaction)
	{
		// w is the winning faction; l, c and m are its leader, counsellor and chief staff
		// commander ids, used as speakers in every scene. They are read once here, so later writes
		// such as w.leader = 61 do not change l. That matters at the end, where the deadline
		// message still names the leader read at this point.
		Faction w = Informations.Instance.GetFaction(winFaction);
		int l = w.leader;
		int c = w.GetCounsellor();
		int m = w.GetChiefStaff();
		LanguageCollect.Instance.GetMenuName(w.leaderTitle);
        // p is the player's faction, read whether or not it won. pl, pc and pm are its leader,
        // counsellor and chief staff. They are used only in the follow-up prompts of cases 8 and
        // 9, while p itself is used for messages in case 15 and for the prestige changes in the
        // deadline block.
        Faction p = Informations.Instance.GetFaction(Controller.playFaction);

        int pl = p.leader;
        int pc = p.GetCounsellor();
        int pm = p.GetChiefStaff();
        // sel carries the chosen option: -1 means nothing chosen yet, 0 the first option and 1 the
        // second. The button delegates below capture this local, so a click writes straight into
        // the coroutine's own state while the coroutine polls sel each frame. The same variable is
        // reused for every prompt in a scene.
        int sel = -1;
        // A suzerain above 0 marks the winner as a vassal; such winners skip every scene but still
        // reach the deadline block after the switch.
        if (w.suzerain <= 0)
        {
            // Each case follows one numbering rule when it runs: case k sets historyEvents[k + 5]
            // and unlocks event collection k + 16. For example, case 2 sets flag 7 and collection
            // 18, case 8 sets flag 13 and collection 24, and case 15 sets flag 20 and collection
            // 31.
            switch (winFaction)
            {
                case 2:
                    // Shared gate used by cases 2 to 7, 12 and 14: it passes only while flag 4 and
                    // all of flags 7 to 20 are false. Every case in this switch sets one flag
                    // between 7 and 20. So the first gated scene that runs, or any of the
                    // single-flag scenes of cases 8 to 11, 13 and 15, closes this gate for good,
                    // and at most one gated scene can ever play.
                    if (!Controller.historyEvents[7] && !Controller.historyEvents[8] && !Controller.historyEvents[9] && !Controller.historyEvents[10] && !Controller.historyEvents[11] && !Controller.historyEvents[12]
                       && !Controller.historyEvents[13] && !Controller.historyEvents[14] && !Controller.historyEvents[15] && !Controller.historyEvents[16] && !Controller.historyEvents[17] && !Controller.historyEvents[18]
                       && !Controller.historyEvents[19] && !Controller.historyEvents[20] && !Controller.historyEvents[4])
                    {
                        // Scene opening shared by every case. Event music starts. The panel is
                        // placed at menuTransformUp before it is activated, so it always starts
                        // its slide from that position. The panel is then filled with the winner
                        // and its speakers, here including commander 61, and slid to
                        // menuTransformCenter over 0.2 seconds. The 0.5 second wait lets the slide
                        // finish before the first line.
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m, 61);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        // Each line is started with StartCoroutine and yielded, so one line
                        // finishes before the next begins. The call order is the order of the
                        // conversation, here alternating between chief staff m, leader l and
                        // commander 61.
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3308)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3309)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3310)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3311)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3312)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3313)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3314)));
                        // Only a human-controlled winner gets the prompt; an AI winner takes a
                        // random option below and then goes through the same effects.
                        if (winFaction == Controller.playFaction)
                        {
                            // The leader is marked as speaking, then SelectOptionOneButton shows
                            // the prompt text with menu id 1829 and option ids 3793 and 3794. Once
                            // it returns, this coroutine wires the buttons itself.
                            dialogueCtrl.eventShow.Speak(l);
                            yield return StartCoroutine(dialogueCtrl.SelectOptionOneButton(l, LanguageCollect.Instance.GetMenuName(3315), 1829, new List<int> { 3793, 3794 }));
                            // Each option button reports its own index to dialogueCtrl.Select. The
                            // copy into number is needed because a C# for loop shares one i across
                            // all iterations. If the delegate captured i directly, both buttons
                            // would pass 2, the value i has when the loop ends.
                            for (int i = 0; i < 2; i++)
                            {
                                int number = i;
                                dialogueCtrl.selectOptionButtons[i].onClick.AddListener(delegate { dialogueCtrl.Select(number); });
                            }
                            // The check button commits whatever dialogueCtrl.selectOrder holds
                            // when it is clicked. If that value is still negative, sel stays
                            // negative and the wait below carries on.
                            dialogueCtrl.checkButton.onClick.AddListener(delegate { sel = dialogueCtrl.selectOrder; });
                            // sel is reset after the listeners are wired and before polling
                            // starts, so a value left from an earlier step can never end the wait
                            // at once.
                            sel = -1;
                            // Yields one frame at a time until a click delegate sets sel to 0 or
                            // more. The rest of the game keeps updating meanwhile, and no timeout
                            // ends the wait.
                            while (sel < 0) { yield return 0; }
                            // The ok, cancel and check buttons are cleared of all listeners so the
                            // delegates that write sel do not fire again in a later dialogue that
                            // reuses these buttons. The click sound then confirms the choice.
                            dialogueCtrl.okButton.onClick.RemoveAllListeners();
                            dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
                            dialogueCtrl.checkButton.onClick.RemoveAllListeners();
                            SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        }
                        else
                        {
                            // Random.Range with int arguments excludes the upper bound, so an AI
                            // winner gets 0 or 1 with equal odds.
                            sel = UnityEngine.Random.Range(0, 2);
                        }
                        // Option 0 keeps the current leader and only changes the name to 3185 and
                        // the title to 3196, with +50 prestige. Option 1 sets name 3184 and title
                        // 3195, gives +100 prestige and colour style 19, adds a fleet under
                        // commander 61, and hands leadership to commander 61.
                        if (sel == 0)
                        {
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3316)));
                            w.name = 3185;
                            w.leaderTitle = 3196;
                            w.ModifyPrestige(50);
                            // The closing line of option 0 is shown first, and upUICtrl.Show is
                            // called only after the name, title and prestige have already changed.
                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3317)));
                            upUICtrl.Show();
                        }
                        else
                        {
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3318)));
                            // Option 1 writes name, title, prestige and colour style before the
                            // fleet is created, and calls upUICtrl.Show right after these writes.
                            w.name = 3184;
                            w.leaderTitle = 3195;
                            w.ModifyPrestige(100);
                            w.colorStyle = 19;
                            upUICtrl.Show();
                            // The new fleet belongs to the winner, is led by commander 61 and
                            // starts at point (-1, -1) with lost set to 0. It is added to w.fleets
                            // before any cell is chosen, so it counts as the winner's fleet even
                            // if the placement below creates no map object.
                            Fleet f = new Fleet(winFaction, 61, new Point(-1, -1), false);
                            f.lost = 0;
                            w.fleets.Add(f);
                            // Placement rule: if no fleet stands on planet 40's cell, the fleet
                            // goes there; otherwise the ring search below picks the first free
                            // cell nearest to the planet.
                            Planet shenduPlanet = Informations.Instance.GetPlanet(40);
                            if (GetStrategyPoint(shenduPlanet.point).fleet == null)
                            {
                                // The fleet prefab is loaded and instantiated, then parented to
                                // fleetList with worldPositionStays false so it uses the list's
                                // local space. The Fleet and its MapFleetController are linked
                                // both ways.
                                GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                                fleetObject.transform.SetParent(fleetList, false);
                                fleetObject.GetComponent<MapFleetController>().fleet = f;
                                f.controller = fleetObject.GetComponent<MapFleetController>();
                                fleetObject.GetComponent<MapFleetController>().Show();
                                // The point is assigned before the position is set, because
                                // PointtoPos converts that grid point into the local position.
                                f.point = shenduPlanet.point;
                                fleetObject.GetComponent<Transform>().localPosition = PointtoPos(f.point);
                                // Registering the fleet on its strategy point marks the cell as
                                // taken, so later occupancy checks, including the ring search, see
                                // it; SortingOrder is called once the position is set.
                                GetStrategyPoint(f.point).fleet = f;
                                fleetObject.GetComponent<MapFleetController>().SortingOrder();
                            }
                            else
                            {
                                // Ring search around planet 40: n starts at 1 and grows by one per
                                // pass, and GetCircle yields the cells at distance n. The first
                                // cell whose strategy point has no fleet is taken. For example, if
                                // the planet's cell and every cell of ring 1 are occupied, the
                                // second pass uses n = 2 and takes the first empty cell of that
                                // ring. The loop only exits once a free cell is found.
                                Point freePoint = new Point(-1, -1);
                                bool found = false;
                                int n = 0;
                                while (!found)
                                {
                                    // n is raised before use, so the planet's own cell, already
                                    // known to be taken, is never checked here.
                                    n++;
                                    // The break only leaves the foreach; the while then ends
                                    // because found is true, so n keeps the radius at which the
                                    // cell was found.
                                    foreach (Point circlePoint in GetCircle(shenduPlanet.point, n, false))
                                    {
                                        if (GetStrategyPoint(circlePoint).fleet == null)
                                        {
                                            freePoint = circlePoint;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                                // The map object is only created, and the cell only registered,
                                // when CheckPoint accepts the chosen cell.
                                if (CheckPoint(freePoint))
                                {
                                    GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                                    fleetObject.transform.SetParent(fleetList, false);
                                    fleetObject.GetComponent<MapFleetController>().fleet = f;
                                    f.controller = fleetObject.GetComponent<MapFleetController>();
                                    fleetObject.GetComponent<MapFleetController>().Show();
                                    f.point = freePoint;
                                    fleetObject.GetComponent<Transform>().localPosition = PointtoPos(f.point);
                                    GetStrategyPoint(f.point).fleet = f;
                                    fleetObject.GetComponent<MapFleetController>().SortingOrder();
                                }
                            }
                            // Leadership passes to commander 61 after its fleet exists, and
                            // battleFallDialogue is set to 106. Both are plain fields on the
                            // winning Faction.
                            w.leader = 61;
                            w.battleFallDialogue = 106;
                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3319)));
                        }
                        // Closing sequence: sel is cleared and the panel starts sliding back up.
                        // The map is then rebuilt from the changed data with CreatePlanets and
                        // CreateFleets. After the 0.2 second slide, the panel and the input mask
                        // are both hidden.
                        sel = -1;
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        // The rebuild runs while the panel is still sliding out, so new names,
                        // colours and fleets are drawn before the panel is deactivated.
                        CreatePlanets();
                        CreateFleets();
                        yield return new WaitForSeconds((0.2f));
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // The flag is written only after the whole scene has finished. It marks
                        // this scene as played and, being one of flags 7 to 20, shuts every gated
                        // case out from now on.
                        Controller.historyEvents[7] = true;


                        // The unlock is recorded only when this event collection is not owned yet,
                        // so repeated saves or runs never gain it twice.
                        if (!Controller.eventCollections[18])
                        {
                            RecordController.GainEventCollection(18);
                        }
                    }
                    break;
                case 3:
                    // Same gate as case 2. The scene differs only in its dialogue ids and in
                    // option 0, which renames the winner to 3186 with title 3195.
                    if (!Controller.historyEvents[7] && !Controller.historyEvents[8] && !Controller.historyEvents[9] && !Controller.historyEvents[10] && !Controller.historyEvents[11] && !Controller.historyEvents[12]
                       && !Controller.historyEvents[13] && !Controller.historyEvents[14] && !Controller.historyEvents[15] && !Controller.historyEvents[16] && !Controller.historyEvents[17] && !Controller.historyEvents[18]
                       && !Controller.historyEvents[19] && !Controller.historyEvents[20] && !Controller.historyEvents[4])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m, 61);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        // Seven lines alternate between chief staff, leader and commander 61
                        // before the choice, in the same shape as case 2.
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3320)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3321)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3322)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3323)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3324)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3325)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3326)));
                        // A human winner chooses through the same option-button and check-button
                        // wiring as in case 2; an AI winner rolls 0 or 1.
                        if (winFaction == Controller.playFaction)
                        {
                            dialogueCtrl.eventShow.Speak(l);
                            yield return StartCoroutine(dialogueCtrl.SelectOptionOneButton(l, LanguageCollect.Instance.GetMenuName(3327), 1829, new List<int> { 3793, 3794 }));
                            for (int i = 0; i < 2; i++)
                            {
                                int number = i;
                                dialogueCtrl.selectOptionButtons[i].onClick.AddListener(delegate { dialogueCtrl.Select(number); });
                            }
                            dialogueCtrl.checkButton.onClick.AddListener(delegate { sel = dialogueCtrl.selectOrder; });
                            sel = -1;
                            while (sel < 0) { yield return 0; }
                            dialogueCtrl.okButton.onClick.RemoveAllListeners();
                            dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
                            dialogueCtrl.checkButton.onClick.RemoveAllListeners();
                            SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        }
                        else
                        {
                            sel = UnityEngine.Random.Range(0, 2);
                        }
                        // Option 0 here gives name 3186 and title 3195 with +50 prestige. Option 1
                        // has the same effects as option 1 in case 2: name 3184, title 3195, +100
                        // prestige, colour style 19, a fleet under commander 61 and commander 61
                        // as leader.
                        if (sel == 0)
                        {
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3328)));
                            w.name = 3186;
                            w.leaderTitle = 3195;
                            w.ModifyPrestige(50);
                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3329)));
                            upUICtrl.Show();
                        }
                        else
                        {
                            // The option 1 writes match case 2, so two different winners taking
                            // option 1 end up with the same name id, 3184, and the same colour
                            // style, 19.
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3330)));
                            w.name = 3184;
                            w.leaderTitle = 3195;
                            w.ModifyPrestige(100);
                            w.colorStyle = 19;
                            upUICtrl.Show();
                            // Same creation and placement of commander 61's fleet as in case 2:
                            // planet 40's cell if it is free, otherwise the first free cell on the
                            // nearest ring.
                            Fleet f = new Fleet(winFaction, 61, new Point(-1, -1), false);
                            f.lost = 0;
                            w.fleets.Add(f);
                            Planet shenduPlanet = Informations.Instance.GetPlanet(40);
                            // The free-cell test reads the strategy point's fleet field, which
                            // every placement in this method fills in.
                            if (GetStrategyPoint(shenduPlanet.point).fleet == null)
                            {
                                GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                                fleetObject.transform.SetParent(fleetList, false);
                                fleetObject.GetComponent<MapFleetController>().fleet = f;
                                f.controller = fleetObject.GetComponent<MapFleetController>();
                                fleetObject.GetComponent<MapFleetController>().Show();
                                f.point = shenduPlanet.point;
                                fleetObject.GetComponent<Transform>().localPosition = PointtoPos(f.point);
                                GetStrategyPoint(f.point).fleet = f;
                                fleetObject.GetComponent<MapFleetController>().SortingOrder();
                            }
                            else
                            {
                                // Ring search identical to case 2; it stops at the first
                                // fleet-free cell at the smallest radius.
                                Point freePoint = new Point(-1, -1);
                                bool found = false;
                                int n = 0;
                                while (!found)
                                {
                                    n++;
                                    foreach (Point circlePoint in GetCircle(shenduPlanet.point, n, false))
                                    {
                                        if (GetStrategyPoint(circlePoint).fleet == null)
                                        {
                                            freePoint = circlePoint;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                                if (CheckPoint(freePoint))
                                {
                                    GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                                    fleetObject.transform.SetParent(fleetList, false);
                                    fleetObject.GetComponent<MapFleetController>().fleet = f;
                                    f.controller = fleetObject.GetComponent<MapFleetController>();
                                    fleetObject.GetComponent<MapFleetController>().Show();
                                    f.point = freePoint;
                                    fleetObject.GetComponent<Transform>().localPosition = PointtoPos(f.point);
                                    GetStrategyPoint(f.point).fleet = f;
                                    fleetObject.GetComponent<MapFleetController>().SortingOrder();
                                }
                            }
                            // Commander 61 becomes leader only after the fleet is placed, the same
                            // order as in case 2.
                            w.leader = 61;
                            w.battleFallDialogue = 106;
                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3331)));
                        }
                        // Same closing as case 2: clear sel, slide out, rebuild the map, then hide
                        // the panel and mask after 0.2 seconds.
                        sel = -1;
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        CreatePlanets();
                        CreateFleets();
                        yield return new WaitForSeconds((0.2f));
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // Case 3 records flag 8 and collection 19.
                        Controller.historyEvents[8] = true;

                        if (!Controller.eventCollections[19])
                        {
                            RecordController.GainEventCollection(19);
                        }
                    }
                    break;
                case 4:
                    // Same gate as case 2. Option 0 renames to 3187 with title 3196; option 1
                    // repeats the shared 3184 outcome.
                    if (!Controller.historyEvents[7] && !Controller.historyEvents[8] && !Controller.historyEvents[9] && !Controller.historyEvents[10] && !Controller.historyEvents[11] && !Controller.historyEvents[12]
                       && !Controller.historyEvents[13] && !Controller.historyEvents[14] && !Controller.historyEvents[15] && !Controller.historyEvents[16] && !Controller.historyEvents[17] && !Controller.historyEvents[18]
                       && !Controller.historyEvents[19] && !Controller.historyEvents[20] && !Controller.historyEvents[4])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m, 61);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3332)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3333)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3334)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3335)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3336)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3337)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3338)));
                        if (winFaction == Controller.playFaction)
                        {
                            dialogueCtrl.eventShow.Speak(l);
                            // Prompt text 3339 is paired with the same option ids 3793 and 3794
                            // used by every case that has an option prompt.
                            yield return StartCoroutine(dialogueCtrl.SelectOptionOneButton(l, LanguageCollect.Instance.GetMenuName(3339), 1829, new List<int> { 3793, 3794 }));
                            for (int i = 0; i < 2; i++)
                            {
                                int number = i;
                                dialogueCtrl.selectOptionButtons[i].onClick.AddListener(delegate { dialogueCtrl.Select(number); });
                            }
                            dialogueCtrl.checkButton.onClick.AddListener(delegate { sel = dialogueCtrl.selectOrder; });
                            sel = -1;
                            while (sel < 0) { yield return 0; }
                            dialogueCtrl.okButton.onClick.RemoveAllListeners();
                            dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
                            dialogueCtrl.checkButton.onClick.RemoveAllListeners();
                            SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        }
                        else
                        {
                            sel = UnityEngine.Random.Range(0, 2);
                        }
                        // Option 0: name 3187, title 3196, +50 prestige. Option 1: name 3184,
                        // title 3195, +100 prestige, colour 19, commander 61's fleet and
                        // leadership.
                        if (sel == 0)
                        {
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3340)));
                            // Only option 0's name id differs between cases 2 to 5; its title is
                            // 3196 here, as in cases 2 and 5.
                            w.name = 3187;
                            w.leaderTitle = 3196;
                            w.ModifyPrestige(50);
                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3341)));
                            upUICtrl.Show();
                        }
                        else
                        {
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3342)));
                            w.name = 3184;
                            w.leaderTitle = 3195;
                            w.ModifyPrestige(100);
                            w.colorStyle = 19;
                            upUICtrl.Show();
                            // The fleet is owned by winFaction, which is 4 in this case, and is
                            // placed by the same two-step rule as in cases 2 and 3.
                            Fleet f = new Fleet(winFaction, 61, new Point(-1, -1), false);
                            f.lost = 0;
                            w.fleets.Add(f);
                            Planet shenduPlanet = Informations.Instance.GetPlanet(40);
                            if (GetStrategyPoint(shenduPlanet.point).fleet == null)
                            {
                                GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                                fleetObject.transform.SetParent(fleetList, false);
                                fleetObject.GetComponent<MapFleetController>().fleet = f;
                                f.controller = fleetObject.GetComponent<MapFleetController>();
                                fleetObject.GetComponent<MapFleetController>().Show();
                                f.point = shenduPlanet.point;
                                fleetObject.GetComponent<Transform>().localPosition = PointtoPos(f.point);
                                GetStrategyPoint(f.point).fleet = f;
                                fleetObject.GetComponent<MapFleetController>().SortingOrder();
                            }
                            else
                            {
                                // The search starts from (-1, -1) as a placeholder value and
                                // replaces it with the first free ring cell it finds.
                                Point freePoint = new Point(-1, -1);
                                bool found = false;
                                int n = 0;
                                while (!found)
                                {
                                    n++;
                                    foreach (Point circlePoint in GetCircle(shenduPlanet.point, n, false))
                                    {
                                        if (GetStrategyPoint(circlePoint).fleet == null)
                                        {
                                            freePoint = circlePoint;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                                if (CheckPoint(freePoint))
                                {
                                    GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                                    fleetObject.transform.SetParent(fleetList, false);
                                    fleetObject.GetComponent<MapFleetController>().fleet = f;
                                    f.controller = fleetObject.GetComponent<MapFleetController>();
                                    fleetObject.GetComponent<MapFleetController>().Show();
                                    f.point = freePoint;
                                    fleetObject.GetComponent<Transform>().localPosition = PointtoPos(f.point);
                                    GetStrategyPoint(f.point).fleet = f;
                                    fleetObject.GetComponent<MapFleetController>().SortingOrder();
                                }
                            }
                            // The leader and battleFallDialogue writes match cases 2 and 3.
                            w.leader = 61;
                            w.battleFallDialogue = 106;
                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3343)));
                        }
                        sel = -1;
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        CreatePlanets();
                        CreateFleets();
                        yield return new WaitForSeconds((0.2f));
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // Case 4 records flag 9 and collection 20.
                        Controller.historyEvents[9] = true;

                        if (!Controller.eventCollections[20])
                        {
                            RecordController.GainEventCollection(20);
                        }
                    }
                    break;
                case 5:
                    // Same gate as case 2. Option 0 renames to 3188 with title 3196; option 1 is
                    // the shared 3184 outcome.
                    if (!Controller.historyEvents[7] && !Controller.historyEvents[8] && !Controller.historyEvents[9] && !Controller.historyEvents[10] && !Controller.historyEvents[11] && !Controller.historyEvents[12]
                       && !Controller.historyEvents[13] && !Controller.historyEvents[14] && !Controller.historyEvents[15] && !Controller.historyEvents[16] && !Controller.historyEvents[17] && !Controller.historyEvents[18]
                       && !Controller.historyEvents[19] && !Controller.historyEvents[20] && !Controller.historyEvents[4])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m, 61);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3344)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3345)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3346)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3347)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3348)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3349)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3350)));
                        if (winFaction == Controller.playFaction)
                        {
                            dialogueCtrl.eventShow.Speak(l);
                            yield return StartCoroutine(dialogueCtrl.SelectOptionOneButton(l, LanguageCollect.Instance.GetMenuName(3351), 1829, new List<int> { 3793, 3794 }));
                            for (int i = 0; i < 2; i++)
                            {
                                int number = i;
                                dialogueCtrl.selectOptionButtons[i].onClick.AddListener(delegate { dialogueCtrl.Select(number); });
                            }
                            dialogueCtrl.checkButton.onClick.AddListener(delegate { sel = dialogueCtrl.selectOrder; });
                            sel = -1;
                            while (sel < 0) { yield return 0; }
                            dialogueCtrl.okButton.onClick.RemoveAllListeners();
                            dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
                            dialogueCtrl.checkButton.onClick.RemoveAllListeners();
                            SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        }
                        else
                        {
                            sel = UnityEngine.Random.Range(0, 2);
                        }
                        // Option 0: name 3188, title 3196, +50 prestige. Option 1: the shared
                        // effects of cases 2 to 4, ending with commander 61 as leader.
                        if (sel == 0)
                        {
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3352)));
                            // The title 3196 written here matches cases 2 and 4, while case 3 uses
                            // 3195.
                            w.name = 3188;
                            w.leaderTitle = 3196;
                            w.ModifyPrestige(50);
                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3353)));
                            upUICtrl.Show();
                        }
                        else
                        {
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3354)));
                            w.name = 3184;
                            w.leaderTitle = 3195;
                            w.ModifyPrestige(100);
                            w.colorStyle = 19;
                            upUICtrl.Show();
                            // Commander 61's fleet is created for winFaction 5 and placed by the
                            // same rule as in the earlier cases.
                            Fleet f = new Fleet(winFaction, 61, new Point(-1, -1), false);
                            f.lost = 0;
                            w.fleets.Add(f);
                            Planet shenduPlanet = Informations.Instance.GetPlanet(40);
                            if (GetStrategyPoint(shenduPlanet.point).fleet == null)
                            {
                                GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                                fleetObject.transform.SetParent(fleetList, false);
                                fleetObject.GetComponent<MapFleetController>().fleet = f;
                                f.controller = fleetObject.GetComponent<MapFleetController>();
                                fleetObject.GetComponent<MapFleetController>().Show();
                                f.point = shenduPlanet.point;
                                fleetObject.GetComponent<Transform>().localPosition = PointtoPos(f.point);
                                GetStrategyPoint(f.point).fleet = f;
                                fleetObject.GetComponent<MapFleetController>().SortingOrder();
                            }
                            else
                            {
                                // Ring search identical to the earlier cases.
                                Point freePoint = new Point(-1, -1);
                                bool found = false;
                                int n = 0;
                                while (!found)
                                {
                                    n++;
                                    foreach (Point circlePoint in GetCircle(shenduPlanet.point, n, false))
                                    {
                                        if (GetStrategyPoint(circlePoint).fleet == null)
                                        {
                                            freePoint = circlePoint;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                                if (CheckPoint(freePoint))
                                {
                                    GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                                    fleetObject.transform.SetParent(fleetList, false);
                                    fleetObject.GetComponent<MapFleetController>().fleet = f;
                                    f.controller = fleetObject.GetComponent<MapFleetController>();
                                    fleetObject.GetComponent<MapFleetController>().Show();
                                    f.point = freePoint;
                                    fleetObject.GetComponent<Transform>().localPosition = PointtoPos(f.point);
                                    GetStrategyPoint(f.point).fleet = f;
                                    fleetObject.GetComponent<MapFleetController>().SortingOrder();
                                }
                            }
                            w.leader = 61;
                            w.battleFallDialogue = 106;
                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3355)));
                        }
                        sel = -1;
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        CreatePlanets();
                        CreateFleets();
                        yield return new WaitForSeconds((0.2f));
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // Case 5 records flag 10 and collection 21.
                        Controller.historyEvents[10] = true;

                        if (!Controller.eventCollections[21])
                        {
                            RecordController.GainEventCollection(21);
                        }
                    }
                    break;
                case 6:
                    // Same gate as case 2, but this scene has no choice. The winner gains 100
                    // prestige and brings faction 19 into play as its vassal, with planet 40 and a
                    // fleet under commander 61.
                    if (!Controller.historyEvents[7] && !Controller.historyEvents[8] && !Controller.historyEvents[9] && !Controller.historyEvents[10] && !Controller.historyEvents[11] && !Controller.historyEvents[12]
                       && !Controller.historyEvents[13] && !Controller.historyEvents[14] && !Controller.historyEvents[15] && !Controller.historyEvents[16] && !Controller.historyEvents[17] && !Controller.historyEvents[18]
                       && !Controller.historyEvents[19] && !Controller.historyEvents[20] && !Controller.historyEvents[4])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m, 61);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        // Sixteen lines play here between chief staff m, leader l and commander 61
                        // before any data changes.
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3356)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3357)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3358)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3359)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3360)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3361)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3362)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3363)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3364)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3365)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3366)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3367)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3368)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3369)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3370)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3371)));
                        // No prompt in this scene: the prestige gain and the creation of faction
                        // 19 happen for human and AI winners alike.
                        w.ModifyPrestige(100);
                        // Faction 19 is made active and copies, for every policy index below
                        // Informations.policyNum, faction 1's learned flag and learning time.
                        // Faction 19 therefore starts with faction 1's policy progress.
                        Faction f = Informations.Instance.GetFaction(19);
                        f.active = 1;
                        Faction s = Informations.Instance.GetFaction(1);
                        // Only the learned and learningTime fields are copied; other policy fields
                        // of faction 19 are left as they were.
                        for (int i = 0; i < Informations.policyNum; i++)
                        {
                            f.policyStatus[i].learned = s.policyStatus[i].learned;
                            f.policyStatus[i].learningTime = s.policyStatus[i].learningTime;
                        }
                        // Planet 40 changes owner in three places that have to agree: it is
                        // removed from the winner's planet list, added to faction 19's list, and
                        // its own faction field is set to 19.
                        w.planets.Remove(40);
                        f.planets.Add(40);
                        Informations.Instance.GetPlanet(40).faction = 19;
                        // Faction 19's fleet is led by commander 61, starts at (-1, -1) with lost
                        // set to 0, and is placed on the map further down.
                        Fleet fl = new Fleet(19, 61, new Point(-1, -1), false);
                        fl.lost = 0;
                        f.fleets.Add(fl);
                        // The vassal link is written on both sides: the winner lists 19 among its
                        // vassals and faction 19's suzerain is set to the winner. Commander 61
                        // becomes faction 19's leader.
                        w.vassals.Add(19);
                        f.suzerain = winFaction;
                        f.leader = 61;
                        // Starting at id 1, every active faction other than 19 gets a relation
                        // entry for 19, and faction 19 gets one for that faction. Both entries
                        // come from InitRelation. Faction id 0 is never visited by this loop.
                        for (int i = 1; i < Informations.factionNum; i++)
                        {
                            Faction t = Informations.Instance.GetFaction(i);
                            // Inactive factions get no entry; only factions active at this moment
                            // are paired with faction 19.
                            if (t.active == 1 && t.id != 19)
                            {
                                t.relationTable.Add(19, t.InitRelation(19));
                                f.relationTable.Add(t.id, f.InitRelation(t.id));
                            }
                        }
                        // If faction 1 is still active, the winner makes peace with it and
                        // FactionFleetOut runs for faction 1. FactionFleetOut then always runs for
                        // faction 19 and for the winner.
                        if (Informations.Instance.GetFaction(1).active == 1)
                        {
                            w.MakePeace(1);
                            FactionFleetOut(1);
                        }
                        // These calls run before faction 19's fleet has a cell, since placement
                        // comes next.
                        FactionFleetOut(19);
                        FactionFleetOut(winFaction);
                        // Fleet fl is placed by the same rule as the fleets of cases 2 to 5:
                        // planet 40's cell if no fleet is there, otherwise the first free cell on
                        // the nearest ring.
                        Planet shenduPlanet = Informations.Instance.GetPlanet(40);
                        if (GetStrategyPoint(shenduPlanet.point).fleet == null)
                        {
                            GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                            fleetObject.transform.SetParent(fleetList, false);
                            fleetObject.GetComponent<MapFleetController>().fleet = fl;
                            fl.controller = fleetObject.GetComponent<MapFleetController>();
                            fleetObject.GetComponent<MapFleetController>().Show();
                            fl.point = shenduPlanet.point;
                            fleetObject.GetComponent<Transform>().localPosition = PointtoPos(fl.point);
                            GetStrategyPoint(fl.point).fleet = fl;
                            fleetObject.GetComponent<MapFleetController>().SortingOrder();
                        }
                        else
                        {
                            // Same ring search, widening n until a cell without a fleet appears.
                            Point freePoint = new Point(-1, -1);
                            bool found = false;
                            int n = 0;
                            while (!found)
                            {
                                n++;
                                foreach (Point circlePoint in GetCircle(shenduPlanet.point, n, false))
                                {
                                    if (GetStrategyPoint(circlePoint).fleet == null)
                                    {
                                        freePoint = circlePoint;
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            if (CheckPoint(freePoint))
                            {
                                GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                                fleetObject.transform.SetParent(fleetList, false);
                                fleetObject.GetComponent<MapFleetController>().fleet = fl;
                                fl.controller = fleetObject.GetComponent<MapFleetController>();
                                fleetObject.GetComponent<MapFleetController>().Show();
                                fl.point = freePoint;
                                fleetObject.GetComponent<Transform>().localPosition = PointtoPos(fl.point);
                                GetStrategyPoint(fl.point).fleet = fl;
                                fleetObject.GetComponent<MapFleetController>().SortingOrder();
                            }
                        }
                        // Here the closing message plays before the map rebuild and before the
                        // panel slides up, whereas cases 2 to 5 start the slide before rebuilding.
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3372)));
                        CreatePlanets();
                        CreateFleets();
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        yield return new WaitForSeconds((0.2f));
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // Case 6 records flag 11 and collection 22.
                        Controller.historyEvents[11] = true;

                        if (!Controller.eventCollections[22])
                        {
                            RecordController.GainEventCollection(22);
                        }
                    }
                    break;
                case 7:
                    // Same gate and the same faction-19 outcome as case 6; only the dialogue ids,
                    // 3373 to 3389, differ.
                    if (!Controller.historyEvents[7] && !Controller.historyEvents[8] && !Controller.historyEvents[9] && !Controller.historyEvents[10] && !Controller.historyEvents[11] && !Controller.historyEvents[12]
                       && !Controller.historyEvents[13] && !Controller.historyEvents[14] && !Controller.historyEvents[15] && !Controller.historyEvents[16] && !Controller.historyEvents[17] && !Controller.historyEvents[18]
                       && !Controller.historyEvents[19] && !Controller.historyEvents[20] && !Controller.historyEvents[4])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m, 61);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        // Sixteen lines play here, mirroring the speaker order of case 6.
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3373)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3374)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3375)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3376)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3377)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3378)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3379)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3380)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3381)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3382)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3383)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3384)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3385)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3386)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3387)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3388)));
                        // From here to the placement the steps match case 6: +100 prestige,
                        // activate faction 19, copy faction 1's policy progress, move planet 40,
                        // create the fleet, link the vassal and set up relations.
                        w.ModifyPrestige(100);
                        Faction f = Informations.Instance.GetFaction(19);
                        f.active = 1;
                        Faction s = Informations.Instance.GetFaction(1);
                        for (int i = 0; i < Informations.policyNum; i++)
                        {
                            f.policyStatus[i].learned = s.policyStatus[i].learned;
                            f.policyStatus[i].learningTime = s.policyStatus[i].learningTime;
                        }
                        // The planet hand-over writes the same three fields as in case 6.
                        w.planets.Remove(40);
                        f.planets.Add(40);
                        Informations.Instance.GetPlanet(40).faction = 19;
                        Fleet fl = new Fleet(19, 61, new Point(-1, -1), false);
                        fl.lost = 0;
                        f.fleets.Add(fl);
                        // The winner here is faction 7, so faction 19's suzerain becomes 7.
                        w.vassals.Add(19);
                        f.suzerain = winFaction;
                        f.leader = 61;
                        // The relation set-up loop is identical to case 6 and also starts at id 1.
                        for (int i = 1; i < Informations.factionNum; i++)
                        {
                            Faction t = Informations.Instance.GetFaction(i);
                            if (t.active == 1 && t.id != 19)
                            {
                                t.relationTable.Add(19, t.InitRelation(19));
                                f.relationTable.Add(t.id, f.InitRelation(t.id));
                            }
                        }
                        // The peace with faction 1 and the FactionFleetOut calls follow the same
                        // conditions as in case 6.
                        if (Informations.Instance.GetFaction(1).active == 1)
                        {
                            w.MakePeace(1);
                            FactionFleetOut(1);
                        }
                        FactionFleetOut(19);
                        FactionFleetOut(winFaction);
                        // Placement of faction 19's fleet near planet 40 is identical to case 6.
                        Planet shenduPlanet = Informations.Instance.GetPlanet(40);
                        if (GetStrategyPoint(shenduPlanet.point).fleet == null)
                        {
                            GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                            fleetObject.transform.SetParent(fleetList, false);
                            fleetObject.GetComponent<MapFleetController>().fleet = fl;
                            fl.controller = fleetObject.GetComponent<MapFleetController>();
                            fleetObject.GetComponent<MapFleetController>().Show();
                            fl.point = shenduPlanet.point;
                            fleetObject.GetComponent<Transform>().localPosition = PointtoPos(fl.point);
                            GetStrategyPoint(fl.point).fleet = fl;
                            fleetObject.GetComponent<MapFleetController>().SortingOrder();
                        }
                        else
                        {
                            Point freePoint = new Point(-1, -1);
                            bool found = false;
                            int n = 0;
                            while (!found)
                            {
                                n++;
                                foreach (Point circlePoint in GetCircle(shenduPlanet.point, n, false))
                                {
                                    if (GetStrategyPoint(circlePoint).fleet == null)
                                    {
                                        freePoint = circlePoint;
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            // The map object is created only when CheckPoint accepts the cell
                            // found by the search.
                            if (CheckPoint(freePoint))
                            {
                                GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                                fleetObject.transform.SetParent(fleetList, false);
                                fleetObject.GetComponent<MapFleetController>().fleet = fl;
                                fl.controller = fleetObject.GetComponent<MapFleetController>();
                                fleetObject.GetComponent<MapFleetController>().Show();
                                fl.point = freePoint;
                                fleetObject.GetComponent<Transform>().localPosition = PointtoPos(fl.point);
                                GetStrategyPoint(fl.point).fleet = fl;
                                fleetObject.GetComponent<MapFleetController>().SortingOrder();
                            }
                        }
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3389)));
                        CreatePlanets();
                        CreateFleets();
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        yield return new WaitForSeconds((0.2f));
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // Case 7 records flag 12 and collection 23.
                        Controller.historyEvents[12] = true;

                        if (!Controller.eventCollections[23])
                        {
                            RecordController.GainEventCollection(23);
                        }
                    }
                    break;
                case 8:
                    // Only this scene's own flag, 13, guards it, so it can play after a gated
                    // scene has run. Once it has played, its flag in turn closes the gate used by
                    // cases 2 to 7, 12 and 14.
                    if (!Controller.historyEvents[13])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        // Show is called without commander 61 here; only the winner's leader and
                        // staff speak.
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3390)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3391)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3392)));
                        if (winFaction == Controller.playFaction)
                        {
                            dialogueCtrl.eventShow.Speak(l);
                            // TalkTwoButton prompt: ok sets sel to 0 and cancel sets it to 1. No
                            // check button or option list is involved.
                            yield return StartCoroutine(dialogueCtrl.TalkTwoButton(l, LanguageCollect.Instance.GetMenuName(3393), 1829, 2215));
                            // The delegates are added after TalkTwoButton returns, and sel is
                            // reset afterwards, so only a click made after this point ends the
                            // wait.
                            dialogueCtrl.okButton.onClick.AddListener(delegate { sel = 0; });
                            dialogueCtrl.cancelButton.onClick.AddListener(delegate { sel = 1; });
                            sel = -1;
                            while (sel < 0) { yield return 0; }
                            dialogueCtrl.okButton.onClick.RemoveAllListeners();
                            dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
                            dialogueCtrl.checkButton.onClick.RemoveAllListeners();
                            SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        }
                        else
                        {
                            // An AI winner rolls 0 or 1, with equal odds.
                            sel = Random.Range(0, 2);
                        }
                        // Option 0 damages planet 40 and costs 100 prestige. Option 1 renames the
                        // winner to 3189 with title 3197 and gives +50 prestige. Only option 1
                        // leads to the vassal offer to faction 9 below.
                        if (sel == 0)
                        {
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3394)));
                            Planet shenduPlanet = Informations.Instance.GetPlanet(40);
                            // Feature, trade, industry, loyalty and defence are all set to 0; the
                            // planet keeps its owner.
                            shenduPlanet.feature = 0;
                            shenduPlanet.trade = 0;
                            shenduPlanet.industry = 0;
                            shenduPlanet.loyalty = 0;
                            shenduPlanet.defence = 0;
                            // Prestige is lowered before the sound and message, so the loss is
                            // already applied when the message appears.
                            w.ModifyPrestige(-100);
                            SoundController.Instance.PlaySound("Effect/Siege/nuclearBomb");
                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3395)));
                        }
                        else
                        {
                            // Option 1 sets the name before the prestige and title, and
                            // upUICtrl.Show is called after its closing line.
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3396)));
                            w.name = 3189;
                            w.ModifyPrestige(50);
                            w.leaderTitle = 3197;
                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3397)));
                            upUICtrl.Show();
                        }
                        // The panel is hidden before the follow-up. The follow-up opens a fresh
                        // panel when it needs one, and the input mask stays on throughout.
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        yield return new WaitForSeconds((0.2f));
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        // Follow-up after option 1: faction 9 becomes the winner's vassal,
                        // provided it is active and not already under faction 8. For example, if
                        // the AI picks 1 and faction 9 is active with suzerain 0, faction 9 joins
                        // without a prompt unless the player controls faction 9.
                        if (sel == 1 && Informations.Instance.GetFaction(9).active == 1 && Informations.Instance.GetFaction(9).suzerain != 8)
                        {
                            // When the player is faction 9, a second prompt lets the player accept
                            // or refuse. sel is reused for this answer, with ok giving 0 and
                            // cancel giving 1.
                            if (Controller.playFaction == 9)
                            {
                                dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                                dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                                // The panel shows faction 9 with the player's own leader,
                                // counsellor and chief staff, and the counsellor pc speaks the
                                // offer.
                                dialogueCtrl.eventShow.Show(9, pl, pc, pm);
                                dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                                yield return new WaitForSeconds(0.5f);
                                dialogueCtrl.eventShow.Speak(pc);
                                // SelectOptionTwoButton gets null as its last argument, then the
                                // ok and cancel buttons are wired the same way as TalkTwoButton's.
                                yield return StartCoroutine(dialogueCtrl.SelectOptionTwoButton(pc, LanguageCollect.Instance.GetMenuName(3399), 1829, 2215, null));
                                dialogueCtrl.okButton.onClick.AddListener(delegate { sel = 0; });
                                dialogueCtrl.cancelButton.onClick.AddListener(delegate { sel = 1; });
                                sel = -1;
                                while (sel < 0) { yield return 0; }
                                dialogueCtrl.okButton.onClick.RemoveAllListeners();
                                dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
                                dialogueCtrl.checkButton.onClick.RemoveAllListeners();
                                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                                if (sel == 0)
                                {
                                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(pl, LanguageCollect.Instance.GetMenuName(3400)));
                                    // DiplomacyDie runs before the suzerain is set; the AI branch
                                    // below uses the same order.
                                    Informations.Instance.GetFaction(9).DiplomacyDie();
                                    Informations.Instance.GetFaction(9).suzerain = 8;
                                    w.vassals.Add(9);
                                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3401)));
                                }
                                else
                                {
                                    // On refusal, faction 9 keeps its current suzerain and the
                                    // winner's vassal list is left as is.
                                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(pl, LanguageCollect.Instance.GetMenuName(3402)));
                                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3403)));
                                }
                                dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                                yield return new WaitForSeconds((0.2f));
                                dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                            }
                            else
                            {
                                // An AI faction 9 accepts without a prompt. The same three data
                                // steps run, and the player's counsellor pc reports it through
                                // TalkShort.
                                Informations.Instance.GetFaction(9).DiplomacyDie();
                                Informations.Instance.GetFaction(9).suzerain = 8;
                                w.vassals.Add(9);
                                // The player is not faction 9 here, so this report comes from the
                                // player's own counsellor.
                                yield return StartCoroutine(dialogueCtrl.TalkShort(pc, LanguageCollect.Instance.GetMenuName(3398)));
                            }
                        }
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // sel is cleared and flag 13 is set only after both the choice and the
                        // follow-up are done.
                        sel = -1;
                        // Setting flag 13 also closes the shared gate of cases 2 to 7, 12 and 14.
                        Controller.historyEvents[13] = true;

                        if (!Controller.eventCollections[24])
                        {
                            RecordController.GainEventCollection(24);
                        }
                    }
                    break;
                case 9:
                    // Mirror of case 8 for winner 9: guarded only by flag 14, with option 1
                    // renaming to 3190 and offering vassalage to faction 8.
                    if (!Controller.historyEvents[14])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3404)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3405)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3406)));
                        if (winFaction == Controller.playFaction)
                        {
                            dialogueCtrl.eventShow.Speak(l);
                            yield return StartCoroutine(dialogueCtrl.TalkTwoButton(l, LanguageCollect.Instance.GetMenuName(3407), 1829, 2215));
                            dialogueCtrl.okButton.onClick.AddListener(delegate { sel = 0; });
                            dialogueCtrl.cancelButton.onClick.AddListener(delegate { sel = 1; });
                            sel = -1;
                            while (sel < 0) { yield return 0; }
                            dialogueCtrl.okButton.onClick.RemoveAllListeners();
                            dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
                            dialogueCtrl.checkButton.onClick.RemoveAllListeners();
                            SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        }
                        else
                        {
                            // An AI winner rolls 0 or 1, the same as in case 8.
                            sel = Random.Range(0, 2);
                        }
                        // Option 0 zeroes planet 40's five stats and costs 100 prestige. Option 1
                        // gives name 3190, title 3197 and +50 prestige, and opens the follow-up
                        // for faction 8.
                        if (sel == 0)
                        {
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3408)));
                            Planet shenduPlanet = Informations.Instance.GetPlanet(40);
                            shenduPlanet.feature = 0;
                            shenduPlanet.trade = 0;
                            shenduPlanet.industry = 0;
                            shenduPlanet.loyalty = 0;
                            shenduPlanet.defence = 0;
                            w.ModifyPrestige(-100);
                            SoundController.Instance.PlaySound("Effect/Siege/nuclearBomb");
                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3409)));
                        }
                        else
                        {
                            // The title 3197 written here is the same one case 8 uses for its
                            // option 1.
                            yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3410)));
                            w.name = 3190;
                            w.ModifyPrestige(50);
                            w.leaderTitle = 3197;
                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3411)));
                            upUICtrl.Show();
                        }
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        yield return new WaitForSeconds((0.2f));
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        // Follow-up after option 1: faction 8 becomes faction 9's vassal if it is
                        // active and its suzerain is not already 9.
                        if (sel == 1 && Informations.Instance.GetFaction(8).active == 1 && Informations.Instance.GetFaction(8).suzerain != 9)
                        {
                            // Only a player who controls faction 8 is asked; otherwise faction 8
                            // joins without a prompt.
                            if (Controller.playFaction == 8)
                            {
                                dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                                dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                                dialogueCtrl.eventShow.Show(9, pl, pc, pm);
                                dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                                yield return new WaitForSeconds(0.5f);
                                dialogueCtrl.eventShow.Speak(pc);
                                // Prompt text 3413 goes to the player's counsellor pc, and ok and
                                // cancel map to 0 and 1 as in case 8.
                                yield return StartCoroutine(dialogueCtrl.SelectOptionTwoButton(pc, LanguageCollect.Instance.GetMenuName(3413), 1829, 2215, null));
                                dialogueCtrl.okButton.onClick.AddListener(delegate { sel = 0; });
                                dialogueCtrl.cancelButton.onClick.AddListener(delegate { sel = 1; });
                                sel = -1;
                                while (sel < 0) { yield return 0; }
                                dialogueCtrl.okButton.onClick.RemoveAllListeners();
                                dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
                                dialogueCtrl.checkButton.onClick.RemoveAllListeners();
                                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                                if (sel == 0)
                                {
                                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(pl, LanguageCollect.Instance.GetMenuName(3414)));
                                    // Accepting runs the same three steps as in case 8, with the
                                    // roles reversed: DiplomacyDie on faction 8, suzerain set to
                                    // 9, and 8 added to the winner's vassals.
                                    Informations.Instance.GetFaction(8).DiplomacyDie();
                                    Informations.Instance.GetFaction(8).suzerain = 9;
                                    w.vassals.Add(8);
                                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3415)));
                                }
                                else
                                {
                                    yield return StartCoroutine(dialogueCtrl.RoomTalkShort(pl, LanguageCollect.Instance.GetMenuName(3416)));
                                    yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3417)));
                                }
                                dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                                yield return new WaitForSeconds((0.2f));
                                dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                            }
                            else
                            {
                                // An AI faction 8 always joins, and the player's counsellor
                                // reports it with text 3412.
                                Informations.Instance.GetFaction(8).DiplomacyDie();
                                Informations.Instance.GetFaction(8).suzerain = 9;
                                w.vassals.Add(8);
                                yield return StartCoroutine(dialogueCtrl.TalkShort(pc, LanguageCollect.Instance.GetMenuName(3412)));
                            }
                        }
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        sel = -1;
                        // Case 9 records flag 14 and collection 25.
                        Controller.historyEvents[14] = true;

                        if (!Controller.eventCollections[25])
                        {
                            RecordController.GainEventCollection(25);
                        }
                    }
                    break;
                case 10:
                    // Single-flag scene with no choice. After a talk between chief staff, leader
                    // and counsellor, the winner is renamed 3191 with title 3198 and gains 50
                    // prestige, for human and AI winners alike.
                    if (!Controller.historyEvents[15])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3418)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3419)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3420)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3421)));
                        // The counsellor c takes part in this conversation, unlike the
                        // commander-61 scenes.
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(c, LanguageCollect.Instance.GetMenuName(3422)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3423)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(c, LanguageCollect.Instance.GetMenuName(3424)));
                        // The rename happens after the last line and before the closing message,
                        // so the message appears once the change is made.
                        w.name = 3191;
                        w.leaderTitle = 3198;
                        w.ModifyPrestige(50);
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3425)));
                        upUICtrl.Show();
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        yield return new WaitForSeconds((0.2f));
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // Case 10 records flag 15 and collection 26.
                        Controller.historyEvents[15] = true;

                        if (!Controller.eventCollections[26])
                        {
                            RecordController.GainEventCollection(26);
                        }
                    }
                    break;
                case 11:
                    // Same shape as case 10, guarded only by flag 16: the winner becomes 3192 with
                    // title 3199 and +50 prestige.
                    if (!Controller.historyEvents[16])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3426)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3427)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3428)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3429)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(c, LanguageCollect.Instance.GetMenuName(3430)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3431)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(c, LanguageCollect.Instance.GetMenuName(3432)));
                        // The data changes need no choice, so they follow the dialogue directly.
                        w.name = 3192;
                        w.leaderTitle = 3199;
                        w.ModifyPrestige(50);
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3433)));
                        upUICtrl.Show();
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        yield return new WaitForSeconds(0.2f);
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // Case 11 records flag 16 and collection 27.
                        Controller.historyEvents[16] = true;

                        if (!Controller.eventCollections[27])
                        {
                            RecordController.GainEventCollection(27);
                        }
                    }
                    break;
                case 12:
                    // Same gate and the same faction-19 outcome as cases 6 and 7, with dialogue
                    // ids 3434 to 3450.
                    if (!Controller.historyEvents[7] && !Controller.historyEvents[8] && !Controller.historyEvents[9] && !Controller.historyEvents[10] && !Controller.historyEvents[11] && !Controller.historyEvents[12]
                       && !Controller.historyEvents[13] && !Controller.historyEvents[14] && !Controller.historyEvents[15] && !Controller.historyEvents[16] && !Controller.historyEvents[17] && !Controller.historyEvents[18]
                       && !Controller.historyEvents[19] && !Controller.historyEvents[20] && !Controller.historyEvents[4])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m, 61);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        // Sixteen lines play here, in the same speaker order as cases 6 and 7.
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3434)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3435)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3436)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3437)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3438)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3439)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3440)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3441)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3442)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3443)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3444)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3445)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3446)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3447)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3448)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3449)));
                        // The steps from here match case 6: +100 prestige, faction 19 activated
                        // with faction 1's policy progress, planet 40 handed over, a fleet under
                        // commander 61, and the vassal link.
                        w.ModifyPrestige(100);
                        Faction f = Informations.Instance.GetFaction(19);
                        f.active = 1;
                        Faction s = Informations.Instance.GetFaction(1);
                        for (int i = 0; i < Informations.policyNum; i++)
                        {
                            f.policyStatus[i].learned = s.policyStatus[i].learned;
                            f.policyStatus[i].learningTime = s.policyStatus[i].learningTime;
                        }
                        // Removal, addition and the planet's faction field change together, as in
                        // case 6.
                        w.planets.Remove(40);
                        f.planets.Add(40);
                        Informations.Instance.GetPlanet(40).faction = 19;
                        Fleet fl = new Fleet(19, 61, new Point(-1, -1), false);
                        fl.lost = 0;
                        f.fleets.Add(fl);
                        // The winner here is faction 12, which becomes faction 19's suzerain.
                        w.vassals.Add(19);
                        f.suzerain = winFaction;
                        f.leader = 61;
                        for (int i = 1; i < Informations.factionNum; i++)
                        {
                            Faction t = Informations.Instance.GetFaction(i);
                            if (t.active == 1 && t.id != 19)
                            {
                                t.relationTable.Add(19, t.InitRelation(19));
                                f.relationTable.Add(t.id, f.InitRelation(t.id));
                            }
                        }
                        // Peace with faction 1 is made only if faction 1 is active;
                        // FactionFleetOut still runs for 19 and for the winner.
                        if (Informations.Instance.GetFaction(1).active == 1)
                        {
                            w.MakePeace(1);
                            FactionFleetOut(1);
                        }
                        FactionFleetOut(19);
                        FactionFleetOut(winFaction);
                        // Fleet fl goes to planet 40's cell if it is free, otherwise to the first
                        // free cell on the nearest ring.
                        Planet shenduPlanet = Informations.Instance.GetPlanet(40);
                        if (GetStrategyPoint(shenduPlanet.point).fleet == null)
                        {
                            GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                            fleetObject.transform.SetParent(fleetList, false);
                            fleetObject.GetComponent<MapFleetController>().fleet = fl;
                            fl.controller = fleetObject.GetComponent<MapFleetController>();
                            fleetObject.GetComponent<MapFleetController>().Show();
                            fl.point = shenduPlanet.point;
                            fleetObject.GetComponent<Transform>().localPosition = PointtoPos(fl.point);
                            GetStrategyPoint(fl.point).fleet = fl;
                            fleetObject.GetComponent<MapFleetController>().SortingOrder();
                        }
                        else
                        {
                            // Same ring search as in the other placements.
                            Point freePoint = new Point(-1, -1);
                            bool found = false;
                            int n = 0;
                            while (!found)
                            {
                                n++;
                                foreach (Point circlePoint in GetCircle(shenduPlanet.point, n, false))
                                {
                                    if (GetStrategyPoint(circlePoint).fleet == null)
                                    {
                                        freePoint = circlePoint;
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            if (CheckPoint(freePoint))
                            {
                                GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                                fleetObject.transform.SetParent(fleetList, false);
                                fleetObject.GetComponent<MapFleetController>().fleet = fl;
                                fl.controller = fleetObject.GetComponent<MapFleetController>();
                                fleetObject.GetComponent<MapFleetController>().Show();
                                fl.point = freePoint;
                                fleetObject.GetComponent<Transform>().localPosition = PointtoPos(fl.point);
                                GetStrategyPoint(fl.point).fleet = fl;
                                fleetObject.GetComponent<MapFleetController>().SortingOrder();
                            }
                        }
                        // The closing message plays before the map rebuild, as in cases 6 and 7.
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3450)));
                        CreatePlanets();
                        CreateFleets();
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        yield return new WaitForSeconds((0.2f));
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // Case 12 records flag 17 and collection 28.
                        Controller.historyEvents[17] = true;

                        if (!Controller.eventCollections[28])
                        {
                            RecordController.GainEventCollection(28);
                        }
                    }
                    break;
                case 13:
                    // Guarded only by flag 18. After the talk, this scene starts the deadline that
                    // the block after the switch checks on later victories.
                    if (!Controller.historyEvents[18])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3451)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3452)));
                        // The counsellor c alternates with leader l for most of this conversation.
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(c, LanguageCollect.Instance.GetMenuName(3453)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3454)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(c, LanguageCollect.Instance.GetMenuName(3455)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3456)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(c, LanguageCollect.Instance.GetMenuName(3457)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3458)));
                        // The deadline is the current month plus 24: at month 30 it becomes 54.
                        // Any later win by a faction other than 13 before month 54 triggers the
                        // block after the switch.
                        Informations.Instance.towerHeavenTime = Controller.month + 24;
                        // The announcement plays after the deadline is stored.
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3459)));
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        yield return new WaitForSeconds(0.2f);
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // The mission check is yielded after the panel and mask are hidden and
                        // before flag 18 is set.
                        yield return missionCtrl.CheckMission();
                        Controller.historyEvents[18] = true;

                        if (!Controller.eventCollections[29])
                        {
                            RecordController.GainEventCollection(29);
                        }
                    }
                    break;
                case 14:
                    // Same gate and the same faction-19 outcome as cases 6, 7 and 12, with
                    // dialogue ids 3460 to 3476.
                    if (!Controller.historyEvents[7] && !Controller.historyEvents[8] && !Controller.historyEvents[9] && !Controller.historyEvents[10] && !Controller.historyEvents[11] && !Controller.historyEvents[12]
                       && !Controller.historyEvents[13] && !Controller.historyEvents[14] && !Controller.historyEvents[15] && !Controller.historyEvents[16] && !Controller.historyEvents[17] && !Controller.historyEvents[18]
                       && !Controller.historyEvents[19] && !Controller.historyEvents[20] && !Controller.historyEvents[4])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m, 61);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3460)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3461)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3462)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3463)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3464)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3465)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3466)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3467)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3468)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3469)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3470)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3471)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3472)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3473)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3474)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(61, LanguageCollect.Instance.GetMenuName(3475)));
                        // The changes match case 6 and run for human and AI winners alike.
                        w.ModifyPrestige(100);
                        Faction f = Informations.Instance.GetFaction(19);
                        f.active = 1;
                        Faction s = Informations.Instance.GetFaction(1);
                        for (int i = 0; i < Informations.policyNum; i++)
                        {
                            f.policyStatus[i].learned = s.policyStatus[i].learned;
                            f.policyStatus[i].learningTime = s.policyStatus[i].learningTime;
                        }
                        // Planet 40 moves from winner 14 to faction 19 through the same three
                        // writes.
                        w.planets.Remove(40);
                        f.planets.Add(40);
                        Informations.Instance.GetPlanet(40).faction = 19;
                        Fleet fl = new Fleet(19, 61, new Point(-1, -1), false);
                        fl.lost = 0;
                        f.fleets.Add(fl);
                        w.vassals.Add(19);
                        f.suzerain = winFaction;
                        f.leader = 61;
                        // Active factions from id 1 upward, except 19, get relations initialised
                        // with faction 19 in both directions.
                        for (int i = 1; i < Informations.factionNum; i++)
                        {
                            Faction t = Informations.Instance.GetFaction(i);
                            if (t.active == 1 && t.id != 19)
                            {
                                t.relationTable.Add(19, t.InitRelation(19));
                                f.relationTable.Add(t.id, f.InitRelation(t.id));
                            }
                        }
                        if (Informations.Instance.GetFaction(1).active == 1)
                        {
                            w.MakePeace(1);
                            FactionFleetOut(1);
                        }
                        FactionFleetOut(19);
                        FactionFleetOut(winFaction);
                        Planet shenduPlanet = Informations.Instance.GetPlanet(40);
                        // Placement of faction 19's fleet is identical to case 6.
                        if (GetStrategyPoint(shenduPlanet.point).fleet == null)
                        {
                            GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                            fleetObject.transform.SetParent(fleetList, false);
                            fleetObject.GetComponent<MapFleetController>().fleet = fl;
                            fl.controller = fleetObject.GetComponent<MapFleetController>();
                            fleetObject.GetComponent<MapFleetController>().Show();
                            fl.point = shenduPlanet.point;
                            fleetObject.GetComponent<Transform>().localPosition = PointtoPos(fl.point);
                            GetStrategyPoint(fl.point).fleet = fl;
                            fleetObject.GetComponent<MapFleetController>().SortingOrder();
                        }
                        else
                        {
                            Point freePoint = new Point(-1, -1);
                            bool found = false;
                            int n = 0;
                            while (!found)
                            {
                                n++;
                                foreach (Point circlePoint in GetCircle(shenduPlanet.point, n, false))
                                {
                                    if (GetStrategyPoint(circlePoint).fleet == null)
                                    {
                                        freePoint = circlePoint;
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            if (CheckPoint(freePoint))
                            {
                                GameObject fleetObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
                                fleetObject.transform.SetParent(fleetList, false);
                                fleetObject.GetComponent<MapFleetController>().fleet = fl;
                                fl.controller = fleetObject.GetComponent<MapFleetController>();
                                fleetObject.GetComponent<MapFleetController>().Show();
                                fl.point = freePoint;
                                fleetObject.GetComponent<Transform>().localPosition = PointtoPos(fl.point);
                                GetStrategyPoint(fl.point).fleet = fl;
                                fleetObject.GetComponent<MapFleetController>().SortingOrder();
                            }
                        }
                        // The closing message plays before the rebuild, as in the other faction-19
                        // scenes.
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3476)));
                        CreatePlanets();
                        CreateFleets();
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        yield return new WaitForSeconds((0.2f));
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // Case 14 records flag 19 and collection 30.
                        Controller.historyEvents[19] = true;

                        if (!Controller.eventCollections[30])
                        {
                            RecordController.GainEventCollection(30);
                        }
                    }
                    break;
                case 15:
                    // Guarded only by flag 20. After a short talk, every fleet led by a commander
                    // of species 2 in another active faction changes sides to the winner.
                    if (!Controller.historyEvents[20])
                    {
                        SoundController.Instance.PlayBackgroundMusic("Music/02Event");
                        dialogueCtrl.eventShowUI.anchoredPosition = dialogueCtrl.menuTransformUp;
                        dialogueCtrl.eventShowUI.gameObject.SetActive(true);
                        dialogueCtrl.eventShow.Show(winFaction, l, c, m);
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformCenter, 0.2f);
                        yield return new WaitForSeconds(0.5f);
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(m, LanguageCollect.Instance.GetMenuName(3477)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3478)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(c, LanguageCollect.Instance.GetMenuName(3479)));
                        yield return StartCoroutine(dialogueCtrl.RoomTalkShort(l, LanguageCollect.Instance.GetMenuName(3480)));
                        // The announcement plays before the transfer loop, so the per-fleet
                        // messages follow it.
                        yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3481)));
                        // Scans every faction from id 0, skipping the winner and any faction not
                        // active. Each fleet whose commander's species is 2 is moved to the
                        // winner.
                        for (int i = 0; i < Informations.factionNum; i++)
                        {
                            // The loop variable f here is a Faction, separate from the Fleet
                            // variables named f in other cases.
                            Faction f = Informations.Instance.GetFaction(i);
                            if (f.id != winFaction && f.active == 1)
                            {
                                // The fleet list is walked backwards because matching fleets are
                                // removed during the loop. Walking forwards would skip the fleet
                                // that slides into a removed index. For example, with fleets [A,
                                // B] where both match, going forwards would remove A and then end
                                // the loop without seeing B.
                                for (int n = f.fleets.Count - 1; n >= 0; n--)
                                {
                                    Fleet fleet = f.fleets[n];
                                    // The species test reads the commander record from
                                    // Informations by the fleet's commander id.
                                    Commander com = Informations.Instance.GetCommander(fleet.commander);
                                    if (com.species == 2)
                                    {
                                        // The Fleet object itself moves: it leaves the old
                                        // faction's list, joins the winner's list and gets faction
                                        // 15, which is winFaction in this case. Its map point is
                                        // left unchanged.
                                        f.fleets.Remove(fleet);
                                        w.fleets.Add(fleet);
                                        fleet.faction = 15;
                                        // Commander collections are only gained when the player is
                                        // the winner.
                                        if (winFaction == Controller.playFaction)
                                        {
                                            // The collection index is the commander id minus 1, so
                                            // commander 7 maps to index 6. It is unlocked only
                                            // when that index is in Informations.commandnerArrays
                                            // and not yet owned.
                                            int collectionIndex = fleet.commander - 1;
                                            // The array is copied into a List so Contains can test
                                            // membership.
                                            List<int> plist = new List<int>(Informations.commandnerArrays);
                                            if (!Controller.commanderCollections[collectionIndex] && plist.Contains(collectionIndex))
                                            {
                                                RecordController.GainCommanderCollection(collectionIndex);
                                            }
                                        }
                                        // If the commander has no flagship of its own
                                        // (com.flagShip == 0), the first flagship unit is swapped
                                        // at the same index for a new unit of the winner's
                                        // flagship type. The new unit keeps the old unit's Exp,
                                        // and the loop stops after one replacement.
                                        for (int t = 0; t < fleet.units.Count; t++)
                                        {
                                            if (fleet.units[t].flagShip && com.flagShip == 0)
                                            {
                                                int exp = fleet.units[t].Exp;
                                                // The old unit is removed and the new one inserted
                                                // at index t, so the unit order is kept.
                                                fleet.units.RemoveAt(t);
                                                fleet.units.Insert(t, new Unit(w.flagShip, exp, fleet, true));
                                                break;
                                            }
                                        }
                                        // The commander leaves any governor post in the old
                                        // faction. When that faction is the player's, a counsellor
                                        // or marshal post held by the commander is also set to 0.
                                        // Because of the else if, only the counsellor post is
                                        // cleared if both posts hold this commander.
                                        f.RemoveGovernor(fleet.commander);
                                        // Only the player's faction gets its posts checked and a
                                        // counsellor message; AI losses get an event message
                                        // instead.
                                        if (f.id == Controller.playFaction)
                                        {
                                            if (f.counsellor == fleet.commander)
                                            {
                                                f.counsellor = 0;
                                            }
                                            else if (f.marshal == fleet.commander)
                                            {
                                                f.marshal = 0;
                                            }
                                            // The player's counsellor reports the loss, with the
                                            // player's leader title and the commander's name
                                            // filled into text 4105. The message is yielded, so
                                            // the scan pauses until it closes.
                                            yield return StartCoroutine(dialogueCtrl.TalkShort(p.GetCounsellor(), LanguageCollect.Instance.GetMenuName(4105, LanguageCollect.Instance.GetMenuName(p.leaderTitle), LanguageCollect.Instance.GetMenuName(com.name))));
                                        }
                                        else
                                        {
                                            // Losses by AI factions are announced one by one as
                                            // text 3795 with the commander's name, pausing the
                                            // scan for each.
                                            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3795, LanguageCollect.Instance.GetMenuName(com.name))));
                                        }
                                    }
                                }
                            }
                        }
                        // FactionFleetOut runs for faction 15 once all fleets have moved, and the
                        // map is rebuilt after that.
                        FactionFleetOut(15);
                        CreatePlanets();
                        CreateFleets();
                        dialogueCtrl.eventShowUI.AnchorTo(dialogueCtrl.menuTransformUp, 0.2f);
                        yield return new WaitForSeconds((0.2f));
                        dialogueCtrl.eventShowUI.gameObject.SetActive(false);
                        dialogueCtrl.mask.gameObject.SetActive(false);
                        // Case 15 records flag 20 and collection 31.
                        Controller.historyEvents[20] = true;

                        // Collection 31 is recorded only if it is not owned yet.
                        if (!Controller.eventCollections[31])
                        {
                            RecordController.GainEventCollection(31);
                        }
                    }
                    break;
            }
        }
        
        // Deadline check after every call, whether or not a scene played. When a faction other
        // than 13 wins while towerHeavenTime is still above the current month, the deadline is
        // cancelled. For example, with the deadline at 54, a win by faction 5 at month 40 triggers
        // this, because 54 > 40; a win at month 54 or later does not.
        if (winFaction != 13 && Informations.Instance.towerHeavenTime > Controller.month)
        {
            // Setting the deadline to 0 first means the test fails for any month of 0 or more, so
            // it cannot trigger again until case 13 sets a new deadline.
            Informations.Instance.towerHeavenTime = 0;
            
            // The mask is turned on because the switch cases hide it at their end. The message
            // names the winner and the leader l read at the start.
            dialogueCtrl.mask.gameObject.SetActive(true);
            yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3789, LanguageCollect.Instance.GetMenuName(w.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(l).name))));
            // A player who is faction 13 hears from c, the winner's counsellor, and then loses 50
            // prestige. A player who is the winner gains 50. Any other player sees only the first
            // message.
            if (Controller.playFaction == 13)
            {
                yield return StartCoroutine(dialogueCtrl.TalkShort(c, LanguageCollect.Instance.GetMenuName(3805,LanguageCollect.Instance.GetMenuName(w.name))));
                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2062, "50")));
                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3790)));
                // The "50" passed to text 2062 is a text argument; the code does not tie it to the
                // ModifyPrestige amount.
                p.ModifyPrestige(-50);
            }
            else if(Controller.playFaction == winFaction)
            {
                // The winner's gain is shown before it is applied through p, which is the winner
                // in this branch.
                yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2078, "50")));
                p.ModifyPrestige(50);
            }
            
            // The mission check runs after any prestige change, and the mask is hidden only after
            // it.
            yield return missionCtrl.CheckMission();
            dialogueCtrl.mask.gameObject.SetActive(false);
        }
    }
	#endregion
}
