/*
 * Runs one AI fleet's offensive steps during the enemy month phase. IAICheckCapture has a fleet
 * standing on an enemy or faction-0 planet strike it by assault, bombing, nuclear or plague. When
 * defence reaches zero it moves the planet to the fleet's faction, rewards the commander, reports
 * to the player and calls IFactionFallCheck, which can lead to IAIPrisonerDeal for the winner.
 * IAICheckAttack scores adjacent enemy targets and passes the weakest to IAIAttack. IAIAttack
 * fills the static BattleController fields and then either asks the player through dialog buttons,
 * which write a captured answer variable, or picks helpers and runs an automatic battle; GoBattle
 * reads those fields, so they must be set first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class StrategyEnemyMonthState : StrategyState {

    //战争选择
    public IEnumerator IAICheckCapture(Fleet fleet)
    {
        //是否行动完毕 
        if(fleet.actOver == false)
        {
            // Each fleet acts once: the strike below sets actOver, so a later call for the same
            // fleet skips everything. Only a grid point that holds a planet is handled.
            StrategyPoint data = owner.GetStrategyPoint(fleet.point);
            if(data.planet != null)
            {
                Planet planet = data.planet;
                Faction faction = Informations.Instance.GetFaction(fleet.faction);
                Commander commander = Informations.Instance.GetCommander(fleet.commander);
                string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
                string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
                // A planet is struck only when its owner is in this faction's Enemies list or its
                // faction is 0; any other owner is left untouched.
                if (faction.Enemies.Contains(planet.faction) || planet.faction == 0)
                {
                    //在玩家显性性的势力占领区
                    if (planet.faction == Controller.playFaction)
                    {
                        // When the player owns the planet, the camera pans there and the player's
                        // counsellor delivers text 2841 before the strike. Each yield waits for
                        // its coroutine to finish, so the warning is seen before the planet
                        // changes.
                        Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
                        string warning = LanguageCollect.Instance.GetMenuName(2841,
                            LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle),
                            factionName, 
                            LanguageCollect.Instance.GetMenuName(commander.name), 
                            planetName);
                        yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(planet.point)));
                        yield return  StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(),warning));
                    }
                    //攻占及轰炸成功
                    if (planet.defence <= fleet.TotalAssault)
                    {
                        // Assault is tried first whenever TotalAssault alone reaches the planet's
                        // defence, then bombing when TotalBombing does. The fallbacks below apply
                        // only when neither is enough.
                        yield return   StartCoroutine(planet.Asault(fleet));
                    }
                    else if(planet.defence <= fleet.TotalBombing)
                    {
                        yield return StartCoroutine(planet.Bombing(fleet));

                    }
                    else
                    {
                        // When neither strength is enough, nuclear takes precedence over plague,
                        // and each is followed by its own event text (4389 or 4390).
                        if(fleet.Nuclear)
                        {
                            yield return  StartCoroutine(planet.Nuclear(fleet));
                            yield return  StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4389, factionName, planetName)));
                        }
                        else if(fleet.Plague)
                        {
                            yield return StartCoroutine(planet.Plague(fleet));
                            yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4390, factionName, planetName)));
                        }
                        else if (fleet.TotalAssault*2 >= fleet.TotalBombing)
                        {
                            // Without special weapons the fleet assaults unless bombing is more
                            // than twice its assault. Defence 500, assault 300 and bombing 400
                            // give 600 >= 400, so Asault runs; with bombing 700 it would be
                            // Bombing.
                            yield return StartCoroutine(planet.Asault(fleet));
                        }
                        else
                        {
                            yield return  StartCoroutine(planet.Bombing(fleet));
                        }
                        
                    }
                    // The fleet is marked done and CheckActOver runs straight after, whether or
                    // not the planet falls, so a failed strike still uses up the fleet's action.
                    planet.controller.Show();
                    fleet.actOver = true;
                    fleet.controller.CheckActOver();
                    //士气弹药足够可以攻占
                    if(planet.defence <= 0)
                    {
                        // oldFaction is read before planet.faction is overwritten. It is needed to
                        // remove the planet from the old owner's list, to decide whether the
                        // player lost it, and for the fall check.
                        int oldFaction = planet.faction;
                        // The governor is reset so the new owner starts with none assigned.
                        planet.governor = 0;
                        // The id moves from the old owner's planets list to the attacker's.
                        // IFactionFallCheck later counts the old list, so this removal is what can
                        // leave it empty.
                        Informations.Instance.GetFaction(oldFaction).planets.Remove(planet.id);
                        faction.planets.Add(planet.id);
                        planet.faction = fleet.faction;
                        // CaptureDiscontent and CreatePlanets run after the ownership change, so
                        // both see the new faction.
                        planet.CaptureDiscontent(fleet);
                        owner.CreatePlanets();
                        // The capture gives 10 experience. The star < 10 test keeps the
                        // StarExpTable index in range: at star 3, a level-up happens once exp
                        // reaches StarExpTable[3]. At most one level is gained per capture here.
                        commander.GetCommanderExp(10);
                        if (commander.star <10 && commander.exp >= commander.StarExpTable[commander.star])
                        {
                            commander.AIGetLevelUp();

                        }
                        string captureLine = LanguageCollect.Instance.GetMenuName(2151, 
                            LanguageCollect.Instance.GetMenuName(planet.name));
                        yield return  StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, captureLine));
                        // Talent 29 adds a random 500 to 1999 gold, because the integer
                        // Random.Range excludes its upper bound. The gold is added after its line
                        // of dialogue is shown.
                        if(commander.talent == 29)
                        {
                            int gold = UnityEngine.Random.Range(500, 2000);
                            yield return  StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, LanguageCollect.Instance.GetMenuName(2585)));
                            faction.gold += gold;
                        }
                        
                        // The counsellor reports the loss with text 2152 only when the player was
                        // the previous owner.
                        if(oldFaction == Controller.playFaction)
                        {
                            Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
                            string lossReport = LanguageCollect.Instance.GetMenuName(2152,
                                LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle),
                                LanguageCollect.Instance.GetMenuName(faction.name),
                                LanguageCollect.Instance.GetMenuName(planet.name));
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), lossReport));
                        }
                        // Capturing planet id 40 runs ShenduFallEventCheck for the capturing
                        // faction before the fall check.
                        if(planet.id == 40)
                        {
                            yield return StartCoroutine(owner.ShenduFallEventCheck(fleet.faction));

                        }
                        // Runs after the planet has left the old owner's list, so a faction that
                        // just lost its last planet is detected here.
                        yield return StartCoroutine(IFactionFallCheck(fleet.faction, oldFaction));
                        owner.upUICtrl.Show();
                    }
                    else
                    {
                        // When defence stays above zero the planet keeps its owner, and only its
                        // display is shown again.
                        planet.controller.Show();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The defeated faction falls here only when its planets list is empty and its active value
    /// equals 1. The winner's prisoners are then handled outside diplomacy (isDiplomacy false), and
    /// only after the fall result coroutine finishes.
    /// </summary>
    IEnumerator IFactionFallCheck(int winFaction, int defeatFaction)
    {
        Faction faction = Informations.Instance.GetFaction(defeatFaction);
        if(faction.planets.Count == 0 && faction.active == 1)
        {

            yield return  StartCoroutine(owner.IFactionFallResult(winFaction, defeatFaction,false));
            yield return StartCoroutine(IAIPrisonerDeal(Informations.Instance.GetFaction(winFaction), false));
        }
      
    }
    /// <summary>
    /// Decides the fate of each prisoner held by the faction. The loop runs from the last index
    /// down because every branch removes the current prisoner, and a backward walk keeps the lower
    /// indices it has yet to visit valid.
    /// </summary>
    private IEnumerator IAIPrisonerDeal(Faction faction,bool isDiplomacy)
    {
        if (faction.prisoners.Count > 0)
        {
            for (int j = faction.prisoners.Count - 1; j >= 0; j--)
            {
                Commander prisoner = Informations.Instance.GetCommander(faction.prisoners[j]);
                //处理俘虏
                Commander leader = Informations.Instance.GetCommander(faction.leader);
         
                // token records the outcome for the report: 1 means the prisoner joins as a new
                // fleet, 2 means removal with a 20-prestige loss, and 0 means no report.
                int token = 0;
                int needPrestige = prisoner.needPrestige;
                // Faction 3 with policy 18 at learned value 2 lowers the prestige bar by 100, so
                // needPrestige 300 becomes 200.
                if (faction.id == 3 && faction.policyStatus[18].learned == 2)
                {
                    needPrestige -= 100;
                }
                // Faction 15 ignores prestige. Species 2 prisoners join as fleets; others go to
                // RougeList during diplomacy, and otherwise are removed at a 20-prestige cost.
                if(faction.id == 15)
                {
                
                    if(prisoner.species == 2)
                    {
                        // A joining prisoner gets a fleet at point (-1, -1) with lost set to 1.
                        // IAICheckAttack skips any fleet whose lost is not 0.
                        Fleet newFleet = new Fleet(faction.id, faction.prisoners[j], new Point(-1, -1));
                        newFleet.lost = 1;
                        faction.fleets.Add(newFleet);
                        token = 1;
                        faction.prisoners.Remove(faction.prisoners[j]);
                    }
                    else if(isDiplomacy)
                    {
                        Informations.Instance.RougeList.Add(faction.prisoners[j]);
                        faction.prisoners.Remove(faction.prisoners[j]);
                    }
                    else
                    {
                        faction.prisoners.Remove(faction.prisoners[j]);
                        token = 2;
                        faction.ModifyPrestige(-20);
                    }

                }
                else
                {
                    // For other factions the checks run in order. A PersonalityDValue of 40 or
                    // more outside diplomacy gives a 30 in 100 chance (Random.Range(0, 100) < 30)
                    // of removal with the prestige penalty.
                    if (leader.PersonalityDValue(faction.prisoners[j]) >= 40 && isDiplomacy == false && UnityEngine.Random.Range(0, 100) < 30)
                    {
                        faction.prisoners.Remove(faction.prisoners[j]);
                        token = 2;
                        faction.ModifyPrestige(-20);
                    }
                    else if (faction.prestige >= leader.PersonalityDValue(faction.prisoners[j]) * 5 + needPrestige)
                    {
                        // Reached when prestige covers five times PersonalityDValue plus
                        // needPrestige. A DValue of 10 and a needPrestige of 200 require 250
                        // prestige.
                        Fleet newFleet = new Fleet(faction.id, faction.prisoners[j], new Point(-1, -1));
                        newFleet.lost = 1;
                        faction.fleets.Add(newFleet);
                        token = 1;
                        faction.prisoners.Remove(faction.prisoners[j]);
                    }
                    else
                    {
                        // In every other case the prisoner id goes to RougeList, with no report.
                        Informations.Instance.RougeList.Add(faction.prisoners[j]);
                        faction.prisoners.Remove(faction.prisoners[j]);
                    }
                }

                // Reports use the player's counsellor and the player's leader title for whichever
                // faction is being processed. Text 2753 reports a joining prisoner and 2755 a
                // removal.
                int counsellor = Informations.Instance.GetFaction(Controller.playFaction).GetCounsellor();
                int leaderTitle = Informations.Instance.GetFaction(Controller.playFaction).leaderTitle;
                if (token == 1)
                {
                    string report = LanguageCollect.Instance.GetMenuName(2753,
                         LanguageCollect.Instance.GetMenuName(leaderTitle),
                         LanguageCollect.Instance.GetMenuName(faction.name), 
                         LanguageCollect.Instance.GetMenuName(prisoner.name));
                    yield return  StartCoroutine(owner.dialogueCtrl.TalkShort(counsellor, report));
                }
                else if(token == 2)
                {
                    string report = LanguageCollect.Instance.GetMenuName(2755,
                       LanguageCollect.Instance.GetMenuName(leaderTitle),
                       LanguageCollect.Instance.GetMenuName(faction.name),
                       LanguageCollect.Instance.GetMenuName(prisoner.name));
                    yield return  StartCoroutine(owner.dialogueCtrl.TalkShort(counsellor, report));
                }

            }

        }
        // The short wait also runs when there are no prisoners, so callers always yield at least
        // once.
        yield return new WaitForSeconds(0.1f);
    }
    //攻击选择
    public IEnumerator IAICheckAttack(Fleet fleet)
    {
        //攻击

        if (fleet.lost == 0 && fleet.actOver == false)
        {
            // Only fleets with lost equal to 0 that have not acted look for targets. Neighbours
            // come from GetCircle at radius 1 around the fleet.
            List<Point> neighbours = owner.GetCircle(fleet.point, 1,false);
            List<Point> targets = new List<Point>();
            Faction faction = Informations.Instance.GetFaction(fleet.faction);
            for (int i = neighbours.Count - 1; i >= 0; i--)
            {
                StrategyPoint data = owner.GetStrategyPoint(neighbours[i]);
                // && binds tighter than ||. A point therefore qualifies either for an enemy fleet
                // on it, or, with no fleet there, for an enemy planet with at least one fort; an
                // unfortified enemy planet is not a target here.
                if (data.fleet != null && faction.Enemies.Contains(data.fleet.faction) || (data.fleet == null &&data.planet != null &&faction.Enemies.Contains(data.planet.faction) && data.planet.FortCount() > 0))
                {
                    targets.Add(neighbours[i]);
                }
            }
            if (targets.Count > 0)
            {

                // 99999 is a ceiling that the first target's net defence normally undercuts.
                // attackPoint starts at the fleet's own point.
                int enemyPower = 99999;
                Point attackPoint = fleet.point;
                for (int i = 0; i < targets.Count; i++)
                {
                    StrategyPoint information = owner.GetStrategyPoint(targets[i]);
                    int defenceFaction = 0;
                    int defencePower = 0;
                    if (information.fleet != null && faction.Enemies.Contains(information.fleet.faction))
                    {
                        // An enemy fleet adds its TotalPower and each fort adds 1000. A fleet of
                        // 1200 over a two-fort planet scores 3200, and defenceFaction ends as the
                        // planet's faction when both are present.
                        defencePower += information.fleet.TotalPower;
                        defenceFaction = information.fleet.faction;


                    }
                    if (information.planet != null && information.planet.FortCount() > 0 && faction.Enemies.Contains(information.planet.faction))
                    {
                        defencePower += 1000 * information.planet.FortCount();
                        defenceFaction = information.planet.faction;
                    }
                    // If neither an enemy fleet nor an enemy fort was found, defenceFaction stays 0 and
                    // no helper adjustment is made.
                    if (defenceFaction > 0)
                    {

                        Faction attackedFaction = Informations.Instance.GetFaction(defenceFaction);
                        int attackFriendPower = 0;
                        int proFriendPower = 0;
                        // Helpers are fleets within radius 4 of the target, not counting the
                        // attacker's own point. Only the single strongest weighted helper on each
                        // side counts, not their sum.
                        List<Point> attackCloudpoints = owner.GetCircle(targets[i], 4, false);
                        attackCloudpoints.Remove(fleet.point);
                        for (int j = attackCloudpoints.Count - 1; j >= 0; j--)
                        {
                            if (owner.GetStrategyPoint(attackCloudpoints[j]).fleet != null)
                            {
                                Fleet nearFleet = owner.GetStrategyPoint(attackCloudpoints[j]).fleet;
                                // Precedence reads as: same faction, or (not a friend of the
                                // defender and a friend of the attacker). The weight falls by a
                                // tenth per step of distance: TotalPower 800 at distance 3 gives
                                // 800 * 8 * 0.1 = 640.
                                if (nearFleet.faction == fleet.faction || !attackedFaction.CheckFriend(nearFleet.faction) && faction.CheckFriend(nearFleet.faction))
                                {
                                    int weightedPower = (int)(nearFleet.TotalPower * (11 - targets[i].Distance(nearFleet.point)) * 0.1f);
                                    if (weightedPower > attackFriendPower)
                                    {
                                        attackFriendPower = weightedPower;
                                    }
                                }
                                // The defender side mirrors this: the defending faction itself, or
                                // a friend of the defender that is not the attacker's friend.
                                if (nearFleet.faction == defenceFaction || attackedFaction.CheckFriend(nearFleet.faction)   && !faction.CheckFriend(nearFleet.faction))
                                {
                                    int weightedPower = (int)(nearFleet.TotalPower * (11 - targets[i].Distance(nearFleet.point)) * 0.1f);
                                    if (weightedPower > proFriendPower)
                                    {
                                        proFriendPower = weightedPower;
                                    }
                                }
                            }
                        }
                        defencePower += proFriendPower;
                        defencePower -= attackFriendPower;
                    }
                    // The target with the lowest net defence wins. Enemy-side helpers raise it and
                    // the attacker's helpers lower it, so it can go negative. On a tie the first
                    // target in targets keeps the slot.
                    if (defencePower < enemyPower)
                    {
                        enemyPower = defencePower;
                        attackPoint = targets[i];
                    }


                }
                // Attacks only when twice the fleet's TotalPower exceeds the lowest net defence.
                // Power 1700 against 3200 gives 3400 > 3200, so IAIAttack runs; against 3400 the
                // fleet holds back.
                if(fleet.TotalPower*2 > enemyPower)
                {
                    yield return  StartCoroutine(IAIAttack(fleet, attackPoint));
                }
            }

        }
    }

    /// <summary>
    /// 两边开战前 选择是否请求支援
    /// </summary>
    /// <param name="attack"></param>
    /// <param name="defencePoint"></param>
    /// <returns></returns>
    public IEnumerator IAIAttack(Fleet attack, Point defencePoint)
    {

        // A fleet on the point is the defender. Otherwise the counsellor of the planet's faction
        // speaks, and the name is the planet name plus text 2379, with a space added for EN. With
        // neither, defencePointFaction stays 0.
        StrategyPoint data = owner.GetStrategyPoint(defencePoint);

        Fleet defenceFleet = null;
        int defencePointFaction = 0;
        int  defenceCoId = 0;
        string defenceName = "";
        if(data.fleet != null)
        {
            defenceFleet  = data.fleet;
            defencePointFaction = data.fleet.faction;
            defenceCoId = data.fleet.commander;
            defenceName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(defenceCoId).name);
        }
        else if(data.planet != null)
        {        
            defencePointFaction = data.planet.faction;
            defenceCoId = Informations.Instance.GetFaction(defencePointFaction).GetCounsellor();
            defenceName = LanguageCollect.Instance.GetMenuName(data.planet.name);
            if (Controller.languageSelect == "EN")
            {
                defenceName += " ";
            }
            defenceName += LanguageCollect.Instance.GetMenuName(2379);
        }
        // planetId is set whenever a planet is on the point, even if a fleet defends it, so
        // GoBattle counts such a fight as a planet war.
        if (data.planet != null)
        {
            BattleController.planetId = data.planet.id;
        }
        else
        {
            BattleController.planetId = 0;
        }
        // These statics carry the battle setup into the battle coroutines. The aid slots are reset
        // in each branch below before they are chosen.
        BattleController.attackFleet = attack;
        BattleController.defenceFleet = defenceFleet;
        Faction attackFaction = Informations.Instance.GetFaction(attack.faction);
        Faction defenceFaction = Informations.Instance.GetFaction(defencePointFaction);
        Commander attackCo = Informations.Instance.GetCommander(attack.commander);
        int answer = -1;
        string playerTitle = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(Controller.playFaction).leaderTitle);
        // order first holds the strongest weighted attacker-aid power. It is later replaced by the
        // dialog's selectOrder when the player picks an auto battle.
        int order ;
        //玩家势力
        if(defencePointFaction == Controller.playFaction)
        {
            // Camera control is taken from the player for the dialogs and given back once the
            // chosen path returns.
            owner.isCamControll = false;
            yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
            BattleController.attackAidFleet = null;
            BattleController.defenceAidFleet = null;
            // aidFleets is a shared field, so it is emptied before same-faction or friendly fleets
            // within radius 4 are collected. The button callbacks below index into it.
            aidFleets.Clear();
            List<Point> aidPoints = owner.GetCircle(defencePoint, 4, false);
            aidPoints.Remove(attack.point);
            //防守方可选援军
            for (int i = aidPoints.Count - 1; i >= 0; i--)
            {
                if (owner.GetStrategyPoint(aidPoints[i]).fleet != null)
                {
                    Fleet aidFleet = owner.GetStrategyPoint(aidPoints[i]).fleet;
                                  
                    if (aidFleet.faction == defencePointFaction || defenceFaction.CheckFriend(aidFleet.faction))
                    {
                        aidFleets.Add(aidFleet);
                    }
                }
            }
            // At most three helpers are offered and extras are dropped at random, so a restarted
            // prompt can list different fleets.
            while (aidFleets.Count > 3)
            {
                aidFleets.RemoveAt(Random.Range(0, aidFleets.Count));
            }

 
            //进攻方可选援军
            order = 0;
            // The attacker's helper is picked with the same distance weighting as in
            // IAICheckAttack. The largest weighted power wins, and on a tie the first one found
            // keeps the slot.
            List<Point> attackAidPoints = owner.GetCircle(defencePoint, 4, false);
            attackAidPoints.Remove(attack.point);
            for (int j = attackAidPoints.Count - 1; j >= 0; j--)
            {
                if (owner.GetStrategyPoint(attackAidPoints[j]).fleet != null)
                {
                    Fleet attackAid = owner.GetStrategyPoint(attackAidPoints[j]).fleet;
                    if (attackAid.faction == attack.faction || (attackFaction.CheckFriend(attackAid.faction) && !defenceFaction.CheckFriend(attackAid.faction)))
                    {

                        int aidPower = (int)((float)attackAid.TotalPower * (float)(11 - defencePoint.Distance(attackAid.point)) * 0.1f);
                        if (aidPower > order)
                        {
                            order = aidPower;
                            BattleController.attackAidFleet = attackAid;
                        }
                    }
                }
            }

            string words = LanguageCollect.Instance.GetMenuName(2250,
                                    LanguageCollect.Instance.GetMenuName(defenceFaction.leaderTitle),
                                    LanguageCollect.Instance.GetMenuName(attackFaction.name),
                                    LanguageCollect.Instance.GetMenuName(attackCo.name));
            // Text 2250 names the attacking commander. When no fleet defends, 2258 is used instead
            // and also names the planet looked up by planetId.
            if (data.fleet == null)
            {
                words = LanguageCollect.Instance.GetMenuName(2258, 
                    LanguageCollect.Instance.GetMenuName(defenceFaction.leaderTitle),
                                    LanguageCollect.Instance.GetMenuName(attackFaction.name),
                                    LanguageCollect.Instance.GetMenuName(attackCo.name), 
                                    LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
            }
            // Button 0 shows text 2255, and button k above 0 shows the commander of aidFleets[k -
            // 1]. That mapping is why clicking such a button pans the camera to that fleet.
            List<int> aidTexts = new List<int>();
            if (aidFleets.Count > 0)
            {
                if (Controller.languageSelect == "EN")
                {
                    words += " ";
                }
                if(aidFleets.Count == 1)
                {
                    words += LanguageCollect.Instance.GetMenuName(2516);
                }
                else
                {
                    words += LanguageCollect.Instance.GetMenuName(2517);
                }
           
                aidTexts.Add(2255);
                for (int k = 0; k < aidFleets.Count; k++)
                {
                    aidTexts.Add(Informations.Instance.GetCommander(aidFleets[k].commander).name);
                }
                yield return StartCoroutine(owner.dialogueCtrl.SelectOptionThreeButton(defenceCoId, words, 2268, 4073, 4075, aidTexts));
                for (int k = 0; k < aidTexts.Count; k++)
                {
                    // kk copies k so each delegate keeps its own index. The for-loop variable is
                    // shared across iterations and would read as aidTexts.Count once the loop
                    // ends.
                    int kk = k;
                    owner.dialogueCtrl.selectOptionButtons[k].onClick.AddListener(delegate ()
                    {
                        owner.dialogueCtrl.Select(kk);
                        if (kk > 0)
                        {
                            owner.SetCam(owner.PointtoPos(aidFleets[kk - 1].point));
                        }
                        return;
                    });
                }
                // The delegates write the local answer: 0 for ok, 1 for check and 2 for cancel.
                owner.dialogueCtrl.okButton.onClick.AddListener(delegate ()
                {
                    answer = 0;
                    return;
                });
                owner.dialogueCtrl.checkButton.onClick.AddListener(delegate ()
                {
                    answer = 1;
                    return;
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate ()
                {
                    answer = 2;
                    return;
                });
                // answer is reset to -1, and the coroutine then yields one frame at a time until a
                // click sets it.
                answer = -1;
                while (answer < 0)
                {
                    yield return 0;
                }
                
                // RemoveListeners runs before the same buttons receive new delegates for the next
                // prompt.
                RemoveListeners();
                if (answer == 0)
                {
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    yield return  StartCoroutine(GoBattleWithAid());
                }
                else if (answer == 1)
                {
                    // selectOrder is read before the next dialog opens and is passed to
                    // AutoBattleWithAid as the chosen option.
                    order = owner.dialogueCtrl.selectOrder;
                    SoundController.Instance.PlaySound("Effect/UI/buttonL");
                    words = LanguageCollect.Instance.GetMenuName(4074, playerTitle);
                    yield return  StartCoroutine(owner.dialogueCtrl.TalkTwoButton(defenceCoId, words, 1829, 1830));
                    owner.dialogueCtrl.okButton.onClick.AddListener(delegate ()
                    {
                        answer = 0;
                        return;
                    });
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate ()
                    {
                        answer = 1;
                        return;
                    });
                    answer = -1;
                    while (answer < 0)
                    {
                        yield return 0;
                    }
                    RemoveListeners();
                    if (answer == 0)
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return  StartCoroutine(AutoBattleWithAid(order));
                    }
                    else
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        // Declining the confirmation restarts IAIAttack for the same attack. The
                        // nested call rebuilds the aid list and runs its own prompts, and this
                        // call then finishes by restoring camera control.
                        yield return  StartCoroutine(IAIAttack(attack, defencePoint));
                    }
                }
                else
                {
                    SoundController.Instance.PlaySound("Effect/UI/buttonL");
                    // The retreat prompt uses text 4076 for a defending fleet and 4082 for a
                    // planet. Confirming calls Retreat; declining restarts the whole prompt.
                    if (data.fleet != null)
                    {
                        words = LanguageCollect.Instance.GetMenuName(4076);
                    }
                    else
                    {
                        words = LanguageCollect.Instance.GetMenuName(4082);
                    }
                    yield return  StartCoroutine(owner.dialogueCtrl.TalkTwoButton(defenceCoId, words, 1829, 1830));
                    owner.dialogueCtrl.okButton.onClick.AddListener(delegate ()
                    {
                        answer = 0;
                        return;
                    });
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate ()
                    {
                        answer = 1;
                        return;
                    });
                    answer = -1;
                    while (answer < 0)
                    {
                        yield return 0;
                    }
                    RemoveListeners();
                    if (answer == 0)
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return  StartCoroutine(Retreat());
                    }
                    else
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return  StartCoroutine(IAIAttack(attack, defencePoint));
                    }
                }
            }
            // 没援军
            else
            {
                // Without helpers, the same three choices lead to GoBattle, AutoBattle(true) or
                // the retreat prompt.
                yield return StartCoroutine(owner.dialogueCtrl.TalkThreeButton(defenceCoId, words, 2268, 4073, 4075));
                owner.dialogueCtrl.okButton.onClick.AddListener(delegate ()
                {
                    answer = 0;
                    return;
                });
                owner.dialogueCtrl.checkButton.onClick.AddListener(delegate ()
                {
                    answer = 1;
                    return;
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate ()
                {
                    answer = 2;
                    return;
                });
                answer = -1;
                while (answer < 0)
                {
                    yield return 0;
                }
                RemoveListeners();
                if (answer == 0)
                {
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    yield return   StartCoroutine(GoBattle());
                }
                else if (answer == 1)
                {
                    SoundController.Instance.PlaySound("Effect/UI/buttonL");
                    words = LanguageCollect.Instance.GetMenuName(4074, playerTitle);
                    yield return  StartCoroutine(owner.dialogueCtrl.TalkTwoButton(defenceCoId, words, 1829, 1830));
                    owner.dialogueCtrl.okButton.onClick.AddListener(delegate ()
                    {
                        answer = 0;
                        return;
                    });
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate ()
                    {
                        answer = 1;
                        return;
                    });
                    answer = -1;
                    while (answer < 0)
                    {
                        yield return 0;
                    }
                    RemoveListeners();
                    if (answer == 0)
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return  StartCoroutine(AutoBattle(true));
                    }
                    else
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return  StartCoroutine(IAIAttack(attack, defencePoint));
                    }
                }
                else
                {
                    SoundController.Instance.PlaySound("Effect/UI/buttonL");
                    if (data.fleet != null)
                    {
                        words = LanguageCollect.Instance.GetMenuName(4076);
                    }
                    else
                    {
                        words = LanguageCollect.Instance.GetMenuName(4082);
                    }
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(defenceCoId, words, 1829, 1830));
                    owner.dialogueCtrl.okButton.onClick.AddListener(delegate ()
                    {
                        answer = 0;
                        return;
                    });
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate ()
                    {
                        answer = 1;
                        return;
                    });
                    answer = -1;
                    while (answer < 0)
                    {
                        yield return 0;
                    }
                    RemoveListeners();
                    if (answer == 0)
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return  StartCoroutine(Retreat());
                    }
                    else
                    {
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        yield return  StartCoroutine(IAIAttack(attack, defencePoint));
                    }
                }
            }
            owner.isCamControll = true;

        }
        //非玩家势力 (AI)势力
        else
        {
            // For AI defenders both helper slots are filled in one pass. The attacker side keeps
            // its best weighted power in order and the defender side in maxDefenceAid; each starts
            // at 0, so a helper needs a weighted power above 0.
            BattleController.attackAidFleet = null;
            BattleController.defenceAidFleet = null;
            order = 0;
            int maxDefenceAid = 0;
            List<Point> neighbours = owner.GetCircle(defencePoint, 4, false);
            neighbours.Remove(attack.point);
            bool playerHelp = false;
            for (int i = neighbours.Count - 1; i >= 0; i--)
            {
                if (owner.GetStrategyPoint(neighbours[i]).fleet != null)
                {
                    Fleet nearFleet = owner.GetStrategyPoint(neighbours[i]).fleet;
                    if (nearFleet.faction == attack.faction || (attackFaction.CheckFriend(nearFleet.faction) && !defenceFaction.CheckFriend(nearFleet.faction)))
                    {
                        int attackAidPower = (int)((float)nearFleet.TotalPower * (float)(11 - defencePoint.Distance(nearFleet.point)) * 0.1f);
                        if (attackAidPower > order)
                        {
                            order = attackAidPower;
                            BattleController.attackAidFleet = nearFleet;
                        }
                    }
                    // Defender helpers are the defending faction itself, or a fleet that is
                    // friendly to it and not to the attacker.
                    if (nearFleet.faction == defencePointFaction ||(!attackFaction.CheckFriend(nearFleet.faction) && defenceFaction.CheckFriend(nearFleet.faction) ))
                    {
                        int defenceAidPower = (int)((float)nearFleet.TotalPower * (float)(11 - defencePoint.Distance(nearFleet.point)) * 0.1f);
                        if (defenceAidPower > maxDefenceAid)
                        {
                            maxDefenceAid = defenceAidPower;
                            BattleController.defenceAidFleet = nearFleet;
                        }
                    }
                }
            }
            int playerCoId = 0;
            bool isAttack = false;
            // When the chosen attacker helper is the player's fleet, the player is asked to join
            // the attack, with that fleet's commander speaking.
            if(BattleController.attackAidFleet != null && BattleController.attackAidFleet.faction == Controller.playFaction)
            {
                //进攻援军请求
                owner.isCamControll = false;
                yield return  StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
                playerHelp = true;
                isAttack = true;
                playerCoId = BattleController.attackAidFleet.commander;
                string words = LanguageCollect.Instance.GetMenuName(2256,
                    LanguageCollect.Instance.GetMenuName(attackFaction.name), 
                    LanguageCollect.Instance.GetMenuName(attackCo.name),
                    LanguageCollect.Instance.GetMenuName(defenceFaction.name), 
                    defenceName,
                    LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(
                        BattleController.attackAidFleet.commander).name));
                yield return StartCoroutine(owner.dialogueCtrl.TalkThreeButton(BattleController.attackAidFleet.commander, 
                    words, 2269, 4073, 2215));
                //进攻援军
            }
            // The defence request runs after the attack request. If both helpers are player
            // fleets, both prompts appear, and isAttack and playerCoId end up holding the defence
            // side's values.
            if (BattleController.defenceAidFleet != null && BattleController.defenceAidFleet.faction == Controller.playFaction)
            {
                //防守援军请求
                owner.isCamControll = false;
                yield return  StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
                playerHelp = true;
                isAttack = false;
                playerCoId = BattleController.defenceAidFleet.commander;
                string words = LanguageCollect.Instance.GetMenuName(2257,
                    LanguageCollect.Instance.GetMenuName(attackFaction.name),
                    LanguageCollect.Instance.GetMenuName(attackCo.name),
                    LanguageCollect.Instance.GetMenuName(defenceFaction.name),
                    defenceName,
                    LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(
                        BattleController.defenceAidFleet.commander).name));
                yield return  StartCoroutine(owner.dialogueCtrl.TalkThreeButton(BattleController.defenceAidFleet.commander,
                    words, 2269, 4073, 2215));
            }

            // The player's answer picks the path: 0 runs GoHelpBattle, 1 asks for confirmation and
            // then runs GoHelpBattleAuto, and 2 runs NoHelpBattle.
            if(playerHelp)
            {

                owner.dialogueCtrl.okButton.onClick.AddListener(delegate ()
                {
                    answer = 0;
                    return;
                });
                owner.dialogueCtrl.checkButton.onClick.AddListener(delegate ()
                {
                    answer = 1;
                    return;
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate ()
                {
                    answer = 2;
                    return;
                });
                answer = -1;
                while (answer < 0)
                {
                    yield return 0;
                }
                RemoveListeners();
                if (answer == 0)
                {
                    playerHelp = true;
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");
                    yield return  StartCoroutine(GoHelpBattle(isAttack));
                }
                else if (answer == 1)
                {
                    order = owner.dialogueCtrl.selectOrder;
                    SoundController.Instance.PlaySound("Effect/UI/buttonL");
                    string words = LanguageCollect.Instance.GetMenuName(4074, playerTitle);
                    yield return  StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerCoId, words,1829 , 1830));
                    owner.dialogueCtrl.okButton.onClick.AddListener(delegate ()
                    {
                        answer = 0;
                        return;
                    });
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate ()
                    {
                        answer = 1;
                        return;
                    });
                    answer = -1;
                    while (answer < 0)
                    {
                        yield return 0;
                    }
                    RemoveListeners();
                    if (answer == 0)
                    {
                        playerHelp = true;
                        SoundController.Instance.PlaySound("Effect/UI/buttonH");
                        yield return  StartCoroutine(GoHelpBattleAuto(isAttack));
                    }
                    else
                    {
                        playerHelp = true;
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                        // playerHelp stays true here so that, after the restarted IAIAttack
                        // returns, this call does not also run the non-player auto battle below.
                        yield return  StartCoroutine(IAIAttack(attack, defencePoint));
                    }
                }
                else
                {
                    // With playerHelp false, the helpers are re-picked without player fleets after
                    // NoHelpBattle, and AutoBattle(false) then runs.
                    playerHelp = false;
                    SoundController.Instance.PlaySound("Effect/UI/buttonL");
                    yield return  StartCoroutine(NoHelpBattle(isAttack));
                }
                owner.isCamControll = true;
            }
           
            // If the player declined, or no player fleet was involved, the helpers are chosen
            // again without any player fleets. order and maxDefenceAid restart from 0, so the
            // strongest non-player fleet on each side is picked.
            if(playerHelp == false)
            {
                BattleController.attackAidFleet = null;
                BattleController.defenceAidFleet = null;
                order = 0;
                maxDefenceAid = 0;
                for (int i = neighbours.Count - 1; i >= 0; i--)
                {
                    // Player fleets are skipped here, so no player fleet is drawn into this
                    // automatic battle.
                    if (owner.GetStrategyPoint(neighbours[i]).fleet != null && owner.GetStrategyPoint(neighbours[i]).fleet.faction != Controller.playFaction)
                    {
                        Fleet nearFleet = owner.GetStrategyPoint(neighbours[i]).fleet;
                        if (nearFleet.faction == attack.faction || (attackFaction.CheckFriend(nearFleet.faction) && !defenceFaction.CheckFriend(nearFleet.faction)))
                        {
                            int attackAidPower = (int)((float)nearFleet.TotalPower * (float)(11 - defencePoint.Distance(nearFleet.point)) * 0.1f);
                            if (attackAidPower > order)
                            {
                                order = attackAidPower;
                                BattleController.attackAidFleet = nearFleet;
                            }
                        }
                        if (nearFleet.faction == defencePointFaction || (!attackFaction.CheckFriend(nearFleet.faction) && defenceFaction.CheckFriend(nearFleet.faction)))
                        {
                            int defenceAidPower = (int)((float)nearFleet.TotalPower * (float)(11 - defencePoint.Distance(nearFleet.point)) * 0.1f);
                            if (defenceAidPower > maxDefenceAid)
                            {
                                maxDefenceAid = defenceAidPower;
                                BattleController.defenceAidFleet = nearFleet;
                            }
                        }
                    }
                }
                //如果没援军
                yield return StartCoroutine(AutoBattle(false));
            }
         
        }
    }

    /// <summary>
    /// 正常开战
    /// </summary>
    /// <returns></returns>
    private IEnumerator GoBattle()
    {
        // Starts a manual battle from the BattleController statics set by IAIAttack, reached when
        // the player chooses to fight without helpers.
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return  StartCoroutine(owner.dialogueCtrl.MoveOut(true));

        string words = LanguageCollect.Instance.GetMenuName(2253);
        int speaker = 0;
        Point battlePoint = BattleController.attackFleet.point;
        // With a defending fleet, its commander speaks and noPlanetFleetType is 0. Otherwise the
        // counsellor of the planet's owner speaks, the type is 2, and the camera targets the
        // planet.
        if (BattleController.defenceFleet != null)
        {
            speaker = BattleController.defenceFleet.commander;
            BattleController.noPlanetFleetType = 0;
            battlePoint = BattleController.defenceFleet.point;
        }
        else
        {
            speaker = Informations.Instance.GetFaction(Informations.Instance.GetPlanet(BattleController.planetId).faction).GetCounsellor();
            BattleController.noPlanetFleetType = 2;
            battlePoint = Informations.Instance.GetPlanet(BattleController.planetId).point;
        }
        
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(speaker, words));
        

        if (BattleController.defenceFleet != null)
        {
            // For a fleet defender, systemId comes from GetSystem; for a planet it equals
            // planetId.
            BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
        }
        else
        {
            BattleController.systemId = BattleController.planetId;
        }
        if(BattleController.planetId > 0)
        {
            // War counters use 1-based ids into 0-based arrays, so planet id 5 increments
            // planetWarCount[4]. With planetId 0, the system's entry in spaceWarCount is used
            // instead.
            Informations.Instance.planetWarCount[BattleController.planetId - 1] += 1;
        }
        else
        {
            Informations.Instance.spaceWarCount[BattleController.systemId - 1] += 1;
        }
        owner.SetCam(owner.PointtoPos(battlePoint));
        yield return new WaitForSeconds(0.2f);

        // ICameraGoToWar starts without being waited on, isBreak is set, and fadeOut receives the
        // "Battle" level name, so the camera move runs alongside the transition.
        StartCoroutine(owner.ICameraGoToWar());
        isBreak = true;
        owner.fadeOut.SetLevelName("Battle");
    }
}
