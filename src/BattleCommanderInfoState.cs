/*
 * Runs the battle screen's commander info panel as a battle state. Enter shows a mask and starts
 * UIIn, which slides the panel from the right to the center and wires one listener per side
 * button. inState opens input only after the 0.2 s slide. Side, story and skill buttons forward to
 * the panel. The back button or the right mouse button slides the panel out and hands control to
 * BattlePlayerTurnState, whose state change runs Exit to hide the mask.
 */
using UnityEngine;
using System.Collections;
using Rewired;
public class BattleCommanderInfoState : BattleState
{
    /// <summary>
    /// Gates side selection and right-click back. It is false during both slides and for the 0.1 s
    /// after a side click.
    /// </summary>
    private bool inState = false;

	public override void Enter()
	{
		base.Enter();
        owner.isCamControll = false;

        owner.UIMask.SetActive(true);
        StartCoroutine(UIIn());
	}




	private IEnumerator UIIn()
    {
        owner.commanderInfoCtrl.GetComponent<RectTransform>().anchoredPosition = owner.menuTransformRight;
        owner.commanderInfoCtrl.gameObject.SetActive(true);

        
        

        //设置listeners和开始显示阵营信息. 
        owner.commanderInfoCtrl.Show();
        for (int i = 0; i < owner.commanderInfoCtrl.sides.Count; i++)
        {
            // Copy of the loop index so each lambda captures its own value; capturing i directly
            // would give every button the loop's final value.
            int idx = i;
            owner.commanderInfoCtrl.sideButtons[idx].onClick.AddListener(() => StartCoroutine(ISelectSide(idx)));
        }

        owner.commanderInfoCtrl.GetComponent<RectTransform>().AnchorTo(owner.menuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);

        inState = true;
    }

	protected override void AddListeners()
	{
        // Side-button listeners are only cleared here; UIIn adds them after the panel's Show call.
        for (int i=0; i<owner.commanderInfoCtrl.sides.Count; i++)
        {
            owner.commanderInfoCtrl.sideButtons[i].onClick.RemoveAllListeners();
        }

        owner.commanderInfoCtrl.backButton.onClick.AddListener(() => StartCoroutine(IBackButton()));
        owner.commanderInfoCtrl.commanderInfoCtrl.storyButton.onClick.AddListener(() => StartCoroutine(IStory()));
        owner.commanderInfoCtrl.commanderInfoCtrl.skillButton.onClick.AddListener(() => StartCoroutine(ISkill()));
    }

	protected override void RemoveListeners()
	{
        // Unity's bool check on the component is false once the object is destroyed, so teardown
        // skips the panel in that case.
        if (owner.commanderInfoCtrl)
        {
            owner.commanderInfoCtrl.backButton.onClick.RemoveAllListeners();
            for (int i = 0; i < owner.commanderInfoCtrl.sides.Count; i++)
            {
                int idx = i;
                owner.commanderInfoCtrl.sideButtons[idx].onClick.RemoveAllListeners();
            }
            owner.commanderInfoCtrl.commanderInfoCtrl.storyButton.onClick.RemoveAllListeners();
            owner.commanderInfoCtrl.commanderInfoCtrl.skillButton.onClick.RemoveAllListeners();
        }
        
    }

    private IEnumerator IBackButton()
    {
        // Cleared first so Update and ISelectSide ignore input during the 0.2 s slide-out.
        inState = false;
        RemoveListeners();

        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        owner.commanderInfoCtrl.GetComponent<RectTransform>().AnchorTo(owner.menuTransformRight, 0.2f);
        yield return new WaitForSeconds(0.2f);

        owner.commanderInfoCtrl.gameObject.SetActive(false);
        // Reselects the info button after the panel is hidden, then hands control to the player
        // turn state as the last step.
        owner.leftUpCtrl.infoButton.GetComponent<SelectButton>().Select();

        owner.ChangeState<BattlePlayerTurnState>();
    }

	public override void Exit()
	{
        owner.UIMask.SetActive(false);
        base.Exit();
    }

	private void Update()
	{
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && inState)
        {
            owner.commanderInfoCtrl.backButton.GetComponent<RightUIButton>().Click();
            StartCoroutine(IBackButton());
        }
    }


    private IEnumerator ISelectSide(int order)
    {
        if(inState)
        {
            // Blocks further side clicks for 0.1 s; for example, a second click 0.05 s after the
            // first does nothing.
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            owner.commanderInfoCtrl.SelectSide(order);
            yield return new WaitForSeconds(0.1f);
            inState = true;
        }
    }

    private IEnumerator IStory()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        owner.commanderInfoCtrl.OnStory();
        yield return new WaitForSeconds(0.1f);
    }

    private IEnumerator ISkill()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        owner.commanderInfoCtrl.OnSkill();
        yield return new WaitForSeconds(0.1f);
    }
}
