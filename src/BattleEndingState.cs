/*
 * Drives the end-of-battle sequence. Enter maps the battle report result and whether the player
 * attacked to a playerWin code, then plays music and a sound. A commander or faction counsellor
 * then speaks a short line whose callback slides in the result panel. Once the panel settles,
 * SetListeners wires either an exit button or retreat and refight buttons. Refight asks for
 * confirmation, restores saved unit experience and reruns battle setup. Exit applies losses,
 * experience and fort removal through TroopDeal and then loads the Strategy level.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleEndingState : BattleState
{
    //0玩家胜 1玩家失 2平局
    int playerWin;
    /// <summary>
    /// True only while the refight confirmation is open. Update uses it for right-click cancel, and
    /// each dialogue handler clears it, so only the first handler to run acts.
    /// </summary>
    bool refightCheck;
    /// <summary>
    /// Opened in ResultUIIn after the panel animation and listeners are in place; closed when a
    /// result button's action starts.
    /// </summary>
    private bool inState = false;

    public override void Enter()
    {
        base.Enter();
        owner.isCamControll = false;

        refightCheck = false;

        owner.UIMask.SetActive(true);

        string tip = "";
        // The same report result maps differently by side: when attacking, 0, 1 and 2 map to
        // playerWin 0, 1 and 2; when defending, 0 maps to 2 and both 1 and 2 map to 0. A result
        // outside 0 to 2 leaves tip empty and playerWin unchanged from before.
        if (owner.playerAttack)
        {
            if (Informations.Instance.battleReport.result ==0)
            {
                SoundController.Instance.PlayBackgroundMusic("Music/18Win");
                SoundController.Instance.PlaySound("Effect/UI/battleWin");
                playerWin = 0;
                tip = LanguageCollect.Instance.GetMenuName(2282);
                // The tutorial flag is only set on a win during teach step 3, and it is never
                // cleared here.
                if((Controller.teachStep == 3) && (!Informations.Instance.teachStepSuccess))
                {
                    Informations.Instance.teachStepSuccess = true;
                }
            }
            else if (Informations.Instance.battleReport.result == 1)
            {
                SoundController.Instance.PlayBackgroundMusic("Music/19Fail");
                SoundController.Instance.PlaySound("Effect/UI/battleFail");
                playerWin = 1;
                tip = LanguageCollect.Instance.GetMenuName(2285);
            }
            else if (Informations.Instance.battleReport.result == 2)
            {
                SoundController.Instance.PlayBackgroundMusic("Music/19Fail");
                SoundController.Instance.PlaySound("Effect/UI/battleFail");
                playerWin = 2;
                tip = LanguageCollect.Instance.GetMenuName(2286);
            }
        }
        else
        {
            if (Informations.Instance.battleReport.result == 0)
            {
                SoundController.Instance.PlayBackgroundMusic("Music/19Fail");
                SoundController.Instance.PlaySound("Effect/UI/battleFail");
                playerWin = 2;
                tip = LanguageCollect.Instance.GetMenuName(2286);
            }
            else if (Informations.Instance.battleReport.result == 1 || Informations.Instance.battleReport.result == 2)
            {
                SoundController.Instance.PlayBackgroundMusic("Music/18Win");
                SoundController.Instance.PlaySound("Effect/UI/battleWin");
                playerWin = 0;
                tip = LanguageCollect.Instance.GetMenuName(2282);
                if (Controller.teachStep == 3 && !Informations.Instance.teachStepSuccess)
                {
                    Informations.Instance.teachStepSuccess = true;
                }
            }
        }

        // When the battle has no player fleet, the player faction's counsellor speaks instead.
        int talkPerson = 0;
        if (owner.playerFleet != null)
        {
            talkPerson = owner.playerFleet.commander;
        }
        else
        {
            talkPerson = Informations.Instance.GetFaction(Controller.playFaction).GetCounsellor();
        }

        // The result panel slides in only from the dialogue's callback, so it appears when
        // TalkShort invokes that callback.
        StartCoroutine(owner.dialogueCtrl.TalkShort(talkPerson, tip
            , () => StartCoroutine(ResultUIIn()), true));
    }

    private IEnumerator ResultUIIn()
    {
        owner.battleEndCtrl.GetComponent<RectTransform>().anchoredPosition = owner.menuTransformRight;
        owner.battleEndCtrl.gameObject.SetActive(true);
        
        owner.battleEndCtrl.Show(Informations.Instance.battleReport);
        owner.battleEndCtrl.GetComponent<RectTransform>().AnchorTo(owner.menuTransformCenter, 0.2f);
        // Waits 0.5 s, longer than the 0.2 s slide, before the troop-loss check.
        yield return new WaitForSeconds(0.5f);
        // The troop-loss display only runs when the player has a fleet with at least one troop.
        if(owner.playerFleet != null && owner.playerTroops.Count > 0)
        {
            yield return StartCoroutine(owner.battleEndCtrl.TroopDestroyCheckShow());
        }

        // Listeners and inState are set last so that no button acts while the panel is still
        // moving.
        SetListeners();
        inState = true;
    }

    public override void Exit()
    {
        inState = false;
        base.Exit();
    }

    private IEnumerator ResultUIOut()
    {
        owner.battleEndCtrl.GetComponent<RectTransform>().AnchorTo(owner.menuTransformRight, 0.2f);
        yield return new WaitForSeconds(0.2f);
        owner.battleEndCtrl.gameObject.SetActive(false);
    }

    private void SetListeners()
    {
        // A win offers only exit. Any other outcome offers retreat, which also exits, or refight.
        // RemoveAllListeners runs first so each button keeps a single handler.
        if (playerWin == 0)
        {
            owner.battleEndCtrl.exitButton.onClick.RemoveAllListeners();
            owner.battleEndCtrl.exitButton.onClick.AddListener(ExitBattle);
        }
        else
        {
            owner.battleEndCtrl.refightButton.onClick.RemoveAllListeners();
            owner.battleEndCtrl.retreatButton.onClick.RemoveAllListeners();
            owner.battleEndCtrl.retreatButton.onClick.AddListener(ExitBattle);
            owner.battleEndCtrl.refightButton.onClick.AddListener(() => StartCoroutine(IRefight()));
        }
    }

	private void Update()
	{
        // Right-click only cancels while the refight prompt is up. It plays the cancel button's
        // click and runs the cancel path.
        if (refightCheck && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.dialogueCtrl.cancelButton.GetComponent<TalkUIButton>().Click();
            StartCoroutine(IRfightCancel());
        }
    }

	#region Refight
	//重打一次.
	private IEnumerator IRefight()
    {
        if (inState)
        {
            // inState is closed while the panel slides out and the prompt appears, then reopened;
            // the prompt's own buttons are guarded by refightCheck instead.
            inState = false;
            yield return StartCoroutine(ResultUIOut());

            int talkPerson = 0;
            if (owner.playerFleet != null)
            {
                talkPerson = owner.playerFleet.commander;
            }
            else
            {
                talkPerson = Informations.Instance.GetFaction(Controller.playFaction).GetCounsellor();
            }

            string tip = LanguageCollect.Instance.GetMenuName(2281);

            // Confirm and cancel listeners are added after TalkTwoButton returns, so they only
            // work once the prompt has been shown.
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(talkPerson, tip, 1829, 1830));
            owner.dialogueCtrl.okButton.onClick.AddListener(()=> StartCoroutine(IRefightAct()));
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() => StartCoroutine(IRfightCancel()));

            refightCheck = true;
            inState = true;
        }
    }

    private IEnumerator IRefightAct()
    {
        if (refightCheck)
        {
            refightCheck = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");

            // Waits for the dialogue to leave before resetting the battle.
            yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));
            Refight();
        }
    }

    private IEnumerator IRfightCancel()
    {
        if (refightCheck)
        {
            refightCheck = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            // The dialogue exit is not awaited, so the result panel slides back in at the same
            // time. Its buttons are still guarded by inState, which IRefight reopened.
            StartCoroutine(owner.dialogueCtrl.MoveOut(true));
            owner.battleEndCtrl.GetComponent<RectTransform>().anchoredPosition = owner.menuTransformRight;
            owner.battleEndCtrl.gameObject.SetActive(true);
            owner.battleEndCtrl.GetComponent<RectTransform>().AnchorTo(owner.menuTransformCenter, 0.2f);
            yield return new WaitForSeconds(0.5f);
        }
    }

    //重新打一次. 重置数据 BattleController Awake会读取内部数据
    private void Refight()
    {
        owner.fadeIn.gameObject.SetActive(false);
        owner.battleName.gameObject.SetActive(true);
        owner.battleEndCtrl.gameObject.SetActive(false);

        // Every battle list is emptied so that InitBattleData can rebuild them from the fleets.
        owner.ClearActionRange();
        owner.ClearMoveRange();
        owner.playerTroops.Clear();
        owner.playerAidTroops.Clear();
        owner.enemyTroops.Clear();
        owner.enemyAidTroops.Clear();
        owner.defenceForts.Clear();
        owner.tiles.Clear();

        // Unit i of each fleet takes the experience stored at index i of that fleet's snapshot
        // array, so each array must follow its fleet's unit order and count.
        for(int i=0; i<BattleController.attackFleet.units.Count; ++i)
        {
            BattleController.attackFleet.units[i].SetExp(owner.attackUnitExps[i]);
        }

        if(BattleController.defenceFleet != null)
        {
            for (int i = 0; i < BattleController.defenceFleet.units.Count; ++i)
            {
                BattleController.defenceFleet.units[i].SetExp(owner.defenceUnitExps[i]);
            }
        }

        if (BattleController.attackAidFleet != null)
        {
            for (int i = 0; i < BattleController.attackAidFleet.units.Count; ++i)
            {
                BattleController.attackAidFleet.units[i].SetExp(owner.attackAidUnitExps[i]);
            }
        }

        if (BattleController.defenceAidFleet != null)
        {
            for (int i = 0; i < BattleController.defenceAidFleet.units.Count; ++i)
            {
                BattleController.defenceAidFleet.units[i].SetExp(owner.defenceAidUnitExps[i]);
            }
        }

        // The fade object is reactivated just before battle setup restarts.
        owner.fadeIn.gameObject.SetActive(true);
        StartCoroutine(owner.InitBattleData());
    }
    
    #endregion


    #region ExitBattle
    private void ExitBattle()
    {
        // Only the first press acts; any later press finds inState false.
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            // Fleet and commander data are settled first, then the aid-fleet and flagship checks
            // run, and only then is the scene switch requested.
            TroopDeal();

            owner.EndCheckAidFleet();
            owner.CheckFlagshipCollection();

            owner.fadeOut.SetLevelName("Strategy");
        }
    }

    private void TroopDeal()
    {
        // A planetId of 0 or less leaves every planet fort untouched.
        if(BattleController.planetId > 0)
        {
            Planet p = Informations.Instance.GetPlanet(BattleController.planetId);
            foreach (Troop t in owner.defenceForts)
            {
                if (t.isDestory)
                {
                    // Scans slots 4 down to 0 and clears only the first match. Two destroyed forts
                    // of the same Mold therefore clear two slots, one each, and the planet must
                    // have at least five fort slots.
                    for (int k = 4; k >= 0; k--)
                    {
                        if (p.forts[k] == t.unit.Mold)
                        {
                            p.forts[k] = 0;
                            break;
                        }
                    }
                }
            }
        }

        // Each side's block applies only when that fleet exists and its arrive value is 0.
        if(owner.playerFleet != null && owner.playerArrive == 0)
        {
            Commander mCommander = Informations.Instance.GetCommander(owner.playerFleet.commander);
            // Walks backward because units.RemoveAt(i) shifts later entries. Troop i and fleet
            // unit i must be the same unit for this pairing to hold.
            for (int i = owner.playerTroops.Count - 1; i >= 0; --i)
            {
                if (owner.playerTroops[i].isDestory)
                {
                    // A lost troop gives its own commander DestoryExp/500, and each of the troop's
                    // kills gives DestoryExp/200 of the killed unit. For example, DestoryExp 1000
                    // yields 2 per loss and 5 per kill.
                    mCommander.GetCommanderExp(owner.playerTroops[i].unit.DestoryExp / 500);
                }

                if (owner.playerTroops[i].killTroops.Count > 0)
                {
                    List<Troop> kills = owner.playerTroops[i].killTroops;
                    for (int j = kills.Count - 1; j >= 0; --j)
                    {
                        mCommander.GetCommanderExp(kills[j].unit.DestoryExp / 200);
                    }
                }

                // Destroyed non-flagships leave the fleet. Survivors and destroyed flagships keep
                // their slot, with power clamped to at least 1 (so a flagship at 0 returns with 1)
                // and energy clamped to at least 0, each capped at its maximum.
                if (owner.playerTroops[i].isDestory && !owner.playerTroops[i].unit.flagShip)
                {
                    int troopOrder = i;
                    owner.playerFleet.units.RemoveAt(troopOrder);
                }
                else
                {
                    owner.playerFleet.units[i].power = Mathf.Clamp(owner.playerTroops[i].currentPower, 1, owner.playerFleet.units[i].PowerMax);
                    owner.playerFleet.units[i].energy = Mathf.Clamp(owner.playerTroops[i].currentEnergy, 0, owner.playerFleet.units[i].EnergyMax);
                }
            }
        }

        // Same loss, kill and carry-over rules as the player block, applied to the enemy fleet.
        if (owner.enemyFleet != null && owner.enemyArrive == 0)
        {
            Commander mCommander = Informations.Instance.GetCommander(owner.enemyFleet.commander);
            for (int i = owner.enemyTroops.Count - 1; i >= 0; --i)
            {
                if (owner.enemyTroops[i].isDestory)
                {
                    mCommander.GetCommanderExp(owner.enemyTroops[i].unit.DestoryExp / 500);
                }

                if (owner.enemyTroops[i].killTroops.Count > 0)
                {
                    List<Troop> kills = owner.enemyTroops[i].killTroops;
                    for (int j = kills.Count - 1; j >= 0; --j)
                    {
                        mCommander.GetCommanderExp(kills[j].unit.DestoryExp / 200);
                    }
                }

                if (owner.enemyTroops[i].isDestory && !owner.enemyTroops[i].unit.flagShip)
                {
                    int troopOrder = i;
                    owner.enemyFleet.units.RemoveAt(troopOrder);
                }
                else
                {
                    owner.enemyFleet.units[i].power = Mathf.Clamp(owner.enemyTroops[i].currentPower, 1, owner.enemyFleet.units[i].PowerMax);
                    owner.enemyFleet.units[i].energy = Mathf.Clamp(owner.enemyTroops[i].currentEnergy, 0, owner.enemyFleet.units[i].EnergyMax);
                }
            }
        }
        // Same rules, applied to the player's aid fleet.
        if(owner.playerAidFleet != null && owner.playerAidArrive == 0)
        {
            Commander mCommander = Informations.Instance.GetCommander(owner.playerAidFleet.commander);
            for (int i = owner.playerAidTroops.Count - 1; i >= 0; --i)
            {
                if (owner.playerAidTroops[i].isDestory)
                {
                    mCommander.GetCommanderExp(owner.playerAidTroops[i].unit.DestoryExp / 500);
                }

                if (owner.playerAidTroops[i].killTroops.Count > 0)
                {
                    List<Troop> kills = owner.playerAidTroops[i].killTroops;
                    for (int j = kills.Count - 1; j >= 0; --j)
                    {
                        mCommander.GetCommanderExp(kills[j].unit.DestoryExp / 200);
                    }
                }

                if (owner.playerAidTroops[i].isDestory && !owner.playerAidTroops[i].unit.flagShip)
                {
                    int troopOrder = i;
                    owner.playerAidFleet.units.RemoveAt(troopOrder);
                }
                else
                {
                    owner.playerAidFleet.units[i].power = Mathf.Clamp(owner.playerAidTroops[i].currentPower, 1, owner.playerAidFleet.units[i].PowerMax);
                    owner.playerAidFleet.units[i].energy = Mathf.Clamp(owner.playerAidTroops[i].currentEnergy, 0, owner.playerAidFleet.units[i].EnergyMax);
                }
            }
        }

        // Same rules, applied to the enemy's aid fleet.
        if (owner.enemyAidFleet != null && owner.enemyAidArrive == 0)
        {
            Commander mCommander = Informations.Instance.GetCommander(owner.enemyAidFleet.commander);
            for (int i = owner.enemyAidTroops.Count - 1; i >= 0; --i)
            {
                if (owner.enemyAidTroops[i].isDestory)
                {
                    mCommander.GetCommanderExp(owner.enemyAidTroops[i].unit.DestoryExp / 500);
                }

                if (owner.enemyAidTroops[i].killTroops.Count > 0)
                {
                    List<Troop> kills = owner.enemyAidTroops[i].killTroops;
                    for (int j = kills.Count - 1; j >= 0; --j)
                    {
                        mCommander.GetCommanderExp(kills[j].unit.DestoryExp / 200);
                    }
                }

                if (owner.enemyAidTroops[i].isDestory && !owner.enemyAidTroops[i].unit.flagShip)
                {
                    int troopOrder = i;
                    owner.enemyAidFleet.units.RemoveAt(troopOrder);
                }
                else
                {
                    owner.enemyAidFleet.units[i].power = Mathf.Clamp(owner.enemyAidTroops[i].currentPower, 1, owner.enemyAidFleet.units[i].PowerMax);
                    owner.enemyAidFleet.units[i].energy = Mathf.Clamp(owner.enemyAidTroops[i].currentEnergy, 0, owner.enemyAidFleet.units[i].EnergyMax);
                }
            }
        }

        // A flat 20 experience goes to each present fleet commander on the favored side. Result 0
        // rewards the attacking side, and any other result rewards the defending side, so a
        // defending player earns it on 1 or 2.
        if (owner.playerAttack)
        {
            if (Informations.Instance.battleReport.result == 0)
            {
                if (owner.playerFleet != null && owner.playerArrive == 0)
                {
                    Commander cmd = Informations.Instance.GetCommander(owner.playerFleet.commander);
                    cmd.GetCommanderExp(20);
                }
                if (owner.playerAidFleet != null && owner.playerAidArrive == 0)
                {
                    Commander cmd = Informations.Instance.GetCommander(owner.playerAidFleet.commander);
                    cmd.GetCommanderExp(20);
                }
            }
            else
            {
                if (owner.enemyFleet != null && owner.enemyArrive == 0)
                {
                    Commander cmd = Informations.Instance.GetCommander(owner.enemyFleet.commander);
                    cmd.GetCommanderExp(20);
                }
                if (owner.enemyAidFleet != null && owner.enemyAidArrive == 0)
                {
                    Commander cmd = Informations.Instance.GetCommander(owner.enemyAidFleet.commander);
                    cmd.GetCommanderExp(20);
                }
            }
        }
        else
        {
            if (Informations.Instance.battleReport.result == 0)
            {
                if (owner.enemyFleet != null && owner.enemyArrive == 0)
                {
                    Commander cmd = Informations.Instance.GetCommander(owner.enemyFleet.commander);
                    cmd.GetCommanderExp(20);
                }
                if (owner.enemyAidFleet != null && owner.enemyAidArrive == 0)
                {
                    Commander cmd = Informations.Instance.GetCommander(owner.enemyAidFleet.commander);
                    cmd.GetCommanderExp(20);
                }
            }
            else
            {
                if (owner.playerFleet != null && owner.playerArrive == 0)
                {
                    Commander cmd = Informations.Instance.GetCommander(owner.playerFleet.commander);
                    cmd.GetCommanderExp(20);
                }
                if (owner.playerAidFleet != null && owner.playerAidArrive == 0)
                {
                    Commander cmd = Informations.Instance.GetCommander(owner.playerAidFleet.commander);
                    cmd.GetCommanderExp(20);
                }
            }
        }
    }
    
    #endregion
}
