/*
 * Lets the player choose a governor for the planet held by selectGovCtrl. UIIn slides the
 * selection panel in and hooks each candidate button to ISelectButton. Appointing opens a
 * two-button dialogue whose OK runs IAppointGovernor and whose cancel runs ICheckBack. The inState
 * flag blocks overlapping coroutines, and isTalkCheck marks that the confirmation dialogue is
 * open, so a right click cancels the dialogue instead of leaving the screen. Appointing and
 * backing out both end in StrategyPlanetManageState.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Rewired;

public class StrategyGovernorState : StrategyState
{
	/// <summary>
	/// Handlers clear this at their start and restore it when they finish, so clicks made during a
	/// wait are ignored.
	/// </summary>
	private bool inState;
    /// <summary>
    /// True only while the appointment confirmation dialogue is waiting for an answer.
    /// </summary>
    private bool isTalkCheck;

	public override void Enter()
	{
		base.Enter();
		this.inState = true;
        this.isTalkCheck = false;
        owner.dialogueCtrl.mask.SetActive(true);
		this.owner.isCamControll = false;
		StartCoroutine(UIIn());
	}

	protected override void AddListeners()
    {
        // Page, skill and story handlers never check inState; only back, appoint and candidate
        // selection are gated.
        owner.selectGovCtrl.backButton.onClick.AddListener(delegate() { StartCoroutine(this.IBackButton()); });
        owner.selectGovCtrl.skillButton.onClick.AddListener(delegate() { StartCoroutine(this.ISkillButton()); });
        owner.selectGovCtrl.storyButton.onClick.AddListener(delegate() { StartCoroutine(this.IStoryButton()); });
        owner.selectGovCtrl.pageUp.onClick.AddListener(delegate() { StartCoroutine(owner.selectGovCtrl.IPageUp()); });
		owner.selectGovCtrl.pageDown.onClick.AddListener(delegate() { StartCoroutine(owner.selectGovCtrl.IPageDown()); });
        owner.selectGovCtrl.appointButton.onClick.AddListener(delegate() { StartCoroutine(this.IAppointButton()); });
	}

	protected override void RemoveListeners()
    {
        owner.selectGovCtrl.backButton.onClick.RemoveAllListeners();
        owner.selectGovCtrl.skillButton.onClick.RemoveAllListeners();
        owner.selectGovCtrl.storyButton.onClick.RemoveAllListeners();
        owner.selectGovCtrl.pageUp.onClick.RemoveAllListeners();
        owner.selectGovCtrl.pageDown.onClick.RemoveAllListeners();
        owner.selectGovCtrl.appointButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
    {
		base.Exit();
	}

	private void Update()
	{
		// While the dialogue is open, right click presses its cancel button and runs ICheckBack;
		// otherwise it presses the back button and runs IBackButton.
		if (this.inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            if (this.isTalkCheck)
            {
                owner.dialogueCtrl.cancelButton.GetComponent<TalkUIButton>().Click();
                StartCoroutine(this.ICheckBack());
            }
            else
            {
                owner.selectGovCtrl.backButton.GetComponent<RightUIButton>().Click();
                StartCoroutine(this.IBackButton());
            }
		}
	}

	private IEnumerator UIIn()
	{
			owner.selectGovCtrl.GetComponent<RectTransform>().anchoredPosition = owner.bigMenuTransformRight;
			owner.selectGovCtrl.gameObject.SetActive(true);
			owner.selectGovCtrl.Show();
			for (int j = 0; j < owner.selectGovCtrl.govButtons.Count; j++)
			{
				// order copies j so each closure keeps its own index instead of the loop
				// variable's final value.
				int order = j;
				owner.selectGovCtrl.govButtons[j].onClick.AddListener(delegate() { StartCoroutine(this.ISelectButton(order)); });
			}
		owner.selectGovCtrl.GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformCenter, 0.2f);
		yield return new WaitForSeconds(0.2f);
		yield break;
	}

	private IEnumerator UIOut()
	{
        if (owner.selectGovCtrl.gameObject.activeSelf)
        {
			owner.selectGovCtrl.GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformRight, 0.2f);
			yield return new WaitForSeconds(0.2f);
			owner.selectGovCtrl.gameObject.SetActive(false);
		}
		yield break;
	}

	private IEnumerator IAppointButton()
	{
		if (this.inState)
        {
			this.inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
            Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
            Planet planet = owner.selectGovCtrl.planet;
			// The candidate is read from the GovernorButton at the selected index
			// selectGovCtrl.order.
			int id = owner.selectGovCtrl.govButtons[owner.selectGovCtrl.order].GetComponent<GovernorButton>().candidate;
			Commander candidate = Informations.Instance.GetCommander(id);
			string talk = "";
			// A governor id of 0 takes the no-governor branch, where message 2840 names the leader
			// title, candidate and planet; otherwise 2826 also names the current governor.
			if (planet.governor == 0)
			{
				talk = LanguageCollect.Instance.GetMenuName(2840, new string[]
					{
						LanguageCollect.Instance.GetMenuName(faction.leaderTitle),
						LanguageCollect.Instance.GetMenuName(candidate.name),
						LanguageCollect.Instance.GetMenuName(planet.name)
					});
			}
			else
			{
				Commander governor = Informations.Instance.GetCommander(planet.governor);
				talk = LanguageCollect.Instance.GetMenuName(2826, new string[]
			    {
					LanguageCollect.Instance.GetMenuName(candidate.name),
					LanguageCollect.Instance.GetMenuName(planet.name),
					LanguageCollect.Instance.GetMenuName(governor.name),
					LanguageCollect.Instance.GetMenuName(planet.name)
				});
            }
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.GetCounsellor(), talk, 1829, 1830));
            // The OK and cancel listeners are added only after TalkTwoButton finishes; inState is
            // then set back so Update can route a right click to the dialogue's cancel.
            owner.dialogueCtrl.okButton.onClick.AddListener(delegate() { StartCoroutine(this.IAppointGovernor()); });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate() { StartCoroutine(this.ICheckBack()); });
            this.isTalkCheck = true;
            this.inState = true;

        }
		yield break;
	}
    private IEnumerator IAppointGovernor()
	{
        if (this.isTalkCheck)
        {
            this.isTalkCheck = false;
            this.inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            int id = owner.selectGovCtrl.govButtons[owner.selectGovCtrl.order].GetComponent<GovernorButton>().candidate;
            // The appointment is applied before the confirmation line is shown and the panel
            // slides out.
            owner.selectGovCtrl.planet.AppointGovernor(id);
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(id, LanguageCollect.Instance.GetMenuName(2838, new string[]
            {
                LanguageCollect.Instance.GetMenuName(owner.selectGovCtrl.planet.name)
            }), null, false));
            yield return StartCoroutine(this.UIOut());
            // The planet id is stored plus one; for example planet 4 is recorded as 5.
            this.owner.planetMCtrl.recordPlanetId = 1 + owner.selectGovCtrl.planet.id;
            this.owner.ChangeState<StrategyPlanetManageState>();
        }
        yield break;
    }
    private IEnumerator ICheckBack()
    {
        if (this.isTalkCheck)
        {
            this.isTalkCheck = false;
            this.inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            // Only the dialogue is moved out; the selection panel and its listeners stay, so the
            // player can pick again.
            yield return StartCoroutine(this.owner.dialogueCtrl.MoveOut(false));
            this.inState = true;
        }
        yield break;
    }

	private IEnumerator ISelectButton(int order)
	{
		if (this.inState)
        {
			this.inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.1f);
			owner.selectGovCtrl.SelectGov(order);
            this.inState = true;
		}
		yield break;
	}

	private IEnumerator IBackButton()
	{
		if (this.inState)
        {
			this.inState = false;
			// Listeners are removed before the wait so no button can start another coroutine
			// during the slide out.
			this.RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.1f);
			yield return StartCoroutine(this.UIOut());
            this.owner.ChangeState<StrategyPlanetManageState>();
		}
		yield break;
	}
    /// <summary>
    /// Skill and story tabs leave exactly one of the two panels active.
    /// </summary>
    private IEnumerator ISkillButton()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        owner.selectGovCtrl.skillUI.SetActive(true);
        owner.selectGovCtrl.storyUI.SetActive(false);

        yield return new WaitForSeconds(0.1f);
    }
    private IEnumerator IStoryButton()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        owner.selectGovCtrl.skillUI.SetActive(false);
        owner.selectGovCtrl.storyUI.SetActive(true);
        yield return new WaitForSeconds(0.1f);
    }
}
