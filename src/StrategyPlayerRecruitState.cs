/*
 * Runs the fleet recruit menu for the fleet at the owner's selected map point. Enter shows the dim
 * mask, turns off camera control and slides the panel in from the right. Choosing a recruitable
 * unit or one of the fleet's units rebinds the action button to recruit or discard that index. The
 * back button or a right click removes all listeners, slides the panel out and switches state.
 */
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class StrategyPlayerRecruitState : StrategyState
{
    /// <summary>
    /// Set on entry and cleared when leaving, so a right click only starts one exit.
    /// </summary>
    private bool inState;
    public override void Enter()
    {
        base.Enter();
        this.inState = true;
        this.owner.dialogueCtrl.mask.SetActive(true);
        this.owner.isCamControll = false;
        base.StartCoroutine(this.UIIn());
    }

    /// <summary>
    /// Binds only the fixed buttons. The per-unit buttons are bound in UIIn after the slide-in.
    /// </summary>
    protected override void AddListeners()
    {
        this.owner.fleetRecruitCtrl.backButton.onClick.AddListener(delegate ()
        {
            base.StartCoroutine(this.IBackButton());
        });
        this.owner.fleetRecruitCtrl.pageUp.onClick.AddListener(delegate ()
        {
            base.StartCoroutine(this.owner.fleetRecruitCtrl.IPageUp());
        });
        this.owner.fleetRecruitCtrl.pageDown.onClick.AddListener(delegate ()
        {
            base.StartCoroutine(this.owner.fleetRecruitCtrl.IPageDown());
        });
    }

    /// <summary>
    /// Clears every button this state binds, including actButton and each per-unit button, so no
    /// handler still runs after leaving.
    /// </summary>
    protected override void RemoveListeners()
    {
        this.owner.fleetRecruitCtrl.backButton.onClick.RemoveAllListeners();
        this.owner.fleetRecruitCtrl.actButton.onClick.RemoveAllListeners();
        this.owner.fleetRecruitCtrl.pageUp.onClick.RemoveAllListeners();
        this.owner.fleetRecruitCtrl.pageDown.onClick.RemoveAllListeners();
        int count = this.owner.fleetRecruitCtrl.recruitButtons.Count;
        int count2 = this.owner.fleetRecruitCtrl.unitButtons.Count;
        for (int i = 0; i < count; i++)
        {
            int btnInex = i;
            this.owner.fleetRecruitCtrl.recruitButtons[btnInex].onClick.RemoveAllListeners();
        }
        for (int j = 0; j < count2; j++)
        {
            int btnInex2 = j;
            this.owner.fleetRecruitCtrl.unitButtons[btnInex2].onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// UIOut checks activeSelf, so if IBackButton has already hidden the panel, this slide does
    /// nothing.
    /// </summary>
    public override void Exit()
    {
        this.owner.dialogueCtrl.mask.SetActive(false);
        base.StartCoroutine(this.UIOut());
        base.Exit();
    }

    private void Update()
    {
        if (this.inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            // A right click plays the back button's click look and runs the same exit as pressing
            // it. The back button needs a RightUIButton component.
            this.owner.fleetRecruitCtrl.backButton.GetComponent<RightUIButton>().Click();
            base.StartCoroutine(this.IBackButton());
        }
    }

    private IEnumerator UIIn()
    {
        // The fleet is looked up once, and every listener below captures this same instance.
        Fleet fleet = this.owner.GetStrategyPoint(this.owner.selectPoint).fleet;
        this.owner.fleetRecruitCtrl.GetComponent<RectTransform>().anchoredPosition = this.owner.bigMenuTransformRight;
        this.owner.fleetRecruitCtrl.gameObject.SetActive(true);
        // Opens on page 1 with fleet unit 0 selected. Later redraws pass currentPage as the second
        // argument instead.
        this.owner.fleetRecruitCtrl.Show(fleet, 1);
        this.owner.fleetRecruitCtrl.SelectFleetUnit(fleet, 0);
        RectTransformAnimationExtensions.AnchorTo(this.owner.fleetRecruitCtrl.GetComponent<RectTransform>(), this.owner.bigMenuTransformCenter, 0.2f);
        // Waiting for the 0.2 second slide before binding the unit buttons means clicks during the
        // animation do nothing.
        yield return new WaitForSeconds(0.2f);
        int rCount = this.owner.fleetRecruitCtrl.recruitButtons.Count;
        int uCount = this.owner.fleetRecruitCtrl.unitButtons.Count;
        for (int i = 0; i < rCount; i++)
        {
            // Each closure must capture its own copy; capturing i would leave every listener with
            // the loop's final value.
            int btnInex = i;
            this.owner.fleetRecruitCtrl.recruitButtons[btnInex].onClick.AddListener(delegate ()
            {
                this.SelectRecruitUnit(fleet, btnInex);
            });
        }
        for (int j = 0; j < uCount; j++)
        {
            int btnInex2 = j;
            this.owner.fleetRecruitCtrl.unitButtons[btnInex2].onClick.AddListener(delegate ()
            {
                this.SelectFleetUnit(fleet, btnInex2);
            });
        }
        yield break;
    }

    private IEnumerator UIOut()
    {
        if (this.owner.fleetRecruitCtrl.gameObject.activeSelf)
        {
            RectTransformAnimationExtensions.AnchorTo(this.owner.fleetRecruitCtrl.GetComponent<RectTransform>(), this.owner.bigMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            this.owner.fleetRecruitCtrl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The order matters: clearing inState and the listeners first stops further input. The 0.1
    /// second pause lets the cancel sound start, and UIOut is awaited so the panel is hidden before
    /// the state changes.
    /// </summary>
    private IEnumerator IBackButton()
    {
        this.inState = false;
        this.RemoveListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.1f);
        yield return base.StartCoroutine(this.UIOut());
        // When the menu was opened from a fleet, selection goes back to that fleet's point and its
        // fleet menu. Otherwise play returns to the main map state.
        if (this.owner.backFleet != null)
        {
            this.owner.selectPoint = this.owner.backFleet.point;
            this.owner.backFleet = null;
            this.owner.ChangeState<StrategyFleetMainState>();
        }
        else
        {
            this.owner.ChangeState<StrategyMainState>();
        }
        yield break;
    }

    /// <summary>
    /// Clearing actButton before binding it leaves exactly one handler, so one press recruits only
    /// the unit last selected.
    /// </summary>
    private void SelectRecruitUnit(Fleet fleet, int id)
    {
        this.owner.fleetRecruitCtrl.SelectRecruitUnit(fleet, id);
        this.owner.fleetRecruitCtrl.actButton.onClick.RemoveAllListeners();
        this.owner.fleetRecruitCtrl.actButton.onClick.AddListener(delegate ()
        {
            this.IRecruit(fleet, id);
        });
    }

    /// <summary>
    /// id is the recruit button's index and is used directly as an index into the player faction's
    /// buildableUnits.
    /// </summary>
    private void IRecruit(Fleet fleet, int id)
    {
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        fleet.RecruitUnit(faction.buildableUnits[id], true);
        this.owner.fleetRecruitCtrl.Show(fleet, this.owner.fleetRecruitCtrl.currentPage);
        this.SelectRecruitUnit(fleet, id);
        this.owner.upUICtrl.ShowResource();
        // After the panel is redrawn, the per-unit listeners are bound again with the same
        // captured fleet.
        int rCount = this.owner.fleetRecruitCtrl.recruitButtons.Count;
        int uCount = this.owner.fleetRecruitCtrl.unitButtons.Count;
        for (int i = 0; i < rCount; i++)
        {
            int btnInex = i;
            this.owner.fleetRecruitCtrl.recruitButtons[btnInex].onClick.AddListener(delegate ()
            {
                this.SelectRecruitUnit(fleet, btnInex);
            });
        }
        for (int j = 0; j < uCount; j++)
        {
            int btnInex2 = j;
            this.owner.fleetRecruitCtrl.unitButtons[btnInex2].onClick.AddListener(delegate ()
            {
                this.SelectFleetUnit(fleet, btnInex2);
            });
        }
        // A recruit uses up the fleet's action for the turn, and its map controller is redrawn to
        // show that.
        fleet.actOver = true;
        fleet.controller.Show();
        fleet.moveBackPoint = new Point(-1, -1);
        // In tutorial step 1, the first recruit marks the step as passed.
        if (Controller.teachStep == 1 && !Informations.Instance.teachStepSuccess)
        {
            Informations.Instance.teachStepSuccess = true;
        }
    }

    private void SelectFleetUnit(Fleet fleet, int id)
    {
        this.owner.fleetRecruitCtrl.SelectFleetUnit(fleet, id);
        this.owner.fleetRecruitCtrl.actButton.onClick.RemoveAllListeners();
        this.owner.fleetRecruitCtrl.actButton.onClick.AddListener(delegate ()
        {
            this.IDiscard(fleet, id);
        });
    }

    /// <summary>
    /// Discards the unit at index id, then selects the unit before it. For example, discarding unit
    /// 3 selects unit 2, and discarding unit 0 passes -1.
    /// </summary>
    private void IDiscard(Fleet fleet, int id)
    {
        fleet.DiscardUnit(id);
        this.owner.fleetRecruitCtrl.Show(fleet, this.owner.fleetRecruitCtrl.currentPage);
        int sel = id - 1;
        this.SelectFleetUnit(fleet, sel);
        this.owner.upUICtrl.ShowResource();
        int rCount = this.owner.fleetRecruitCtrl.recruitButtons.Count;
        int uCount = this.owner.fleetRecruitCtrl.unitButtons.Count;
        for (int i = 0; i < rCount; i++)
        {
            int btnInex = i;
            this.owner.fleetRecruitCtrl.recruitButtons[btnInex].onClick.AddListener(delegate ()
            {
                this.SelectRecruitUnit(fleet, btnInex);
            });
        }
        for (int j = 0; j < uCount; j++)
        {
            int btnInex2 = j;
            this.owner.fleetRecruitCtrl.unitButtons[btnInex2].onClick.AddListener(delegate ()
            {
                this.SelectFleetUnit(fleet, btnInex2);
            });
        }
        // A discard uses up the fleet's action in the same way as a recruit.
        fleet.actOver = true;
        fleet.controller.Show();
        fleet.moveBackPoint = new Point(-1, -1);
    }
}
