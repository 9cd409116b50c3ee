/*
 * Shows the mission panel while the player's turn waits. Entering turns off camera control, shows
 * the UI mask and slides the panel from the right anchor to the center in 0.2 s. The back button
 * or a right mouse click slides it back, hides it, reselects the mission button and returns to
 * BattlePlayerTurnState, whose switch runs Exit to hide the mask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class BattleMissionUIState : BattleState {
    /// <summary>
    /// Becomes true only after the 0.2 s slide-in ends, so right clicks during the animation are
    /// ignored.
    /// </summary>
    private bool instate;

    public override void Enter() {
        base.Enter();

        owner.isCamControll = false;

        owner.UIMask.SetActive(true);
        StartCoroutine(UIIn());
    }

    private IEnumerator UIIn() {
        // The panel is placed at the right anchor before it is activated, so it always slides in
        // from the same spot.
        owner.missionCtrl.GetComponent<RectTransform>().anchoredPosition = owner.menuTransformRight;
        owner.missionCtrl.gameObject.SetActive(true);
        owner.missionCtrl.Show();
        owner.missionCtrl.GetComponent<RectTransform>().AnchorTo(owner.menuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
        instate = true;
    }

    protected override void AddListeners() {
        owner.missionCtrl.backButton.onClick.AddListener(() => StartCoroutine(IBackButton()));
    }

    protected override void RemoveListeners() {
        if (owner.missionCtrl)
            owner.missionCtrl.backButton.onClick.RemoveAllListeners();
    }

    private IEnumerator IBackButton() {
        instate = false;
        // The listeners are removed first so that a second back-button click during the slide-out
        // cannot start another exit.
        RemoveListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");

        owner.missionCtrl.GetComponent<RectTransform>().AnchorTo(owner.menuTransformRight, 0.2f);
        yield return new WaitForSeconds(0.2f);
        owner.missionCtrl.gameObject.SetActive(false);
        owner.leftUpCtrl.missionButton.GetComponent<SelectButton>().Select();
        owner.ChangeState<BattlePlayerTurnState>();
    }

    public override void Exit() {
        owner.UIMask.SetActive(false);
        base.Exit();
    }

    private void Update() {
        // The right mouse button acts as the back button, but only once the panel is fully in.
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton")) {
            if (instate) {
                owner.missionCtrl.backButton.GetComponent<RightUIButton>().Click();
                StartCoroutine(IBackButton());
            }
        }
    }
}
