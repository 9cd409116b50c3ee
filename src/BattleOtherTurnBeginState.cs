/*
 * Starts the turn of the side that sideTurn[currentSide] names. It turns on camera control, plays
 * the background music and brings in the upper-left commander panel. Before turn 5 it waits for
 * fleet entry and then runs the AI check. It then gives the acting side its automatic tactics
 * points if that side qualifies. On later turns it passes buffs and runs turn checks for that
 * side's troops, while on turn 1 it applies a talent effect. It then changes to
 * BattleOtherTurnState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleOtherTurnBeginState : BattleState {
    public override void Enter() {
        base.Enter();

        owner.isCamControll = true;
        StartCoroutine(Begin());
    }

    private IEnumerator Begin() {
        owner.PlayBackgroundMusic();

        yield return StartCoroutine(LeftUpUISet());

        // Fleet entry and the AI check happen only while turnCount is 1 to 4. From turn 5 on they
        // are skipped.
        if (owner.turnCount < 5) {
            yield return StartCoroutine(owner.FleetEnter());
            //enemyai
            owner.CheckAI();
        }

        // Every troop list and the defence forts are gathered into one list. The loops below then
        // pick out troops by their Side.
        List<Troop> allTroops = new List<Troop>();
        allTroops.AddRange(owner.playerTroops);
        allTroops.AddRange(owner.enemyTroops);
        allTroops.AddRange(owner.enemyAidTroops);
        allTroops.AddRange(owner.playerAidTroops);
        allTroops.AddRange(owner.defenceForts);

        // Only the acting side's pool can gain automatic points here. A side with no case in this
        // switch gets none.
        switch (owner.sideTurn[owner.currentSide]) {
            case Sides.PlayerAid:
                if (owner.playerAidTroops.Count > 0) {
                    bool isPlayerAidRunning = false;
                    foreach (Troop troop in owner.playerAidTroops) {
                        if (!troop.isDestory && !troop.isRetreat) {
                            isPlayerAidRunning = true;
                            break;
                        }
                    }
                    // Points are added only if at least one troop is neither destroyed nor
                    // retreated, and the fleet commander value is strictly between 0 and 100. A
                    // value of exactly 0 or 100 gets nothing.
                    if (isPlayerAidRunning && owner.playerAidFleet.commander > 0 && owner.playerAidFleet.commander < 100) {
                        owner.AddTp(Sides.PlayerAid, Informations.tacticsAutoAdd);
                    }
                }
                break;
            case Sides.Enemy:
                if (owner.enemyTroops.Count > 0) {
                    bool isEnemyRunning = false;
                    foreach (Troop troop in owner.enemyTroops) {
                        if (!troop.isDestory && !troop.isRetreat) {
                            isEnemyRunning = true;
                            break;
                        }
                    }
                    if (isEnemyRunning && owner.enemyFleet.commander > 0 && owner.enemyFleet.commander < 100) {
                        owner.AddTp(Sides.Enemy, Informations.tacticsAutoAdd);
                    }
                }
                break;
            case Sides.EnemyAid:
                if (owner.enemyAidTroops.Count > 0) {
                    bool isEnemyAidRunning = false;
                    foreach (Troop troop in owner.enemyAidTroops) {
                        if (!troop.isDestory && !troop.isRetreat) {
                            isEnemyAidRunning = true;
                            break;
                        }
                    }
                    if (isEnemyAidRunning && owner.enemyAidFleet.commander > 0 && owner.enemyAidFleet.commander < 100) {
                        owner.AddTp(Sides.EnemyAid, Informations.tacticsAutoAdd);
                    }
                }
                break;
        }
        //战斗Buff
        if (owner.turnCount > 1) {
            // From turn 2, each troop of the acting side that is still active passes its buffs
            // first. The check is repeated afterwards because BuffPass can destroy a troop or make
            // it retreat, and in that case TurnCheck is skipped.
            for (int i = allTroops.Count - 1; i >= 0; i--) {
                if (!allTroops[i].isDestory && !allTroops[i].isRetreat && allTroops[i].Side == owner.sideTurn[owner.currentSide]) {
                    yield return StartCoroutine(allTroops[i].BuffPass(true));
                    if (!allTroops[i].isDestory && !allTroops[i].isRetreat) {
                        yield return StartCoroutine(allTroops[i].TurnCheck());
                    }
                }
            }
        } else {
            for (int i = allTroops.Count - 1; i >= 0; i--) {
                if (!allTroops[i].isDestory && !allTroops[i].isRetreat && allTroops[i].Side == owner.sideTurn[owner.currentSide]) {
                    // On turn 1, only troops inside lead range whose commander's talent equals 50
                    // get effect 66 with value 1 and show text 145. Troops with no commander are
                    // skipped.
                    if (owner.InLeadRange(allTroops[i])) {
                        if (allTroops[i].unit.Commander != null && allTroops[i].unit.Commander.talent == 50) {
                            allTroops[i].AddEffect(new TroopEffect(66, 1));
                            yield return StartCoroutine(allTroops[i].TextAnim(145));
                        }
                    }
                }
            }
        }
        // The state changes only after every coroutine above has been waited on.
        owner.ChangeState<BattleOtherTurnState>();
    }

    private IEnumerator LeftUpUISet() {
        // The panel slides in from the left only if it is hidden. If it is already shown, it is
        // just refreshed for the new side with no wait.
        if (!owner.leftUpCOMCtrl.gameObject.activeSelf) {
            owner.leftUpCOMCtrl.GetComponent<RectTransform>().anchoredPosition = owner.upmenuTransformLeft;
            owner.leftUpCOMCtrl.gameObject.SetActive(true);
            owner.leftUpCOMCtrl.Show(owner.sideTurn[owner.currentSide]);
            owner.leftUpCOMCtrl.GetComponent<RectTransform>().AnchorTo(owner.upmenuTransformCenter, 0.2f);
            yield return new WaitForSeconds(0.2f);
        } else {
            owner.leftUpCOMCtrl.Show(owner.sideTurn[owner.currentSide]);
        }
    }
}
