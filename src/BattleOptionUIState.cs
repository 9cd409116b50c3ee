/*
 * Shows the battle options panel during the player's turn. Entering turns off camera control,
 * shows the UI mask and slides the panel from the right anchor to the center in 0.2 s, then sets
 * inState. The back button or a right mouse click slides it out, hides it, reselects the option
 * button and switches to BattlePlayerTurnState, and Exit hides the mask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class BattleOptionUIState : BattleState {
    /// <summary>
    /// This stays false until the slide-in finishes and is cleared again as soon as an exit starts.
    /// </summary>
    private bool inState;

    public override void Enter() {
        base.Enter();

        owner.isCamControll = false;

        owner.UIMask.SetActive(true);
        StartCoroutine(UIIn());
    }

    private IEnumerator UIIn() {
        owner.battleOptionCtrol.GetComponent<RectTransform>().anchoredPosition = owner.menuTransformRight;
        owner.battleOptionCtrol.gameObject.SetActive(true);
        owner.battleOptionCtrol.Show();
        owner.battleOptionCtrol.GetComponent<RectTransform>().AnchorTo(owner.menuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
        inState = true;
    }

    protected override void AddListeners() {
        owner.battleOptionCtrol.backButton.onClick.AddListener(() => StartCoroutine(IBackButton()));
    }

    protected override void RemoveListeners() {
        if (owner.battleOptionCtrol)
            owner.battleOptionCtrol.backButton.onClick.RemoveAllListeners();
    }

    private IEnumerator IBackButton() {
        // Because of this guard, a repeated call after the exit has begun does nothing, so only
        // one slide-out and state change happen.
        if (inState) {
            inState = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");

            // The slide-out uses the same 0.2 s as the slide-in, and the wait below lets it finish
            // before the panel is deactivated.
            owner.battleOptionCtrol.GetComponent<RectTransform>().AnchorTo(owner.menuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.battleOptionCtrol.gameObject.SetActive(false);
            owner.leftUpCtrl.optionButton.GetComponent<SelectButton>().Select();
            owner.ChangeState<BattlePlayerTurnState>();
        }
    }

    public override void Exit() {
        owner.UIMask.SetActive(false);
        base.Exit();
    }

    private void Update() {
        // A right click counts as the back button only while inState is true.
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton")) {
            if (inState) {
                owner.battleOptionCtrol.backButton.GetComponent<RightUIButton>().Click();
                StartCoroutine(IBackButton());
            }
        }
    }
}
