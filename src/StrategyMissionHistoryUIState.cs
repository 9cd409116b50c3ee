/*
 * Runs the mission history screen as a strategy state: entering masks the dialogue, disables
 * camera control and plays the panel's intro, after which the OK listener is attached and right
 * clicks are accepted. The OK button or a right click plays a sound, animates the panel out and
 * returns to StrategyMainState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StrategyMissionHistoryUIState : StrategyState
{
    /// <summary>
    /// False until the intro finishes, so right clicks are only handled once the OK path is ready.
    /// </summary>
    bool inState = false;

    public override void Enter()
    {
        base.Enter();

        owner.dialogueCtrl.mask.SetActive(true);

        owner.isCamControll = false;

        StartCoroutine(IHistoryMissionUIIn());
    }

    protected override void RemoveListeners()
    {
        owner.missionCtrl.historyOKButton.onClick.RemoveAllListeners();
    }

    public override void Exit()
    {
        inState = false;

        owner.dialogueCtrl.mask.SetActive(false);

        base.Exit();
    }

    private void Update()
    {
        // 현재 상태가 아니면 무시
        if (!inState)
            return;

        // 마우스 우클릭 감지
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            var buttonUI = owner.missionCtrl.historyOKButton
                .GetComponent<TalkUIButton>();
            buttonUI.Click();
            StartCoroutine(IOKButton());
        }
    }

    IEnumerator IHistoryMissionUIIn()
    {
  yield return StartCoroutine(owner.missionCtrl.HistoryUIIn());

  owner.missionCtrl.historyOKButton.onClick.AddListener(
      () => StartCoroutine(IOKButton()));

  // 선택 입력 허용
  inState = true;
   }

    IEnumerator IOKButton()
    {
        // Cleared and listeners removed first, so repeat clicks during the fade-out don't restart
        // this.
        inState = false;

        RemoveListeners();

        SoundController.Instance.PlaySound("Effect/UI/buttonL");

        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(owner.missionCtrl.UIOut());

        owner.ChangeState<StrategyMainState>();
    }
}
