/*
 * Runs the disband panel for the fleet on the selected strategy point. Enter reads that fleet and
 * slides the panel in from the right. The unit buttons pick a unit and the act button discards it.
 * The back button or a right click slides the panel out and changes state. The fleet is read once
 * in UIIn and shared by SelectUnit and Discard.
 */
using UnityEngine;
using System.Collections;
using Rewired;

/// <summary>
/// Menu state for discarding units from the fleet at the selected strategy point when it is away
/// from the player's planets; the recruit state serves a fleet on one of them.
/// </summary>
public class StrategyPlayerDisbandState : StrategyState
{
    /// <summary>
    /// True from Enter until IBackButton starts; it gates the right-click back in Update so a held
    /// or repeated click cannot start a second return.
    /// </summary>
    private bool inState;

    private Fleet fleet;

    public override void Enter()
    {
        base.Enter();
        inState = true;
        owner.dialogueCtrl.mask.SetActive(true);
        owner.isCamControll = false;
        StartCoroutine(UIIn());
    }

    protected override void AddListeners()
    {
        owner.disbandCtrl.backButton.onClick.AddListener(delegate
        {
            StartCoroutine(IBackButton());
        });
        owner.disbandCtrl.actButton.onClick.AddListener(Discard);
        for (int i = 0; i < owner.disbandCtrl.unitButtons.Count; i++)
        {
            // Copies the loop index so each delegate keeps its own button index; capturing i would
            // give every button the final count.
            int order = i;
            owner.disbandCtrl.unitButtons[i].onClick.AddListener(delegate
            {
                SelectUnit(order);
            });
        }
    }

    protected override void RemoveListeners()
    {
        owner.disbandCtrl.backButton.onClick.RemoveAllListeners();
        owner.disbandCtrl.actButton.onClick.RemoveAllListeners();
        foreach (UnityEngine.UI.Button button in owner.disbandCtrl.unitButtons)
        {
            button.onClick.RemoveAllListeners();
        }
    }

    public override void Exit()
    {
        owner.dialogueCtrl.mask.SetActive(false);
        StartCoroutine(UIOut());
        base.Exit();
    }

    private void Update()
    {
        if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.disbandCtrl.backButton.GetComponent<RightUIButton>().Click();
            StartCoroutine(IBackButton());
        }
    }

    private IEnumerator UIIn()
    {
        fleet = owner.GetStrategyPoint(owner.selectPoint).fleet;
        owner.disbandCtrl.GetComponent<RectTransform>().anchoredPosition = owner.bigMenuTransformRight;
        owner.disbandCtrl.gameObject.SetActive(true);
        owner.disbandCtrl.Show(fleet);
        // Starts the selection at -1, the same value Discard passes after removing unit 0.
        owner.disbandCtrl.SelectUnit(fleet, -1);
        owner.disbandCtrl.GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
    }

    private IEnumerator UIOut()
    {
        // Does nothing when the panel is already hidden, so a second call has no effect.
        if (owner.disbandCtrl.gameObject.activeSelf)
        {
            owner.disbandCtrl.GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.disbandCtrl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns to the fleet menu if one was remembered, otherwise to the main map.
    /// </summary>
    private IEnumerator IBackButton()
    {
        // Input is shut off before the waits below, so no button or right click acts while the
        // panel is leaving.
        inState = false;
        RemoveListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        if (owner.backFleet != null)
        {
            // backFleet is consumed here. Its point becomes the selection for the fleet menu, and
            // clearing it stops a later return from reusing it.
            owner.selectPoint = owner.backFleet.point;
            owner.backFleet = null;
            owner.ChangeState<StrategyFleetMainState>();
        }
        else
        {
            owner.ChangeState<StrategyMainState>();
        }
    }

    private void SelectUnit(int order)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        owner.disbandCtrl.SelectUnit(fleet, order);
    }

    /// <summary>
    /// Discards the selected unit, as the recruit state does: the selection moves to the previous
    /// unit and the fleet's action ends.
    /// </summary>
    private void Discard()
    {
        // The index is read before DiscardUnit changes the fleet. Order 2 leaves unit 1 selected;
        // order 0 leaves -1.
        int order = owner.disbandCtrl.order;
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        fleet.DiscardUnit(order);
        owner.disbandCtrl.Show(fleet);
        owner.disbandCtrl.SelectUnit(fleet, order - 1);
        owner.upUICtrl.ShowResource();
        // A discard spends the fleet's action even when more units remain.
        fleet.actOver = true;
        fleet.controller.Show();
        fleet.moveBackPoint = new Point(-1, -1);
    }
}
