/*
 * Asks the player, through the counsellor's two-button dialogue, whether to leave the strategy
 * map. Confirming fades out to the StartGame scene. Cancelling, by button or by right mouse,
 * slides the dialogue out and returns to StrategyMainState. The buttons get their listeners only
 * after the dialogue has finished appearing, and each choice clears them before acting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class StrategyExitCheckState : StrategyState
{
	/// <summary>
	/// Set on entry and cleared by either choice, so right mouse can start the back path only once.
	/// </summary>
	private bool instate;
	
	public override void Enter()
	{
		base.Enter();
		owner.isCamControll = false;
		instate = true;
		StartCoroutine(MoveCenter());
	}

	protected override void AddListeners()
	{
	}

	protected override void RemoveListeners()
	{
		owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
		owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		base.Exit();
	}

	private void Update()
	{
		if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
		{
			StartCoroutine(IBackButton());
			owner.dialogueCtrl.cancelButton.GetComponent<TalkUIButton>().Click();
		}
	}

	private IEnumerator MoveCenter()
	{
		Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
		int counsellor = faction.GetCounsellor();
		string speak = LanguageCollect.Instance.GetMenuName(1954, LanguageCollect.Instance.GetMenuName(faction.leaderTitle));
		// Text 1954 takes the leader title, and 1846 and 1830 label the two buttons. The buttons
		// get their handlers only after this call returns.
		yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(counsellor, speak, 1846, 1830));
		owner.dialogueCtrl.okButton.onClick.AddListener(delegate
		{
			StartCoroutine(IExitButton());
		});
		owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
		{
			StartCoroutine(IBackButton());
		});
		yield break;
	}

	private IEnumerator MoveRighft()
	{
		yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));
		owner.ChangeState<StrategyMainState>();
		yield break;
	}

	private IEnumerator IExitButton()
	{
		instate = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		owner.fadeOut.SetLevelName("StartGame");
		yield break;
	}

	private IEnumerator IBackButton()
	{
		instate = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(MoveRighft());
		yield break;
	}
}
