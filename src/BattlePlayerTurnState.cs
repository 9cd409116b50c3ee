using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine.EventSystems;

/// <summary>
/// Battle state of the player's turn while no troop is selected; the menus return to it. A map
/// click on a visible troop selects it (BattlePlayerTroopControlState); the upper-left menu opens
/// the commander info, mission and option panels and uses the commander's tactic; the end turn
/// button hands the turn on.
/// </summary>
public class BattlePlayerTurnState : BattleState
{
    private bool inState;
    private bool battleEnd;

    public override void Enter()
    {
        base.Enter();
        inState = false;
        battleEnd = false;
        owner.isCamControll = true;
        StartCoroutine(CheckStart());
    }

    public override void Exit()
    {
        inState = false;
        base.Exit();
    }

    /// <summary>
    /// One frame after entering, the battle may have ended by the last action; otherwise the
    /// menu is made ready.
    /// </summary>
    private IEnumerator CheckStart()
    {
        yield return 0;
        CheckBattleEnd();
        if (!battleEnd)
        {
            owner.leftUpCtrl.commandButton.GetComponent<SelectButton>().Enable(true);
            ShowTacticsButton();
            owner.turnEndButton.enabled = true;
            inState = true;
        }
    }

    protected override void AddListeners()
    {
        owner.leftUpCtrl.commandButton.onClick.AddListener(OnCommand);
        owner.leftUpCtrl.infoButton.onClick.AddListener(() => OpenPanel<BattleCommanderInfoState>());
        owner.leftUpCtrl.missionButton.onClick.AddListener(() => OpenPanel<BattleMissionUIState>());
        owner.leftUpCtrl.optionButton.onClick.AddListener(() => OpenPanel<BattleOptionUIState>());
        owner.leftUpCtrl.tacticsButton.onClick.AddListener(() => StartCoroutine(ITactics()));
        owner.leftUpCtrl.tacticsCNButton.onClick.AddListener(() => StartCoroutine(ITactics()));
        owner.turnEndButton.onClick.AddListener(() => StartCoroutine(ITurnEnd()));
    }

    protected override void RemoveListeners()
    {
        if (owner.leftUpCtrl)
        {
            owner.leftUpCtrl.commandButton.onClick.RemoveAllListeners();
            owner.leftUpCtrl.infoButton.onClick.RemoveAllListeners();
            owner.leftUpCtrl.missionButton.onClick.RemoveAllListeners();
            owner.leftUpCtrl.optionButton.onClick.RemoveAllListeners();
            owner.leftUpCtrl.tacticsButton.onClick.RemoveAllListeners();
            owner.leftUpCtrl.tacticsCNButton.onClick.RemoveAllListeners();
        }
        if (owner.turnEndButton)
        {
            owner.turnEndButton.onClick.RemoveAllListeners();
        }
    }

    private void Update()
    {
        if (inState && !EventSystem.current.IsPointerOverGameObject() && ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
        {
            SelectPoint(BattleController.PostionToPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition)));
        }
    }

    /// <summary>
    /// A visible troop is selected, unless it is an enemy hidden with effect 15; any other
    /// discovered tile is only pointed at and described.
    /// </summary>
    private void SelectPoint(Point point)
    {
        if (!owner.CheckPoint(point) || !owner.GetTile(point).discover)
        {
            return;
        }
        MapTile tile = owner.GetTile(point);
        owner.selectPoint = point;
        owner.indicator.gameObject.SetActive(true);
        owner.indicator.localPosition = BattleController.PointToPostion(point);
        if (tile.troop != null && ((tile.troop.Side != Sides.Enemy && tile.troop.Side != Sides.EnemyAid) || !tile.troop.EffectListContain(15)))
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            owner.ChangeState<BattlePlayerTroopControlState>();
            return;
        }
        if (!owner.tileInfoCtrl.gameObject.activeSelf)
        {
            owner.tileInfoCtrl.GetComponent<RectTransform>().anchoredPosition = owner.downmenuTransformRight;
            owner.tileInfoCtrl.gameObject.SetActive(true);
            owner.tileInfoCtrl.GetComponent<RectTransform>().AnchorTo(owner.downmenuTransformCenter, 0.2f);
        }
        owner.tileInfoCtrl.Show(point);
    }

    /// <summary>
    /// The command button, a SelectButton, shows the info, mission and option buttons while it
    /// is selected.
    /// </summary>
    private void OnCommand()
    {
        if (inState)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            owner.leftUpCtrl.ShowCommands(owner.leftUpCtrl.commandButton.GetComponent<SelectButton>().selected);
        }
    }

    private void OpenPanel<T>() where T : State
    {
        if (inState)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            owner.ChangeState<T>();
        }
    }

    /// <summary>
    /// The side whose turn it is, its flagship, tactics points and commander.
    /// </summary>
    private bool CanTactics(out int commanderId)
    {
        Sides side = owner.sideTurn[owner.currentSide];
        Fleet fleet = side == Sides.Player ? owner.playerFleet : owner.playerAidFleet;
        bool flagShip = side == Sides.Player ? owner.playerFlagship : owner.playerAidFlagship;
        bool full = side == Sides.Player ? owner.playerTP >= owner.playerTPMax : owner.playerAidTP >= owner.playerAidTPMax;
        commanderId = fleet != null ? fleet.commander : 0;
        return flagShip && full && commanderId > 0 && Informations.Instance.GetCommander(commanderId).tactics > 0;
    }

    /// <summary>
    /// The tactics button of the language's layout works only while the tactic can be used.
    /// </summary>
    private void ShowTacticsButton()
    {
        int commanderId;
        bool can = CanTactics(out commanderId);
        if (Controller.languageSelect == "CN")
        {
            owner.leftUpCtrl.tacticsButtonCNAnim.enabled = can;
            owner.leftUpCtrl.tacticsCNButton.enabled = can;
            if (!can)
            {
                owner.leftUpCtrl.tacticsCNButton.image.sprite = owner.leftUpCtrl.tacticsButtonBandCNImage;
            }
        }
        else
        {
            owner.leftUpCtrl.tacticsButtonAnim.enabled = can;
            owner.leftUpCtrl.tacticsButton.enabled = can;
            if (!can)
            {
                owner.leftUpCtrl.tacticsButton.image.sprite = owner.leftUpCtrl.tacticsButtonBandImage;
            }
        }
    }

    /// <summary>
    /// Uses the commander's tactic as the computer sides do: the points are spent, the banner and
    /// the commander's line play, then the tactic works on the field, on the troops it works on for
    /// the computer (BattleOtherTurnState.CheckTacticSkill, tactics 1 to 10), whenever the player
    /// chooses.
    /// </summary>
    private IEnumerator ITactics()
    {
        int commanderId;
        if (!inState || !CanTactics(out commanderId))
        {
            yield break;
        }
        inState = false;
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return StartCoroutine(owner.leftUpCtrl.ICommandOff());

        Commander comd = Informations.Instance.GetCommander(commanderId);
        CommanderTactics tactic = Informations.Instance.GetCommanderTactics(comd.tactics);
        owner.TPClear(owner.sideTurn[owner.currentSide]);
        owner.UIMask.SetActive(true);
        owner.tacticsShow.GetComponent<RectTransform>().localScale = new Vector3(1, 0, 1);
        owner.tacticsShow.gameObject.SetActive(true);
        owner.tacticsShow.Show(comd.tactics);
        owner.tacticsShow.GetComponent<RectTransform>().ScaleTo(new Vector3(1, 1, 1), 0.1f);
        yield return new WaitForSeconds(2);
        owner.tacticsShow.GetComponent<RectTransform>().ScaleTo(new Vector3(1, 0, 1), 0.1f);
        yield return new WaitForSeconds(0.1f);
        owner.tacticsShow.gameObject.SetActive(false);
        owner.UIMask.SetActive(false);
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(commanderId, LanguageCollect.Instance.GetMenuName(tactic.speaking), null, true));

        List<Troop> enemys = owner.GetEnemySide(owner.sideTurn[owner.currentSide]);
        List<Troop> ours = owner.GetOurSide(owner.sideTurn[owner.currentSide]);
        switch (comd.tactics)
        {
            case 1:
                // Every enemy gets effect 5 for a turn.
                for (int i = enemys.Count - 1; i >= 0; i--)
                {
                    enemys[i].AddEffect(new TroopEffect(5, 1));
                    if (owner.GetTile(enemys[i].point).discover && !enemys[i].EffectListContain(15))
                    {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                        yield return StartCoroutine(enemys[i].TextAnim(tactic.name));
                    }
                }
                break;
            case 2:
                // Every own ship regains 30% of its power.
                for (int i = ours.Count - 1; i >= 0; i--)
                {
                    StartCoroutine(ours[i].ChangePow(0.3));
                    yield return StartCoroutine(ITacticText(ours[i], tactic.name));
                }
                break;
            case 3:
            case 5:
            case 7:
                // Every own ship gets effect 34, 35 or 37 for a turn.
                int effect = comd.tactics == 3 ? 34 : comd.tactics == 5 ? 35 : 37;
                for (int i = ours.Count - 1; i >= 0; i--)
                {
                    ours[i].AddEffect(new TroopEffect(effect, 1));
                    yield return StartCoroutine(ITacticText(ours[i], tactic.name));
                }
                break;
            case 4:
                // Every own ship's energy is refilled.
                for (int i = ours.Count - 1; i >= 0; i--)
                {
                    StartCoroutine(ours[i].ChangeEn(1.0));
                    yield return StartCoroutine(ITacticText(ours[i], tactic.name));
                }
                break;
            case 6:
                // Every own ship but those of unit type 5 gets twice its move.
                for (int i = ours.Count - 1; i >= 0; i--)
                {
                    if (ours[i].unit.Type != 5)
                    {
                        ours[i].currentMove = ours[i].MaxMove * 2;
                    }
                    yield return StartCoroutine(ITacticText(ours[i], tactic.name));
                }
                break;
            case 8:
                // Every own ship with a weapon of ability 1 gets effect 38 for a turn.
                for (int i = ours.Count - 1; i >= 0; i--)
                {
                    if ((ours[i].Weapons[0] != null && ours[i].Weapons[0].ability.id == 1) || (ours[i].Weapons[1] != null && ours[i].Weapons[1].ability.id == 1))
                    {
                        ours[i].AddEffect(new TroopEffect(38, 1));
                        yield return StartCoroutine(ITacticText(ours[i], tactic.name));
                    }
                }
                break;
            case 9:
            {
                // The friendly ships in the 3x3 block missing the most power and energy regain
                // half of each.
                List<Troop> friends = owner.GetFriendSide(owner.sideTurn[owner.currentSide]);
                int most = 0;
                Point target = new Point(-1, -1);
                foreach (Point p in owner.tiles.Keys)
                {
                    int missing = 0;
                    foreach (Point checkP in owner.GetCircle(p, 1, true))
                    {
                        Troop troop = owner.GetTile(checkP).troop;
                        if (troop != null && friends.Contains(troop))
                        {
                            missing += troop.MaxPower - troop.currentPower + troop.MaxEnergy - troop.currentEnergy;
                        }
                    }
                    if (missing > most)
                    {
                        most = missing;
                        target = p;
                    }
                }
                if (owner.CheckPoint(target))
                {
                    foreach (Point checkP in owner.GetCircle(target, 1, true))
                    {
                        Troop troop = owner.GetTile(checkP).troop;
                        if (troop != null && friends.Contains(troop))
                        {
                            StartCoroutine(troop.ChangePow(0.5));
                            StartCoroutine(troop.ChangeEn(0.5));
                            yield return StartCoroutine(ITacticText(troop, tactic.name));
                        }
                    }
                }
                break;
            }
            case 10:
                // Every own ship regains 20% of its power; the machines lose their bad effects.
                for (int i = ours.Count - 1; i >= 0; i--)
                {
                    yield return StartCoroutine(ITacticText(ours[i], tactic.name));
                    SoundController.Instance.PlaySound("Effect/Map/supply");
                    yield return StartCoroutine(ours[i].ChangePow(0.2));
                    if (!ours[i].unit.Organism && ours[i].effectList.RemoveAll(e => e.effect.badEffect) > 0)
                    {
                        ours[i].CheckBadBuff();
                    }
                }
                break;
        }
        owner.leftUpCtrl.ShowTP();
        CheckBattleEnd();
        if (!battleEnd)
        {
            ShowTacticsButton();
            inState = true;
        }
    }

    /// <summary>
    /// Shows the tactic's name over a troop on a discovered tile, the camera moving to it first.
    /// </summary>
    private IEnumerator ITacticText(Troop troop, int name)
    {
        if (owner.GetTile(troop.point).discover)
        {
            yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(troop.point)));
            yield return StartCoroutine(troop.TextAnim(name));
        }
    }

    /// <summary>
    /// Ends the turn: the menus go, the side's end-of-turn effects run, and the next side takes
    /// its turn.
    /// </summary>
    private IEnumerator ITurnEnd()
    {
        if (!inState)
        {
            yield break;
        }
        inState = false;
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        owner.turnEndButton.enabled = false;
        owner.indicator.gameObject.SetActive(false);
        owner.selectPoint = new Point(-1, -1);
        yield return StartCoroutine(owner.leftUpCtrl.ICommandOff());
        owner.leftUpCtrl.GetComponent<RectTransform>().AnchorTo(owner.upmenuTransformLeft, 0.2f);
        if (owner.tileInfoCtrl.gameObject.activeSelf)
        {
            owner.tileInfoCtrl.GetComponent<RectTransform>().AnchorTo(owner.downmenuTransformRight, 0.2f);
        }
        yield return new WaitForSeconds(0.2f);
        owner.leftUpCtrl.gameObject.SetActive(false);
        owner.tileInfoCtrl.gameObject.SetActive(false);
        owner.TurnEndBack.SetActive(false);

        List<Troop> ours = owner.GetOurSide(owner.sideTurn[owner.currentSide]);
        for (int i = ours.Count - 1; i >= 0; i--)
        {
            yield return StartCoroutine(ours[i].BuffPass(false));
        }
        CheckBattleEnd();
        if (!battleEnd)
        {
            yield return StartCoroutine(owner.CheckSide());
        }
    }

    /// <summary>
    /// Ends the battle once every troop of one camp is gone, as the computer sides' turn does;
    /// turn 1 never ends it.
    /// </summary>
    private void CheckBattleEnd()
    {
        if (owner.turnCount <= 1)
        {
            return;
        }
        int result = -1;
        if (owner.GetFriendSide(Sides.Player).Count == 0)
        {
            result = owner.playerAttack ? 2 : 0;
        }
        else if (owner.GetEnemySide(Sides.Player).Count == 0)
        {
            result = owner.playerAttack ? 0 : 2;
        }
        if (result >= 0)
        {
            battleEnd = true;
            owner.DoBattleReport(result);
            owner.ChangeState<BattleEndingState>();
        }
    }
}
