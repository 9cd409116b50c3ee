/*
 * Slides the selected troop's data panel in from the right, with camera control off and the UI
 * mask up, then waits for the back button or a right click to slide it out and return to
 * BattlePlayerTroopControlState. The inState flag is set only after the 0.2-second slide-in and
 * cleared as soon as a return starts, so neither input acts mid-slide or starts a second return.
 */
using UnityEngine;
using System.Collections;
using Rewired;

/// <summary>
/// Battle state showing the troop data panel of the selected troop; the back button or a right
/// click returns to the troop's menu.
/// </summary>
public class BattleTroopDataUIState : BattleState
{
    private bool inState;

    public override void Enter()
    {
        base.Enter();
        owner.isCamControll = false;
        owner.UIMask.SetActive(true);
        StartCoroutine(UIIn());
    }

    private IEnumerator UIIn()
    {
        // Sets the start position before activating, so the panel never shows for a frame at a
        // stale position.
        owner.troopDataCtrl.GetComponent<RectTransform>().anchoredPosition = owner.menuTransformRight;
        owner.troopDataCtrl.gameObject.SetActive(true);
        owner.troopDataCtrl.ShowTroop(owner.GetTile(owner.selectPoint).troop);
        owner.troopDataCtrl.GetComponent<RectTransform>().AnchorTo(owner.menuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
        inState = true;
    }

    protected override void AddListeners()
    {
        owner.troopDataCtrl.backButton.onClick.AddListener(() => StartCoroutine(IBackButton()));
    }

    protected override void RemoveListeners()
    {
        // Unity's null check skips removal when the panel is missing or already destroyed.
        if (owner.troopDataCtrl)
        {
            owner.troopDataCtrl.backButton.onClick.RemoveAllListeners();
        }
    }

    private IEnumerator IBackButton()
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            owner.troopDataCtrl.GetComponent<RectTransform>().AnchorTo(owner.menuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            // Deactivates only after the wait, so the slide-out tween is seen to its end.
            owner.troopDataCtrl.gameObject.SetActive(false);
            owner.ChangeState<BattlePlayerTroopControlState>();
        }
    }

    public override void Exit()
    {
        owner.UIMask.SetActive(false);
        base.Exit();
    }

    private void Update()
    {
        if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            StartCoroutine(IBackButton());
        }
    }
}
