/*
 * Runs the unit transfer menu between two fleets held by transferCtrl as left and right. moved
 * records whether any transfer was made. The action button and a right click both close the menu.
 * If something moved, the left fleet's action is used up, both fleets are redrawn and the left
 * commander speaks a line naming the right commander. Both paths slide the panel out and return to
 * the fleet menu at backFleet's point.
 */
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StrategyTransferState : StrategyState
{
    private bool inState;
    /// <summary>
    /// Cleared on each Enter and set by either transfer arrow.
    /// </summary>
    private bool moved;
    public override void Enter()
    {
        base.Enter();
        this.inState = true;
        this.moved = false;
        this.owner.dialogueCtrl.mask.SetActive(true);
        this.owner.isCamControll = false;
        base.StartCoroutine(this.UIIn());
    }

    protected override void AddListeners()
    {
        this.owner.transferCtrl.actButton.onClick.AddListener(delegate ()
        {
            base.StartCoroutine(this.IActButton());
        });
        this.owner.transferCtrl.toRightButton.onClick.AddListener(new UnityAction(this.ToRight));
        this.owner.transferCtrl.toLeftButton.onClick.AddListener(new UnityAction(this.ToLeft));
    }

    protected override void RemoveListeners()
    {
        this.owner.transferCtrl.actButton.onClick.RemoveAllListeners();
        this.owner.transferCtrl.toRightButton.onClick.RemoveAllListeners();
        this.owner.transferCtrl.toLeftButton.onClick.RemoveAllListeners();
    }

    public override void Exit()
    {
        this.owner.dialogueCtrl.mask.SetActive(false);
        base.Exit();
    }

    private void Update()
    {
        if (this.inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            // A right click acts as the action button, so it also commits when a transfer was
            // made.
            this.owner.transferCtrl.actButton.GetComponent<RightUIButton>().Click();
            base.StartCoroutine(this.IActButton());
        }
    }

    private IEnumerator UIIn()
    {
        this.owner.transferCtrl.GetComponent<RectTransform>().anchoredPosition = this.owner.bigMenuTransformRight;
        this.owner.transferCtrl.gameObject.SetActive(true);
        this.owner.transferCtrl.Show(-1, -1);
        RectTransformAnimationExtensions.AnchorTo(this.owner.transferCtrl.GetComponent<RectTransform>(), this.owner.bigMenuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
        yield break;
    }

    private IEnumerator UIOut()
    {
        if (this.owner.transferCtrl.gameObject.activeSelf)
        {
            RectTransformAnimationExtensions.AnchorTo(this.owner.transferCtrl.GetComponent<RectTransform>(), this.owner.bigMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            this.owner.transferCtrl.gameObject.SetActive(false);
        }
    }

    private IEnumerator IActButton()
    {
        // Input is stopped before anything else so the action cannot run twice while the
        // coroutines below are waiting.
        this.inState = false;
        this.RemoveListeners();
        if (this.moved)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return base.StartCoroutine(this.UIOut());
            // Only the left fleet is marked as having acted; both fleets' map controllers are
            // redrawn.
            this.owner.transferCtrl.left.actOver = true;
            this.owner.transferCtrl.left.controller.Show();
            this.owner.transferCtrl.right.controller.Show();
            // The right commander's localized name fills the line the left commander says; the
            // state waits for the dialogue to finish.
            string rightCommanderName = LanguageCollect.Instance.GetMenuName((Informations.Instance.GetCommander(this.owner.transferCtrl.right.commander).name));
            yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(this.owner.transferCtrl.left.commander, LanguageCollect.Instance.GetMenuName(2515, rightCommanderName), null, true));
            // backFleet must be set on entry. Both paths read it without a null check.
            this.owner.selectPoint = this.owner.backFleet.point;
            this.owner.backFleet = null;
            this.owner.ChangeState<StrategyFleetMainState>();
        }
        else
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return base.StartCoroutine(this.UIOut());
            this.owner.selectPoint = this.owner.backFleet.point;
            this.owner.backFleet = null;
            this.owner.ChangeState<StrategyFleetMainState>();
        }
        yield break;
    }

    /// <summary>
    /// Any press marks the session as moved, so closing will take the confirm path.
    /// </summary>
    private void ToRight()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        this.owner.transferCtrl.ToRight();
        this.moved = true;
    }

    private void ToLeft()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        this.owner.transferCtrl.ToLeft();
        this.moved = true;
    }
}
