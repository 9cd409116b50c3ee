/*
 * Shows the info panel for the fleet at the selected strategy point, sliding it in from the right
 * over the dialogue mask with camera control off. The back button or right mouse slides the panel
 * out. It then returns to the fleet menu when owner.backFleet is set, and to the main strategy
 * state otherwise. Two more buttons switch the commander panel between its skill and story pages.
 */
using System.Collections;
using UnityEngine;
using Rewired;

public class StrategyFleetInfoState : StrategyState
{
	/// <summary>
	/// True from entry until the back path begins, so right mouse triggers it at most once.
	/// </summary>
	private bool inState;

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
		owner.fleetInfoCtrl.backButton.onClick.AddListener(delegate
		{
			StartCoroutine(IBackButton());
		});

		owner.fleetInfoCtrl.coCtrl.skillButton.onClick.AddListener(delegate
		{
			StartCoroutine(ISkillButton());
		});

		owner.fleetInfoCtrl.coCtrl.storyButton.onClick.AddListener(delegate
		{
			StartCoroutine(IStoryButton());
		});
	}

	protected override void RemoveListeners()
	{
		owner.fleetInfoCtrl.backButton.onClick.RemoveAllListeners();
		owner.fleetInfoCtrl.coCtrl.skillButton.onClick.RemoveAllListeners();
		owner.fleetInfoCtrl.coCtrl.storyButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		owner.dialogueCtrl.mask.SetActive(false);
		// UIOut acts only while the panel is still active, so it does nothing once IBackButton has
		// already slid the panel away.
		StartCoroutine(UIOut());
		base.Exit();
	}

	private void Update()
	{
		if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
		{
			owner.fleetInfoCtrl.backButton.GetComponent<RightUIButton>().Click();
			StartCoroutine(IBackButton());
		}
	}

	private IEnumerator UIIn()
	{
		Fleet fleet = owner.GetStrategyPoint(owner.selectPoint).fleet;
		owner.fleetInfoCtrl.GetComponent<RectTransform>().anchoredPosition = owner.bigMenuTransformRight;
		owner.fleetInfoCtrl.gameObject.SetActive(true);
		owner.fleetInfoCtrl.Show(fleet);
		owner.fleetInfoCtrl.GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformCenter, 0.2f);
		yield return new WaitForSeconds(0.2f);
		yield break;
	}

	private IEnumerator UIOut()
	{
		if (owner.fleetInfoCtrl.gameObject.activeSelf)
		{
			owner.fleetInfoCtrl.GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformRight, 0.2f);
			yield return new WaitForSeconds(0.2f);
			owner.fleetInfoCtrl.gameObject.SetActive(false);
		}
		yield break;
	}

	private IEnumerator IBackButton()
	{
		inState = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.1f);
		yield return StartCoroutine(UIOut());
		// When backFleet is set, its point becomes the selection again. The field is cleared
		// before the switch, so a later info view without it returns to the main state.
		if (owner.backFleet != null)
		{
			owner.selectPoint = owner.backFleet.point;
			owner.backFleet = null;
			owner.ChangeState<StrategyFleetMainState>();
		}
		else
		{
			owner.ChangeState<StrategyMainState>();
		}
		yield break;
	}

	private IEnumerator ISkillButton()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		// The two pages are shown one at a time: each button turns its own page on and the other
		// off.
		owner.fleetInfoCtrl.coCtrl.skillUI.SetActive(true);
		owner.fleetInfoCtrl.coCtrl.storyUI.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		yield break;
	}

	private IEnumerator IStoryButton()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		owner.fleetInfoCtrl.coCtrl.skillUI.SetActive(false);
		owner.fleetInfoCtrl.coCtrl.storyUI.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		yield break;
	}
}
