/*
 * Runs the planet management panel as a state. Enter opens it on the planet chosen by UIIn, and
 * each button handler works on the planet the PlanetManageController currently shows, refreshing
 * the panel after every change. inState, set on entry, gates every handler. Leaving goes through
 * IBackButton, to the fleet menu or the main map, or through IGovernorButton, to governor
 * selection. Both of these remove the listeners, slide the panel out and only then change state.
 */
using UnityEngine;
using System.Collections;
using Rewired;

/// <summary>
/// Planet management state, the top bar's manage tab: the planet panel for the planet at the
/// selected point (or the one stored in recordPlanetId, or else the player's first planet), its
/// list of the player's planets, the planet acts, the forts and the governor, whose selection is
/// StrategyGovernorState.
/// </summary>
public class StrategyPlanetManageState : StrategyState
{
    /// <summary>
    /// Gates input while a sound delay or a slide runs.
    /// </summary>
    private bool inState;

    public override void Enter()
    {
        base.Enter();
        inState = true;
        // The mask stays on for the whole stay and is turned off again in Exit.
        owner.dialogueCtrl.mask.SetActive(true);
        owner.isCamControll = false;
        StartCoroutine(UIIn());
    }

    protected override void AddListeners()
    {
        PlanetManageController ctrl = owner.planetMCtrl;
        // Each handler reads ctrl.planet when it is clicked, not when it is added, so the acts
        // below always work on whichever planet is shown at that moment.
        ctrl.backButton.onClick.AddListener(delegate { StartCoroutine(IBackButton()); });
        ctrl.pageUp.onClick.AddListener(delegate { Page(-1); });
        ctrl.pageDown.onClick.AddListener(delegate { Page(1); });
        ctrl.governorButton.onClick.AddListener(delegate { StartCoroutine(IGovernorButton()); });
        ctrl.displaceButton.onClick.AddListener(Displace);
        ctrl.tradeButton.onClick.AddListener(delegate { PlanetAct(ctrl.planet.TradeAct); });
        ctrl.industryButton.onClick.AddListener(delegate { PlanetAct(ctrl.planet.IndustryAct); });
        ctrl.loyaltyButton.onClick.AddListener(delegate { PlanetAct(ctrl.planet.LoyaltyAct); });
        ctrl.defenceButton.onClick.AddListener(delegate { PlanetAct(ctrl.planet.DefenceAct); });
        for (int i = 0; i < ctrl.planetButtons.Count; i++)
        {
            // The loop index is copied so each closure keeps its own button position; capturing i
            // directly would give every button the final count.
            int order = i;
            ctrl.planetButtons[i].onClick.AddListener(delegate { SelectPlanet(order); });
        }
        for (int i = 0; i < ctrl.fortButtons.Count; i++)
        {
            int index = i;
            ctrl.fortButtons[i].onClick.AddListener(delegate { BuildFort(index); });
        }
    }

    protected override void RemoveListeners()
    {
        PlanetManageController ctrl = owner.planetMCtrl;
        ctrl.backButton.onClick.RemoveAllListeners();
        ctrl.pageUp.onClick.RemoveAllListeners();
        ctrl.pageDown.onClick.RemoveAllListeners();
        ctrl.governorButton.onClick.RemoveAllListeners();
        ctrl.displaceButton.onClick.RemoveAllListeners();
        ctrl.tradeButton.onClick.RemoveAllListeners();
        ctrl.industryButton.onClick.RemoveAllListeners();
        ctrl.loyaltyButton.onClick.RemoveAllListeners();
        ctrl.defenceButton.onClick.RemoveAllListeners();
        foreach (UnityEngine.UI.Button button in ctrl.planetButtons)
        {
            button.onClick.RemoveAllListeners();
        }
        foreach (UnityEngine.UI.Button button in ctrl.fortButtons)
        {
            button.onClick.RemoveAllListeners();
        }
    }

    public override void Exit()
    {
        owner.dialogueCtrl.mask.SetActive(false);
        base.Exit();
    }

    private void Update()
    {
        if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            // The right mouse button plays the back button's click and takes the same path as that
            // button; the inState check in IBackButton stops a second run.
            owner.planetMCtrl.backButton.GetComponent<RightUIButton>().Click();
            StartCoroutine(IBackButton());
        }
    }

    private IEnumerator UIIn()
    {
        PlanetManageController ctrl = owner.planetMCtrl;
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        Planet planet;
        if (ctrl.recordPlanetId > 0)
        {
            // recordPlanetId holds a planet id plus one, so 0 means nothing is stored: id 5 is
            // stored as 6 and read back as GetPlanet(5). It is cleared here, so the next entry
            // falls back to the selected point.
            planet = Informations.Instance.GetPlanet(ctrl.recordPlanetId - 1);
            ctrl.recordPlanetId = 0;
        }
        else if (owner.CheckPoint(owner.selectPoint) && owner.GetStrategyPoint(owner.selectPoint).planet != null)
        {
            planet = owner.GetStrategyPoint(owner.selectPoint).planet;
        }
        else
        {
            // This fallback needs the player to own at least one planet.
            planet = Informations.Instance.GetPlanet(faction.planets[0]);
        }
        // The list opens on the page that holds the planet, or the first page for a foreign one.
        ctrl.page = Mathf.Max(0, faction.planets.IndexOf(planet.id)) / ctrl.planetButtons.Count + 1;
        // The panel is placed off-screen to the right and filled before it is shown. It then
        // slides to the centre over 0.2 seconds.
        ctrl.GetComponent<RectTransform>().anchoredPosition = owner.bigMenuTransformRight;
        ctrl.gameObject.SetActive(true);
        ctrl.Show(planet);
        ctrl.GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
    }

    private IEnumerator UIOut()
    {
        if (owner.planetMCtrl.gameObject.activeSelf)
        {
            owner.planetMCtrl.GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.planetMCtrl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the panel and deselects the manage tab; a remembered fleet gets its fleet menu back,
    /// otherwise the main map follows.
    /// </summary>
    private IEnumerator IBackButton()
    {
        if (inState)
        {
            inState = false;
            // The listeners are removed and inState is cleared before the 0.1 second sound delay
            // and the slide, so no click or right click can act while the panel leaves.
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.1f);
            if (owner.upUICtrl.manageButton.GetComponent<SelectButton>().selected)
            {
                owner.upUICtrl.manageButton.GetComponent<SelectButton>().Select();
            }
            yield return StartCoroutine(UIOut());
            // backFleet is used only once. Its point becomes the selection so the fleet state
            // opens on that fleet, and it is cleared before the change.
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
        }
    }

    /// <summary>
    /// Hands the planet to the governor selection, which reopens this panel on it.
    /// </summary>
    private IEnumerator IGovernorButton()
    {
        if (inState)
        {
            inState = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.1f);
            yield return StartCoroutine(UIOut());
            // The governor state gets the planet, and recordPlanetId is set to its id plus one, so
            // UIIn reopens the panel on the same planet.
            owner.selectGovCtrl.planet = owner.planetMCtrl.planet;
            owner.planetMCtrl.recordPlanetId = 1 + owner.planetMCtrl.planet.id;
            owner.ChangeState<StrategyGovernorState>();
        }
    }

    private void SelectPlanet(int order)
    {
        if (inState)
        {
            PlanetManageController ctrl = owner.planetMCtrl;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            // The button position is turned into a list index: on page 2 with 8 buttons, order 3
            // reads planets[11].
            int id = Informations.Instance.GetFaction(Controller.playFaction).planets[(ctrl.page - 1) * ctrl.planetButtons.Count + order];
            ctrl.Show(Informations.Instance.GetPlanet(id));
        }
    }

    private void Page(int step)
    {
        PlanetManageController ctrl = owner.planetMCtrl;
        int count = Informations.Instance.GetFaction(Controller.playFaction).planets.Count;
        // The move is taken only if the new page starts inside the list. With 10 planets and 8
        // buttons, page 2 allows no step down to page 3, since (3-1)*8 = 16 is not below 10.
        if (inState && ctrl.page + step >= 1 && (ctrl.page + step - 1) * ctrl.planetButtons.Count < count)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            ctrl.page += step;
            ctrl.ShowList();
        }
    }

    /// <summary>
    /// The governor leaves office and is free for another post.
    /// </summary>
    private void Displace()
    {
        if (inState)
        {
            Planet planet = owner.planetMCtrl.planet;
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            // The commander is freed before the governor field is zeroed, while its id is still
            // known.
            Informations.Instance.GetCommander(planet.governor).busying = false;
            planet.governor = 0;
            owner.planetMCtrl.Show(planet);
        }
    }

    /// <summary>
    /// Runs one of the planet's acts, which spend the faction's gold, then refreshes the panel and
    /// the resources.
    /// </summary>
    private void PlanetAct(System.Action act)
    {
        if (inState)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            // The act runs first, so the panel and the top bar's resources show the values after
            // it.
            act();
            owner.planetMCtrl.Show(owner.planetMCtrl.planet);
            owner.upUICtrl.ShowResource();
        }
    }

    private void BuildFort(int index)
    {
        if (inState)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            owner.planetMCtrl.BuildFort(index);
            owner.planetMCtrl.Show(owner.planetMCtrl.planet);
            // The planet is redrawn on the map as well, so the map picks up the new fort.
            owner.planetMCtrl.planet.controller.Show();
            owner.upUICtrl.ShowResource();
        }
    }
}
