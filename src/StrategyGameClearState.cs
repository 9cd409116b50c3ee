/*
 * Shows the clear panel as a modal screen. Enter turns on the dialogue mask, puts the panel at the
 * right-hand anchor and slides it to center over 0.2 seconds. Closing it, by button or right
 * click, plays a cancel sound and waits 0.1 seconds. It then slides the panel back right and
 * switches to StrategyMainState. Exit turns the mask off again. The instate flag lets only the
 * first close request run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Rewired;

public class StrategyGameClearState : StrategyState
{
	private bool instate;

	public override void Enter()
	{
		base.Enter();
		this.instate = true;
        owner.dialogueCtrl.mask.SetActive(true);
        owner.strategyClearUI.anchoredPosition = owner.bigMenuTransformRight;
        owner.strategyClearUI.gameObject.SetActive(true);
		StartCoroutine(this.MoveCenter());
	}

	protected override void AddListeners()
    {
		owner.clearCloseButton.onClick.AddListener(delegate() {
            StartCoroutine(this.IBackButton());
        });
	}

	protected override void RemoveListeners()
    {
		owner.clearCloseButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
    {
        owner.dialogueCtrl.mask.SetActive(false);
		base.Exit();
	}

    private void Update()
    {
        // Right click calls Click on the button's CloseButton component, then starts the same
        // coroutine the button listener runs.
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && this.instate) {
            owner.clearCloseButton.GetComponent<CloseButton>().Click();
            StartCoroutine(this.IBackButton());
        }
    }

	private IEnumerator MoveCenter()
	{
		owner.strategyClearUI.AnchorTo(owner.bigMenuTransformCenter, 0.2f);
		yield return new WaitForSeconds(0.2f);
		yield break;
	}

	private IEnumerator MoveRighft()
	{
		owner.strategyClearUI.AnchorTo(owner.bigMenuTransformRight, 0.2f);
		yield return new WaitForSeconds(0.2f);
		owner.saveLoadCtrl.gameObject.SetActive(false);
		owner.ChangeState<StrategyMainState>();
		yield break;
	}

	private IEnumerator IBackButton()
	{
		if (this.instate) {
			this.instate = false;
			this.RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.1f);
            StartCoroutine(this.MoveRighft());
		}
		yield break;
	}
}
