/*
 * Resolves a pending battle after the player answers an aid prompt. The player can ask a listed
 * fleet to help defend, join the attacking or defending side as a helper, decline to help, or let
 * the fight be resolved automatically. Each coroutine first slides the dialogue out, then plays
 * commander lines through owner.dialogueCtrl, and most change the player faction's relation with
 * the faction concerned by plus or minus 5. They share state through the static BattleController
 * fields, which must already name the attack fleet and either a defending fleet or a planet id.
 * Scene battles bump a war counter, centre the camera and hand off to the Battle level; the
 * automatic path stores a BattleReport and passes it on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class StrategyEnemyMonthState : StrategyState
{
    /// <summary>
    /// Asks the fleet the player picked from aidFleets to join the defence, then starts the scene
    /// battle. Which branch runs decides whether BattleController.defenceAidFleet is assigned
    /// before the Battle level loads. Callers must have set BattleController.attackFleet and either
    /// defenceFleet or planetId.
    /// </summary>
    IEnumerator GoBattleWithAid()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        // MoveOut is awaited before selectOrder is read, and every branch below depends on that
        // value.
        yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));

        // selectOrder is 1-based. A value of 0 skips the aid request and goes straight to the
        // battle, while 2 picks aidFleets[1].
        if (owner.dialogueCtrl.selectOrder > 0)
        {
            Faction playerFa = Informations.Instance.GetFaction(Controller.playFaction);
            string speakText = "";
            string aidSpeak = "";
            Fleet selectFleet = aidFleets[owner.dialogueCtrl.selectOrder - 1];
            Faction selectFa = Informations.Instance.GetFaction(selectFleet.faction);
            // far is the step distance minus one. A fleet at distance 1 gets far 0 and the first
            // text; distance 2 gives far 1 and a second text; distance 4 gives far 3 and a third
            // text that receives the count.
            int far = 0;	//与战场之间的距离
            // The battlefield is the defending fleet's position, or the target planet's position
            // when no fleet defends.
            if (BattleController.defenceFleet != null)
                far = selectFleet.point.Distance(BattleController.defenceFleet.point) - 1;
            else
                far = selectFleet.point.Distance(Informations.Instance.GetPlanet(BattleController.planetId).point) - 1;

            // Branch order matters. The player's own fleet always joins, and a faction friendly
            // with the attacker refuses before any suzerain, vassal or prestige test is tried.
            if (selectFleet.faction == Controller.playFaction)
            {
                if (far == 0)
                    speakText = LanguageCollect.Instance.GetMenuName(2251);
                else if (far == 1)
                    speakText = LanguageCollect.Instance.GetMenuName(2518, far.ToString());
                else
                    speakText = LanguageCollect.Instance.GetMenuName(2519, far.ToString());
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speakText));
                // Own fleets join with no relation change.
                BattleController.defenceAidFleet = selectFleet;
            }
            else if (selectFa.CheckFriend(BattleController.attackFleet.faction))
            {
                // This faction only speaks. defenceAidFleet is not assigned in this branch, so it
                // keeps whatever value it already had.
                speakText = LanguageCollect.Instance.GetMenuName(2245);
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speakText));
            }
            else if (playerFa.suzerain == selectFleet.faction)
            {
                // The player's suzerain agrees. Its text varies with far in the same way as for
                // own fleets, and the relation then rises by 5.
                if (far == 0)
                    speakText = LanguageCollect.Instance.GetMenuName(2246);
                else if (far == 1)
                    speakText = LanguageCollect.Instance.GetMenuName(2520, far.ToString());
                else
                    speakText = LanguageCollect.Instance.GetMenuName(2521, far.ToString());
                // The "5" given to the event text is the same amount that ModifyRelation applies
                // below, so the two must change together.
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(selectFa.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                BattleController.defenceAidFleet = selectFleet;
                playerFa.ModifyRelation(selectFleet.faction, 5);
            }
            else if (selectFa.suzerain == Controller.playFaction)
            {
                // A vassal of the player agrees, and each of its texts receives the player's
                // leader title.
                if (far == 0)
                    speakText = LanguageCollect.Instance.GetMenuName(2247, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                else if (far == 1)
                    speakText = LanguageCollect.Instance.GetMenuName(2522, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle), far.ToString());
                else
                    speakText = LanguageCollect.Instance.GetMenuName(2523, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle), far.ToString());
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(selectFa.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                BattleController.defenceAidFleet = selectFleet;
                playerFa.ModifyRelation(selectFleet.faction, 5);
            }
            else if (playerFa.prestige * 0.1f + playerFa.relationTable[selectFleet.faction] >= 100)
            {
                // Any other faction agrees when a tenth of the player's prestige plus its relation
                // reaches 100. Prestige 300 with relation 70 gives 30 + 70 = 100 and passes;
                // relation 69 gives 99 and falls through to the refusal.
                if (far == 0)
                    speakText = LanguageCollect.Instance.GetMenuName(2248);
                else if (far == 1)
                    speakText = LanguageCollect.Instance.GetMenuName(1726, far.ToString());
                else
                    speakText = LanguageCollect.Instance.GetMenuName(1727, far.ToString());
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(selectFa.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                BattleController.defenceAidFleet = selectFleet;
                playerFa.ModifyRelation(selectFleet.faction, 5);
            }
            else
            {
                // Refusal clears defenceAidFleet so no helper joins. The relation drops by 5,
                // announced with a different event text from the acceptances.
                speakText = LanguageCollect.Instance.GetMenuName(2249, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2079, LanguageCollect.Instance.GetMenuName(selectFa.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, speakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                BattleController.defenceAidFleet = null;
                playerFa.ModifyRelation(selectFleet.faction, -5);
            }
        }

        // From here the battle starts whether or not help was found.
        string speak = LanguageCollect.Instance.GetMenuName(2253);
        int speakCharacter = 0;
        Point battlePoint = BattleController.attackFleet.point;
        if (BattleController.defenceFleet != null)
        {
            // With a defending fleet, its commander speaks the opening line and the battle takes
            // place in the system that contains the fleet.
            speakCharacter = BattleController.defenceFleet.commander;
            // systemId must be set before the war counter below, because a space battle indexes
            // spaceWarCount with it.
            BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
            // Type 0 marks a battle with a defending fleet. Type 2 is used here for a planet that
            // no fleet defends.
            BattleController.noPlanetFleetType = 0;
            battlePoint = BattleController.defenceFleet.point;
        }
        else
        {
            // Here the planet owner's counsellor speaks, whereas GoHelpBattle uses the owner's
            // leader.
            speakCharacter = Informations.Instance.GetFaction(Informations.Instance.GetPlanet(BattleController.planetId).faction).GetCounsellor();
            BattleController.systemId = BattleController.planetId;
            BattleController.noPlanetFleetType = 2;
            battlePoint = Informations.Instance.GetPlanet(BattleController.planetId).point;
        }

        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(speakCharacter, speak));

        // Ids are 1-based, so planet 4 bumps planetWarCount[3]. A planetId of 0 counts the fight
        // as a space battle in systemId.
        if (BattleController.planetId > 0)
            Informations.Instance.planetWarCount[BattleController.planetId - 1]++;
        else
            Informations.Instance.spaceWarCount[BattleController.systemId - 1]++;

        // The camera centres on the battlefield, and after a short pause the zoom coroutine starts
        // without being awaited. As a result, isBreak and the Battle level name are set at once
        // while the camera is still moving.
        owner.SetCam(owner.PointtoPos(battlePoint));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(owner.ICameraGoToWar());
        isBreak = true;
        owner.fadeOut.SetLevelName("Battle");
        yield break;
    }

    /// <summary>
    /// The player joins an existing battle as a helper: on the attacking side when isAttack is
    /// true, on the defending side otherwise. The Battle level then loads. The three relationship
    /// cases only change the spoken text; each raises the relation with the helped faction by 5.
    /// </summary>
    IEnumerator GoHelpBattle(bool isAttack)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));

        string joinSpeakText = "";
        string aidSpeak = "";
        Faction playerFa = Informations.Instance.GetFaction(Controller.playFaction);
        // defenceFa and defenceCo name the defending side: the fleet's faction and commander, or
        // for a planet without a fleet, the owner faction and that faction's leader.
        int defenceFa = 0;
        int defenceCo = 0;
        if (BattleController.defenceFleet != null)
        {
            defenceFa = BattleController.defenceFleet.faction;
            defenceCo = BattleController.defenceFleet.commander;
        }
        else
        {
            defenceFa = Informations.Instance.GetPlanet(BattleController.planetId).faction;
            defenceCo = Informations.Instance.GetFaction(defenceFa).leader;
        }
        // The attacking commander answers the player first. The player's aid fleet, which must
        // already be in attackAidFleet, then addresses the defender by name.
        if (isAttack)   //进攻方援助战
        {
            if (playerFa.suzerain == BattleController.attackFleet.faction)
            {
                // The suzerain case uses a text with no argument, while the vassal and default
                // cases pass the player's leader title.
                joinSpeakText = LanguageCollect.Instance.GetMenuName(2259);
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(BattleController.attackFleet.faction).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, joinSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(BattleController.attackFleet.faction, 5);
            }
            else if (playerFa.vassals.Contains(BattleController.attackFleet.faction))
            {
                joinSpeakText = LanguageCollect.Instance.GetMenuName(2261, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(BattleController.attackFleet.faction).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, joinSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(BattleController.attackFleet.faction, 5);
            }
            else
            {
                joinSpeakText = LanguageCollect.Instance.GetMenuName(2263, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(BattleController.attackFleet.faction).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, joinSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(BattleController.attackFleet.faction, 5);
            }
            // Type 0 applies with a defending fleet, and type 1 to a planet without one when the
            // player aids the attacker.
            if (BattleController.defenceFleet != null)
                BattleController.noPlanetFleetType = 0;
            else
                BattleController.noPlanetFleetType = 1;
			
            // The defender named here is the fleet commander or, with no defending fleet, the
            // planet owner's leader.
            string speakText = LanguageCollect.Instance.GetMenuName(2241, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(defenceCo).name));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackAidFleet.commander, speakText));
        }
        else    //防守方援助战
        {
            // Defending aid mirrors the attacking case. The defending commander or leader speaks
            // first, and defenceAidFleet, which must already be set, then addresses the attack
            // commander.
            if (playerFa.suzerain == defenceFa)
            {
                joinSpeakText = LanguageCollect.Instance.GetMenuName(2259);
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFa).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, joinSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(defenceFa, 5);
            }
            else if (playerFa.vassals.Contains(defenceFa))
            {
                joinSpeakText = LanguageCollect.Instance.GetMenuName(2261, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFa).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, joinSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(defenceFa, 5);
            }
            else
            {
                joinSpeakText = LanguageCollect.Instance.GetMenuName(2263, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFa).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, joinSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(defenceFa, 5);
            }

            string speakText = LanguageCollect.Instance.GetMenuName(2241, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.attackFleet.commander).name));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.defenceAidFleet.commander, speakText));
        }

        // This is the same camera, counter and level hand-off as in GoBattleWithAid. systemId is
        // again set before spaceWarCount is indexed with it.
        Point battlePoint = BattleController.attackFleet.point;
        if (BattleController.defenceFleet != null)
        {
            BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
            BattleController.noPlanetFleetType = 0;
            battlePoint = BattleController.defenceFleet.point;
        }
        else
        {
            BattleController.systemId = BattleController.planetId;
            // A planet battle with no defending fleet leaves here as type 3 when the defence was
            // joined; attacking aid keeps the type 1 set above.
            if (!isAttack)
                BattleController.noPlanetFleetType = 3;
            battlePoint = Informations.Instance.GetPlanet(BattleController.planetId).point;
        }

        if (BattleController.planetId > 0)
            Informations.Instance.planetWarCount[BattleController.planetId - 1]++;
        else
            Informations.Instance.spaceWarCount[BattleController.systemId - 1]++;
        owner.SetCam(owner.PointtoPos(battlePoint));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(owner.ICameraGoToWar());
        isBreak = true;
        owner.fadeOut.SetLevelName("Battle");
        yield break;
    }

    /// <summary>
    /// Plays the same join dialogue and relation changes as GoHelpBattle, but resolves the fight
    /// through AutoBattle instead of loading the Battle level. AutoBattle recomputes
    /// noPlanetFleetType, so the value set in the attacking branch is replaced there. AutoBattle
    /// also sets systemId and bumps the war counters.
    /// </summary>
    IEnumerator GoHelpBattleAuto(bool isAttack)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));

        string joinSpeakText = "";
        string aidSpeak = "";
        Faction playerFa = Informations.Instance.GetFaction(Controller.playFaction);
        int defenceFa = 0;
        int defenceCo = 0;
        if (BattleController.defenceFleet != null)
        {
            defenceFa = BattleController.defenceFleet.faction;
            defenceCo = BattleController.defenceFleet.commander;
        }
        else
        {
            defenceFa = Informations.Instance.GetPlanet(BattleController.planetId).faction;
            defenceCo = Informations.Instance.GetFaction(defenceFa).leader;
        }
        if (isAttack)   //进攻方援助战
        {
            if (playerFa.suzerain == BattleController.attackFleet.faction)
            {
                joinSpeakText = LanguageCollect.Instance.GetMenuName(2259);
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(BattleController.attackFleet.faction).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, joinSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(BattleController.attackFleet.faction, 5);
            }
            else if (playerFa.vassals.Contains(BattleController.attackFleet.faction))
            {
                joinSpeakText = LanguageCollect.Instance.GetMenuName(2261, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(BattleController.attackFleet.faction).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, joinSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(BattleController.attackFleet.faction, 5);
            }
            else
            {
                joinSpeakText = LanguageCollect.Instance.GetMenuName(2263, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(BattleController.attackFleet.faction).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, joinSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(BattleController.attackFleet.faction, 5);
            }
            if (BattleController.defenceFleet != null)
                BattleController.noPlanetFleetType = 0;
            else
                BattleController.noPlanetFleetType = 1;

            string speakText = LanguageCollect.Instance.GetMenuName(2241, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(defenceCo).name));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackAidFleet.commander, speakText));
        }
        else    //防守方援助战
        {
            if (playerFa.suzerain == defenceFa)
            {
                joinSpeakText = LanguageCollect.Instance.GetMenuName(2259);
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFa).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, joinSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(defenceFa, 5);
            }
            else if (playerFa.vassals.Contains(defenceFa))
            {
                joinSpeakText = LanguageCollect.Instance.GetMenuName(2261, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFa).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, joinSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(defenceFa, 5);
            }
            else
            {
                joinSpeakText = LanguageCollect.Instance.GetMenuName(2263, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFa).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, joinSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(defenceFa, 5);
            }

            string speakText = LanguageCollect.Instance.GetMenuName(2241, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.attackFleet.commander).name));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.defenceAidFleet.commander, speakText));
        }

        // Passing true marks the player as a participant. AutoBattle only forwards this flag to
        // AutoBattleCheckBattleReport.
        yield return StartCoroutine(AutoBattle(true));
        yield break;
    }

    /// <summary>
    /// The player declines to help. The helped side's commander answers with one of three texts,
    /// chosen by the same suzerain, vassal or other test as in GoHelpBattle, and the relation with
    /// that faction falls by 5. No BattleController field is changed here.
    /// </summary>
    IEnumerator NoHelpBattle(bool isAttack)
    {
        // This path uses the cancel sound instead of the sound played by the accepting paths.
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));

        string cancelSpeakText = "";
        string aidSpeak = "";
        Faction playerFa = Informations.Instance.GetFaction(Controller.playFaction);
        if (isAttack)
        {
            // Every attacking case uses the attack commander as the speaker and the attacker's
            // faction for the relation change.
            if (playerFa.suzerain == BattleController.attackFleet.faction)
            {
                cancelSpeakText = LanguageCollect.Instance.GetMenuName(2260, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2079, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(BattleController.attackFleet.faction).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, cancelSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(BattleController.attackFleet.faction, -5);
            }
            else if (playerFa.vassals.Contains(BattleController.attackFleet.faction))
            {
                cancelSpeakText = LanguageCollect.Instance.GetMenuName(2262, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2079, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(BattleController.attackFleet.faction).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, cancelSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(BattleController.attackFleet.faction, -5);
            }
            else
            {
                cancelSpeakText = LanguageCollect.Instance.GetMenuName(2264, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2079, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(BattleController.attackFleet.faction).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, cancelSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(BattleController.attackFleet.faction, -5);
            }
        }
        else
        {
            // The defending side is worked out only in this branch, using the same
            // fleet-or-planet-leader rule as GoHelpBattle.
            int defenceFa = 0;
            int defenceCo = 0;
            if (BattleController.defenceFleet != null)
            {
                defenceFa = BattleController.defenceFleet.faction;
                defenceCo = BattleController.defenceFleet.commander;
            }
            else
            {
                defenceFa = Informations.Instance.GetPlanet(BattleController.planetId).faction;
                defenceCo = Informations.Instance.GetFaction(defenceFa).leader;
            }
            if (playerFa.suzerain == defenceFa)
            {
                cancelSpeakText = LanguageCollect.Instance.GetMenuName(2260, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2079, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFa).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, cancelSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(defenceFa, -5);
            }
            else if (playerFa.vassals.Contains(defenceFa))
            {
                cancelSpeakText = LanguageCollect.Instance.GetMenuName(2262, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2079, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFa).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, cancelSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(defenceFa, -5);
            }
            else
            {
                cancelSpeakText = LanguageCollect.Instance.GetMenuName(2264, LanguageCollect.Instance.GetMenuName(playerFa.leaderTitle));
                aidSpeak = LanguageCollect.Instance.GetMenuName(2079, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFa).name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, cancelSpeakText));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak));
                playerFa.ModifyRelation(defenceFa, -5);
            }
        }
        yield return new WaitForSeconds(0.2f);
        yield break;
    }

    /// <summary>
    /// Resolves the current BattleController battle without the scene and reports the outcome
    /// through whichever of the player's commanders took part. It then stores a BattleReport and
    /// awaits AutoBattleCheckBattleReport with playerFight.
    /// </summary>
    IEnumerator AutoBattle(bool playerFight)
    {
        // MoveOut runs only when the dialogue object is active, so a hidden panel is not moved
        // again.
        if (owner.dialogueCtrl.gameObject.activeSelf)
        {
            yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));
        }
        Planet planet = null;
        int defenceFa = 0;
        int defenceCo = 0;
        // planet stays null for a space battle (planetId 0) and is passed that way to the battle
        // resolver.
        if (BattleController.planetId > 0)
            planet = Informations.Instance.GetPlanet(BattleController.planetId);
        if (BattleController.defenceFleet != null)
        {
            BattleController.noPlanetFleetType = 0;
            BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
            defenceFa = BattleController.defenceFleet.faction;
            defenceCo = BattleController.defenceFleet.commander;
        }
        else
        {
            // Without a defending fleet, the planet owner defends and its counsellor speaks. The
            // type is tested in this order: 1 when the player's fleet aids the attacker, 2 when
            // the player owns the planet, and 3 otherwise.
            defenceFa = planet.faction;
            defenceCo = Informations.Instance.GetFaction(defenceFa).GetCounsellor();
            if (BattleController.attackAidFleet != null && BattleController.attackAidFleet.faction == Controller.playFaction)
                BattleController.noPlanetFleetType = 1;
            else if (planet.faction == Controller.playFaction) BattleController.noPlanetFleetType = 2;
            else BattleController.noPlanetFleetType = 3;
        }

        // As in the scene paths, planetId 0 counts as a space battle. systemId was set above only
        // when a defending fleet exists.
        if (BattleController.planetId > 0)
            Informations.Instance.planetWarCount[BattleController.planetId - 1]++;
        else
            Informations.Instance.spaceWarCount[BattleController.systemId - 1]++;
        // result is read below as 0, 1 or 2. Any other value shows no line but is still stored in
        // the report.
        int result = owner.autoCtrl.AutoBattle(BattleController.attackFleet, BattleController.defenceFleet, BattleController.attackAidFleet, BattleController.defenceAidFleet, planet);
        Faction playFa = Informations.Instance.GetFaction(Controller.playFaction);
        string title = LanguageCollect.Instance.GetMenuName(playFa.leaderTitle);
        // At most one speaker is used, tried in order: the player's attacking aid fleet, then the
        // defender if it belongs to the player, then the player's defending aid fleet. If the
        // player takes part only as the attacker, no line is shown.
        if (BattleController.attackAidFleet != null && BattleController.attackAidFleet.faction == Controller.playFaction)
        {
            if (result == 0)
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackAidFleet.commander, LanguageCollect.Instance.GetMenuName(4078, title)));
            else if (result == 2)
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackAidFleet.commander, LanguageCollect.Instance.GetMenuName(4081, title)));
            else if (result == 1)
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackAidFleet.commander, LanguageCollect.Instance.GetMenuName(4079, title)));
        }
        else if (defenceFa == Controller.playFaction)
        {
            // The texts mirror between sides: the text shown for result 0 on the attacking side is
            // shown for result 2 here, while result 1 uses its own text for each side.
            if (result == 0)
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, LanguageCollect.Instance.GetMenuName(4081, title)));
            else if (result == 2)
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, LanguageCollect.Instance.GetMenuName(4078, title)));
            else if (result == 1)
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(defenceCo, LanguageCollect.Instance.GetMenuName(4080, title)));
        }
        else if (BattleController.defenceAidFleet != null && BattleController.defenceAidFleet.faction == Controller.playFaction)
        {
            if (result == 0)
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.defenceAidFleet.commander, LanguageCollect.Instance.GetMenuName(4081, title)));
            else if (result == 2)
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.defenceAidFleet.commander, LanguageCollect.Instance.GetMenuName(4078, title)));
            else if (result == 1)
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.defenceAidFleet.commander, LanguageCollect.Instance.GetMenuName(4080, title)));
        }
        // The report copies the participants, the result and the noPlanetFleetType computed above.
        // It is stored in Informations before AutoBattleCheckBattleReport is started.
        Informations.Instance.battleReport = new BattleReport
        {
            attackFleet = BattleController.attackFleet,
            defenceFleet = BattleController.defenceFleet,
            attackAidFleet = BattleController.attackAidFleet,
            defenceAidFleet = BattleController.defenceAidFleet,
            planetId = BattleController.planetId,
            result = result,
            noPlanetFleetType = BattleController.noPlanetFleetType
        };
        yield return StartCoroutine(AutoBattleCheckBattleReport(playerFight));
        yield break;
    }
}
