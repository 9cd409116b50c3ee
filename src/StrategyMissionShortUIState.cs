/*
 * Shows the mission panel behind the dialogue mask, with camera control off, and returns to
 * StrategyMainState once the player confirms. Enter starts the slide-in, and only when it ends
 * does inState let a right click confirm. The OK button and a right click both run IOKButton,
 * which plays a sound, waits for the slide-out and then changes state.
 */
using System.Collections;
using UnityEngine;

public class StrategyMissionShortUIState : StrategyState
{
    private bool inState = false;

    public override void Enter()
    {
        base.Enter();

        owner.dialogueCtrl.mask.SetActive(true);
        owner.isCamControll = false;

        StartCoroutine(IStrategyMissionUIIn());
    }

    protected override void AddListeners()
    {
        owner.missionCtrl.strategyOKButton.onClick.AddListener(() =>
        {
            StartCoroutine(IOKButton());
        });
    }

    protected override void RemoveListeners()
    {
        owner.missionCtrl.strategyOKButton.onClick.RemoveAllListeners();
    }

    void Update()
    {
        if (inState)
        {
            // The right click fires only while inState is true, which is after the slide-in and
            // before an exit begins.
            if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                owner.missionCtrl.strategyOKButton.GetComponent<TalkUIButton>().Click();
                StartCoroutine(IOKButton());
                return;
            }
        }
    }


    public override void Exit()
    {
        inState = false;
        owner.dialogueCtrl.mask.SetActive(false);

        base.Exit();
    }

    private IEnumerator IStrategyMissionUIIn()
    {
        yield return owner.missionCtrl.StrategyUIIn();

        inState = true;
    }

    private IEnumerator IOKButton()
    {
        // Clearing the flag and the listeners first keeps a second click from starting another
        // exit while this one waits.
        inState = false;

        RemoveListeners();

        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);

        yield return StartCoroutine(owner.missionCtrl.UIOut());

        owner.ChangeState<StrategyMainState>();
    }
}
