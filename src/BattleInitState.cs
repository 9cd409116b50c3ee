/*
 * Prepares a new battle when the state is entered. It shows the main menu, creates fog, sets the
 * turn count to 1, empties all four tactics-point pools and aims the camera at the first player
 * position. After 0.1 s it activates the fade-in and waits for the owner's side check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class BattleInitState : BattleState {
    public override void Enter() {
        base.Enter();

        owner.UILanguage.MainMenuShow();

        owner.CreateFog();
        owner.turnCount = 1;

        ResetTP();

        owner.SetCam(owner.playerPos[0]);

        owner.UIMask.SetActive(false);
        StartCoroutine(FadeIn());
    }

    private IEnumerator FadeIn() {
        yield return new WaitForSeconds(0.1f);
        owner.fadeIn.gameObject.SetActive(true);

        yield return StartCoroutine(owner.CheckSide());
    }

    public void ResetTP() {
        // Each of the four pools gets the same tactics-cost cap and starts at zero.
        owner.playerTPMax = Informations.tacticsCost;
        owner.playerTP = 0;

        owner.enemyTPMax = Informations.tacticsCost;
        owner.enemyTP = 0;

        owner.playerAidTPMax = Informations.tacticsCost;
        owner.playerAidTP = 0;

        owner.enemyAidTPMax = Informations.tacticsCost;
        owner.enemyAidTP = 0;
    }
}
