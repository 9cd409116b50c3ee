/*
 * Runs the faction policy menu, where the player picks one of Informations.policyNum policies,
 * numbered from 1, and applies it. Enter shows the mask, stops camera control and slides the panel
 * in with policy 1 selected. inState gates right clicks and also acts as a short lock: each select
 * or apply clears it for 0.1 seconds. Leaving removes listeners, resets the top bar's policy
 * button, slides the panel out and returns to the main map state.
 */
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class StrategyPolicyState : StrategyState
{
    private bool inState;
    public override void Enter()
    {
        base.Enter();
        this.inState = true;
        this.owner.dialogueCtrl.mask.SetActive(true);
        this.owner.isCamControll = false;
        base.StartCoroutine(this.UIIn());
    }

    protected override void AddListeners()
    {
        this.owner.policyCtrl.backButton.onClick.AddListener(delegate ()
        {
            base.StartCoroutine(this.IBackButton());
        });
    }

    protected override void RemoveListeners()
    {
        this.owner.policyCtrl.backButton.onClick.RemoveAllListeners();
        // Expects policyButtons to hold at least policyNum entries.
        for (int i = 0; i < Informations.policyNum; i++)
        {
            this.owner.policyCtrl.policyButtons[i].onClick.RemoveAllListeners();
        }
        this.owner.policyCtrl.actButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Only removes the mask. The panel is slid out and hidden by IBackButton.
    /// </summary>
    public override void Exit()
    {
        this.owner.dialogueCtrl.mask.SetActive(false);
        base.Exit();
    }

    private void Update()
    {
        if (this.inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            this.owner.policyCtrl.backButton.GetComponent<RightUIButton>().Click();
            base.StartCoroutine(this.IBackButton());
        }
    }

    private IEnumerator UIIn()
    {
        this.owner.policyCtrl.GetComponent<RectTransform>().anchoredPosition = this.owner.bigMenuTransformRight;
        this.owner.policyCtrl.gameObject.SetActive(true);
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        this.owner.policyCtrl.Show();
        this.owner.policyCtrl.SelectOrder(1);
        RectTransformAnimationExtensions.AnchorTo(this.owner.policyCtrl.GetComponent<RectTransform>(), this.owner.bigMenuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < Informations.policyNum; i++)
        {
            // Button index i maps to policy order i + 1; for example, with policyNum 3, the
            // buttons give orders 1, 2 and 3.
            int order = i + 1;
            this.owner.policyCtrl.policyButtons[i].onClick.AddListener(delegate ()
            {
                base.StartCoroutine(this.ISelectButton(order));
            });
        }
        // Until another policy is picked, the action button applies order 1, which matches
        // SelectOrder(1) above.
        this.owner.policyCtrl.actButton.onClick.AddListener(delegate ()
        {
            base.StartCoroutine(this.IPolicyAct(1));
        });
        yield break;
    }

    private IEnumerator UIOut()
    {
        if (this.owner.policyCtrl.gameObject.activeSelf)
        {
            RectTransformAnimationExtensions.AnchorTo(this.owner.policyCtrl.GetComponent<RectTransform>(), this.owner.bigMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            this.owner.policyCtrl.gameObject.SetActive(false);
        }
    }

    private IEnumerator IBackButton()
    {
        this.inState = false;
        this.RemoveListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.1f);
        // The top bar's policy button is told to Select only while it is still marked selected.
        if (this.owner.upUICtrl.policyButton.GetComponent<SelectButton>().selected)
        {
            this.owner.upUICtrl.policyButton.GetComponent<SelectButton>().Select();
        }
        yield return base.StartCoroutine(this.UIOut());
        this.owner.ChangeState<StrategyMainState>();
        yield break;
    }

    /// <summary>
    /// Calls made while the lock is held are dropped, so a double click within 0.1 seconds selects
    /// only once. The action button is rebound so it applies the newly chosen order.
    /// </summary>
    private IEnumerator ISelectButton(int order)
    {
        if (this.inState)
        {
            this.inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            this.owner.policyCtrl.SelectOrder(order);
            this.owner.policyCtrl.actButton.onClick.RemoveAllListeners();
            this.owner.policyCtrl.actButton.onClick.AddListener(delegate ()
            {
                base.StartCoroutine(this.IPolicyAct(order));
            });
            yield return new WaitForSeconds(0.1f);
            this.inState = true;
        }
        yield break;
    }

    /// <summary>
    /// Starts the chosen policy for the player's faction, then redraws the top bar and the panel
    /// with that order still selected. The policy buttons are bound again after the redraw.
    /// actButton keeps its handler for this order.
    /// </summary>
    private IEnumerator IPolicyAct(int order)
    {
        if (this.inState)
        {
            this.inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            Informations.Instance.GetFaction(Controller.playFaction).StartPolicy(order);
            this.owner.upUICtrl.Show();
            this.owner.policyCtrl.Show();
            this.owner.policyCtrl.SelectOrder(order);
            for (int i = 0; i < Informations.policyNum; i++)
            {
                int buttonOrder = i + 1;
                this.owner.policyCtrl.policyButtons[i].onClick.AddListener(delegate ()
                {
                    base.StartCoroutine(this.ISelectButton(buttonOrder));
                });
            }
            yield return new WaitForSeconds(0.1f);
            this.inState = true;
        }
        yield break;
    }
}
