/*
 * Runs the save menu. Enter slides the panel in and binds slot buttons 1 to saveSoltNum, and
 * AddListeners binds the other buttons and slot 0. instate works as a lock: each action clears it,
 * waits and sets it again. The back action leaves it cleared while the panel slides out and the
 * state changes. Saving is limited to slots 1 through saveSoltNum.
 */
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class StrategySaveState : StrategyState
{
    private bool instate;
    public override void Enter()
    {
        base.Enter();
        this.instate = true;
        this.owner.dialogueCtrl.mask.SetActive(true);
        this.owner.saveLoadCtrl.GetComponent<RectTransform>().anchoredPosition = this.owner.bigMenuTransformRight;
        this.owner.saveLoadCtrl.gameObject.SetActive(true);
        this.owner.saveLoadCtrl.Show(true);
        // Slot numbers index slots directly, so slots needs saveSoltNum + 1 entries; for example,
        // with saveSoltNum 3, slots[1] to slots[3] are bound here.
        for (int i = 1; i <= Informations.saveSoltNum; i++)
        {
            // A copy per pass, so each closure keeps its own slot number.
            int slot = i;
            this.owner.saveLoadCtrl.slots[slot].selectButton.onClick.AddListener(delegate ()
            {
                this.SelectSlot(slot);
            });
        }
        base.StartCoroutine(this.MoveCenter());
    }

    protected override void AddListeners()
    {
        this.owner.saveLoadCtrl.saveLoadButton.onClick.AddListener(delegate ()
        {
            base.StartCoroutine(this.ISaveGame());
        });
        this.owner.saveLoadCtrl.backButton.onClick.AddListener(delegate ()
        {
            base.StartCoroutine(this.IBackButton());
        });
        this.owner.saveLoadCtrl.upButton.onClick.AddListener(delegate ()
        {
            base.StartCoroutine(this.IUpButton());
        });
        this.owner.saveLoadCtrl.downButton.onClick.AddListener(delegate ()
        {
            base.StartCoroutine(this.IDownButton());
        });
        this.owner.saveLoadCtrl.saveSolt0.selectButton.onClick.AddListener(delegate ()
        {
            this.SelectSlot(0);
        });
    }

    protected override void RemoveListeners()
    {
        this.owner.saveLoadCtrl.saveLoadButton.onClick.RemoveAllListeners();
        this.owner.saveLoadCtrl.backButton.onClick.RemoveAllListeners();
        this.owner.saveLoadCtrl.upButton.onClick.RemoveAllListeners();
        this.owner.saveLoadCtrl.downButton.onClick.RemoveAllListeners();
        this.owner.saveLoadCtrl.saveSolt0.selectButton.onClick.RemoveAllListeners();
    }

    public override void Exit()
    {
        this.owner.dialogueCtrl.mask.SetActive(false);
        base.Exit();
    }

    private void Update()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && this.instate)
        {
            this.owner.saveLoadCtrl.backButton.GetComponent<RightUIButton>().Click();
            base.StartCoroutine(this.IBackButton());
        }
    }

    private IEnumerator MoveCenter()
    {
        RectTransformAnimationExtensions.AnchorTo(this.owner.saveLoadCtrl.GetComponent<RectTransform>(), this.owner.bigMenuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
        yield break;
    }

    /// <summary>
    /// The state change is made here, after the 0.2 second slide and hiding, so the panel is gone
    /// before StrategyMainState takes over.
    /// </summary>
    private IEnumerator MoveRighft()
    {
        RectTransformAnimationExtensions.AnchorTo(this.owner.saveLoadCtrl.GetComponent<RectTransform>(), this.owner.bigMenuTransformRight, 0.2f);
        yield return new WaitForSeconds(0.2f);
        this.owner.saveLoadCtrl.gameObject.SetActive(false);
        this.owner.ChangeState<StrategyMainState>();
        yield break;
    }

    private IEnumerator IBackButton()
    {
        if (this.instate)
        {
            this.instate = false;
            this.RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.1f);
            // Not awaited; this coroutine ends while MoveRighft finishes the exit.
            base.StartCoroutine(this.MoveRighft());
        }
        yield break;
    }

    private IEnumerator ISaveGame()
    {
        int slot = this.owner.saveLoadCtrl.selectOrder;
        // Slot 0, an out-of-range selectOrder, or a press while locked does nothing. For example,
        // selectOrder 0 skips the save.
        if (slot > 0 && slot <= Informations.saveSoltNum && this.instate)
        {
            this.instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            RecordController.SaveGame(slot);
            // Redraws only the saved slot so it shows the new record.
            this.owner.saveLoadCtrl.slots[slot].Show(slot);
            yield return new WaitForSeconds(0.2f);
            this.instate = true;
        }
        yield break;
    }

    /// <summary>
    /// Selecting the slot already chosen makes no sound and changes nothing.
    /// </summary>
    private void SelectSlot(int slot)
    {
        if (this.owner.saveLoadCtrl.selectOrder != slot)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            this.owner.saveLoadCtrl.SelectSlot(slot, true);
        }
    }

    private IEnumerator IUpButton()
    {
        if (this.instate)
        {
            this.instate = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            // The page changes only after the 0.2 second wait, and page presses during the wait
            // are ignored.
            yield return new WaitForSeconds(0.2f);
            this.owner.saveLoadCtrl.PageUp(true);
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
            this.owner.saveLoadCtrl.PageDown(true);
            this.instate = true;
        }
        yield break;
    }
}
