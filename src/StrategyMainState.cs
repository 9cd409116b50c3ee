using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using Rewired;

/// <summary>
/// The player's month on the strategy map. A map click on a fleet, or a fleet head, selects that
/// fleet (StrategyFleetMainState); a click on a planet opens its management; the top bar opens
/// the menus and the end-month button hands the month to the computer factions. The first entry
/// of a month holds the council meeting first (StrategyMissionShortCheckState).
/// </summary>
public class StrategyMainState : StrategyState
{
    /// <summary>
    /// Set while clicks may be taken; cleared once one leads to another state.
    /// </summary>
    bool inState;

    public override void Enter()
    {
        base.Enter();
        owner.isCamControll = true;
        if (!Informations.Instance.skipMeeting)
        {
            // Set here as well, so a month whose goal is still running does not hold the meeting
            // again when the check state returns.
            Informations.Instance.skipMeeting = true;
            owner.ChangeState<StrategyMissionShortCheckState>();
            return;
        }
        owner.ClearGrid();
        owner.CreateSelectGrid();
        owner.ShowFog();
        owner.upUICtrl.Show();
        owner.downUICtrl.Show();
        for (int i = 0; i < owner.downUICtrl.fleetButtons.Length; i++)
        {
            int k = i;
            owner.downUICtrl.fleetButtons[i].onClick.AddListener(() => SelectFleet(k));
        }
        if (!owner.strategyDownUI.gameObject.activeSelf)
        {
            owner.strategyDownUI.anchoredPosition = owner.downMenuTransformDown;
            owner.strategyDownUI.gameObject.SetActive(true);
            owner.strategyDownUI.AnchorTo(owner.downMenuTransformCenter, 0.2f);
        }
        if (Informations.Instance.battleReport != null)
        {
            StartCoroutine(IBattleReport());
            return;
        }
        inState = true;
    }

    /// <summary>
    /// Settles the player's own attack when its battle returns to the map: the beaten side's
    /// fleets are destroyed (a winning attacker takes the defender's cell and the planet's forts
    /// fall), prestige changes, and the attacking fleet's month is over.
    /// </summary>
    IEnumerator IBattleReport()
    {
        BattleReport report = Informations.Instance.battleReport;
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Planet planet = report.planetId > 0 ? Informations.Instance.GetPlanet(report.planetId) : null;
        Point defencePoint = report.defenceFleet != null ? report.defenceFleet.point : planet.point;
        int defenceFaction = report.defenceFleet != null ? report.defenceFleet.faction : planet.faction;
        bool win = report.result == 0;
        if (win)
        {
            foreach (Fleet fleet in new[] { report.defenceFleet, report.defenceAidFleet })
            {
                if (fleet != null)
                {
                    // Mission kinds 2 and 3 count the fleets the player destroys (3: of faction targetCount).
                    Mission mission = Informations.Instance.strategyMission;
                    if (mission != null && (mission.target == 2 || (mission.target == 3 && fleet.faction == mission.targetCount)))
                    {
                        Informations.Instance.strategyMissionCurrentCount++;
                    }
                    DestroyFleet(fleet);
                }
            }
            if (planet != null && planet.FortCount() > 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    planet.forts[i] = 0;
                }
                planet.controller.Show();
            }
            yield return StartCoroutine(owner.RunPath(report.attackFleet, defencePoint));
        }
        else if (report.result == 2)
        {
            DestroyFleet(report.attackFleet);
            if (report.attackAidFleet != null)
            {
                DestroyFleet(report.attackAidFleet);
            }
        }
        string prestige = win ? LanguageCollect.Instance.GetMenuName(2078, player.GetBattlePrestige(true).ToString()) : LanguageCollect.Instance.GetMenuName(2062, player.GetBattlePrestige(false).ToString());
        player.BattleModifyPrestige(win);
        Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(!win);
        yield return StartCoroutine(owner.dialogueCtrl.EventShort(prestige));
        if (win)
        {
            yield return StartCoroutine(owner.CheckWinBonus(report.attackFleet));
        }
        if (report.attackFleet.lost == 0)
        {
            report.attackFleet.moveBackPoint = new Point(-1, -1);
            report.attackFleet.actOver = true;
            report.attackFleet.controller.CheckActOver();
        }
        Informations.Instance.battleReport = null;
        BattleController.attackFleet = null;
        BattleController.defenceFleet = null;
        BattleController.attackAidFleet = null;
        BattleController.defenceAidFleet = null;
        owner.ShowFog();
        owner.upUICtrl.Show();
        owner.downUICtrl.Show();
        inState = true;
    }

    /// <summary>
    /// Takes a fleet destroyed in battle off the map.
    /// </summary>
    void DestroyFleet(Fleet fleet)
    {
        fleet.status = 0;
        fleet.lost = 3;
        fleet.deadPoint = fleet.point;
        Informations.Instance.GetFaction(fleet.faction).RemoveGovernor(fleet.commander);
        StrategyPoint data = owner.GetStrategyPoint(fleet.point);
        data.fleet = null;
        if (data.planet != null)
        {
            data.planet.controller.Show();
        }
        fleet.point = new Point(-1, -1);
        Destroy(fleet.controller.gameObject);
    }

    public override void Exit()
    {
        inState = false;
        base.Exit();
    }

    protected override void AddListeners()
    {
        owner.upUICtrl.policyButton.onClick.AddListener(() => GoTo<StrategyPolicyState>());
        owner.upUICtrl.diplomacyButton.onClick.AddListener(() => GoTo<StrategyDiplomacyState>());
        owner.upUICtrl.manageButton.onClick.AddListener(() => GoTo<StrategyPlanetManageState>());
        owner.upUICtrl.personnelButton.onClick.AddListener(() =>
        {
            if (inState)
            {
                StartCoroutine(IPersonnel());
            }
        });
        owner.upUICtrl.clearButton.onClick.AddListener(() => GoTo<StrategyGameClearState>());
        owner.upUICtrl.saveButton.onClick.AddListener(() => GoTo<StrategySaveState>());
        owner.upUICtrl.loadButton.onClick.AddListener(() => GoTo<StrategyLoadState>());
        owner.upUICtrl.exitButton.onClick.AddListener(() => GoTo<StrategyExitCheckState>());
        owner.missionCtrl.historyButton.onClick.AddListener(() => GoTo<StrategyMissionHistoryUIState>());
        owner.missionCtrl.strategyButton.onClick.AddListener(() => GoTo<StrategyMissionShortUIState>());
        owner.downUICtrl.endMonthButton.onClick.AddListener(EndMonth);
        owner.downUICtrl.leftArrow.onClick.AddListener(() => StartCoroutine(owner.downUICtrl.IPageUp()));
        owner.downUICtrl.rightArrow.onClick.AddListener(() => StartCoroutine(owner.downUICtrl.IPageDown()));
    }

    protected override void RemoveListeners()
    {
        owner.upUICtrl.policyButton.onClick.RemoveAllListeners();
        owner.upUICtrl.diplomacyButton.onClick.RemoveAllListeners();
        owner.upUICtrl.manageButton.onClick.RemoveAllListeners();
        owner.upUICtrl.personnelButton.onClick.RemoveAllListeners();
        owner.upUICtrl.clearButton.onClick.RemoveAllListeners();
        owner.upUICtrl.saveButton.onClick.RemoveAllListeners();
        owner.upUICtrl.loadButton.onClick.RemoveAllListeners();
        owner.upUICtrl.exitButton.onClick.RemoveAllListeners();
        owner.missionCtrl.historyButton.onClick.RemoveAllListeners();
        owner.missionCtrl.strategyButton.onClick.RemoveAllListeners();
        owner.downUICtrl.endMonthButton.onClick.RemoveAllListeners();
        owner.downUICtrl.leftArrow.onClick.RemoveAllListeners();
        owner.downUICtrl.rightArrow.onClick.RemoveAllListeners();
        foreach (UnityEngine.UI.Button head in owner.downUICtrl.fleetButtons)
        {
            head.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// A left click on the map selects what stands on the cell under the mouse: a fleet before
    /// a planet; an empty cell is only highlighted.
    /// </summary>
    void Update()
    {
        if (inState && !EventSystem.current.IsPointerOverGameObject() && ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
        {
            Point point = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
            if (!owner.CheckPoint(point))
            {
                return;
            }
            StrategyPoint data = owner.GetStrategyPoint(point);
            owner.selectPoint = point;
            if (data.fleet != null)
            {
                SelectFleet(Informations.Instance.GetFaction(Controller.playFaction).fleets.IndexOf(data.fleet));
            }
            else if (data.planet != null)
            {
                owner.upUICtrl.manageButton.GetComponent<SelectButton>().Select();
                GoTo<StrategyPlanetManageState>();
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonL");
                owner.CreateSelectGrid();
            }
        }
    }

    /// <summary>
    /// Selects the fleet at index id of the player's fleets, or the fleet at selectPoint when
    /// id is -1 (another faction's), and hands it to StrategyFleetMainState.
    /// </summary>
    void SelectFleet(int id)
    {
        if (!inState)
        {
            return;
        }
        if (id >= 0)
        {
            Fleet fleet = Informations.Instance.GetFaction(Controller.playFaction).fleets[id];
            if (fleet.lost != 0 || !owner.CheckPoint(fleet.point))
            {
                return;
            }
            owner.selectPoint = fleet.point;
            owner.downUICtrl.currentPage = id / 9 + 1;
        }
        owner.downUICtrl.selectPlayerFleet = id;
        GoTo<StrategyFleetMainState>();
    }

    /// <summary>
    /// Runs the personnel panel over the map; the map takes clicks again once it is closed.
    /// </summary>
    IEnumerator IPersonnel()
    {
        inState = false;
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return StartCoroutine(owner.personnelCtrl.Open());
        inState = owner.CurrentState == this;
    }

    /// <summary>
    /// Ends the player's month: the computer factions act from the first one on.
    /// </summary>
    void EndMonth()
    {
        if (inState)
        {
            owner.selectPoint = new Point(-1, -1);
            owner.ClearGrid();
            Informations.Instance.actingFaction = 0;
            GoTo<StrategyEnemyMonthState>();
        }
    }

    void GoTo<T>() where T : State
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            owner.ChangeState<T>();
        }
    }
}
