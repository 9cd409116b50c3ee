/*
 * Checks the player's current strategy mission each time this state is entered, settles it as a
 * success or failure, and, when no mission is left, holds a staff meeting that offers new ones.
 * Enter starts CheckAction, which runs IMissionSuccess or IMissionFail against
 * Informations.Instance.strategyMission and then either returns to StrategyMainState or runs
 * IStrategyMeeting. The meeting asks GetMilitaryAdvise and GetAdministerAdvise for one kind each,
 * turns those kinds into Mission objects kept in militaryMission and AdministerMission, and wires
 * the advise buttons. SelectMission or SelectNoMission then writes the player's choice into the
 * shared Informations singleton and leaves for another state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each visit to this state is one coroutine chain started from Enter. The three fields carry
/// results from the meeting coroutine to the button handlers, so Enter resets them on every entry.
/// </summary>
public class StrategyMissionShortCheckState : StrategyState
{
    /// <summary>
    /// Set only by outcome type 6. When true, the settled mission is not cleared, so it stays in
    /// Informations and CheckAction sends the player to StrategyMainState instead of holding a
    /// meeting.
    /// </summary>
    bool isBreak;
    /// <summary>
    /// Mission offered by the chief of staff, built from a military kind with target 1 to 11. It is
    /// null when the military advice was kind 0. SelectMission reads it when the left button is
    /// chosen.
    /// </summary>
    Mission militaryMission;
    /// <summary>
    /// Mission offered by the counsellor, built from an administrative kind with target 12 to 22.
    /// It is null when that advice was kind 0. SelectMission reads it for the right button.
    /// </summary>
    Mission AdministerMission;

    /// <summary>
    /// Fields left over from an earlier visit are cleared before the coroutine starts. This matters
    /// because the meeting decides which advise buttons to wire by testing these missions for null,
    /// and isBreak decides whether a settled mission is cleared.
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        isBreak = false;
        militaryMission = null;
        AdministerMission = null;
        // The dialogue mask stays on for the whole check and meeting. Exit turns it off again.
        owner.dialogueCtrl.mask.SetActive(true);
        StartCoroutine(CheckAction());
    }

    public override void Exit()
    {
        // Turns the mask off before the base exit work, the reverse of the order used in Enter.
        owner.dialogueCtrl.mask.SetActive(false);
        base.Exit();
    }

    /// <summary>
    /// Drops every listener on the three advise buttons. Both selection coroutines call this first,
    /// so once one button is pressed, further clicks on any button start nothing while the closing
    /// dialogue plays.
    /// </summary>
    protected override void RemoveListeners()
    {
        owner.adviseCtrl.leftButton.onClick.RemoveAllListeners();
        owner.adviseCtrl.rightButton.onClick.RemoveAllListeners();
        owner.adviseCtrl.downButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Decides what this turn's check leads to. A mission that reports success is settled at once,
    /// even if its month limit has passed. A mission that has not succeeded fails only once
    /// monthLimit is at or below the current month. For example, a mission taken in month 30 gets
    /// limit 42: the check in month 41 leaves it running, and the check in month 42 fails it.
    /// </summary>
    IEnumerator CheckAction()
    {
        // Short pause before any sound or dialogue, so the state change is visible before the
        // check runs.
        yield return new WaitForSeconds(0.5f);

        Faction player = Informations.Instance.GetFaction(Controller.playFaction);

        if(Informations.Instance.strategyMission != null)
        {
            // CheckSuccess is asked first, so success wins over an expired limit in the same
            // month.
            if(Informations.Instance.strategyMission.CheckSuccess())
            {
                yield return StartCoroutine(IMissionSuccess());
            }
            else
            {
                if(Informations.Instance.strategyMission.monthLimit <= Controller.month)
                {
                    yield return StartCoroutine(IMissionFail());
                }
            }
        }

        // Tested again after settling. A settled mission has been set to null, so a success or
        // failure leads straight into a new meeting. A mission still running, or one kept by
        // outcome type 6, sends the player back to StrategyMainState.
        if(Informations.Instance.strategyMission == null)
        {
            yield return StartCoroutine(IStrategyMeeting());
        }
        else
        {
            owner.ChangeState<StrategyMainState>();
        }
    }

    /// <summary>
    /// Announces and applies the failure outcome of the stored mission. It first builds the outcome
    /// sentence from failType and failCount, then has an adviser report the failure, then applies
    /// the effect chosen by failType, and finally clears the mission unless isBreak was set.
    /// IMissionSuccess repeats this with the success fields, so both must be changed together.
    /// </summary>
    IEnumerator IMissionFail()
    {
        SoundController.Instance.PlaySound("Effect/UI/battleFail");

        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Mission mission = Informations.Instance.strategyMission;
        string missionStr = LanguageCollect.Instance.GetMenuName(mission.missionName);
        string speak1 = "";

        // For types 0, 1 and 2, the sign of failCount picks the gain or the loss text, and the
        // number is shown without its minus sign. For example, failCount -20 with type 0 selects
        // key 2184 with "20", while +30 would select 2183 with "30".
        switch (mission.failType)
        {
            case 0:
                {
                    if (mission.failCount > 0)
                        speak1 = LanguageCollect.Instance.GetMenuName(2183, mission.failCount.ToString());
                    else
                        speak1 = LanguageCollect.Instance.GetMenuName(2184, (-mission.failCount).ToString());
                    break;
                }
            case 1:
                {
                    if (mission.failCount > 0)
                        speak1 = LanguageCollect.Instance.GetMenuName(2185, mission.failCount.ToString());
                    else
                        speak1 = LanguageCollect.Instance.GetMenuName(2186, (-mission.failCount).ToString());
                    break;
                }
            case 2:
                {
                    if (mission.failCount > 0)
                        speak1 = LanguageCollect.Instance.GetMenuName(2187, mission.failCount.ToString());
                    else
                        speak1 = LanguageCollect.Instance.GetMenuName(2188, (-mission.failCount).ToString());
                    break;
                }
            // Types 3, 4 and 5 read failCount as a faction id. Adding the type to 2186 selects key
            // 2189, 2190 or 2191, filled with that faction's name.
            case 3:
            case 4:
            case 5:
                {
                    speak1 = LanguageCollect.Instance.GetMenuName(2186 + mission.failType, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(mission.failCount).name));
                    break;
                }
            case 6: //抹杀玩家
                {
                    speak1 = LanguageCollect.Instance.GetMenuName(2193);
                    break;
                }
            // Type -1 gets a fixed sentence. The effect switch below has no case for it, so the
            // only change is the mission being cleared at the end.
            case -1:
                {
                    speak1 = LanguageCollect.Instance.GetMenuName(1842);
                    break;
                }
        }

        // Missions with target below 12 are the military kinds built in the meeting (targets 1 to
        // 11), so the chief of staff reports them. Administrative missions (12 to 22) are reported
        // by the counsellor. SelectMission names the same two officers when a mission is chosen.
        int adviser = player.GetCounsellor();
        if (mission.target < 12)
            adviser = player.GetChiefStaff();

        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(
            adviser,
            LanguageCollect.Instance.GetMenuName(2228, missionStr)
            ));

        // Applies the outcome. Types 0 to 2 add failCount directly, so a negative count is a loss.
        // For example, failCount -15 with type 1 takes 15 gold, and the same value with type 2
        // takes 15 supply.
        switch (mission.failType)
        {
            case 0:
                {
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2192, speak1)));
                    // Type 0 changes prestige through ModifyPrestige rather than by editing a
                    // field.
                    player.ModifyPrestige(mission.failCount);
                    break;
                }
            case 1:
                {
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2192, speak1)));
                    player.gold += mission.failCount;
                    break;
                }
            case 2:
                {
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2192, speak1)));
                    player.supply += mission.failCount;
                    break;
                }
            case 3: //与势力结仇
                {
                    // failCount holds the faction id for types 3 to 5.
                    Faction target = Informations.Instance.GetFaction(mission.failCount);
                    // A player with a suzerain first breaks from it at a cost of 20 relation and
                    // 50 prestige. These are the same "20" and "50" written into text 2202, so
                    // changing one means changing the other.
                    if (player.suzerain > 0)
                    {
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2202,
                            LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(player.suzerain).name),
                            LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(player.suzerain).name),
                            "20",
                            "50",
                            LanguageCollect.Instance.GetMenuName(target.name)
                            )));
                        // When the target is the suzerain itself, the player leaves it and the two
                        // become mutual enemies.
                        if (player.suzerain == target.id)
                        {
                            target.vassals.Remove(player.id);
                            // ModifyRelation must run before suzerain is set to -1, because it is
                            // passed player.suzerain as the faction whose relation changes.
                            player.ModifyRelation(player.suzerain, -20);
                            player.ModifyPrestige(-50);
                            player.suzerain = -1;
                            player.enemies.Add(target.id);
                            target.enemies.Add(player.id);
                        }
                        else
                        {
                            // Otherwise the player still leaves its own suzerain. The hostility
                            // then goes to the target's overlord when the target has one (suzerain
                            // > 0), and to the target itself when it has none.
                            Informations.Instance.GetFaction(player.suzerain).vassals.Remove(player.id);
                            player.ModifyRelation(player.suzerain, -20);
                            player.ModifyPrestige(-50);
                            player.suzerain = -1;
                            if (target.suzerain > 0)
                            {
                                player.enemies.Add(target.suzerain);
                                Informations.Instance.GetFaction(target.suzerain).enemies.Add(player.id);
                            }
                            else
                            {
                                player.enemies.Add(target.id);
                                target.enemies.Add(player.id);
                            }
                        }
                    }
                    else if (player.vassals.Contains(target.id))
                    {
                        // A target that is the player's vassal is released on both sides (its
                        // suzerain set to -1, removed from player.vassals) and becomes a mutual
                        // enemy.
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2203, LanguageCollect.Instance.GetMenuName(target.name))));
                        target.suzerain = -1;
                        player.vassals.Remove(target.id);
                        player.enemies.Add(target.id);
                        target.enemies.Add(player.id);
                    }
                    else if (player.allies.Contains(target.id))
                    {
                        // An allied target has the alliance removed from both lists before both
                        // sides list each other as enemies.
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2203, LanguageCollect.Instance.GetMenuName(target.name))));
                        target.allies.Remove(player.id);
                        player.allies.Remove(target.id);
                        player.enemies.Add(target.id);
                        target.enemies.Add(player.id);
                    }
                    else
                    {
                        // Any other faction simply becomes a mutual enemy, with text 2204 instead
                        // of 2203.
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2204, LanguageCollect.Instance.GetMenuName(target.name))));
                        player.enemies.Add(target.id);
                        target.enemies.Add(player.id);
                    }
                    break;
                }
            case 4:
                {
                    // Type 4 ends hostilities with failCount's faction. Enmity with the target's
                    // suzerain is ended first, then enmity with the target itself. Each step shows
                    // its own message only when that enmity exists, so neither, one or both
                    // messages can appear.
                    Faction target = Informations.Instance.GetFaction(mission.failCount);
                    // target.suzerain > 0 is tested before the lookup, so GetFaction is only given
                    // the suzerain's id when there is one.
                    if (target.suzerain > 0 && player.enemies.Contains(target.suzerain))
                    {
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2205,
                            LanguageCollect.Instance.GetMenuName(target.name),
                            LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(target.suzerain).name)
                            )));
                        player.enemies.Remove(target.suzerain);
                        // Enmity is removed on both sides, the player's list and the other
                        // faction's list, the same way it is added in type 3.
                        Informations.Instance.GetFaction(target.suzerain).enemies.Remove(player.id);
                    }
                    if (player.enemies.Contains(target.id))
                    {
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2206,
                            LanguageCollect.Instance.GetMenuName(target.name)
                            )));
                        player.enemies.Remove(target.id);
                        target.enemies.Remove(player.id);
                    }
                    break;
                }
            case 5:
                {
                    // Type 5 makes failCount's faction a vassal of the player. The message is
                    // shown even when the faction already is one, but then nothing changes.
                    Faction target = Informations.Instance.GetFaction(mission.failCount);
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2207, LanguageCollect.Instance.GetMenuName(target.name))));
                    if (target.suzerain != Controller.playFaction)
                    {
                        // First detaches the target from its current overlord, on both sides.
                        if (target.suzerain > 0)
                        {
                            Informations.Instance.GetFaction(target.suzerain).vassals.Remove(target.id);
                            target.suzerain = -1;
                        }
                        // Releases the target's own vassals, then removes the target from each
                        // ally's and each enemy's list before clearing its own lists, so it ends
                        // with no ties except to the player. If the player is among the target's
                        // enemies, the player's enemy list loses the target here as well.
                        for(int i = target.vassals.Count - 1; i >= 0; i--)
                        {
                            Informations.Instance.GetFaction(target.vassals[i]).suzerain = -1;
                        }
                        target.vassals.Clear();
                        for(int i = target.allies.Count - 1; i >= 0; i--)
                        {
                            Informations.Instance.GetFaction(target.allies[i]).allies.Remove(target.id);
                        }
                        target.allies.Clear();
                        for(int i = target.enemies.Count - 1; i >= 0; i--)
                        {
                            Informations.Instance.GetFaction(target.enemies[i]).enemies.Remove(target.id);
                        }
                        target.enemies.Clear();
                        // The new link is written on both sides, target.suzerain and
                        // player.vassals, as the code reading vassal ties elsewhere in this file
                        // expects.
                        target.suzerain = Controller.playFaction;
                        player.vassals.Add(target.id);
                    }
                    break;
                }
            case 6: //抹杀玩家
                {
                    // Type 6 shows its message, sets isBreak so the mission is kept, and gives the
                    // fade-out the StartGame level name.
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2208)));
                    isBreak = true;
                    owner.fadeOut.SetLevelName("StartGame");
                    break;
                }
        }

        // Clearing strategyMission is what lets CheckAction move on to a new meeting.
        // strategyMissionCurrentCount is reset with it so the next mission counts progress from 0.
        if (!isBreak)
        {
            Informations.Instance.strategyMissionCurrentCount = 0;
            Informations.Instance.strategyMission = null;
        }
    }

    /// <summary>
    /// Success counterpart of IMissionFail. It has the same two switches and the same type numbers,
    /// text keys and relation costs, but is driven by successType and successCount, uses the win
    /// sound, and uses key 2229 for the adviser's report. Missions built in this file always use
    /// type 0 for success, so the prestige branch is the one they reach.
    /// </summary>
    IEnumerator IMissionSuccess()
    {
        SoundController.Instance.PlaySound("Effect/UI/battleWin");

        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Mission mission = Informations.Instance.strategyMission;
        string missionStr = LanguageCollect.Instance.GetMenuName(mission.missionName);
        string speak1 = "";

        // Example: successCount 50 with type 0 picks key 2183 with "50". A count of 0 or below
        // picks 2184 with the number negated.
        switch (mission.successType)
        {
            case 0:
                {
                    if (mission.successCount > 0)
                        speak1 = LanguageCollect.Instance.GetMenuName(2183, mission.successCount.ToString());
                    else
                        speak1 = LanguageCollect.Instance.GetMenuName(2184, (-mission.successCount).ToString());
                    break;
                }
            case 1:
                {
                    if (mission.successCount > 0)
                        speak1 = LanguageCollect.Instance.GetMenuName(2185, mission.successCount.ToString());
                    else
                        speak1 = LanguageCollect.Instance.GetMenuName(2186, (-mission.successCount).ToString());
                    break;
                }
            case 2:
                {
                    if (mission.successCount > 0)
                        speak1 = LanguageCollect.Instance.GetMenuName(2187, mission.successCount.ToString());
                    else
                        speak1 = LanguageCollect.Instance.GetMenuName(2188, (-mission.successCount).ToString());
                    break;
                }
            case 3:
            case 4:
            case 5:
                {
                    // As on failure, successCount is read as a faction id here, and 2186 plus the
                    // type selects the key.
                    speak1 = LanguageCollect.Instance.GetMenuName(2186 + mission.successType, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(mission.successCount).name));
                    break;
                }
            case 6: //抹杀玩家
                {
                    speak1 = LanguageCollect.Instance.GetMenuName(2193);
                    break;
                }
            case -1:
                {
                    speak1 = LanguageCollect.Instance.GetMenuName(1842);
                    break;
                }
        }

        // Chief of staff for targets 1 to 11, counsellor otherwise, matching who offered the
        // mission in the meeting.
        int adviser = player.GetCounsellor();
        if (mission.target < 12)
            adviser = player.GetChiefStaff();

        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(
            adviser,
            LanguageCollect.Instance.GetMenuName(2229, missionStr)
            ));

        // Applies the reward. The meeting's missions give prestige, for example +50 for defeating
        // a weaker enemy (kind 1) or +25 for raising a planet's trade (kind 18).
        switch (mission.successType)
        {
            case 0:
                {
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2192, speak1)));
                    player.ModifyPrestige(mission.successCount);
                    break;
                }
            case 1:
                {
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2192, speak1)));
                    player.gold += mission.successCount;
                    break;
                }
            case 2:
                {
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2192, speak1)));
                    player.supply += mission.successCount;
                    break;
                }
            case 3: //与势力结仇
                {
                    Faction target = Informations.Instance.GetFaction(mission.successCount);
                    // Same break from the suzerain as in the failure path, with 20 relation and 50
                    // prestige lost.
                    if (player.suzerain > 0)
                    {
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2202,
                            LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(player.suzerain).name),
                            LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(player.suzerain).name),
                            "20",
                            "50",
                            LanguageCollect.Instance.GetMenuName(target.name)
                            )));
                        if (player.suzerain == target.id)
                        {
                            target.vassals.Remove(player.id);
                            // Relation is changed while player.suzerain still holds the overlord's
                            // id; it is cleared two lines later.
                            player.ModifyRelation(player.suzerain, -20);
                            player.ModifyPrestige(-50);
                            player.suzerain = -1;
                            player.enemies.Add(target.id);
                            target.enemies.Add(player.id);
                        }
                        else
                        {
                            Informations.Instance.GetFaction(player.suzerain).vassals.Remove(player.id);
                            player.ModifyRelation(player.suzerain, -20);
                            player.ModifyPrestige(-50);
                            player.suzerain = -1;
                            // The hostility moves to the target's overlord when the target is
                            // itself a vassal.
                            if (target.suzerain > 0)
                            {
                                player.enemies.Add(target.suzerain);
                                Informations.Instance.GetFaction(target.suzerain).enemies.Add(player.id);
                            }
                            else
                            {
                                player.enemies.Add(target.id);
                                target.enemies.Add(player.id);
                            }
                        }
                    }
                    else if (player.vassals.Contains(target.id))
                    {
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2203, LanguageCollect.Instance.GetMenuName(target.name))));
                        target.suzerain = -1;
                        player.vassals.Remove(target.id);
                        player.enemies.Add(target.id);
                        target.enemies.Add(player.id);
                    }
                    else if (player.allies.Contains(target.id))
                    {
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2203, LanguageCollect.Instance.GetMenuName(target.name))));
                        target.allies.Remove(player.id);
                        player.allies.Remove(target.id);
                        player.enemies.Add(target.id);
                        target.enemies.Add(player.id);
                    }
                    else
                    {
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2204, LanguageCollect.Instance.GetMenuName(target.name))));
                        player.enemies.Add(target.id);
                        target.enemies.Add(player.id);
                    }
                    break;
                }
            case 4:
                {
                    // Peace with the target's suzerain first, then with the target itself. Each is
                    // guarded by whether that enmity exists.
                    Faction target = Informations.Instance.GetFaction(mission.successCount);
                    if (target.suzerain > 0 && player.enemies.Contains(target.suzerain))
                    {
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2205,
                            LanguageCollect.Instance.GetMenuName(target.name),
                            LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(target.suzerain).name)
                            )));
                        player.enemies.Remove(target.suzerain);
                        Informations.Instance.GetFaction(target.suzerain).enemies.Remove(player.id);
                    }
                    if (player.enemies.Contains(target.id))
                    {
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2206,
                            LanguageCollect.Instance.GetMenuName(target.name)
                            )));
                        player.enemies.Remove(target.id);
                        target.enemies.Remove(player.id);
                    }
                    break;
                }
            case 5:
                {
                    Faction target = Informations.Instance.GetFaction(mission.successCount);
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2207, LanguageCollect.Instance.GetMenuName(target.name))));
                    // Skipped when the target already serves the player, so the player's vassal
                    // list never gets the same id added twice through this branch.
                    if (target.suzerain != Controller.playFaction)
                    {
                        if (target.suzerain > 0)
                        {
                            Informations.Instance.GetFaction(target.suzerain).vassals.Remove(target.id);
                            target.suzerain = -1;
                        }
                        // Loops run from the end of the list, and every list is cleared after its
                        // loop, so the target keeps no old vassal, ally or enemy.
                        for (int i = target.vassals.Count - 1; i >= 0; i--)
                        {
                            Informations.Instance.GetFaction(target.vassals[i]).suzerain = -1;
                        }
                        target.vassals.Clear();
                        for (int i = target.allies.Count - 1; i >= 0; i--)
                        {
                            Informations.Instance.GetFaction(target.allies[i]).allies.Remove(target.id);
                        }
                        target.allies.Clear();
                        for (int i = target.enemies.Count - 1; i >= 0; i--)
                        {
                            Informations.Instance.GetFaction(target.enemies[i]).enemies.Remove(target.id);
                        }
                        target.enemies.Clear();
                        target.suzerain = Controller.playFaction;
                        player.vassals.Add(target.id);
                    }
                    break;
                }
            case 6: //抹杀玩家
                {
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2208)));
                    // Keeps the mission stored, so CheckAction goes to StrategyMainState instead
                    // of a meeting.
                    isBreak = true;
                    owner.fadeOut.SetLevelName("StartGame");
                    break;
                }
        }

        // Only a mission that really ended is cleared. That is the condition that lets CheckAction
        // start a meeting.
        if (!isBreak)
        {
            Informations.Instance.strategyMissionCurrentCount = 0;
            Informations.Instance.strategyMission = null;
        }
    }

    /// <summary>
    /// Holds the staff meeting. It shows a panel with the leader, counsellor and chief of staff,
    /// has the chief of staff sum up diplomacy and fleet strength and the counsellor sum up the
    /// economy, then draws one military and one administrative advice kind and builds a Mission for
    /// each. It ends in one of two ways: it returns to StrategyMainState when both advices are
    /// empty, or it opens the advise panel and leaves the rest to the button handlers.
    /// </summary>
    IEnumerator IStrategyMeeting()
    {
        SoundController.Instance.PlayBackgroundMusic("Music/02Event");

        Faction player = Informations.Instance.GetFaction(Controller.playFaction);

        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2123)));

        // Both officer ids are fetched once and reused for every line of the meeting.
        int counsellor = player.GetCounsellor();
        int chiefStaff = player.GetChiefStaff();
        // The panel is placed at menuTransformUp before it is shown, then slides to
        // menuTransformCenter over 0.2 seconds. The 0.5 second wait below lets the slide finish
        // before anyone speaks.
        owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
        owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
        owner.dialogueCtrl.eventShow.Show(Controller.playFaction, player.leader, counsellor, chiefStaff, 0);
        owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);

        yield return new WaitForSeconds(0.5f);

        // Speak marks who is talking on the panel. Each TalkShort in the meeting is preceded by it
        // for the same speaker.
        owner.dialogueCtrl.eventShow.Speak(player.leader);
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.leader, 
            LanguageCollect.Instance.GetMenuName(2101,
            LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(counsellor).name),
            LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(chiefStaff).name)
            )));

        // speak1 is assembled from separate sentences. With English selected, a space is appended
        // after each sentence, while other languages join them directly.
        string speak1 = "";
        // Suzerain ids above 0 mean the player is a vassal. The code uses -1 for none.
        if(player.suzerain > 0)
        {
            speak1 += LanguageCollect.Instance.GetMenuName(2102, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(player.suzerain).name));
            if (Controller.languageSelect == "EN")
                speak1 += " ";
        }
        // One ally is named. With more than one, the first ally is named together with the total
        // count.
        if(player.allies.Count == 1)
        {
            speak1 += LanguageCollect.Instance.GetMenuName(2103, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(player.allies[0]).name));
            if (Controller.languageSelect == "EN")
                speak1 += " ";
        }
        else if (player.allies.Count > 0)
        {
            speak1 += LanguageCollect.Instance.GetMenuName(2104, 
                LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(player.allies[0]).name),
                player.allies.Count.ToString());
            if (Controller.languageSelect == "EN")
                speak1 += " ";
        }
        // Two or more vassals use key 4605 and exactly one uses 2105. Both are given the count.
        if (player.vassals.Count > 1)
        {
            speak1 += LanguageCollect.Instance.GetMenuName(4605, player.vassals.Count.ToString());
            if (Controller.languageSelect == "EN")
                speak1 += " ";
        }
        else if (player.vassals.Count > 0)
        {
            speak1 += LanguageCollect.Instance.GetMenuName(2105, player.vassals.Count.ToString());
            if (Controller.languageSelect == "EN")
                speak1 += " ";
        }
        // No enemies gives key 2108, one enemy is named with 2106, and more than one gives the
        // first enemy's name with the total (2107).
        if(player.Enemies.Count == 0)
        {
            speak1 += LanguageCollect.Instance.GetMenuName(2108);
            if (Controller.languageSelect == "EN")
                speak1 += " ";
        }
        else if(player.Enemies.Count == 1)
        {
            speak1 += LanguageCollect.Instance.GetMenuName(2106,
                LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(player.Enemies[0]).name));
            if (Controller.languageSelect == "EN")
                speak1 += " ";
        }
        else if(player.Enemies.Count > 1)
        {
            speak1 += LanguageCollect.Instance.GetMenuName(2107, 
                LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(player.Enemies[0]).name),
                player.Enemies.Count.ToString());
            if (Controller.languageSelect == "EN")
                speak1 += " ";
        }
        // Sums the TotalCost of fleets still in play (lost == 0) and the military value of their
        // commanders, then compares the two. Example: cost 450 against military 600 gives 0.75,
        // which falls in the middle band and selects text 2110.
        int allCost = 0;
        int power = 0;
        foreach(Fleet f in player.fleets)
        {
            if(f.lost == 0)
            {
                allCost += f.TotalCost;
                power += Informations.Instance.GetCommander(f.commander).military;
            }
        }
        // With no fleets in play both sums are 0, and 0/0 in float math is NaN, so both
        // comparisons fail and 2111 is used. A positive cost against 0 military gives infinity,
        // which selects 2109.
        if ((float)allCost / (float)power > 0.9f)
            speak1 += LanguageCollect.Instance.GetMenuName(2109);
        else if ((float)allCost / (float)power > 0.5f)
            speak1 += LanguageCollect.Instance.GetMenuName(2110);
        else
            speak1 += LanguageCollect.Instance.GetMenuName(2111);
        owner.dialogueCtrl.eventShow.Speak(chiefStaff);
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(chiefStaff, speak1));

        // The counsellor's report opens with planet count, total trade and total industry.
        string speak2 = LanguageCollect.Instance.GetMenuName(2112, player.planets.Count.ToString(), player.TotalTrade().ToString(), player.TotalIndustry().ToString());
        if (Controller.languageSelect == "EN")
            speak2 += " ";
        // Stops at the first planet with no fort, since only whether such a planet exists matters.
        bool hasUnfortified = false;
        foreach(int planetId in player.planets)
        {
            if(Informations.Instance.GetPlanet(planetId).FortCount() == 0)
            {
                hasUnfortified = true;
                break;
            }
        }
        if (hasUnfortified)
            speak2 += LanguageCollect.Instance.GetMenuName(2113);
        else
            speak2 += LanguageCollect.Instance.GetMenuName(2114);
        if (Controller.languageSelect == "EN")
            speak2 += " ";
        // The development section is added only when at least one of the four target planets
        // exists. Inside it, each target that exists adds a line, and the loyalty target is added
        // only when its loyalty is under 70. The loyalty line comes before the defence line.
        if (player.GetTradeTargetPlanet() != null || player.GetIndustryTargetPlanet() != null 
            || player.GetDefenceTargetPlanet() != null || player.GetLoyalTargetPlanet() != null)
        {
            speak2 += LanguageCollect.Instance.GetMenuName(2115);
            if (player.GetTradeTargetPlanet() != null)
            {
                speak2 += LanguageCollect.Instance.GetMenuName(2116, LanguageCollect.Instance.GetMenuName(player.GetTradeTargetPlanet().name));
            }
            if (player.GetIndustryTargetPlanet() != null)
            {
                speak2 += LanguageCollect.Instance.GetMenuName(2117, LanguageCollect.Instance.GetMenuName(player.GetIndustryTargetPlanet().name));
            }
            if (player.GetLoyalTargetPlanet() != null && player.GetLoyalTargetPlanet().loyalty < 70)
            {
                speak2 += LanguageCollect.Instance.GetMenuName(2118, LanguageCollect.Instance.GetMenuName(player.GetLoyalTargetPlanet().name));
            }
            if (player.GetDefenceTargetPlanet() != null)
            {
                speak2 += LanguageCollect.Instance.GetMenuName(2119, LanguageCollect.Instance.GetMenuName(player.GetDefenceTargetPlanet().name));
            }
        }
        owner.dialogueCtrl.eventShow.Speak(counsellor);
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(counsellor, speak2));

        // Both kinds are drawn before either switch runs. Each switch rebuilds its candidate list
        // from the same data its Get method checked, and relies on that list being non-empty for
        // the kind that was returned.
        int militaryAdvise = GetMilitaryAdvise();
        int administerAdvise = GetAdministerAdvise();

        owner.dialogueCtrl.eventShow.Speak(player.leader);
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.leader, LanguageCollect.Instance.GetMenuName(2525)));

        string adviseStr = "";
        // Every military kind builds a type 1 mission that lasts 12 months from the current month,
        // with a prestige reward (successType 0) and a prestige penalty (failType 0). targetCount
        // and targetCount2 hold what the mission asks for, and target records the kind.
        switch(militaryAdvise)
        {
            case 0:
                {
                    adviseStr = LanguageCollect.Instance.GetMenuName(2526);
                    break;
                }
            case 1:
                {
                    // Repeats GetMilitaryAdvise's test and stops at the first active enemy whose
                    // power, scaled by 1.3 and truncated, is still below the player's. The list
                    // therefore holds one faction, and the random pick returns it. Example: enemy
                    // power 110 scales to 143, which qualifies against player power 150.
                    List<int> enemies = new List<int>();
                    for (int i = 0; i < player.Enemies.Count; i++)
                    {
                        Faction f = Informations.Instance.GetFaction(player.Enemies[i]);
                        if(f.active == 1 && (int)(f.TotalPower() * 1.3f) < player.TotalPower())
                        {
                            enemies.Add(f.id);
                            break;
                        }
                    }
                    // Random.Range with int arguments excludes the upper bound, so any index from
                    // 0 to Count - 1 can be drawn.
                    int target = enemies[Random.Range(0, enemies.Count)];
                    militaryMission = new Mission()
                    {
                        type = 1,
                        missionName = 2080,
                        target = 1,
                        targetCount = target,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 50,
                        failType = 0,
                        failCount = -20
                    };
                    // Text 2527 names the chosen enemy. The mission keeps only its id in
                    // targetCount.
                    adviseStr = LanguageCollect.Instance.GetMenuName(2527, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(target).name));
                    break;
                }
            case 2:
                {
                    // A fixed goal of 1 with a smaller reward and penalty than kind 1. This kind
                    // is offered whenever the player has any enemy.
                    militaryMission = new Mission()
                    {
                        type = 1,
                        missionName = 2081,
                        target = 2,
                        targetCount = 1,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 20,
                        failType = 0,
                        failCount = -10
                    };
                    adviseStr = LanguageCollect.Instance.GetMenuName(2528);
                    break;
                }
            case 3:
                {
                    // For each active enemy, counts the pairs of player and enemy fleets in play
                    // whose points are less than 16 apart. Enemies with two or more such pairs are
                    // candidates. Unlike GetMilitaryAdvise, which stops at the first, this gathers
                    // every candidate before picking one at random. Example: two player fleets
                    // near one enemy fleet make 2 pairs, which qualifies.
                    List<int> enemies = new List<int>();
                    for (int e = 0; e < player.Enemies.Count; e++) //对敌军前方开战
                    {
                        int count = 0;
                        Faction f = Informations.Instance.GetFaction(player.Enemies[e]);
                        if (f.active == 1)
                        {
                            foreach (Fleet f2 in f.fleets)
                            {
                                if (f2.lost == 0)
                                {
                                    foreach (Fleet f1 in player.fleets)
                                    {
                                        if (f1.lost == 0 && f1.point.Distance(f2.point) < 16)
                                        {
                                            count++;
                                        }
                                    }
                                }
                            }
                            if (count >= 2)
                            {
                                enemies.Add(f.id);
                            }
                        }
                    }
                    int target = enemies[Random.Range(0, enemies.Count)];
                    militaryMission = new Mission()
                    {
                        type = 1,
                        missionName = 2082,
                        target = 3,
                        targetCount = target,
                        targetCount2 = 2,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 40,
                        failType = 0,
                        failCount = -20
                    };
                    adviseStr = LanguageCollect.Instance.GetMenuName(2529,
                        LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(target).name),
                        LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(target).name));
                    break;
                }
            case 4:
                {
                    // Gathers neutral planets (faction 0) and enemy-held planets that have any
                    // player fleet in play within 16 of them. Each planet is added once, and one
                    // is picked at random.
                    List<int> targetPlanets = new List<int>();
                    for (int p = 1; p <= Informations.planetNum; p++)
                    {
                        Planet planet = Informations.Instance.GetPlanet(p);
                        if (planet.faction == 0 || player.Enemies.Contains(planet.faction))
                        {
                            foreach (Fleet f in player.fleets)
                            {
                                if (f.lost == 0 && f.point.Distance(planet.point) < 16)
                                {
                                    targetPlanets.Add(planet.id);
                                    break;
                                }
                            }
                        }
                    }
                    int target = targetPlanets[Random.Range(0, targetPlanets.Count)];
                    militaryMission = new Mission()
                    {
                        type = 1,
                        missionName = 2083,
                        target = 4,
                        targetCount = target,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 30,
                        failType = 0,
                        failCount = -15
                    };
                    string targetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(target).name);
                    adviseStr = LanguageCollect.Instance.GetMenuName(2530, targetName, targetName);
                    break;
                }
            case 5:
                {
                    // Goal is two more planets than the player now holds, for example 12 planets
                    // give a goal of 14.
                    int count = player.planets.Count + 2;
                    militaryMission = new Mission()
                    {
                        type = 1,
                        missionName = 2084,
                        target = 5,
                        targetCount = count,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 40,
                        failType = 0,
                        failCount = -20
                    };
                    adviseStr = LanguageCollect.Instance.GetMenuName(2531);
                    break;
                }
            case 6:
                {
                    // Goal is five more units than all fleets in play now hold. Example: fleets
                    // with 6, 4 and 5 units give 20.
                    int count = 5;
                    foreach (Fleet f in player.fleets)
                    {
                        if (f.lost == 0)
                        {
                            count += f.units.Count;
                        }
                    }
                    militaryMission = new Mission()
                    {
                        type = 1,
                        missionName = 2085,
                        target = 6,
                        targetCount = count,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 35,
                        failType = 0,
                        failCount = -15
                    };
                    adviseStr = LanguageCollect.Instance.GetMenuName(2532);
                    break;
                }
            case 7:
                {
                    // Goal is three more warships (Type 1) than the fleets in play now hold. Kinds
                    // 8, 9 and 10 do the same for Types 2, 3 and 4.
                    int count = 3;
                    foreach (Fleet f in player.fleets)
                    {
                        if (f.lost == 0)
                        {
                            foreach(Unit unit in f.units)
                            {
                                if (unit.Type == 1) //战舰
                                    count++;
                            }
                        }
                    }
                    militaryMission = new Mission()
                    {
                        type = 1,
                        missionName = 2086,
                        target = 7,
                        targetCount = count,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 30,
                        failType = 0,
                        failCount = -15
                    };
                    adviseStr = LanguageCollect.Instance.GetMenuName(2533);
                    break;
                }
            case 8:
                {
                    // Same counting as kind 7, for Type 2 units.
                    int count = 3;
                    foreach (Fleet f in player.fleets)
                    {
                        if (f.lost == 0)
                        {
                            foreach (Unit unit in f.units)
                            {
                                if (unit.Type == 2) //巡洋舰
                                    count++;
                            }
                        }
                    }
                    militaryMission = new Mission()
                    {
                        type = 1,
                        missionName = 2087,
                        target = 8,
                        targetCount = count,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 30,
                        failType = 0,
                        failCount = -15
                    };
                    adviseStr = LanguageCollect.Instance.GetMenuName(2534);
                    break;
                }
            case 9:
                {
                    // Same counting as kind 7, for Type 3 units.
                    int count = 3;
                    foreach (Fleet f in player.fleets)
                    {
                        if (f.lost == 0)
                        {
                            foreach (Unit unit in f.units)
                            {
                                if (unit.Type == 3) //护卫舰
                                    count++;
                            }
                        }
                    }
                    militaryMission = new Mission()
                    {
                        type = 1,
                        missionName = 2088,
                        target = 9,
                        targetCount = count,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 30,
                        failType = 0,
                        failCount = -15
                    };
                    adviseStr = LanguageCollect.Instance.GetMenuName(2535);
                    break;
                }
            case 10:
                {
                    // Same counting as kind 7, for Type 4 units.
                    int count = 3;
                    foreach (Fleet f in player.fleets)
                    {
                        if (f.lost == 0)
                        {
                            foreach (Unit unit in f.units)
                            {
                                if (unit.Type == 4) //运输船
                                    count++;
                            }
                        }
                    }
                    militaryMission = new Mission()
                    {
                        type = 1,
                        missionName = 2089,
                        target = 10,
                        targetCount = count,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 30,
                        failType = 0,
                        failCount = -15
                    };
                    adviseStr = LanguageCollect.Instance.GetMenuName(2536);
                    break;
                }
            case 11:
                {
                    // Looks at the last three entries of buildableUnits, or fewer if the list is
                    // shorter, going from index Count-1 down to Count-3 and stopping at 0. A mold
                    // joins the pool when the fleets in play hold fewer units of it than there are
                    // fleets in play. Example: with 3 such fleets and 2 units of a mold, that mold
                    // is short.
                    List<int> unitPool = new List<int>();
                    int moldCount = player.buildableUnits.Count;
                    for(int j = moldCount - 1; j >= moldCount - 3 && j >= 0; j--)
                    {
                        int count = 0;
                        int moldUnitCount = 0;
                        foreach(Fleet f in player.fleets)
                        {
                            if(f.lost == 0)
                            {
                                count++;
                                foreach(Unit unit in f.units)
                                {
                                    if (unit.Mold == player.buildableUnits[j])
                                        moldUnitCount++;
                                }
                            }
                        }
                        if (moldUnitCount < count) //该兵种数量不足
                            unitPool.Add(player.buildableUnits[j]);
                    }
                    int target = unitPool[Random.Range(0, unitPool.Count)];
                    // The goal is five more units of the chosen mold than now exist. targetCount
                    // stores the mold and targetCount2 the goal.
                    int goal = 5;
                    foreach(Fleet f in player.fleets)
                    {
                        if (f.lost == 0)
                        {
                            foreach (Unit unit in f.units)
                            {
                                if (unit.Mold == target)
                                    goal++;
                            }
                        }
                    }
                    militaryMission = new Mission()
                    {
                        type = 1,
                        missionName = 2090,
                        target = 11,
                        targetCount = target,
                        targetCount2 = goal,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 40,
                        failType = 0,
                        failCount = -20
                    };
                    adviseStr = LanguageCollect.Instance.GetMenuName(2537, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(target).name));
                    break;
                }
        }

        // The chief of staff gives the military advice, or text 2526 when no mission was built.
        owner.dialogueCtrl.eventShow.Speak(chiefStaff);
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(chiefStaff, adviseStr));

        string adviseStr2 = "";
        // Administrative kinds also build 12-month missions with prestige outcomes, and these set
        // needMissionResult to 0 explicitly.
        switch(administerAdvise)
        {
            case 0:
                {
                    adviseStr2 = LanguageCollect.Instance.GetMenuName(2538);
                    break;
                }
            case 12:
                {
                    // Goal is five times total trade plus current gold, rounded down to a whole
                    // thousand by the truncating cast. Example: trade 800 and gold 6500 give
                    // 10500, then 10.5, truncated to 10, so the goal is 10000.
                    int goal = (int)((player.TotalTrade() * 5 + player.gold) * 0.001f) * 1000;
                    AdministerMission = new Mission()
                    {
                        type = 1,
                        missionName = 2091,
                        needMissionResult = 0,
                        target = 12,
                        targetCount = goal,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 40,
                        failType = 0,
                        failCount = -20
                    };
                    adviseStr2 = LanguageCollect.Instance.GetMenuName(2539);
                    break;
                }
            case 13:
                {
                    // Same rule as kind 12, using total industry and supply. Example: industry
                    // 1000 and supply 3200 give 8200, so the goal is 8000.
                    int goal = (int)((player.TotalIndustry() * 5 + player.supply) * 0.001f) * 1000;
                    AdministerMission = new Mission()
                    {
                        type = 1,
                        missionName = 2092,
                        needMissionResult = 0,
                        target = 13,
                        targetCount = goal,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 40,
                        failType = 0,
                        failCount = -20
                    };
                    adviseStr2 = LanguageCollect.Instance.GetMenuName(2540);
                    break;
                }
            case 14:
                {
                    // Goal is total trade plus 600, rounded down to tens. Example: 1234 gives
                    // 1834, then 183 after truncation, so the goal is 1830.
                    int goal = (int)((player.TotalTrade() + 600) * 0.1f) * 10;
                    AdministerMission = new Mission()
                    {
                        type = 1,
                        missionName = 2093,
                        needMissionResult = 0,
                        target = 14,
                        targetCount = goal,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 35,
                        failType = 0,
                        failCount = -15
                    };
                    adviseStr2 = LanguageCollect.Instance.GetMenuName(2541);
                    break;
                }
            case 15:
                {
                    // Same rule as kind 14 for total industry.
                    int goal = (int)((player.TotalIndustry() + 600) * 0.1f) * 10;
                    AdministerMission = new Mission()
                    {
                        type = 1,
                        missionName = 2094,
                        needMissionResult = 0,
                        target = 15,
                        targetCount = goal,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 35,
                        failType = 0,
                        failCount = -15
                    };
                    adviseStr2 = LanguageCollect.Instance.GetMenuName(2542);
                    break;
                }
            case 16:
                {
                    // Goal is ten more forts than the player's planets now hold in total.
                    int goal = player.TotalFort() + 10;
                    AdministerMission = new Mission()
                    {
                        type = 1,
                        missionName = 2095,
                        needMissionResult = 0,
                        target = 16,
                        targetCount = goal,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 35,
                        failType = 0,
                        failCount = -15
                    };
                    adviseStr2 = LanguageCollect.Instance.GetMenuName(2543);
                    break;
                }
            case 17:
                {
                    // GetAdministerAdvise offers kind 17 only when this list is non-empty. The
                    // chosen policy's own name becomes the mission name, and its index becomes the
                    // target.
                    List<int> targetPool = player.GetAblePolicy();
                    int target = targetPool[Random.Range(0, targetPool.Count)];
                    AdministerMission = new Mission()
                    {
                        type = 1,
                        missionName = Informations.Instance.GetPolicy(player.policyId, target).name,
                        needMissionResult = 0,
                        target = 17,
                        targetCount = target,
                        targetCount2 = 0,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 30,
                        failType = 0,
                        failCount = -15
                    };
                    adviseStr2 = LanguageCollect.Instance.GetMenuName(2544, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPolicy(player.policyId, target).name));
                    break;
                }
            case 18:
                {
                    // Reached only when GetAdministerAdvise found this planet non-null, so .id can
                    // be read directly.
                    Planet targetPlanet = player.GetTradeTargetPlanet();
                    int target = targetPlanet.id;
                    // New trade level is current trade plus 150, rounded down to tens and capped
                    // at tradeMax. Example: trade 420 gives 570, then 57, so the goal is 570.
                    // targetCount holds the planet id and targetCount2 the level.
                    int max = (int)((targetPlanet.trade + 150) * 0.1f) * 10;
                    if (max > targetPlanet.tradeMax)
                        max = targetPlanet.tradeMax;
                    AdministerMission = new Mission()
                    {
                        type = 1,
                        missionName = 2096,
                        needMissionResult = 0,
                        target = 18,
                        targetCount = target,
                        targetCount2 = max,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 25,
                        failType = 0,
                        failCount = -10
                    };
                    string targetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(target).name);
                    adviseStr2 = LanguageCollect.Instance.GetMenuName(2545, targetName, targetName);
                    break;
                }
            case 19:
                {
                    Planet targetPlanet = player.GetIndustryTargetPlanet();
                    int target = targetPlanet.id;
                    // Same rule as kind 18 for industry, capped at industryMax.
                    int max = (int)((targetPlanet.industry + 150) * 0.1f) * 10;
                    if (max > targetPlanet.industryMax)
                        max = targetPlanet.industryMax;
                    AdministerMission = new Mission()
                    {
                        type = 1,
                        missionName = 2097,
                        needMissionResult = 0,
                        target = 19,
                        targetCount = target,
                        targetCount2 = max,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 25,
                        failType = 0,
                        failCount = -10
                    };
                    string targetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(target).name);
                    adviseStr2 = LanguageCollect.Instance.GetMenuName(2546, targetName, targetName);
                    break;
                }
            case 20:
                {
                    Planet targetPlanet = player.GetLoyalTargetPlanet();
                    int target = targetPlanet.id;
                    // Loyalty plus 40, rounded down to a multiple of 5 and capped at 100. Example:
                    // loyalty 57 gives 97, then 19.4 truncated to 19, times 5, so the goal is 95.
                    int max = (int)((targetPlanet.loyalty + 40) * 0.2f) * 5;
                    if (max > 100)
                        max = 100;
                    AdministerMission = new Mission()
                    {
                        type = 1,
                        missionName = 2098,
                        needMissionResult = 0,
                        target = 20,
                        targetCount = target,
                        targetCount2 = max,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 30,
                        failType = 0,
                        failCount = -15
                    };
                    string targetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(target).name);
                    adviseStr2 = LanguageCollect.Instance.GetMenuName(2547, targetName, targetName);
                    break;
                }
            case 21:
                {
                    Planet targetPlanet = player.GetDefenceTargetPlanet();
                    int target = targetPlanet.id;
                    // Defence plus 300, rounded down to tens and capped at defenceMax. Example:
                    // defence 415 gives 715, then 71, so the goal is 710 if the cap allows.
                    int max = (int)((targetPlanet.defence + 300) * 0.1f) * 10;
                    if (max > targetPlanet.defenceMax)
                        max = targetPlanet.defenceMax;
                    AdministerMission = new Mission()
                    {
                        type = 1,
                        missionName = 2099,
                        needMissionResult = 0,
                        target = 21,
                        targetCount = target,
                        targetCount2 = max,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 30,
                        failType = 0,
                        failCount = -15
                    };
                    string targetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(target).name);
                    adviseStr2 = LanguageCollect.Instance.GetMenuName(2548, targetName, targetName);
                    break;
                }
            case 22:
                {
                    // Any of the player's planets with fewer than 3 forts can be the target. The
                    // goal stored in targetCount2 is 5.
                    List<int> fewFortPlanets = new List<int>();
                    foreach(int planetId in player.planets)
                    {
                        if (Informations.Instance.GetPlanet(planetId).FortCount() < 3)
                            fewFortPlanets.Add(planetId);
                    }
                    int target = fewFortPlanets[Random.Range(0, fewFortPlanets.Count)];
                    AdministerMission = new Mission()
                    {
                        type = 1,
                        missionName = 2100,
                        needMissionResult = 0,
                        target = 22,
                        targetCount = target,
                        targetCount2 = 5,
                        monthLimit = Controller.month + 12,
                        successType = 0,
                        successCount = 20,
                        failType = 0,
                        failCount = -10
                    };
                    string targetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(target).name);
                    adviseStr2 = LanguageCollect.Instance.GetMenuName(2549, targetName, targetName);
                    break;
                }
        }

        // The counsellor gives the administrative advice, or text 2538 when no mission was built.
        owner.dialogueCtrl.eventShow.Speak(counsellor);
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(counsellor, adviseStr2));

        // With nothing to offer, the leader closes the meeting, the panel slides up and is hidden
        // after its 0.2 second animation, and skipMeeting is set before returning to the main
        // state.
        if(militaryMission == null && AdministerMission == null)
        {
            owner.dialogueCtrl.eventShow.Speak(player.leader);
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.leader, LanguageCollect.Instance.GetMenuName(2551)));

            owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
            Informations.Instance.skipMeeting = true;
            owner.ChangeState<StrategyMainState>();
        }
        else
        {
            // The panel slides up before the advise panel opens. Buttons are wired only after
            // adviseCtrl.Show finishes, and only for missions that exist, while the down button
            // always offers to take no mission.
            owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
            yield return new WaitForSeconds(0.2f);

            #region Advise UI
            yield return StartCoroutine(owner.adviseCtrl.Show(militaryMission, AdministerMission));

            if (militaryMission != null)
                owner.adviseCtrl.leftButton.onClick.AddListener(() => { StartCoroutine(SelectMission(true)); });
            if (AdministerMission != null)
                owner.adviseCtrl.rightButton.onClick.AddListener(() => { StartCoroutine(SelectMission(false)); });
            owner.adviseCtrl.downButton.onClick.AddListener(() => { StartCoroutine(SelectNoMission()); });
            #endregion
        }
    }

    /// <summary>
    /// Handles declining both missions. It removes listeners first, plays the cancel sound, brings
    /// the officer panel back to the centre while the advise panel leaves, lets the leader speak,
    /// then hides the panel and returns to StrategyMainState with skipMeeting set.
    /// </summary>
    IEnumerator SelectNoMission()
    {
        RemoveListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);

        // The leader's line waits until the advise panel has finished leaving.
        yield return StartCoroutine(owner.adviseCtrl.UIOut());

        owner.dialogueCtrl.eventShow.Speak(player.leader);
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.leader, LanguageCollect.Instance.GetMenuName(4611)));

        owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
        yield return new WaitForSeconds(0.2f);
        // Hidden only after the 0.2 second slide up.
        owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
        Informations.Instance.skipMeeting = true;
        owner.ChangeState<StrategyMainState>();
    }

    /// <summary>
    /// Stores the chosen mission. left selects the military mission, named by the chief of staff,
    /// and otherwise the administrative one, named by the counsellor. The flow then moves to
    /// StrategyMissionShortUIState rather than the main state.
    /// </summary>
    IEnumerator SelectMission(bool left)
    {
        RemoveListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);

        yield return StartCoroutine(owner.adviseCtrl.UIOut());

        if (left)
        {
            owner.dialogueCtrl.eventShow.Speak(player.leader);
            string speak = LanguageCollect.Instance.GetMenuName(2550,
                LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(player.GetChiefStaff()).name),
                LanguageCollect.Instance.GetMenuName(militaryMission.missionName));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.leader, speak));
            // The chosen mission replaces the stored one, its progress count is reset to 0, and
            // the current month is recorded as its start. Later checks compare its monthLimit,
            // twelve months on, with the current month.
            Informations.Instance.strategyMissionCurrentCount = 0;
            Informations.Instance.strategyMission = militaryMission;
            Informations.Instance.strategyMissionBeginMonth = Controller.month;
        }
        else
        {
            owner.dialogueCtrl.eventShow.Speak(player.leader);
            string speak = LanguageCollect.Instance.GetMenuName(2550,
                LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(player.GetCounsellor()).name),
                LanguageCollect.Instance.GetMenuName(AdministerMission.missionName));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.leader, speak));
            Informations.Instance.strategyMissionCurrentCount = 0;
            Informations.Instance.strategyMission = AdministerMission;
            Informations.Instance.strategyMissionBeginMonth = Controller.month;
        }
        // skipMeeting is set on both paths.
        Informations.Instance.skipMeeting = true;
        owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
        yield return new WaitForSeconds(0.2f);
        owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);
        owner.ChangeState<StrategyMissionShortUIState>();
    }

    /// <summary>
    /// Collects every military kind whose condition holds and returns one at random, or 0 when none
    /// does. A kind can be listed more than once: kind 4 is added once per qualifying planet, so
    /// each such planet raises its chance of being drawn.
    /// </summary>
    int GetMilitaryAdvise()
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        List<int> kinds = new List<int>();
        #region Military
        // Kinds 1, 3 and 11 can only be offered once Controller.Year reaches 1022.
        if (Controller.Year >= 1022)
        {
            if (player.Enemies.Count > 0)
            {
                for (int e = 0; e < player.Enemies.Count; e++)
                {
                    Faction f = Informations.Instance.GetFaction(player.Enemies[e]);
                    // Example: enemy power 120 scales to 156, which is not below player power 150,
                    // so this enemy does not count.
                    if (f.active == 1 && (int)(f.TotalPower() * 1.3f) < player.TotalPower())
                    {
                        kinds.Add(1);
                        break;
                    }
                }
                // Kind 3 is added once, at the first active enemy with at least two close fleet
                // pairs. The meeting later gathers every such enemy.
                for (int e = 0; e < player.Enemies.Count; e++) //对敌军前方开战
                {
                    int count = 0;
                    Faction f = Informations.Instance.GetFaction(player.Enemies[e]);
                    if (f.active == 1)
                    {
                        foreach (Fleet f2 in f.fleets)
                        {
                            if (f2.lost == 0)
                            {
                                foreach (Fleet f1 in player.fleets)
                                {
                                    if (f1.lost == 0 && f1.point.Distance(f2.point) < 16)
                                    {
                                        count++;
                                    }
                                }
                            }
                        }
                        if (count >= 2)
                        {
                            kinds.Add(3);
                            break;
                        }
                    }
                }
                
            }
            // Same shortage test as kind 11 in the meeting, stopping at the first short mold.
            int moldCount = player.buildableUnits.Count;
            bool moldShort = false;
            for (int j = moldCount - 1; j >= moldCount - 3 && j >= 0; j--)
            {
                int count = 0;
                int moldUnitCount = 0;
                foreach (Fleet f in player.fleets)
                {
                    if (f.lost == 0)
                    {
                        count++;
                        foreach (Unit unit in f.units)
                        {
                            if (unit.Mold == player.buildableUnits[j])
                                moldUnitCount++;
                        }
                    }
                }
                if (moldUnitCount < count) //该兵种数量不足
                {
                    moldShort = true;
                    break;
                }
            }
            if (moldShort)
                kinds.Add(11);
        }
        #endregion
        #region Front
        // Kind 2 needs only one enemy and has no year condition.
        if (player.Enemies.Count > 0)
            kinds.Add(2);
        // Planet ids run from 1 to planetNum inclusive.
        for (int r = 1; r <= Informations.planetNum; r++)
        {
            Planet planet = Informations.Instance.GetPlanet(r);
            if (planet.faction == 0 || player.Enemies.Contains(planet.faction))
            {
                foreach (Fleet f in player.fleets)
                {
                    if (f.lost == 0 && f.point.Distance(planet.point) < 16)
                    {
                        kinds.Add(4);
                        break;
                    }
                }
            }
        }
        #endregion
        #region Power
        // Tallies units and ship types over fleets in play only. activeFleetCount is the divisor
        // for the ratios below.
        int unitCount = 0, warshipCount = 0, cruiserCount = 0, escortVesselCount = 0, transportVesselCount = 0, activeFleetCount = 0;
        foreach (Fleet f in player.fleets)
        {
            if (f.lost == 0)
            {
                unitCount += f.units.Count;
                activeFleetCount++;
                foreach (Unit unit in f.units)
                {
                    if (unit.Type == 1) //战舰
                        warshipCount++;
                    else if (unit.Type == 2) //巡洋舰
                        cruiserCount++;
                    else if (unit.Type == 3) //护卫舰
                        escortVesselCount++;
                    else if (unit.Type == 4) //运输船
                        transportVesselCount++;
                }
            }
        }
        // Kind 5 is offered while the player holds fewer than 68 planets.
        if (player.planets.Count < 68)
            kinds.Add(5);
        // Integer division: 17 units over 3 fleets gives 5, below 6, so kind 6 is offered. The
        // activeFleetCount > 0 test keeps these ratios from dividing by zero.
        if (activeFleetCount > 0 && unitCount / activeFleetCount < 6)
            kinds.Add(6);
        if (activeFleetCount > 0 && warshipCount / activeFleetCount < 3)
            kinds.Add(7);
        if (activeFleetCount > 0 && cruiserCount / activeFleetCount < 3)
            kinds.Add(8);
        if (activeFleetCount > 0 && escortVesselCount / activeFleetCount < 2)
            kinds.Add(9);
        // Float division. With no fleets in play this is 0/0, which is NaN, so the comparison is
        // false and kind 10 is not added. Example: 4 transports over 3 fleets gives 1.33, which is
        // below 1.5.
        if ((float)transportVesselCount / (float)activeFleetCount < 1.5f)
            kinds.Add(10);
        #endregion


        // A draw from the list, so duplicate entries weigh the result.
        if(kinds.Count > 0)
            return kinds[Random.Range(0, kinds.Count)];
        else
            return 0;
    }

    /// <summary>
    /// Same method as GetMilitaryAdvise for administrative kinds 12 to 22: each condition that
    /// holds adds its kind once, and one is drawn at random, or 0 when none holds. The meeting's
    /// switch cases 18 to 21 rely on the null checks made here.
    /// </summary>
    int GetAdministerAdvise()
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        List<int> result = new List<int>();
        // Resource and capacity kinds, 12 to 15, are only offered from Controller.Year 1022 on.
        if (Controller.Year >= 1022)
        {
            // Kinds 12 and 13 are offered while gold or supply is below 10000.
            if (player.gold < 10000)
                result.Add(12);
            if (player.supply < 10000)
                result.Add(13);
            // Kinds 14 and 15 need more than 800 of unused trade or industry capacity across all
            // planets.
            if (player.TotalTradeMax() - player.TotalTrade() > 800)
                result.Add(14);
            if (player.TotalIndustryMax() - player.TotalIndustry() > 800)
                result.Add(15);
        }
        // Each planet counts for 5 forts here, and a shortfall of 10 or more offers kind 16.
        // Example: 6 planets and 18 forts give 30 - 18 = 12.
        if(player.planets.Count * 5 - player.TotalFort() >= 10)
            result.Add(16);
        if (player.GetAblePolicy().Count > 0)
            result.Add(17);
        if (player.GetTradeTargetPlanet() != null)
        {
            Planet targetPlanet = player.GetTradeTargetPlanet();
            // Target-planet kinds need a gap of at least 150 for trade and industry, at least 300
            // for defence, and loyalty of 60 or less.
            if (targetPlanet.tradeMax - targetPlanet.trade >= 150)
                result.Add(18);
        }
        if (player.GetIndustryTargetPlanet() != null)
        {
            Planet targetPlanet = player.GetIndustryTargetPlanet();
            if(targetPlanet.industryMax - targetPlanet.industry >= 150)
                result.Add(19);
        }
        if(player.GetLoyalTargetPlanet() != null && player.GetLoyalTargetPlanet().loyalty <= 60)
            result.Add(20);
        if (player.GetDefenceTargetPlanet() != null)
        {
            Planet targetPlanet = player.GetDefenceTargetPlanet();
            if (targetPlanet.defenceMax - targetPlanet.defence >= 300)
                result.Add(21);
        }
        // Kind 22 is added once, at the first planet with fewer than 3 forts.
        foreach(int key in player.planets)
        {
            if(Informations.Instance.GetPlanet(key).FortCount() < 3)
            {
                result.Add(22);
                break;
            }
        }
        if (result.Count > 0)
            return result[Random.Range(0, result.Count)];
        else
            return 0;
    }
}
