/*
 * Runs the load-game screen. Enter shows saveLoadCtrl in load mode at the right anchor, wires the
 * slot buttons and slides the panel to center. Loading reads the chosen slot through
 * RecordController.LoadGame and reloads the Strategy level through the fade-out. Back or right
 * click slides the panel out and returns to StrategyMainState.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Rewired;
using System.IO;

public class StrategyLoadState : StrategyState
{
	private bool instate;

	public override void Enter()
	{
		base.Enter();
		this.instate = true;
        owner.dialogueCtrl.mask.SetActive(true);
		owner.saveLoadCtrl.GetComponent<RectTransform>().anchoredPosition = owner.bigMenuTransformRight;
		owner.saveLoadCtrl.gameObject.SetActive(true);
		owner.saveLoadCtrl.Show(false);
		// Slots 1 through saveSoltNum are wired here and slot 0 through saveSolt0 in AddListeners.
		// order copies i so each closure keeps its own slot number.
		for (int i = 1; i <= Informations.saveSoltNum; i++)
		{
			int order = i;
			owner.saveLoadCtrl.slots[order].selectButton.onClick.AddListener(delegate() { this.SelectSlot(order); });
		}
            StartCoroutine(this.MoveCenter());
	}

	protected override void AddListeners()
    {
		owner.saveLoadCtrl.saveLoadButton.onClick.AddListener(delegate() {
            StartCoroutine(this.ILoadGame());
        });
		owner.saveLoadCtrl.backButton.onClick.AddListener(delegate() {
            StartCoroutine(this.IBackButton());
        });
		owner.saveLoadCtrl.upButton.onClick.AddListener(delegate() {
            StartCoroutine(this.IUpButton());
        });
		owner.saveLoadCtrl.downButton.onClick.AddListener(delegate() {
            StartCoroutine(this.IDownButton());
        });
		owner.saveLoadCtrl.saveSolt0.selectButton.onClick.AddListener(delegate() { this.SelectSlot(0); });
	}

	protected override void RemoveListeners()
    {
		owner.saveLoadCtrl.saveLoadButton.onClick.RemoveAllListeners();
		owner.saveLoadCtrl.backButton.onClick.RemoveAllListeners();
		owner.saveLoadCtrl.upButton.onClick.RemoveAllListeners();
		owner.saveLoadCtrl.downButton.onClick.RemoveAllListeners();
		owner.saveLoadCtrl.saveSolt0.selectButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
    {
        owner.dialogueCtrl.mask.SetActive(false);
		base.Exit();
	}

    private void Update()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && this.instate)
        {
            // Here the back coroutine starts before Click is called on the button's RightUIButton.
            StartCoroutine(this.IBackButton());
            owner.saveLoadCtrl.backButton.GetComponent<RightUIButton>().Click();
        }
    }

	private IEnumerator MoveCenter()
	{
		owner.saveLoadCtrl.GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformCenter, 0.2f);
		yield return new WaitForSeconds(0.2f);
		yield break;
	}

	private IEnumerator MoveRighft()
	{
		owner.saveLoadCtrl.GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformRight, 0.2f);
		yield return new WaitForSeconds(0.2f);
		owner.saveLoadCtrl.gameObject.SetActive(false);
		owner.ChangeState<StrategyMainState>();
		yield break;
	}

	private IEnumerator IBackButton()
	{
		if (this.instate)
        {
			this.instate = false;
			this.RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
            StartCoroutine(this.MoveRighft());
		}
		yield break;
	}

	private IEnumerator ILoadGame()
	{
		int slot = owner.saveLoadCtrl.selectOrder;
		string path = Application.persistentDataPath + "/savedata" + slot + ".cg";
		// A load needs instate set, a slot from 0 to saveSoltNum and an existing file; with slot 2
		// the path ends in /savedata2.cg. Any other click is ignored.
		if (this.instate && slot >= 0 && slot <= Informations.saveSoltNum && File.Exists(path))
		{
			this.instate = false;
			this.RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			owner.fadeOut.FakeLoad();
			// After a one second wait the save is read, the slide-out starts without being
			// awaited, and the fade-out is given the Strategy level name.
			yield return new WaitForSeconds(1f);
			RecordController.LoadGame(slot);
			StartCoroutine(this.MoveRighft());
			owner.fadeOut.SetLevelName("Strategy");
		}
		yield break;
	}

	private void SelectSlot(int slot)
	{
		// Clicking the slot that is already selected does nothing and plays no sound.
		if (owner.saveLoadCtrl.selectOrder != slot)
		{
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
			owner.saveLoadCtrl.SelectSlot(slot, false);
		}
	}

	private IEnumerator IUpButton()
	{
		// Input is blocked for the 0.2 second wait before PageUp runs, then enabled again;
		// IDownButton works the same way with PageDown.
		if (this.instate)
        {
			this.instate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.saveLoadCtrl.PageUp(false);
			this.instate = true;
		}
		yield break;
	}

	private IEnumerator IDownButton()
	{
		if (this.instate)
        {
			this.instate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.saveLoadCtrl.PageDown(false);
			this.instate = true;
		}
		yield break;
	}
}
