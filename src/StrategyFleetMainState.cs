/*
 * Runs the strategy map while one fleet is selected: it shows that fleet's data and action panel,
 * turns map clicks into moves, attacks, transfers or planet selection, and runs sieges, battle
 * setup, prisoner handling and commander level-ups that follow from those actions. Unity Update
 * reads Rewired and keyboard input, but only while the shared inState flag is set. Coroutines
 * clear inState while a panel slides or a dialogue waits, and set it again when they finish. Mode
 * flags such as attacking, transfering and the dialogue-check flags decide which handler a click
 * or right-click reaches. Most paths end by calling owner.ChangeState to hand control to another
 * strategy state, often after setting owner.backFleet and owner.selectPoint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

/// <summary>
/// State for a selected fleet on the strategy map. It reaches shared map, camera and UI objects
/// through owner, and global data through Informations.Instance, BattleController statics and
/// Controller.playFaction.
/// </summary>
public class StrategyFleetMainState : StrategyState
{
    /// <summary>
    /// Input gate. Update, SelectFleet, SelectPoint and the action coroutines do nothing while it
    /// is false. Every coroutine that sets it false for an animation or dialogue must set it true
    /// again or change state, or the map stops responding.
    /// </summary>
    bool inState = false;
    /// <summary>
    /// Lets SelectPoint handle a click on the point that is already selected, once. It is set after
    /// entering, moving, undoing or switching fleets, and SelectPoint clears it on first use.
    /// Without it, a click on the selected point is ignored.
    /// </summary>
    bool firstCheck = false;

    /// <summary>
    /// Fleet whose panel is shown. ISelectFleet re-reads it from owner.selectPoint, so after a move
    /// it is the fleet at its new point. It is null after a cancel, after a battle or capture
    /// finishes, or when an empty point is clicked.
    /// </summary>
    Fleet currentFleet;
    /// <summary>
    /// Target-picking modes entered from the action panel. While either is set, SelectPoint only
    /// accepts adjacent targets, and a right-click in Update cancels the mode.
    /// </summary>
    bool attacking = false;
    /// <summary>
    /// Dialogue flags. Each marks which prompt is open, so that a right-click in Update presses
    /// that prompt's cancel button. Each flag is cleared by whichever handler answers the prompt.
    /// </summary>
    bool diplomacyCheck = false;
    bool trainCheck = false;
    /// <summary>
    /// Hold flags. PrisonerDeal and ILevelUpUIIn wait until a button handler clears them, which
    /// keeps one prisoner or one level-up on screen at a time.
    /// </summary>
    bool prisonerDeal = false;
    bool selectNewSkill = false;
    bool battleCheck = false;
    bool battleAutoBack = false;
    bool transfering = false;
    /// <summary>
    /// Fleets of the player and the player's friends near the attack target, listed in the order
    /// the aid dialogue shows them. Dialogue option i above 0 maps to aidFleets[i - 1], and
    /// GoBattleWithAid and AutoBattleWithAid read the list by that index. It is rebuilt by each
    /// IAttackCheck call.
    /// </summary>
    List<Fleet> aidFleets = new List<Fleet>();

    /// <summary>
    /// Debounce timer in seconds. SelectFleet sets it to 0.3, Update counts it down to 0, and
    /// SelectFleet refuses to run again until it reaches 0.
    /// </summary>
    float selectFleetTime;

    /// <summary>
    /// Entry point for this state. It needs owner.selectPoint to already hold the fleet to show. If
    /// that point is invalid or has no fleet, nothing is shown and currentFleet keeps its previous
    /// value.
    /// </summary>
    public override void Enter()
    {
        // The arrow listeners are cleared first so that the handlers added in AddListeners do not
        // pile up on ones from an earlier visit.
        owner.downUICtrl.leftArrow.onClick.RemoveAllListeners();
        owner.downUICtrl.rightArrow.onClick.RemoveAllListeners();
        base.Enter();
        owner.isCamControll = true;
        inState = true;
        attacking = false;
        transfering = false;
        // Allows the first click on the already-selected point to be processed by SelectPoint.
        firstCheck = true;
        if (owner.CheckPoint(owner.selectPoint) && owner.GetStrategyPoint(owner.selectPoint).fleet != null)
        {
            currentFleet = owner.GetStrategyPoint(owner.selectPoint).fleet;
            owner.SetCam(owner.PointtoPos(owner.selectPoint));
            owner.downUICtrl.Show();
            // Binds every head button on the lower bar to SelectFleet with its own index.
            for (int i = 0, l = owner.downUICtrl.fleetButtons.Length; i < l; i++)
            {
                // The loop variable is copied so that each lambda keeps its own index. Capturing i
                // directly would give every button the final value of i.
                int k = i;
                owner.downUICtrl.fleetButtons[i].onClick.AddListener(() =>
                {
                    SelectFleet(k);
                });
            }
            // Runs with inState already true, which ISelectFleet needs before it will show the
            // fleet panel.
            StartCoroutine(ISelectFleet());
        }
    }

    /// <summary>
    /// Page arrows on the lower bar move between pages of nine fleet heads. The same coroutines are
    /// reached from the Q/E and PageUp/PageDown keys in Update.
    /// </summary>
    protected override void AddListeners()
    {
        owner.downUICtrl.leftArrow.onClick.AddListener(() =>
        {
            StartCoroutine(ILeftArrow());
        });
        owner.downUICtrl.rightArrow.onClick.AddListener(() =>
        {
            StartCoroutine(IRightArrow());
        });
    }

    /// <summary>
    /// Drops the page-arrow handlers and every button handler this state adds, so that none of them
    /// fire once another state owns the UI.
    /// </summary>
    protected override void RemoveListeners()
    {
        owner.downUICtrl.leftArrow.onClick.RemoveAllListeners();
        owner.downUICtrl.rightArrow.onClick.RemoveAllListeners();
        RemoveAllListeners();
    }

    /// <summary>
    /// Clears all action, cancel, capture, prisoner and dialogue button listeners. Most coroutines
    /// call it before binding a new set, so that a button never holds handlers from two panels at
    /// once.
    /// </summary>
    void RemoveAllListeners()
    {
        owner.sleepButton.onClick.RemoveAllListeners();
        owner.awakeButton.onClick.RemoveAllListeners();
        owner.moveBackButton.onClick.RemoveAllListeners();
        owner.actCancelButton.onClick.RemoveAllListeners();
        owner.otherInfoButton.onClick.RemoveAllListeners();
        owner.otherCancelButton.onClick.RemoveAllListeners();
        owner.attackButton.onClick.RemoveAllListeners();
        owner.transferButton.onClick.RemoveAllListeners();
        owner.captureButton.onClick.RemoveAllListeners();
        owner.trainButton.onClick.RemoveAllListeners();
        owner.recruitButton.onClick.RemoveAllListeners();
        owner.playerInfoButton.onClick.RemoveAllListeners();
        owner.restButton.onClick.RemoveAllListeners();
        owner.attackCancelButton.onClick.RemoveAllListeners();
        owner.transferCancelButton.onClick.RemoveAllListeners();
        owner.captureCancelButton.onClick.RemoveAllListeners();
        owner.captureAssaultButton.onClick.RemoveAllListeners();
        owner.captureBombingButton.onClick.RemoveAllListeners();
        owner.captureNuclearButton.onClick.RemoveAllListeners();
        owner.capturePlagueButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.skillButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.storyButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.recruitButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.executeButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.releaseButton.onClick.RemoveAllListeners();
        RemoveTalkListeners();
    }

    /// <summary>
    /// Clears only the dialogue OK, cancel and check buttons. Battle prompts use it because the
    /// panels behind them must keep their state.
    /// </summary>
    void RemoveTalkListeners()
    {
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.checkButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Per-frame input. Clicks, number keys and panel right-clicks are read only while inState is
    /// set. The dialogue right-click checks at the end run regardless, because the dialogues that
    /// set those flags have already cleared inState.
    /// </summary>
    void Update()
    {
        if (inState)
        {
            // Counts the SelectFleet debounce down and clamps it to 0 so that it never goes
            // negative.
            if (selectFleetTime > 0)
            {
                selectFleetTime -= Time.deltaTime;
            }
            if (selectFleetTime < 0)
            {
                selectFleetTime = 0;
            }
            // Clicks on UI elements are left to their buttons and are not treated as map clicks.
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
                {
                    // Converts the mouse position into a map grid point. SelectPoint checks that
                    // the point is valid.
                    Point point = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
                    // With nothing selected, a click simply returns to the main map state.
                    if (currentFleet == null)
                    {
                        inState = false;
                        owner.ChangeState<StrategyMainState>();
                    }
                    else
                    {
                        // A player fleet that has moved this turn but can still undo, and is not
                        // yet done acting, ignores map clicks. The player must first use the
                        // action panel or undo the move.
                        if (currentFleet.faction == Controller.playFaction && owner.CheckPoint(currentFleet.moveBackPoint) && !attacking && !transfering && !currentFleet.actOver)
                        {
                            return;
                        }
                        StartCoroutine(SelectPoint(point));
                    }
                }
            }
            // Right-click cancels the most specific open mode, in this order: attack targeting,
            // transfer targeting, the capture panel, the undo-move panel, the act panel's cancel,
            // then the other-fleet panel. Each branch clicks the matching button's visual and
            // clears inState before starting the cancel.
            if (attacking && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                inState = false;
                owner.attackCancelButton.GetComponent<TalkUIButton>().Click();
                StartCoroutine(IAttackCancel());
            }
            else if (transfering && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                inState = false;
                owner.transferCancelButton.GetComponent<TalkUIButton>().Click();
                StartCoroutine(ITransferCancel());
            }
            else if (owner.fleetCaptureBack.gameObject.activeSelf && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                inState = false;
                owner.captureCancelButton.GetComponent<CloseButton>().Click();
                StartCoroutine(ICaptureCancel());
            }
            else if (owner.fleetActBack.gameObject.activeSelf && owner.moveBackBack.gameObject.activeSelf && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                inState = false;
                owner.moveBackButton.GetComponent<TalkUIButton>().Click();
                StartCoroutine(IMoveBack());
            }
            else if (owner.fleetActBack.gameObject.activeSelf && owner.actCancelBack.gameObject.activeSelf && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                inState = false;
                owner.actCancelButton.GetComponent<CloseButton>().Click();
                FleetCancel();
            }
            else if (owner.otherFleetBack.gameObject.activeSelf && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                inState = false;
                owner.otherCancelButton.GetComponent<CloseButton>().Click();
                FleetCancel();
            }
            // Number keys pick fleet heads on the current page. Key n maps to fleet index (page -
            // 1) * 9 + n - 1.
            int page = owner.downUICtrl.currentPage;
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            if (Input.GetKeyUp(KeyCode.Alpha1) || Input.GetKeyUp(KeyCode.Keypad1))
            {
                // Worked example: on page 2, key 1 gives order 9, which is the tenth fleet in
                // player.fleets.
                int order = (page - 1) * 9;
                // The index must exist, and the fleet must have lost == 0. Fleets created by
                // IPrisonerRecruit start with lost = 1 and are skipped.
                if (order < player.fleets.Count && player.fleets[order].lost == 0)
                {
                    SelectFleet(order);
                }
            }
            else if (Input.GetKeyUp(KeyCode.Alpha2) || Input.GetKeyUp(KeyCode.Keypad2))
            {
                int order = (page - 1) * 9 + 1;
                if (order < player.fleets.Count && player.fleets[order].lost == 0)
                {
                    SelectFleet(order);
                }
            }
            else if (Input.GetKeyUp(KeyCode.Alpha3) || Input.GetKeyUp(KeyCode.Keypad3))
            {
                int order = (page - 1) * 9 + 2;
                if (order < player.fleets.Count && player.fleets[order].lost == 0)
                {
                    SelectFleet(order);
                }
            }
            else if (Input.GetKeyUp(KeyCode.Alpha4) || Input.GetKeyUp(KeyCode.Keypad4))
            {
                int order = (page - 1) * 9 + 3;
                if (order < player.fleets.Count && player.fleets[order].lost == 0)
                {
                    SelectFleet(order);
                }
            }
            else if (Input.GetKeyUp(KeyCode.Alpha5) || Input.GetKeyUp(KeyCode.Keypad5))
            {
                int order = (page - 1) * 9 + 4;
                if (order < player.fleets.Count && player.fleets[order].lost == 0)
                {
                    SelectFleet(order);
                }
            }
            else if (Input.GetKeyUp(KeyCode.Alpha6) || Input.GetKeyUp(KeyCode.Keypad6))
            {
                int order = (page - 1) * 9 + 5;
                if (order < player.fleets.Count && player.fleets[order].lost == 0)
                {
                    SelectFleet(order);
                }
            }
            else if (Input.GetKeyUp(KeyCode.Alpha7) || Input.GetKeyUp(KeyCode.Keypad7))
            {
                int order = (page - 1) * 9 + 6;
                if (order < player.fleets.Count && player.fleets[order].lost == 0)
                {
                    SelectFleet(order);
                }
            }
            else if (Input.GetKeyUp(KeyCode.Alpha8) || Input.GetKeyUp(KeyCode.Keypad8))
            {
                int order = (page - 1) * 9 + 7;
                if (order < player.fleets.Count && player.fleets[order].lost == 0)
                {
                    SelectFleet(order);
                }
            }
            else if (Input.GetKeyUp(KeyCode.Alpha9) || Input.GetKeyUp(KeyCode.Keypad9))
            {
                int order = (page - 1) * 9 + 8;
                if (order < player.fleets.Count && player.fleets[order].lost == 0)
                {
                    SelectFleet(order);
                }
            }
            else if (Input.GetKeyUp(KeyCode.Q) || Input.GetKeyUp(KeyCode.PageUp))
            {
                // Paging by key follows the on-screen arrow, so that keys cannot page past where
                // the arrow is disabled.
                if (owner.downUICtrl.leftArrow.enabled)
                {
                    StartCoroutine(ILeftArrow());
                }
            }
            else if (Input.GetKeyUp(KeyCode.E) || Input.GetKeyUp(KeyCode.PageDown))
            {
                if (owner.downUICtrl.rightArrow.enabled)
                {
                    StartCoroutine(IRightArrow());
                }
            }
        }
        // Right-click answers the open prompt with its cancel button. Each flag is cleared at once
        // so that the next frame does not trigger the cancel a second time.
        if (diplomacyCheck && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            diplomacyCheck = false;
            owner.dialogueCtrl.cancelButton.GetComponent<TalkUIButton>().Click();
            StartCoroutine(NoDiplomacy());
        }
        if (trainCheck && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            trainCheck = false;
            owner.dialogueCtrl.cancelButton.GetComponent<TalkUIButton>().Click();
            StartCoroutine(NoTrain());
        }
        if (battleAutoBack && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            battleAutoBack = false;
            owner.dialogueCtrl.cancelButton.GetComponent<TalkUIButton>().Click();
            StartCoroutine(AutoBack());
        }
        if (battleCheck && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            battleCheck = false;
            owner.dialogueCtrl.cancelButton.GetComponent<TalkUIButton>().Click();
            StartCoroutine(NoBattle());
        }
    }

    /// <summary>
    /// Leaves the state. It redraws only the selection grid and slides every panel this state may
    /// have opened out of view. Each slide-out coroutine checks whether its panel is active, so
    /// panels that are not open are left alone.
    /// </summary>
    public override void Exit()
    {
        inState = false;
        owner.ClearGrid();
        owner.CreateSelectGrid();
        StartCoroutine(FleetDataOut());
        StartCoroutine(AttackCancelButtonsOut());
        StartCoroutine(FleetActButtonsOut());
        StartCoroutine(OtherFleetButtonsOut());
        StartCoroutine(ICaptureButtonsOut());
        base.Exit();
    }

    /// <summary>
    /// Clamps the minimap view box to a range that depends on the camera zoom, then moves the
    /// camera to match. The x range is twice the y range.
    /// </summary>
    void SetMinmapBox()
    {
        float minX = 0, maxX = 0, minY = 0, maxY = 0;
        // Zoom 3 allows plus or minus 66 by 33, zoom 4 allows 72 by 36, and any other zoom allows
        // 78 by 39.
        if (Camera.main.orthographicSize == 3)
        {
            minX = -33 * 2; maxX = 33 * 2;
            minY = -33; maxY = 33;
        }
        else if (Camera.main.orthographicSize == 4)
        {
            minX = -36 * 2; maxX = 36 * 2;
            minY = -36; maxY = 36;
        }
        else
        {
            minX = -39 * 2; maxX = 39 * 2;
            minY = -39; maxY = 39;
        }
        float fx = Mathf.Clamp(owner.upUICtrl.minmapBox.anchoredPosition.x, minX, maxX);
        float fy = Mathf.Clamp(owner.upUICtrl.minmapBox.anchoredPosition.y, minY, maxY);
        owner.upUICtrl.minmapBox.anchoredPosition = new Vector2(fx, fy);
        // Minimap units are three times world units. Example: at zoom 3, a box x of 80 clamps to
        // 66 and puts the camera at x 22.
        owner.SetCam(new Vector3(fx / 3, fy / 3, 0));
    }

    /// <summary>
    /// Handles a click on a map point according to what the point holds and the current mode.
    /// Possible results are an attack or transfer prompt, a move, a handoff to a planet or chooser
    /// state, reselecting a fleet, or leaving to the main state. It runs only while inState is set
    /// and the point is valid.
    /// </summary>
    IEnumerator SelectPoint(Point point)
    {
        if (inState && owner.CheckPoint(point))
        {
            // A click on the point that is already selected is ignored unless firstCheck allows
            // one pass.
            if (firstCheck || owner.selectPoint != point)
            {
                if (firstCheck)
                {
                    firstCheck = false;
                }
                // Sets the selection before branching, so that the chosen target, or the
                // deselected point, is what the following states see.
                StrategyPoint data = owner.GetStrategyPoint(point);
                Faction player = Informations.Instance.GetFaction(Controller.playFaction);
                owner.selectPoint = point;
                owner.CreateSelectGrid();
                // The point holds both a planet and a fleet.
                if (data.planet != null && data.fleet != null)
                {
                    if (attacking)
                    {
                        // Attack targets must lie within radius 1 of the attacker and belong to
                        // another faction. Clicks on other points are ignored while targeting.
                        if (owner.GetCircle(currentFleet.point, 1).Contains(point) && data.fleet.faction != Controller.playFaction)
                        {
                            yield return StartCoroutine(IAttackCheck(data.fleet));
                        }
                    }
                    else if (transfering)
                    {
                        // Transfer partners must be the player's own fleets within radius 1.
                        if (owner.GetCircle(currentFleet.point, 1).Contains(point) && data.fleet.faction == Controller.playFaction)
                        {
                            yield return StartCoroutine(ITransfer(data.fleet));
                        }
                    }
                    else if (currentFleet.faction != Controller.playFaction || !owner.CheckPoint(currentFleet.moveBackPoint) || currentFleet.actOver)
                    {
                        owner.backFleet = currentFleet;
                        owner.ChangeState<StrategyChooseFleetPlaentState>();
                    }
                }
                else if (data.planet != null && data.fleet == null)
                {
                    if (attacking)
                    {
                        // A planet can be attacked only if it is within radius 1, is not the
                        // player's, and still has forts. FortCount() of 0 makes it a move target
                        // instead.
                        if (owner.GetCircle(currentFleet.point, 1).Contains(point) && data.planet.faction != Controller.playFaction && data.planet.FortCount() > 0)
                        {
                            yield return StartCoroutine(IAttackCheck(data.planet));
                        }
                    }
                    else
                    {
                        // A planet without a fleet is a move target only for a player fleet that
                        // has no pending undo and has not finished acting.
                        if (currentFleet.faction == Controller.playFaction && !owner.CheckPoint(currentFleet.moveBackPoint) && !currentFleet.actOver)
                        {
                            // The player can only move onto a planet that is its own, a friend's,
                            // or has no forts left.
                            if (data.planet.faction == Controller.playFaction || player.CheckFriend(data.planet.faction) || data.planet.FortCount() == 0)
                            {
                                // The point must be in the fleet's move range and the fleet must
                                // not be asleep. Otherwise the click falls through to opening the
                                // planet.
                                if (owner.GetMoveRange(currentFleet).ContainsKey(point) && !currentFleet.isSleep)
                                {
                                    // Input is blocked and the act panel slides out while
                                    // IMovePath animates the move. Afterwards firstCheck lets
                                    // ISelectFleet show the moved fleet at its new point.
                                    inState = false;
                                    StartCoroutine(FleetActButtonsOut());
                                    yield return StartCoroutine(owner.IMovePath(currentFleet, point));
                                    firstCheck = true;
                                    inState = true;
                                    yield return StartCoroutine(ISelectFleet());
                                    yield break;
                                }
                            }
                        }
                        // Any other click on a planet opens planet management with this fleet as
                        // backFleet.
                        yield return StartCoroutine(ISelectPlanet());
                    }
                }
                else if (data.planet == null && data.fleet != null)
                {
                    // A fleet on an empty-planet point: the same attack and transfer rules apply,
                    // otherwise that fleet becomes the selection.
                    if (attacking)
                    {
                        if (owner.GetCircle(currentFleet.point, 1).Contains(point) && data.fleet.faction != Controller.playFaction)
                        {
                            yield return StartCoroutine(IAttackCheck(data.fleet));
                        }
                    }
                    else if (transfering)
                    {
                        if (owner.GetCircle(currentFleet.point, 1).Contains(point) && data.fleet.faction == Controller.playFaction)
                        {
                            yield return StartCoroutine(ITransfer(data.fleet));
                        }
                    }
                    else if (currentFleet.faction != Controller.playFaction || !owner.CheckPoint(currentFleet.moveBackPoint) || currentFleet.actOver)
                    {
                        yield return StartCoroutine(ISelectFleet());
                    }
                }
                else
                {
                    // A click on an empty point while not targeting either moves the current fleet
                    // there, under the same conditions as moving onto a planet, or deselects and
                    // returns to the main state.
                    if (!attacking && !transfering)
                    {
                        if (currentFleet.faction == Controller.playFaction && !owner.CheckPoint(currentFleet.moveBackPoint) && !currentFleet.actOver && owner.GetMoveRange(currentFleet).ContainsKey(point) && !currentFleet.isSleep)
                        {
                            inState = false;
                            StartCoroutine(FleetActButtonsOut());
                            yield return StartCoroutine(owner.IMovePath(currentFleet, point));
                            firstCheck = true;
                            inState = true;
                            yield return StartCoroutine(ISelectFleet());
                        }
                        else
                        {
                            inState = false;
                            currentFleet = null;
                            owner.ChangeState<StrategyMainState>();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the transfer screen between the current fleet (left side) and a friendly adjacent
    /// fleet (right side). The transfer cancel panel slides out before the state change.
    /// </summary>
    IEnumerator ITransfer(Fleet targetFleet)
    {
        RemoveAllListeners();
        owner.transferCtrl.left = currentFleet;
        owner.transferCtrl.right = targetFleet;
        inState = false;
        owner.ClearGrid();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        StartCoroutine(DownUIDown());
        yield return StartCoroutine(TransferCancelButtonsOut());
        owner.backFleet = currentFleet;
        owner.ChangeState<StrategyTransferState>();
    }

    /// <summary>
    /// Cancel from the act or other-fleet panel. It clears the selection with the (-1, -1) point,
    /// which CheckPoint is expected to reject, and returns to the main map state.
    /// </summary>
    void FleetCancel()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        inState = false;
        RemoveAllListeners();
        currentFleet = null;
        owner.selectPoint = new Point(-1, -1);
        owner.ChangeState<StrategyMainState>();
    }

    /// <summary>
    /// Builds the battle or diplomacy prompt for an attack on a fleet. A target that is an enemy of
    /// the player, or has faction id 0, gets a battle prompt; any other target gets a diplomacy
    /// prompt. BattleController statics are filled here and read later by GoBattle,
    /// GoBattleWithAid, AutoBattle and AutoBack.
    /// </summary>
    IEnumerator IAttackCheck(Fleet defenceFleet)
    {
        RemoveAllListeners();
        inState = false;
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(defenceFleet.faction);
        StrategyPoint data = owner.GetStrategyPoint(defenceFleet.point);
        Commander defenceCo = Informations.Instance.GetCommander(defenceFleet.commander);
        owner.ClearGrid();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return StartCoroutine(AttackCancelButtonsOut());
        // Only enemies or faction id 0 can be fought directly. Everything else goes to the
        // diplomacy prompt below.
        if (player.Enemies.Contains(defenceFleet.faction) || defenceFleet.faction == 0)
        {
            BattleController.attackFleet = currentFleet;
            BattleController.defenceFleet = defenceFleet;
            if (data.planet != null)
            {
                // A fleet parked on a planet carries that planet's id into the battle. Open space
                // uses planet id 0.
                BattleController.planetId = data.planet.id;
            }
            else
            {
                BattleController.planetId = 0;
            }
            // Aid slots are reset, so that nothing from an earlier prompt carries over.
            BattleController.attackAidFleet = null;
            BattleController.defenceAidFleet = null;
            aidFleets.Clear();
            // Aid comes from fleets within radius 4 of the defender. The attacker's own point is
            // removed so that the attacker cannot be listed as its own aid.
            List<Point> points = owner.GetCircle(defenceFleet.point, 4);
            points.Remove(currentFleet.point);
            for (int i = points.Count - 1; i >= 0; i--)
            {
                if (owner.GetStrategyPoint(points[i]).fleet != null)
                {
                    Fleet aidFleet = owner.GetStrategyPoint(points[i]).fleet;
                    // A defender helper must belong to the defender's faction, or be a friend of
                    // the defender and not of the player. A fleet friendly to both sides helps
                    // neither.
                    if (aidFleet.faction == defenceFleet.faction || (faction.CheckFriend(aidFleet.faction) && !player.CheckFriend(aidFleet.faction)))
                    {
                        // Only the single strongest defender helper is kept. A later fleet must
                        // have strictly greater TotalPower to replace the current one, so on ties
                        // the fleet found first in this reverse walk stays.
                        if (BattleController.defenceAidFleet != null && aidFleet.TotalPower > BattleController.defenceAidFleet.TotalPower)
                        {
                            BattleController.defenceAidFleet = aidFleet;
                        }
                        else if (BattleController.defenceAidFleet == null)
                        {
                            BattleController.defenceAidFleet = aidFleet;
                        }
                    }
                    else if (aidFleet.faction == Controller.playFaction || player.CheckFriend(aidFleet.faction))
                    {
                        aidFleets.Add(aidFleet);
                    }
                }
            }
            // Prompt text is built from menu ids, filled in with the player's leader title, the
            // target faction's name and the defending commander's name.
            string talk = LanguageCollect.Instance.GetMenuName(2239, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(defenceCo.name));
            // Option 0 is the fixed entry 2255. Options 1 and up are the aid commanders' names, in
            // aidFleets order.
            List<int> aidTexts = new List<int>();
            if (aidFleets.Count > 0)
            {
                talk += LanguageCollect.Instance.GetMenuName(2244);
                aidTexts.Add(2255);
                for (int i = 0; i < aidFleets.Count; i++)
                {
                    aidTexts.Add(Informations.Instance.GetCommander(aidFleets[i].commander).name);
                }
                // Waits for the dialogue to finish appearing before binding buttons, so that
                // clicks during its entry have no handlers.
                yield return StartCoroutine(owner.dialogueCtrl.SelectOptionThreeButton(currentFleet.commander, talk, 1860, 4073, 1830, aidTexts));
                // Each option selects itself in the dialogue, and each aid option also pans the
                // camera to that aid fleet. option is copied per iteration for the closure.
                for (int i = 0; i < aidTexts.Count; i++)
                {
                    int option = i;
                    owner.dialogueCtrl.selectOptionButtons[option].onClick.AddListener(() =>
                    {
                        owner.dialogueCtrl.Select(option);
                        if (option > 0)
                        {
                            owner.SetCam(owner.PointtoPos(aidFleets[option - 1].point));
                        }
                    });
                }
                owner.dialogueCtrl.okButton.onClick.AddListener(() =>
                {
                    StartCoroutine(GoBattleWithAid());
                });
                owner.dialogueCtrl.checkButton.onClick.AddListener(() =>
                {
                    // The check button passes the option selected at the moment it is pressed,
                    // which AutoBattleWithAid later reads.
                    StartCoroutine(AutoBattleWithAidCheck(owner.dialogueCtrl.selectOrder));
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
                {
                    StartCoroutine(NoBattle());
                });
            }
            else
            {
                yield return StartCoroutine(owner.dialogueCtrl.TalkThreeButton(currentFleet.commander, talk, 1860, 4073, 1830));
                owner.dialogueCtrl.okButton.onClick.AddListener(() =>
                {
                    StartCoroutine(GoBattle());
                });
                owner.dialogueCtrl.checkButton.onClick.AddListener(() =>
                {
                    StartCoroutine(AutoBattleCheck());
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
                {
                    StartCoroutine(NoBattle());
                });
            }
            // Marks the prompt as open for Update's right-click cancel. The coroutine waits until
            // a handler clears the flag.
            battleCheck = true;
            yield return new WaitUntil(() => !battleCheck);
        }
        else
        {
            // Non-hostile target: the diplomacy screen is aimed at the player's suzerain if there
            // is one (suzerain > 0), and otherwise at the target's faction. The prompt text
            // differs between the two cases.
            string talk = "";
            if (player.suzerain > 0)
            {
                owner.diplomacyCtrl.target = player.suzerain;
                talk += LanguageCollect.Instance.GetMenuName(2195, LanguageCollect.Instance.GetMenuName(faction.name));
            }
            else
            {
                owner.diplomacyCtrl.target = faction.id;
                talk = LanguageCollect.Instance.GetMenuName(2194, LanguageCollect.Instance.GetMenuName(faction.name));
            }
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(currentFleet.commander, talk, 1974, 1830));
            owner.dialogueCtrl.okButton.onClick.AddListener(() =>
            {
                StartCoroutine(GoDiplomacy());
            });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
            {
                StartCoroutine(NoDiplomacy());
            });
            // Unlike the battle branch, this branch does not wait here. NoDiplomacy or GoDiplomacy
            // continue the flow.
            diplomacyCheck = true;
        }
    }

    /// <summary>
    /// Planet version of the attack prompt. The defender shown is the planet faction's leader and
    /// there is no defending fleet. Aid options are capped at three, and the defender helper is
    /// chosen by power weighted by distance.
    /// </summary>
    IEnumerator IAttackCheck(Planet planet)
    {
        // Camera control is taken from the player and the view is centred on the target while the
        // prompt is open.
        owner.isCamControll = false;
        owner.SetCam(owner.PointtoPos(owner.selectPoint));
        RemoveAllListeners();
        inState = false;
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(planet.faction);
        StrategyPoint data = owner.GetStrategyPoint(planet.point);
        Commander defenceCo = Informations.Instance.GetCommander(faction.leader);
        owner.ClearGrid();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return StartCoroutine(AttackCancelButtonsOut());
        if (player.Enemies.Contains(planet.faction) || planet.faction == 0)
        {
            BattleController.attackFleet = currentFleet;
            // A null defenceFleet is how later code (GoBattle, AutoBattle, AutoBack) tells a
            // planet battle from a fleet battle.
            BattleController.defenceFleet = null;
            if (data.planet != null)
            {
                BattleController.planetId = data.planet.id;
            }
            else
            {
                BattleController.planetId = 0;
            }
            BattleController.attackAidFleet = null;
            BattleController.defenceAidFleet = null;
            aidFleets.Clear();
            List<Point> points = owner.GetCircle(planet.point, 4);
            points.Remove(currentFleet.point);
            for (int i = points.Count - 1; i >= 0; i--)
            {
                if (owner.GetStrategyPoint(points[i]).fleet != null)
                {
                    Fleet aidFleet = owner.GetStrategyPoint(points[i]).fleet;
                    if (aidFleet.faction == Controller.playFaction || player.CheckFriend(aidFleet.faction))
                    {
                        aidFleets.Add(aidFleet);
                    }
                }
            }
            // Trims player aid options to three by dropping random entries. Example: five
            // candidates lose two random ones. A cancelled and reopened prompt may therefore show
            // a different set.
            while (aidFleets.Count > 3)
            {
                aidFleets.RemoveAt(Random.Range(0, aidFleets.Count));
            }
            // The defender helper must score above 0 to be chosen at all.
            int defenceAidFleetValue = 0;
            points = owner.GetCircle(planet.point, 4);
            points.Remove(currentFleet.point);
            for (int i = points.Count - 1; i >= 0; i--)
            {
                if (owner.GetStrategyPoint(points[i]).fleet != null)
                {
                    Fleet aidFleet = owner.GetStrategyPoint(points[i]).fleet;
                    if (aidFleet.faction == planet.faction || (faction.CheckFriend(aidFleet.faction) && !player.CheckFriend(aidFleet.faction)))
                    {
                        // Score is TotalPower * (11 - distance) * 0.1, truncated. Example: power
                        // 1000 at distance 3 scores 800, and at distance 1 scores 1000, so closer
                        // fleets are preferred at equal power.
                        int value = (int)(aidFleet.TotalPower * (11 - planet.point.Distance(aidFleet.point)) * 0.1);
                        if (value > defenceAidFleetValue)
                        {
                            defenceAidFleetValue = value;
                            BattleController.defenceAidFleet = aidFleet;
                        }
                    }
                }
            }
            string talk = LanguageCollect.Instance.GetMenuName(2240, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
            List<int> aidTexts = new List<int>();
            if (aidFleets.Count > 0)
            {
                // Adds a separating space before the aid sentence when the language setting is
                // "EN".
                if (Controller.languageSelect == "EN")
                {
                    talk += " ";
                }
                // Exactly one aid fleet uses text 2516. Two or more use 2517.
                if (aidFleets.Count == 1)
                {
                    talk += LanguageCollect.Instance.GetMenuName(2516);
                }
                else
                {
                    talk += LanguageCollect.Instance.GetMenuName(2517);
                }
                aidTexts.Add(2255);
                for (int i = 0; i < aidFleets.Count; i++)
                {
                    aidTexts.Add(Informations.Instance.GetCommander(aidFleets[i].commander).name);
                }
                yield return StartCoroutine(owner.dialogueCtrl.SelectOptionThreeButton(currentFleet.commander, talk, 1860, 4073, 1830, aidTexts));
                for (int i = 0; i < aidTexts.Count; i++)
                {
                    int option = i;
                    owner.dialogueCtrl.selectOptionButtons[option].onClick.AddListener(() =>
                    {
                        owner.dialogueCtrl.Select(option);
                        if (option > 0)
                        {
                            owner.SetCam(owner.PointtoPos(aidFleets[option - 1].point));
                        }
                    });
                }
                owner.dialogueCtrl.okButton.onClick.AddListener(() =>
                {
                    StartCoroutine(GoBattleWithAid());
                });
                owner.dialogueCtrl.checkButton.onClick.AddListener(() =>
                {
                    StartCoroutine(AutoBattleWithAidCheck(owner.dialogueCtrl.selectOrder));
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
                {
                    StartCoroutine(NoBattle());
                });
            }
            else
            {
                yield return StartCoroutine(owner.dialogueCtrl.TalkThreeButton(currentFleet.commander, talk, 1860, 4073, 1830));
                owner.dialogueCtrl.okButton.onClick.AddListener(() =>
                {
                    StartCoroutine(GoBattle());
                });
                owner.dialogueCtrl.checkButton.onClick.AddListener(() =>
                {
                    StartCoroutine(AutoBattleCheck());
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
                {
                    StartCoroutine(NoBattle());
                });
            }
            battleCheck = true;
            yield return new WaitUntil(() => !battleCheck);
        }
        else
        {
            string talk = "";
            if (player.suzerain > 0)
            {
                owner.diplomacyCtrl.target = player.suzerain;
                talk += LanguageCollect.Instance.GetMenuName(2195, LanguageCollect.Instance.GetMenuName(faction.name));
            }
            else
            {
                owner.diplomacyCtrl.target = faction.id;
                talk = LanguageCollect.Instance.GetMenuName(2194, LanguageCollect.Instance.GetMenuName(faction.name));
            }
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(currentFleet.commander, talk, 1974, 1830));
            owner.dialogueCtrl.okButton.onClick.AddListener(() =>
            {
                StartCoroutine(GoDiplomacy());
            });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
            {
                StartCoroutine(NoDiplomacy());
            });
            diplomacyCheck = true;
        }
    }

    /// <summary>
    /// Starts a manually fought battle with no aid, or with aid already settled. It sets
    /// BattleController.systemId and noPlanetFleetType, bumps the matching war counter, moves the
    /// camera to the fight and passes "Battle" to the fade-out.
    /// </summary>
    IEnumerator GoBattle()
    {
        // All prompt flags are cleared so that Update cannot fire a cancel once the battle begins.
        diplomacyCheck = false;
        battleCheck = false;
        inState = false;
        RemoveTalkListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        string talk = "";
        // The closing line names the defending commander for a fleet battle, or the planet for a
        // planet battle.
        if (BattleController.defenceFleet != null)
        {
            talk = LanguageCollect.Instance.GetMenuName(2241, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.defenceFleet.commander).name));
        }
        else
        {
            talk = LanguageCollect.Instance.GetMenuName(2242, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
        }
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(currentFleet.commander, talk));
        // Selection is cleared, and every panel this state uses slides out while the camera moves.
        owner.selectPoint = new Point(-1, -1);
        StartCoroutine(DownUIDown());
        StartCoroutine(MissionUIOut());
        StartCoroutine(FleetActButtonsOut());
        StartCoroutine(OtherFleetButtonsOut());
        StartCoroutine(AttackCancelButtonsOut());
        StartCoroutine(ICaptureButtonsOut());
        var p = BattleController.attackFleet.point;
        // Fleet battle: the system comes from the defender's point and noPlanetFleetType is 0.
        // Planet battle: systemId is the planet id and noPlanetFleetType is 1.
        if (BattleController.defenceFleet != null)
        {
            BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
            BattleController.noPlanetFleetType = 0;
            p = BattleController.defenceFleet.point;
        }
        else
        {
            BattleController.systemId = BattleController.planetId;
            BattleController.noPlanetFleetType = 1;
            p = Informations.Instance.GetPlanet(BattleController.planetId).point;
        }
        // War counters are indexed from 1. A planet battle counts against planetWarCount[planetId
        // - 1]; otherwise spaceWarCount[systemId - 1] is used.
        if (BattleController.planetId > 0)
        {
            Informations.Instance.planetWarCount[BattleController.planetId - 1]++;
        }
        else
        {
            Informations.Instance.spaceWarCount[BattleController.systemId - 1]++;
        }
        owner.SetCam(owner.PointtoPos(p));
        // Short pause after centring the camera, before the war camera move begins.
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(owner.ICameraGoToWar());
        owner.fadeOut.SetLevelName("Battle");
    }

    /// <summary>
    /// Battle start used when the prompt offered aid. First, if an aid option was picked, it
    /// decides whether that fleet joins, plays the reply and adjusts relations. Then it continues
    /// exactly like GoBattle.
    /// </summary>
    IEnumerator GoBattleWithAid()
    {
        diplomacyCheck = false;
        battleCheck = false;
        inState = false;
        RemoveTalkListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        // selectOrder 0 is the no-aid entry. Above 0, it indexes aidFleets from 1.
        if (owner.dialogueCtrl.selectOrder > 0)
        {
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            string aidSpeak = "";
            string aidSpeak2 = "";
            Fleet selectFleet = aidFleets[owner.dialogueCtrl.selectOrder - 1];
            Faction aidFaction = Informations.Instance.GetFaction(selectFleet.faction);
            int backFaction = 0;
            int dis = 0;
            // dis counts the points between the aid fleet and the target. Example: a fleet next to
            // the target has distance 1, so dis is 0; at distance 4, dis is 3.
            if (BattleController.defenceFleet != null)
            {
                backFaction = BattleController.defenceFleet.faction;
                dis = selectFleet.point.Distance(BattleController.defenceFleet.point) - 1;
            }
            else
            {
                backFaction = Informations.Instance.GetPlanet(BattleController.planetId).faction;
                dis = selectFleet.point.Distance(Informations.Instance.GetPlanet(BattleController.planetId).point) - 1;
            }
            // The player's own fleets always join. Only the reply text changes with dis: 0,
            // exactly 1, or more.
            if (selectFleet.faction == Controller.playFaction)
            {
                if (dis == 0)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2251);
                }
                else if (dis == 1)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2518, dis.ToString());
                }
                else
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2519, dis.ToString());
                }
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, aidSpeak, null, false));
                BattleController.attackAidFleet = selectFleet;
            }
            else if (aidFaction.CheckFriend(backFaction))
            {
                // An ally whose faction is friendly with the defender's faction refuses.
                // attackAidFleet stays null from the prompt setup and relations are unchanged.
                aidSpeak = LanguageCollect.Instance.GetMenuName(2245);
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, aidSpeak, null, false));
            }
            else if (player.suzerain == selectFleet.faction)
            {
                // The player's suzerain joins, and relations with it improve by 5.
                if (dis == 0)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2246);
                }
                else if (dis == 1)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2520, dis.ToString());
                }
                else
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2521, dis.ToString());
                }
                aidSpeak2 = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(aidFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, aidSpeak, null, false));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, null, false));
                BattleController.attackAidFleet = selectFleet;
                player.ModifyRelation(selectFleet.faction, 5);
            }
            else if (aidFaction.suzerain == Controller.playFaction)
            {
                // A vassal of the player joins, and relations with it improve by 5.
                if (dis == 0)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2247, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                }
                else if (dis == 1)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2522, LanguageCollect.Instance.GetMenuName(player.leaderTitle), dis.ToString());
                }
                else
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2523, LanguageCollect.Instance.GetMenuName(player.leaderTitle), dis.ToString());
                }
                aidSpeak2 = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(aidFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander,aidSpeak, null, false));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, null, false));
                BattleController.attackAidFleet = selectFleet;
                player.ModifyRelation(selectFleet.faction, 5);
            }
            else if (player.prestige * 0.1f + player.relationTable[selectFleet.faction] >= 100)
            {
                // Any other ally joins when prestige * 0.1 plus its relation reaches 100. Example:
                // prestige 400 and relation 60 give 40 + 60 = 100, so it joins and relations
                // improve by 5.
                if (dis == 0)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2248);
                }
                else if (dis == 1)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(1726, dis.ToString());
                }
                else
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(1727, dis.ToString());
                }
                aidSpeak2 = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(aidFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, aidSpeak, null, false));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, null, false));
                BattleController.attackAidFleet = selectFleet;
                player.ModifyRelation(selectFleet.faction, 5);
            }
            else
            {
                // Otherwise the ally refuses, no aid is set, and relations with it drop by 5.
                aidSpeak = LanguageCollect.Instance.GetMenuName(2249, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                aidSpeak2 = LanguageCollect.Instance.GetMenuName(2079, LanguageCollect.Instance.GetMenuName(aidFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, aidSpeak, null, false));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, null, false));
                BattleController.attackAidFleet = null;
                player.ModifyRelation(selectFleet.faction, -5);
            }
        }
        // From here the steps match GoBattle. The helper's choices above only change
        // attackAidFleet and relations.
        string talk = "";
        if (BattleController.defenceFleet != null)
        {
            talk = LanguageCollect.Instance.GetMenuName(2241, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.defenceFleet.commander).name));
        }
        else
        {
            talk = LanguageCollect.Instance.GetMenuName(2242, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
        }
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(currentFleet.commander, talk));
        owner.selectPoint = new Point(-1, -1);
        StartCoroutine(DownUIDown());
        StartCoroutine(MissionUIOut());
        StartCoroutine(FleetActButtonsOut());
        StartCoroutine(OtherFleetButtonsOut());
        StartCoroutine(AttackCancelButtonsOut());
        StartCoroutine(ICaptureButtonsOut());
        var p = BattleController.attackFleet.point;
        if (BattleController.defenceFleet != null)
        {
            BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
            BattleController.noPlanetFleetType = 0;
            p = BattleController.defenceFleet.point;
        }
        else
        {
            BattleController.systemId = BattleController.planetId;
            BattleController.noPlanetFleetType = 1;
            p = Informations.Instance.GetPlanet(BattleController.planetId).point;
        }
        if (BattleController.planetId > 0)
        {
            Informations.Instance.planetWarCount[BattleController.planetId - 1]++;
        }
        else
        {
            Informations.Instance.spaceWarCount[BattleController.systemId - 1]++;
        }
        owner.SetCam(owner.PointtoPos(p));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(owner.ICameraGoToWar());
        owner.fadeOut.SetLevelName("Battle");
    }

    /// <summary>
    /// Confirmation step before an auto-resolved battle without aid. OK runs AutoBattle; cancel
    /// runs AutoBack, which reopens the attack prompt.
    /// </summary>
    IEnumerator AutoBattleCheck()
    {
        // Clearing battleCheck hands Update's right-click over to battleAutoBack for this
        // confirmation.
        battleCheck = false;
        RemoveTalkListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        string leaderTitle = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(Controller.playFaction).leaderTitle);
        string talk = LanguageCollect.Instance.GetMenuName(4074, leaderTitle);
        yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(currentFleet.commander, talk, 1829, 1830));
        owner.dialogueCtrl.okButton.onClick.AddListener(() =>
        {
            StartCoroutine(AutoBattle());
        });
        owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
        {
            StartCoroutine(AutoBack());
        });
        battleAutoBack = true;
        yield return new WaitUntil(() => !battleAutoBack);
    }

    /// <summary>
    /// Same confirmation as AutoBattleCheck, carrying the aid option chosen on the previous prompt.
    /// </summary>
    IEnumerator AutoBattleWithAidCheck(int order)
    {
        battleCheck = false;
        RemoveTalkListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        string leaderTitle = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(Controller.playFaction).leaderTitle);
        string talk = LanguageCollect.Instance.GetMenuName(4074, leaderTitle);
        yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(currentFleet.commander, talk, 1829, 1830));
        owner.dialogueCtrl.okButton.onClick.AddListener(() =>
        {
            StartCoroutine(AutoBattleWithAid(order));
        });
        owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
        {
            StartCoroutine(AutoBack());
        });
        battleAutoBack = true;
        yield return new WaitUntil(() => !battleAutoBack);
    }

    /// <summary>
    /// Resolves the battle without the battle scene. It sets the same BattleController fields and
    /// war counters as GoBattle, calls owner.autoCtrl.AutoBattle, plays a short lunge toward the
    /// target, shows a line picked by the result, stores a BattleReport and returns to the main map
    /// state.
    /// </summary>
    IEnumerator AutoBattle()
    {
        battleAutoBack = false;
        RemoveTalkListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.1f);
        // pos1 is the attacker's start. pos2 defaults to the same spot and is replaced by the
        // defender fleet's or planet's position.
        var pos1 = BattleController.attackFleet.controller.transform.localPosition;
        var pos2 = BattleController.attackFleet.controller.transform.localPosition;
        Planet planet = null;
        if (BattleController.defenceFleet != null)
        {
            pos2 = BattleController.defenceFleet.controller.transform.localPosition;
        }
        else if (BattleController.planetId > 0)
        {
            planet = Informations.Instance.GetPlanet(BattleController.planetId);
            pos2 = planet.controller.transform.localPosition;
        }
        if (BattleController.defenceFleet != null)
        {
            BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
            BattleController.noPlanetFleetType = 0;
        }
        else
        {
            BattleController.systemId = BattleController.planetId;
            BattleController.noPlanetFleetType = 1;
        }
        if (BattleController.planetId > 0)
        {
            Informations.Instance.planetWarCount[BattleController.planetId - 1]++;
        }
        else
        {
            Informations.Instance.spaceWarCount[BattleController.systemId - 1]++;
        }
        // The returned result drives both the animation and the closing line. planet is null for a
        // fleet battle.
        int result = owner.autoCtrl.AutoBattle(BattleController.attackFleet, BattleController.defenceFleet, BattleController.attackAidFleet, BattleController.defenceAidFleet, planet);
        // The attacker moves onto the target. For results above 0 it moves back to its start
        // afterwards; for result 0 it stays at the target position.
        BattleController.attackFleet.controller.transform.MoveToLocal(pos2, 0.2f);
        yield return new WaitForSeconds(0.3f);
        if (result > 0)
        {
            BattleController.attackFleet.controller.transform.MoveToLocal(pos1, 0.2f);
            yield return new WaitForSeconds(0.2f);
        }
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
        // Results 0, 2 and 1 each have their own line. Any other value shows no line.
        if (result == 0)
        {
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName(4078, leaderTitle)));
        }
        else if (result == 2)
        {
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName(4081, leaderTitle)));
        }
        else if (result == 1)
        {
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName(4079, leaderTitle)));
        }
        // The report is left in Informations.Instance.battleReport for later code to read, with
        // the same fields the BattleController statics held.
        Informations.Instance.battleReport = new BattleReport()
        {
            attackFleet = BattleController.attackFleet,
            defenceFleet = BattleController.defenceFleet,
            attackAidFleet = BattleController.attackAidFleet,
            defenceAidFleet = BattleController.defenceAidFleet,
            planetId = BattleController.planetId,
            result = result,
            noPlanetFleetType = BattleController.noPlanetFleetType
        };
        // Selection is cleared before leaving, so that the main state starts with nothing
        // selected.
        currentFleet = null;
        owner.selectPoint = new Point(-1, -1);
        owner.ChangeState<StrategyMainState>();
    }

    /// <summary>
    /// Auto-resolved battle with aid. It settles the chosen aid option with the same rules as
    /// GoBattleWithAid, then resolves exactly as AutoBattle does.
    /// </summary>
    IEnumerator AutoBattleWithAid(int order)
    {
        battleAutoBack = false;
        RemoveTalkListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        // order is the option captured when the check button was pressed. 0 means no aid was
        // picked.
        if (order > 0)
        {
            string aidSpeak = "";
            string aidSpeak2 = "";
            Fleet selectFleet = aidFleets[order - 1];
            Faction aidFaction = Informations.Instance.GetFaction(selectFleet.faction);
            int backFaction = 0;
            int dis = 0;
            if (BattleController.defenceFleet != null)
            {
                backFaction = BattleController.defenceFleet.faction;
                dis = selectFleet.point.Distance(BattleController.defenceFleet.point) - 1;
            }
            else
            {
                backFaction = Informations.Instance.GetPlanet(BattleController.planetId).faction;
                dis = selectFleet.point.Distance(Informations.Instance.GetPlanet(BattleController.planetId).point) - 1;
            }
            if (selectFleet.faction == Controller.playFaction)
            {
                if (dis == 0)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2251);
                }
                else if (dis == 1)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2518, dis.ToString());
                }
                else
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2519, dis.ToString());
                }
                // These calls pass true as the last TalkShort argument, where the manual battle
                // path passes false.
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, aidSpeak, null, true));
                BattleController.attackAidFleet = selectFleet;
            }
            else if (aidFaction.CheckFriend(backFaction))
            {
                aidSpeak = LanguageCollect.Instance.GetMenuName(2245);
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, aidSpeak, null, true));
            }
            else if (player.suzerain == selectFleet.faction)
            {
                if (dis == 0)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2246);
                }
                else if (dis == 1)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2520, dis.ToString());
                }
                else
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2521, dis.ToString());
                }
                aidSpeak2 = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(aidFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, aidSpeak, null, true));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, null, true));
                BattleController.attackAidFleet = selectFleet;
                player.ModifyRelation(selectFleet.faction, 5);
            }
            else if (aidFaction.suzerain == Controller.playFaction)
            {
                if (dis == 0)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2247, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                }
                else if (dis == 1)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2522, LanguageCollect.Instance.GetMenuName(player.leaderTitle), dis.ToString());
                }
                else
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2523, LanguageCollect.Instance.GetMenuName(player.leaderTitle), dis.ToString());
                }
                aidSpeak2 = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(aidFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, aidSpeak, null, true));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, null, true));
                BattleController.attackAidFleet = selectFleet;
                player.ModifyRelation(selectFleet.faction, 5);
            }
            else if (player.prestige * 0.1f + player.relationTable[selectFleet.faction] >= 100)
            {
                if (dis == 0)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(2248);
                }
                else if (dis == 1)
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(1726, dis.ToString());
                }
                else
                {
                    aidSpeak = LanguageCollect.Instance.GetMenuName(1727, dis.ToString());
                }
                aidSpeak2 = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(aidFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, aidSpeak, null, true));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, null, true));
                BattleController.attackAidFleet = selectFleet;
                player.ModifyRelation(selectFleet.faction, 5);
            }
            else
            {
                aidSpeak = LanguageCollect.Instance.GetMenuName(2249, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                aidSpeak2 = LanguageCollect.Instance.GetMenuName(2079, LanguageCollect.Instance.GetMenuName(aidFaction.name), "5");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, aidSpeak, null, true));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, null, true));
                BattleController.attackAidFleet = null;
                player.ModifyRelation(selectFleet.faction, -5);
            }
        }
        // From here on, the steps match AutoBattle apart from the extra commander line before
        // resolution.
        string talk = "";
        if (BattleController.defenceFleet != null)
        {
            talk = LanguageCollect.Instance.GetMenuName(2241, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.defenceFleet.commander).name));
        }
        else
        {
            talk = LanguageCollect.Instance.GetMenuName(2242, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
        }
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(currentFleet.commander, talk));
        var pos1 = BattleController.attackFleet.controller.transform.localPosition;
        var pos2 = BattleController.attackFleet.controller.transform.localPosition;
        Planet planet = null;
        if (BattleController.defenceFleet != null)
        {
            pos2 = BattleController.defenceFleet.controller.transform.localPosition;
        }
        else if (BattleController.planetId > 0)
        {
            planet = Informations.Instance.GetPlanet(BattleController.planetId);
            pos2 = planet.controller.transform.localPosition;
        }
        if (BattleController.defenceFleet != null)
        {
            BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
            BattleController.noPlanetFleetType = 0;
        }
        else
        {
            BattleController.systemId = BattleController.planetId;
            BattleController.noPlanetFleetType = 1;
        }
        if (BattleController.planetId > 0)
        {
            Informations.Instance.planetWarCount[BattleController.planetId - 1]++;
        }
        else
        {
            Informations.Instance.spaceWarCount[BattleController.systemId - 1]++;
        }
        int result = owner.autoCtrl.AutoBattle(BattleController.attackFleet, BattleController.defenceFleet, BattleController.attackAidFleet, BattleController.defenceAidFleet, planet);
        BattleController.attackFleet.controller.transform.MoveToLocal(pos2, 0.2f);
        yield return new WaitForSeconds(0.3f);
        if (result > 0)
        {
            BattleController.attackFleet.controller.transform.MoveToLocal(pos1, 0.2f);
            yield return new WaitForSeconds(0.2f);
        }
        string leaderTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
        if (result == 0)
        {
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName(4078, leaderTitle)));
        }
        else if (result == 2)
        {
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName(4081, leaderTitle)));
        }
        else if (result == 1)
        {
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName(4079, leaderTitle)));
        }
        Informations.Instance.battleReport = new BattleReport()
        {
            attackFleet = BattleController.attackFleet,
            defenceFleet = BattleController.defenceFleet,
            attackAidFleet = BattleController.attackAidFleet,
            defenceAidFleet = BattleController.defenceAidFleet,
            planetId = BattleController.planetId,
            result = result,
            noPlanetFleetType = BattleController.noPlanetFleetType
        };
        currentFleet = null;
        owner.selectPoint = new Point(-1, -1);
        owner.ChangeState<StrategyMainState>();
    }

    /// <summary>
    /// Cancels the auto-battle confirmation and reopens the attack prompt for the same target. Aid
    /// lists are rebuilt there. If there is neither a defending fleet nor a planet id above 0, no
    /// prompt opens.
    /// </summary>
    IEnumerator AutoBack()
    {
        battleAutoBack = false;
        RemoveTalkListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));
        if (BattleController.defenceFleet != null)
        {
            StartCoroutine(IAttackCheck(BattleController.defenceFleet));
        }
        else if (BattleController.planetId > 0)
        {
            Planet planet = Informations.Instance.GetPlanet(BattleController.planetId);
            StartCoroutine(IAttackCheck(planet));
        }
    }

    /// <summary>
    /// Declines the battle. It reselects the attacker's point and re-enters attack targeting.
    /// inState is set first because IFleetAttack only runs while it is true.
    /// </summary>
    IEnumerator NoBattle()
    {
        battleCheck = false;
        RemoveTalkListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));
        // currentFleet must still be set here; it is read for the point.
        owner.selectPoint = currentFleet.point;
        inState = true;
        yield return StartCoroutine(IFleetAttack());
    }

    /// <summary>
    /// Slides the lower strategy bar down and deactivates it. A bar that is already inactive is
    /// left as it is.
    /// </summary>
    IEnumerator DownUIDown()
    {
        if (owner.strategyDownUI.gameObject.activeSelf)
        {
            owner.strategyDownUI.AnchorTo(owner.downMenuTransformDown, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.strategyDownUI.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Slides the selected fleet's data card in from below. It then opens the action panel for a
    /// player fleet or the info/cancel panel for any other fleet, and keeps input blocked until
    /// both are in place.
    /// </summary>
    IEnumerator FleetDataIn(bool player)
    {
        if (currentFleet != null)
        {
            inState = false;
            // The card shows the fleet at owner.selectPoint, which ISelectFleet has just assigned
            // to currentFleet.
            Fleet fleet = owner.GetStrategyPoint(owner.selectPoint).fleet;
            owner.downUICtrl.selectFleetDataBack.anchoredPosition = owner.downMenuTransformDown;
            owner.downUICtrl.selectFleetDataBack.gameObject.SetActive(true);
            owner.downUICtrl.ShowSelectFleet(fleet);
            owner.downUICtrl.CheckFleetHead();
            owner.downUICtrl.selectFleetDataBack.AnchorTo(owner.downMenuTransformCenter, 0.2f);
            yield return new WaitForSeconds(0.2f);
            // The link element appears only for the player's own fleets.
            owner.downUICtrl.link.SetActive(player);
            if (player)
            {
                StartCoroutine(OtherFleetButtonsOut());
                yield return StartCoroutine(FleetActButtosIn());
            }
            else
            {
                StartCoroutine(FleetActButtonsOut());
                yield return StartCoroutine(OtherFleetButtonsIn());
            }
            inState = true;
        }
    }

    /// <summary>
    /// Slides the fleet data card out and hides its link. Does nothing if the card is not active.
    /// </summary>
    IEnumerator FleetDataOut()
    {
        if (owner.downUICtrl.selectFleetDataBack.gameObject.activeSelf)
        {
            owner.downUICtrl.link.SetActive(false);
            owner.downUICtrl.selectFleetDataBack.AnchorTo(owner.downMenuTransformDown, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.downUICtrl.selectFleetDataBack.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Slides the player's action panel in after closing the other middle panels. Button states are
    /// set by CheckFleetButtons before the slide. Handlers are bound only after the 0.2 second
    /// slide, so that clicks during the animation do nothing.
    /// </summary>
    IEnumerator FleetActButtosIn()
    {
        if (currentFleet != null)
        {
            inState = false;
            StartCoroutine(ICaptureButtonsOut());
            StartCoroutine(AttackCancelButtonsOut());
            StartCoroutine(TransferCancelButtonsOut());
            StartCoroutine(OtherFleetButtonsOut());
            // The dialogue mask is turned off so that the panel can be clicked.
            owner.dialogueCtrl.mask.SetActive(false);
            owner.fleetActBack.anchoredPosition = owner.middleMenuTransformRight;
            owner.fleetActBack.gameObject.SetActive(true);
            CheckFleetButtons();
            owner.fleetActBack.AnchorTo(owner.middleMenuTransformCenter, 0.2f);
            // Old handlers are dropped before the wait, so that stale listeners cannot fire during
            // the slide.
            RemoveAllListeners();
            yield return new WaitForSeconds(0.2f);
            owner.moveBackButton.onClick.AddListener(() =>
            {
                StartCoroutine(IMoveBack());
            });
            owner.attackButton.onClick.AddListener(() =>
            {
                StartCoroutine(IFleetAttack());
            });
            owner.transferButton.onClick.AddListener(() =>
            {
                StartCoroutine(IFleetTransfer());
            });
            owner.captureButton.onClick.AddListener(() =>
            {
                StartCoroutine(IFleetCapture());
            });
            owner.trainButton.onClick.AddListener(() =>
            {
                StartCoroutine(IFleetTrain());
            });
            owner.recruitButton.onClick.AddListener(() =>
            {
                StartCoroutine(IFleetRecruit());
            });
            owner.playerInfoButton.onClick.AddListener(() =>
            {
                StartCoroutine(IFleetInfo());
            });
            owner.restButton.onClick.AddListener(() =>
            {
                StartCoroutine(IFleetRest());
            });
            // Cancel, sleep and awake are plain methods and are bound directly rather than through
            // coroutines.
            owner.actCancelButton.onClick.AddListener(FleetCancel);
            owner.sleepButton.onClick.AddListener(FleetSleep);
            owner.awakeButton.onClick.AddListener(FleetAwake);
            // Input resumes only after all handlers are bound.
            inState = true;
        }
    }

    /// <summary>
    /// Slides the action panel to the right and hides it, if it is open.
    /// </summary>
    IEnumerator FleetActButtonsOut()
    {
        if (owner.fleetActBack.gameObject.activeSelf)
        {
            owner.fleetActBack.AnchorTo(owner.middleMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.fleetActBack.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Panel shown for fleets the player does not own: only info and cancel. Listeners are cleared
    /// before the slide and bound after it.
    /// </summary>
    IEnumerator OtherFleetButtonsIn()
    {
        if (currentFleet != null)
        {
            owner.dialogueCtrl.mask.SetActive(false);
            owner.otherFleetBack.anchoredPosition = owner.middleMenuTransformRight;
            owner.otherFleetBack.gameObject.SetActive(true);
            owner.otherFleetBack.AnchorTo(owner.middleMenuTransformCenter, 0.2f);
            owner.otherInfoButton.onClick.RemoveAllListeners();
            owner.otherCancelButton.onClick.RemoveAllListeners();
            yield return new WaitForSeconds(0.2f);
            owner.otherInfoButton.onClick.AddListener(() =>
            {
                StartCoroutine(IFleetInfo());
            });
            owner.otherCancelButton.onClick.AddListener(FleetCancel);
        }
    }

    IEnumerator OtherFleetButtonsOut()
    {
        if (owner.otherFleetBack.gameObject.activeSelf)
        {
            owner.otherFleetBack.AnchorTo(owner.middleMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.otherFleetBack.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Panel shown while picking an attack target, with a single cancel button wired to
    /// IAttackCancel after the slide.
    /// </summary>
    IEnumerator AttackCancelButtonsIn()
    {
        owner.fleetAttackCancelBack.anchoredPosition = owner.middleMenuTransformRight;
        owner.fleetAttackCancelBack.gameObject.SetActive(true);
        owner.fleetAttackCancelBack.AnchorTo(owner.middleMenuTransformCenter, 0.2f);
        owner.attackCancelButton.onClick.RemoveAllListeners();
        yield return new WaitForSeconds(0.2f);
        owner.attackCancelButton.onClick.AddListener(() =>
        {
            StartCoroutine(IAttackCancel());
        });
    }

    IEnumerator AttackCancelButtonsOut()
    {
        if (owner.fleetAttackCancelBack.gameObject.activeSelf)
        {
            owner.fleetAttackCancelBack.AnchorTo(owner.middleMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.fleetAttackCancelBack.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Panel shown while picking a transfer partner, with a single cancel button wired to
    /// ITransferCancel after the slide.
    /// </summary>
    IEnumerator TransferCancelButtonsIn()
    {
        if (currentFleet != null)
        {
            owner.fleetTransferCancelBack.anchoredPosition = owner.middleMenuTransformRight;
            owner.fleetTransferCancelBack.gameObject.SetActive(true);
            owner.fleetTransferCancelBack.AnchorTo(owner.middleMenuTransformCenter, 0.2f);
            owner.transferCancelButton.onClick.RemoveAllListeners();
            yield return new WaitForSeconds(0.2f);
            owner.transferCancelButton.onClick.AddListener(() =>
            {
                StartCoroutine(ITransferCancel());
            });
        }
    }

    IEnumerator TransferCancelButtonsOut()
    {
        if (owner.fleetTransferCancelBack.gameObject.activeSelf)
        {
            owner.fleetTransferCancelBack.AnchorTo(owner.middleMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.fleetTransferCancelBack.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the siege panel for the fleet at the selected point. It locks the camera on that point
    /// and shows only the siege methods the fleet can use.
    /// </summary>
    IEnumerator ICaptureButtonsIn()
    {
        if (currentFleet != null)
        {
            owner.isCamControll = false;
            owner.SetCam(owner.PointtoPos(owner.selectPoint));
            owner.fleetCaptureBack.anchoredPosition = owner.middleMenuTransformRight;
            owner.fleetCaptureBack.gameObject.SetActive(true);
            var fleet = owner.GetStrategyPoint(owner.selectPoint).fleet;
            // Assault and bombing need a positive total; nuclear and plague are flags on the
            // fleet.
            owner.captureAssaultBack.SetActive(fleet.TotalAssault > 0);
            owner.captureBombingBack.SetActive(fleet.TotalBombing > 0);
            owner.captureNuclearBack.SetActive(fleet.Nuclear);
            owner.capturePlagueBack.SetActive(fleet.Plague);
            owner.fleetCaptureBack.AnchorTo(owner.middleMenuTransformCenter, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.captureAssaultButton.onClick.RemoveAllListeners();
            owner.captureBombingButton.onClick.RemoveAllListeners();
            owner.captureCancelButton.onClick.RemoveAllListeners();
            owner.captureNuclearButton.onClick.RemoveAllListeners();
            owner.capturePlagueButton.onClick.RemoveAllListeners();
            // Each siege button passes its type to ICaptureResult: 1 assault, 2 bombing, 3
            // nuclear, 4 plague.
            owner.captureAssaultButton.onClick.AddListener(() =>
            {
                StartCoroutine(ICaptureResult(1));
            });
            owner.captureBombingButton.onClick.AddListener(() =>
            {
                StartCoroutine(ICaptureResult(2));
            });
            owner.captureCancelButton.onClick.AddListener(() =>
            {
                StartCoroutine(ICaptureCancel());
            });
            owner.captureNuclearButton.onClick.AddListener(() =>
            {
                StartCoroutine(ICaptureResult(3));
            });
            owner.capturePlagueButton.onClick.AddListener(() =>
            {
                StartCoroutine(ICaptureResult(4));
            });
        }
    }

    /// <summary>
    /// Slides the siege panel out, hides it, and only then hands camera control back to the player.
    /// </summary>
    IEnumerator ICaptureButtonsOut()
    {
        if (owner.fleetCaptureBack.gameObject.activeSelf)
        {
            owner.fleetCaptureBack.AnchorTo(owner.middleMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.fleetCaptureBack.gameObject.SetActive(false);
            // Camera control returns only if the panel was open. Other paths that locked the
            // camera must restore it themselves.
            owner.isCamControll = true;
        }
    }

    /// <summary>
    /// Carries out the chosen siege on the planet at owner.selectPoint, using the fleet at that
    /// point. The fleet's action ends, and then ICaptureSuccessCheck decides whether the planet
    /// falls.
    /// </summary>
    IEnumerator ICaptureResult(int type)
    {
        inState = false;
        RemoveAllListeners();
        // The dialogue mask blocks clicks on the map while the siege plays.
        owner.dialogueCtrl.mask.SetActive(true);
        yield return StartCoroutine(ICaptureButtonsOut());
        StrategyPoint sPoint = owner.GetStrategyPoint(owner.selectPoint);
        string bombingSpeak = "";
        string planetName = LanguageCollect.Instance.GetMenuName(sPoint.planet.name);
        // Each case plays a commander line and a sound, then waits for the planet's own coroutine
        // for that siege type. Nuclear and plague add a follow-up event line.
        switch (type)
        {
            case 1:
                bombingSpeak = LanguageCollect.Instance.GetMenuName(2196, planetName, sPoint.fleet.TotalAssault.ToString());
                SoundController.Instance.PlaySound("Effect/Siege/assault");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(sPoint.fleet.commander, bombingSpeak, null, false));
                yield return StartCoroutine(sPoint.planet.Asault(sPoint.fleet));
                break;
            case 2:
                bombingSpeak = LanguageCollect.Instance.GetMenuName(2197, planetName, sPoint.fleet.TotalBombing.ToString());
                SoundController.Instance.PlaySound("Effect/Siege/bombling");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(sPoint.fleet.commander, bombingSpeak, null, false));
                yield return StartCoroutine(sPoint.planet.Bombing(sPoint.fleet));
                break;
            case 3:
                bombingSpeak = LanguageCollect.Instance.GetMenuName(2198, planetName, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(Controller.playFaction).name));
                SoundController.Instance.PlaySound("Effect/Siege/nuclearBomb");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(sPoint.fleet.commander, bombingSpeak, null, false));
                yield return StartCoroutine(sPoint.planet.Nuclear(sPoint.fleet));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4387, planetName), null, false));
                break;
            case 4:
                bombingSpeak = LanguageCollect.Instance.GetMenuName(2199, planetName);
                SoundController.Instance.PlaySound("Effect/Siege/plague");
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(sPoint.fleet.commander, bombingSpeak, null, false));
                yield return StartCoroutine(sPoint.planet.Plague(sPoint.fleet));
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4388, planetName), null, false));
                break;
        }
        // The resource bar and the planet's display are refreshed, since the siege may have
        // changed both.
        owner.upUICtrl.ShowResource();
        sPoint.planet.controller.Show();
        // The sieging fleet is marked as done acting.
        FleetRest(sPoint.fleet);
        firstCheck = true;
        yield return StartCoroutine(ICaptureSuccessCheck());
    }

    /// <summary>
    /// Checks whether the planet at the selected point has fallen, and handles the results of a
    /// capture. Whatever the outcome, it clears the selection and returns to the main map state.
    /// </summary>
    IEnumerator ICaptureSuccessCheck()
    {
        StrategyPoint sPoint = owner.GetStrategyPoint(owner.selectPoint);
        Planet planet = sPoint.planet;
        Fleet fleet = sPoint.fleet;
        Faction faction = Informations.Instance.GetFaction(fleet.faction);
        // The planet falls when its defence is 0 or below. Otherwise the function just resets and
        // leaves.
        if (planet.defence <= 0)
        {
            // Ownership moves by removing the planet id from the old faction's list, adding it to
            // the capturer's list, and setting the planet's faction. The governor is cleared and
            // CaptureDiscontent is applied using the capturing fleet.
            int oldFaction = planet.faction;
            Informations.Instance.GetFaction(oldFaction).planets.Remove(planet.id);
            planet.governor = 0;
            faction.planets.Add(planet.id);
            planet.faction = fleet.faction;
            planet.CaptureDiscontent(fleet);
            // Planet visuals are rebuilt so that the new owner shows on the map.
            owner.CreatePlanets();
            SoundController.Instance.PlaySound("Effect/UI/battleWin");
            string s = LanguageCollect.Instance.GetMenuName(2151, LanguageCollect.Instance.GetMenuName(planet.name));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, s, null, false));
            Commander hei = Informations.Instance.GetCommander(fleet.commander);
            // A commander with talent 29 also takes gold. Random.Range with ints excludes the
            // maximum, so loot runs from 500 to 1999.
            if (hei.talent == 29)
            {
                int loot = Random.Range(500, 2000);
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, LanguageCollect.Instance.GetMenuName(2585), null, false));
                faction.gold += loot;
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2587, loot.ToString()), null, false));
            }
            owner.upUICtrl.ShowResource();
            // Each capture grants 10 commander experience, followed by level-up handling, which
            // may repeat.
            hei.GetCommanderExp(10);
            yield return StartCoroutine(CheckCommanderLevelUp(fleet.commander));
            // Planet id 40 triggers owner.ShenduFallEventCheck for the capturer. When the capturer
            // is faction 13 and towerHeavenTime is above 0, the mission history button is also
            // bound to IHistoryMissionUI.
            if (planet.id == 40)
            {
                yield return StartCoroutine(owner.ShenduFallEventCheck(fleet.faction));
                if (fleet.faction == 13 && Informations.Instance.towerHeavenTime > 0)
                {
                    owner.missionCtrl.historyButton.onClick.AddListener(() =>
                    {
                        StartCoroutine(IHistoryMissionUI());
                    });
                }
            }
            // The old owner may have lost its last planet; IFactionFallCheck handles that case.
            yield return StartCoroutine(IFactionFallCheck(fleet.faction, oldFaction));
            // Sets teachStepSuccess when Controller.teachStep is 4 and the player made the
            // capture.
            if (Controller.teachStep == 4 && !Informations.Instance.teachStepSuccess && fleet.faction == Controller.playFaction)
            {
                Informations.Instance.teachStepSuccess = true;
            }
        }
        // Reached whether or not the planet fell. The UI bars are reshown and the mask is lifted
        // before leaving.
        currentFleet = null;
        owner.selectPoint = new Point(-1, -1);
        owner.downUICtrl.Show();
        owner.upUICtrl.Show();
        owner.dialogueCtrl.mask.SetActive(false);
        owner.ChangeState<StrategyMainState>();
    }

    /// <summary>
    /// When the losing faction has no planets left and its active value is 1, runs the faction-fall
    /// result and then the prisoner queue.
    /// </summary>
    IEnumerator IFactionFallCheck(int winFaction, int defeatFaction)
    {
        Faction defeat = Informations.Instance.GetFaction(defeatFaction);
        if (defeat.planets.Count == 0 && defeat.active == 1)
        {
            yield return StartCoroutine(owner.IFactionFallResult(winFaction, defeatFaction, false));
            yield return StartCoroutine(PrisonerDeal());
        }
        owner.dialogueCtrl.mask.SetActive(false);
    }

    /// <summary>
    /// Levels the commander up as long as they are below 10 stars and NextExp is 0. Each level gets
    /// a counsellor line and a skill choice, and the function then calls itself, so several levels
    /// earned at once are handled one by one.
    /// </summary>
    IEnumerator CheckCommanderLevelUp(int co)
    {
        Commander commander = Informations.Instance.GetCommander(co);
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        // A star count of 10 ends the chain even if experience remains.
        if (commander.star < 10 && commander.NextExp == 0)
        {
            CommanderLevelUpReport report = commander.CommanderLevelUp();
            string levelUpSpeak = LanguageCollect.Instance.GetMenuName(2226, LanguageCollect.Instance.GetMenuName(commander.name), LanguageCollect.Instance.GetMenuName(faction.leaderTitle));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.GetCounsellor(), levelUpSpeak));
            yield return StartCoroutine(ILevelUpUIIn(report));
            yield return StartCoroutine(CheckCommanderLevelUp(co));
        }
    }

    /// <summary>
    /// Opens the level-up panel with three skill options. Each skill button marks its option; OK
    /// applies the marked skill. The coroutine waits until ILevelUpUIOut clears selectNewSkill.
    /// </summary>
    IEnumerator ILevelUpUIIn(CommanderLevelUpReport report)
    {
        owner.coLvUpCtrl.GetComponent<RectTransform>().anchoredPosition = owner.middleMenuTransformRight;
        owner.coLvUpCtrl.gameObject.SetActive(true);
        owner.coLvUpCtrl.Show(report);
        // Exactly three skill buttons are bound. j is copied so that each button passes its own
        // index.
        for (int i = 0; i < 3; i++)
        {
            int j = i;
            owner.coLvUpCtrl.skillButtons[j].onClick.RemoveAllListeners();
            owner.coLvUpCtrl.skillButtons[j].onClick.AddListener(() =>
            {
                StartCoroutine(SelectSkill(j));
            });
        }
        owner.coLvUpCtrl.okButton.onClick.RemoveAllListeners();
        owner.coLvUpCtrl.okButton.onClick.AddListener(() =>
        {
            StartCoroutine(GetSkill(report));
        });
        owner.coLvUpCtrl.GetComponent<RectTransform>().AnchorTo(owner.middleMenuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
        // The flag is set only after the slide finishes. The wait then holds the capture flow
        // until the panel closes.
        selectNewSkill = true;
        yield return new WaitUntil(() => !selectNewSkill);
    }

    /// <summary>
    /// Marks a skill option in the level-up panel after the click sound. It changes no commander
    /// data.
    /// </summary>
    IEnumerator SelectSkill(int order)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        owner.coLvUpCtrl.select = order;
        owner.coLvUpCtrl.ShowSelectSkill();
    }

    /// <summary>
    /// Gives the commander the marked new skill and closes the panel, which releases ILevelUpUIIn's
    /// wait.
    /// </summary>
    IEnumerator GetSkill(CommanderLevelUpReport report)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        Commander commander = Informations.Instance.GetCommander(report.commanderId);
        int skill = report.newSkills[owner.coLvUpCtrl.select];
        // Scans the nine skill slots in order. If the skill is already held, nothing changes;
        // otherwise it goes into the first empty slot (0). If all nine slots hold other skills,
        // nothing is added.
        for (int j = 0; j < 9; j++)
        {
            if (commander.skills[j] == skill)
            {
                break;
            }
            else if (commander.skills[j] == 0)
            {
                commander.skills[j] = skill;
                break;
            }
        }
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(ILevelUpUIOut());
    }

    /// <summary>
    /// Slides the level-up panel out and clears selectNewSkill. If the panel is not active, the
    /// flag stays set.
    /// </summary>
    IEnumerator ILevelUpUIOut()
    {
        if (owner.coLvUpCtrl.gameObject.activeSelf)
        {
            owner.coLvUpCtrl.GetComponent<RectTransform>().AnchorTo(owner.middleMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.coLvUpCtrl.gameObject.SetActive(false);
            selectNewSkill = false;
        }
    }

    /// <summary>
    /// Goes through the player's prisoners after a faction falls, showing each prisoner's line and
    /// then the prisoner panel. It waits on prisonerDeal until recruit, execute or release clears
    /// it.
    /// </summary>
    IEnumerator PrisonerDeal()
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        if (player.prisoners.Count > 0)
        {
            string talk = LanguageCollect.Instance.GetMenuName(2216, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), talk));
            // Walks the list backwards because each handler removes its prisoner from
            // player.prisoners. Walking backwards keeps the remaining indices valid.
            for (int i = player.prisoners.Count - 1; i >= 0; i--)
            {
                Commander prisoner = Informations.Instance.GetCommander(player.prisoners[i]);
                Commander leader = Informations.Instance.GetCommander(player.leader);
                string prisonerSpeak = "";
                // The prestige a prisoner requires is lowered by 100 for player faction 3 when
                // policy 18's learned value is 2.
                int dPrestige = prisoner.needPrestige;
                if (player.id == 3 && player.policyStatus[18].learned == 2)
                {
                    dPrestige = dPrestige - 100;
                }
                // Faction 15 ignores the prestige rule: the prisoner's line depends only on
                // whether species is 2.
                if (player.id == 15)
                {
                    if (prisoner.species == 2)
                    {
                        prisonerSpeak = LanguageCollect.Instance.GetMenuName(2148);
                    }
                    else
                    {
                        prisonerSpeak = LanguageCollect.Instance.GetMenuName(2147);
                    }
                }
                else if (leader.PersonalityDValue(player.prisoners[i]) >= 40)
                {
                    // A personality gap of 40 or more picks text 2146 regardless of prestige.
                    prisonerSpeak = LanguageCollect.Instance.GetMenuName(2146);
                }
                else if (player.prestige >= (leader.PersonalityDValue(player.prisoners[i]) * 5 + dPrestige))
                {
                    if (leader.PersonalityDValue(player.prisoners[i]) < 20)
                    {
                        prisonerSpeak = LanguageCollect.Instance.GetMenuName(2142, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                    }
                    else
                    {
                        prisonerSpeak = LanguageCollect.Instance.GetMenuName(2144, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                    }
                }
                else
                {
                    if (leader.PersonalityDValue(player.prisoners[i]) < 20)
                    {
                        prisonerSpeak = LanguageCollect.Instance.GetMenuName(2143, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                    }
                    else
                    {
                        prisonerSpeak = LanguageCollect.Instance.GetMenuName(2145, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                    }
                }
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(prisoner.id, prisonerSpeak, null, false));
                yield return StartCoroutine(IPrisonerUIIn(prisoner.id));
                // Holds here until one of the prisoner buttons finishes and clears the flag.
                prisonerDeal = true;
                yield return new WaitUntil(() => !prisonerDeal);
            }
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Shows the prisoner panel for commander co. It enables or disables recruit using the same
    /// rules as the lines in PrisonerDeal, so that a change to one must be made to both. All five
    /// buttons are rebound for this prisoner.
    /// </summary>
    IEnumerator IPrisonerUIIn(int co)
    {
        owner.prisonerCtrl.GetComponent<RectTransform>().anchoredPosition = owner.middleMenuTransformRight;
        owner.prisonerCtrl.gameObject.SetActive(true);
        owner.prisonerCtrl.Show(co);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        var commander = Informations.Instance.GetCommander(co);
        var leader = Informations.Instance.GetCommander(player.leader);
        int dPrestige = commander.needPrestige;
        if (player.id == 3 && player.policyStatus[18].learned == 2)
        {
            dPrestige = dPrestige - 100;
        }
        // Faction 15 may recruit only species 2. Other factions can recruit when the gap is below
        // 40 and prestige meets gap * 5 plus the required prestige.
        if (player.id == 15)
        {
            if (commander.species == 2)
            {
                owner.prisonerCtrl.recruitButton.GetComponent<TalkUIButton>().Enable(true);
                owner.prisonerCtrl.recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4511));
            }
            else
            {
                owner.prisonerCtrl.recruitButton.GetComponent<TalkUIButton>().Enable(false);
                owner.prisonerCtrl.recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4514));
            }
        }
        else if (leader.PersonalityDValue(co) >= 40)
        {
            owner.prisonerCtrl.recruitButton.GetComponent<TalkUIButton>().Enable(false);
            owner.prisonerCtrl.recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4513));
        }
        else if (player.prestige >= (leader.PersonalityDValue(co) * 5 + dPrestige))
        {
            owner.prisonerCtrl.recruitButton.GetComponent<TalkUIButton>().Enable(true);
            owner.prisonerCtrl.recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4511));
        }
        else
        {
            owner.prisonerCtrl.recruitButton.GetComponent<TalkUIButton>().Enable(false);
            owner.prisonerCtrl.recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4512));
        }
        // Listeners are cleared before binding, because the same panel is reused for each prisoner
        // in turn.
        owner.prisonerCtrl.skillButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.storyButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.recruitButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.executeButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.releaseButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.skillButton.onClick.AddListener(() =>
        {
            StartCoroutine(ISkillButton());
        });
        owner.prisonerCtrl.storyButton.onClick.AddListener(() =>
        {
            StartCoroutine(IStoryButton());
        });
        owner.prisonerCtrl.recruitButton.onClick.AddListener(() =>
        {
            StartCoroutine(IPrisonerRecruit(co));
        });
        owner.prisonerCtrl.executeButton.onClick.AddListener(() =>
        {
            StartCoroutine(IIPrisonerExecute(co));
        });
        owner.prisonerCtrl.releaseButton.onClick.AddListener(() =>
        {
            StartCoroutine(IIPrisonerRelease(co));
        });
        owner.prisonerCtrl.GetComponent<RectTransform>().AnchorTo(owner.middleMenuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
    }

    IEnumerator IPrisonerUIOut()
    {
        if (owner.prisonerCtrl.gameObject.activeSelf)
        {
            owner.prisonerCtrl.GetComponent<RectTransform>().AnchorTo(owner.middleMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.prisonerCtrl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Switches the prisoner panel to its skill page.
    /// </summary>
    IEnumerator ISkillButton()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        owner.prisonerCtrl.skillUI.SetActive(true);
        owner.prisonerCtrl.storyUI.SetActive(false);
    }

    /// <summary>
    /// Switches the prisoner panel to its story page.
    /// </summary>
    IEnumerator IStoryButton()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        owner.prisonerCtrl.skillUI.SetActive(false);
        owner.prisonerCtrl.storyUI.SetActive(true);
    }

    /// <summary>
    /// Recruits the prisoner. A new player fleet is created with this commander at point (-1, -1),
    /// and the commander is removed from the prisoners list. prisonerDeal is cleared so the queue
    /// moves on.
    /// </summary>
    IEnumerator IPrisonerRecruit(int co)
    {
        RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(IPrisonerUIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Fleet newFleet = new Fleet(Controller.playFaction, co, new Point(-1, -1), false);
        // lost = 1 keeps the new fleet out of number-key selection, which requires lost == 0.
        newFleet.lost = 1;
        player.fleets.Add(newFleet);
        player.prisoners.Remove(co);
        string recruitResultTalk = LanguageCollect.Instance.GetMenuName(2217, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(co).name));
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), recruitResultTalk, null, false));
        prisonerDeal = false;
        // Collections use index co - 1. The commander is recorded only if not yet collected and if
        // that index appears in Informations.commandnerArrays.
        int listc = co - 1;
        List<int> commandneArray = new List<int>(Informations.commandnerArrays);
        if (!Controller.commanderCollections[listc] && commandneArray.Contains(listc))
        {
            RecordController.GainCommanderCollection(listc);
        }
    }

    /// <summary>
    /// Executes the prisoner: removes them from the list, takes 20 prestige, shows the line and
    /// releases the queue.
    /// </summary>
    IEnumerator IIPrisonerExecute(int co)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        RemoveAllListeners();
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(IPrisonerUIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        player.prisoners.Remove(co);
        player.ModifyPrestige(-20);
        owner.upUICtrl.ShowResource();
        string talk = LanguageCollect.Instance.GetMenuName(2218, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(co).name), "20");
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), talk, null, false));
        prisonerDeal = false;
    }

    /// <summary>
    /// Releases the prisoner: they are added to Informations.Instance.RougeList, removed from the
    /// prisoners list, and the queue is released.
    /// </summary>
    IEnumerator IIPrisonerRelease(int co)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        RemoveAllListeners();
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(IPrisonerUIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Informations.Instance.RougeList.Add(co);
        player.prisoners.Remove(co);
        string talk = LanguageCollect.Instance.GetMenuName(2219, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(co).name));
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), talk, null, false));
        prisonerDeal = false;
    }

    /// <summary>
    /// Closes the siege panel and goes back to the fleet's normal panel. Camera control is restored
    /// even if the panel was already closed.
    /// </summary>
    IEnumerator ICaptureCancel()
    {
        RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return StartCoroutine(ICaptureButtonsOut());
        inState = true;
        owner.isCamControll = true;
        yield return StartCoroutine(ISelectFleet());
    }

    /// <summary>
    /// Hands the clicked planet to the planet management state. The top bar buttons, end-month
    /// button and mission arrows are re-enabled first, and manage is selected, with this fleet as
    /// backFleet.
    /// </summary>
    IEnumerator ISelectPlanet()
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(DownUIDown());
            owner.upUICtrl.policyButton.GetComponent<SelectButton>().Enable(true);
            owner.upUICtrl.diplomacyButton.GetComponent<SelectButton>().Enable(true);
            owner.upUICtrl.manageButton.GetComponent<SelectButton>().Enable(true);
            owner.upUICtrl.personnelButton.GetComponent<SelectButton>().Enable(true);
            owner.upUICtrl.systemButton.GetComponent<SelectButton>().Enable(true);
            owner.upUICtrl.clearButton.GetComponent<TalkUIButton>().Enable(true);
            owner.upUICtrl.saveButton.GetComponent<TalkUIButton>().Enable(true);
            owner.upUICtrl.loadButton.GetComponent<TalkUIButton>().Enable(true);
            owner.upUICtrl.exitButton.GetComponent<TalkUIButton>().Enable(true);
            owner.downUICtrl.endMonthButton.GetComponent<RightUIButton>().Enable(true);
            owner.missionCtrl.historyButton.GetComponent<ArrowLeftRightButton>().Enable(true);
            owner.missionCtrl.strategyButton.GetComponent<ArrowLeftRightButton>().Enable(true);
            owner.upUICtrl.manageButton.GetComponent<SelectButton>().Select();
            owner.backFleet = currentFleet;
            owner.ChangeState<StrategyPlanetManageState>();
        }
    }

    /// <summary>
    /// Shows the fleet at owner.selectPoint. It recentres the camera, brings up the lower bar if
    /// hidden, slides in the data card and panel, and draws the move grid for an awake fleet. It
    /// needs a non-null currentFleet and inState set; otherwise it only clears the grid.
    /// </summary>
    IEnumerator ISelectFleet()
    {
        owner.ClearGrid();
        if (currentFleet != null && inState)
        {
            inState = false;
            // currentFleet is re-read from the point, so after a move or undo it refers to the
            // fleet at its new position.
            currentFleet = owner.GetStrategyPoint(owner.selectPoint).fleet;
            bool player = currentFleet.faction == Controller.playFaction;
            yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(owner.selectPoint)));
            if (!owner.strategyDownUI.gameObject.activeSelf)
            {
                owner.strategyDownUI.anchoredPosition = owner.downMenuTransformDown;
                owner.strategyDownUI.gameObject.SetActive(true);
                owner.strategyDownUI.AnchorTo(owner.downMenuTransformCenter, 0.2f);
            }
            // FleetDataIn sets inState false and then true around its animation. This call
            // therefore leaves input enabled when it finishes.
            yield return StartCoroutine(FleetDataIn(player));
            if (currentFleet != null && !currentFleet.isSleep)
            {
                owner.ShowMoveGrid();
            }
        }
    }

    /// <summary>
    /// Switches selection to the player's fleet at index id, from a head button or a number key. It
    /// refuses while inState is off, while the 0.3 second debounce runs, with nothing selected, or
    /// while the current player fleet still has a move it can undo.
    /// </summary>
    void SelectFleet(int id)
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        if (inState && selectFleetTime <= 0 && currentFleet != null)
        {
            if (currentFleet.faction != Controller.playFaction || !owner.CheckPoint(currentFleet.moveBackPoint) || currentFleet.actOver)
            {
                // Picking the fleet that is already highlighted does nothing.
                if (owner.downUICtrl.selectPlayerFleet != id)
                {
                    inState = false;
                    selectFleetTime = 0.3f;
                    owner.downUICtrl.selectPlayerFleet = id;
                    int l = player.fleets.Count;
                    bool hasUndoableMove = false;
                    // hasUndoableMove tells the head buttons that the current fleet still has an undoable
                    // move.
                    if (owner.CheckPoint(currentFleet.moveBackPoint) && !currentFleet.actOver)
                    {
                        hasUndoableMove = true;
                    }
                    // Highlights only the chosen head among the first l buttons, where l is the
                    // number of the player's fleets. hasUndoableMove is passed to every head.
                    for (int i = 0; i < l; i++)
                    {
                        if (i == owner.downUICtrl.selectPlayerFleet)
                        {
                            owner.downUICtrl.fleetButtons[i].GetComponent<FleetHeadButton>().Select(true, hasUndoableMove);
                        }
                        else
                        {
                            owner.downUICtrl.fleetButtons[i].GetComponent<FleetHeadButton>().Select(false, hasUndoableMove);
                        }
                    }
                    // The fleet's point becomes the selection. Fleets at (-1, -1), such as newly
                    // recruited ones, fail CheckPoint below and show nothing.
                    owner.selectPoint = player.fleets[id].point;
                    SoundController.Instance.PlaySound("Effect/UI/buttonL");
                    owner.isCamControll = true;
                    attacking = false;
                    transfering = false;
                    // The resets here match Enter, so that switching fleets leaves no attack or
                    // transfer mode active.
                    firstCheck = true;
                    inState = true;
                    if (owner.CheckPoint(owner.selectPoint) && owner.GetStrategyPoint(owner.selectPoint).fleet != null)
                    {
                        currentFleet = owner.GetStrategyPoint(owner.selectPoint).fleet;
                        owner.SetCam(owner.PointtoPos(owner.selectPoint));
                        owner.downUICtrl.Show();

                        for (int i = 0; i < l; i++)
                        {
                            int k = i;
                            owner.downUICtrl.fleetButtons[i].onClick.AddListener(() =>
                            {
                                SelectFleet(k);
                            });
                        }
                        StartCoroutine(ISelectFleet());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Page-up on the fleet head bar, run as a nested coroutine.
    /// </summary>
    IEnumerator ILeftArrow()
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return owner.downUICtrl.IPageUp();
    }

    /// <summary>
    /// Page-down on the fleet head bar, run as a nested coroutine.
    /// </summary>
    IEnumerator IRightArrow()
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return owner.downUICtrl.IPageDown();
    }

    /// <summary>
    /// Sets which action buttons are enabled and which undo, cancel, sleep and awake controls show,
    /// based on the fleet's state and the point it stands on. Nothing changes if the fleet is null
    /// or off the map.
    /// </summary>
    void CheckFleetButtons()
    {
        if (currentFleet != null && owner.CheckPoint(currentFleet.point))
        {
            StrategyPoint point = owner.GetStrategyPoint(currentFleet.point);
            // A fleet done acting can only cancel, or toggle sleep and awake. The sleep toggle
            // shows the opposite of the current state.
            if (currentFleet.actOver)
            {
                owner.attackButton.GetComponent<TalkUIButton>().Enable(false);
                owner.transferButton.GetComponent<TalkUIButton>().Enable(false);
                owner.captureButton.GetComponent<TalkUIButton>().Enable(false);
                owner.recruitButton.GetComponent<TalkUIButton>().Enable(false);
                owner.trainButton.GetComponent<TalkUIButton>().Enable(false);
                owner.restButton.GetComponent<TalkUIButton>().Enable(false);
                owner.moveBackBack.SetActive(false);
                owner.actCancelBack.SetActive(true);
                if (currentFleet.isSleep)
                {
                    owner.sleepButton.gameObject.SetActive(false);
                    owner.awakeButton.gameObject.SetActive(true);
                }
                else
                {
                    owner.sleepButton.gameObject.SetActive(true);
                    owner.awakeButton.gameObject.SetActive(false);
                }
            }
            else
            {
                // On the player's own planet the recruit button gets recruit text; elsewhere it
                // gets the other label and tip. IFleetRecruit makes the matching choice between
                // the recruit and disband states.
                if (point.planet != null && point.planet.faction == Controller.playFaction)
                {
                    owner.UILanguage.fleetRecruit.text = LanguageCollect.Instance.GetMenuName(2443);
                    owner.recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4425));
                }
                else
                {
                    owner.UILanguage.fleetRecruit.text = LanguageCollect.Instance.GetMenuName(1862);
                    owner.recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4426));
                }
                // Sleeping fleets cannot attack, transfer, train, recruit or rest.
                owner.attackButton.GetComponent<TalkUIButton>().Enable(!currentFleet.isSleep);
                owner.transferButton.GetComponent<TalkUIButton>().Enable(!currentFleet.isSleep);
                owner.trainButton.GetComponent<TalkUIButton>().Enable(!currentFleet.isSleep);
                owner.recruitButton.GetComponent<TalkUIButton>().Enable(!currentFleet.isSleep);
                owner.restButton.GetComponent<TalkUIButton>().Enable(!currentFleet.isSleep);
                // Capture is enabled only on a planet owned by someone else, only for a fleet with
                // some siege method, and only while the fleet is awake.
                if (point.planet != null && point.planet.faction != Controller.playFaction)
                {
                    if (currentFleet.TotalAssault == 0 && currentFleet.TotalBombing == 0 && !currentFleet.Nuclear && !currentFleet.Plague)
                    {
                        owner.captureButton.GetComponent<TalkUIButton>().Enable(false);
                    }
                    else
                    {
                        owner.captureButton.GetComponent<TalkUIButton>().Enable(!currentFleet.isSleep);
                    }
                }
                else
                {
                    owner.captureButton.GetComponent<TalkUIButton>().Enable(false);
                }
                // A player fleet with a move it can undo shows the undo panel and hides sleep and
                // awake. Otherwise the act-cancel panel shows, along with the sleep toggle.
                if (owner.CheckPoint(currentFleet.moveBackPoint) && currentFleet.faction == Controller.playFaction)
                {
                    owner.moveBackBack.SetActive(true);
                    owner.actCancelBack.SetActive(false);
                    owner.sleepButton.gameObject.SetActive(false);
                    owner.awakeButton.gameObject.SetActive(false);
                }
                else
                {
                    if (currentFleet.isSleep)
                    {
                        owner.sleepButton.gameObject.SetActive(false);
                        owner.awakeButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        owner.sleepButton.gameObject.SetActive(true);
                        owner.awakeButton.gameObject.SetActive(false);
                    }
                    owner.moveBackBack.SetActive(false);
                    owner.actCancelBack.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Enters attack targeting: the camera is locked on the fleet, the attack grid is drawn, and
    /// the attack cancel panel slides in. SelectPoint then treats clicks as target choices.
    /// </summary>
    IEnumerator IFleetAttack()
    {
        if (inState && currentFleet != null)
        {
            inState = false;
            owner.isCamControll = false;
            owner.SetCam(owner.PointtoPos(owner.selectPoint));
            RemoveAllListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            // attacking is set before input returns, so that Update's right-click cancel and
            // SelectPoint's targeting branch are active as soon as inState is true.
            attacking = true;
            owner.ClearGrid();
            owner.CreateSelectGrid();
            owner.CreateAttackGrid();
            StartCoroutine(AttackCancelButtonsIn());
            yield return StartCoroutine(FleetActButtonsOut());
            inState = true;
        }
    }

    /// <summary>
    /// Enters transfer targeting with the friend grid and the transfer cancel panel. SelectPoint
    /// then treats clicks on adjacent own fleets as transfer partners.
    /// </summary>
    IEnumerator IFleetTransfer()
    {
        if (inState && currentFleet != null)
        {
            inState = false;
            owner.isCamControll = false;
            owner.SetCam(owner.PointtoPos(owner.selectPoint));
            RemoveAllListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return StartCoroutine(FleetActButtonsOut());
            transfering = true;
            owner.ClearGrid();
            owner.CreateSelectGrid();
            owner.CreateFriendGrid();
            StartCoroutine(TransferCancelButtonsIn());
            yield return StartCoroutine(FleetActButtonsOut());
            inState = true;
        }
    }

    /// <summary>
    /// Starts a siege of the planet under the fleet. Against an enemy, or a planet with faction id
    /// 0, it opens the siege panel; against anyone else it opens the same diplomacy prompt as an
    /// attack on a non-enemy. It reads sPoint.planet, which CheckFleetButtons only enables capture
    /// for when a planet is present.
    /// </summary>
    IEnumerator IFleetCapture()
    {
        if (inState && currentFleet != null)
        {
            StrategyPoint sPoint = owner.GetStrategyPoint(owner.selectPoint);
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            inState = false;
            owner.isCamControll = false;
            owner.SetCam(owner.PointtoPos(owner.selectPoint));
            RemoveAllListeners();
            owner.ClearGrid();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return StartCoroutine(FleetActButtonsOut());
            if (player.Enemies.Contains(sPoint.planet.faction) || sPoint.planet.faction == 0)
            {
                yield return StartCoroutine(ICaptureButtonsIn());
                inState = true;
            }
            else
            {
                string bombingSpeak = "";
                int co = sPoint.fleet.commander;
                Faction f = Informations.Instance.GetFaction(sPoint.planet.faction);
                // The diplomacy target is the player's suzerain if there is one, and otherwise the
                // planet's faction, as in IAttackCheck.
                if (player.suzerain > 0)
                {
                    owner.diplomacyCtrl.target = player.suzerain;
                    bombingSpeak += LanguageCollect.Instance.GetMenuName(2195, LanguageCollect.Instance.GetMenuName(f.name));
                }
                else
                {
                    owner.diplomacyCtrl.target = f.id;
                    bombingSpeak = LanguageCollect.Instance.GetMenuName(2194, LanguageCollect.Instance.GetMenuName(f.name));
                }
                yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(co, bombingSpeak, 1974, 1830));
                owner.dialogueCtrl.okButton.onClick.AddListener(() =>
                {
                    StartCoroutine(GoDiplomacy());
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
                {
                    StartCoroutine(NoDiplomacy());
                });
                diplomacyCheck = true;
            }
        }
    }

    /// <summary>
    /// Asks whether to train the fleet, showing its cost. OK is disabled when the cost is 0 or the
    /// player's supply is below the cost.
    /// </summary>
    IEnumerator IFleetTrain()
    {
        if (inState && currentFleet != null)
        {
            inState = false;
            owner.isCamControll = false;
            owner.SetCam(owner.PointtoPos(currentFleet.point));
            RemoveAllListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return StartCoroutine(FleetActButtonsOut());
            if (currentFleet != null)
            {
                int co = currentFleet.commander;
                Commander commander = Informations.Instance.GetCommander(co);
                // Example: cost 300 with supply 250 disables OK; cost 0 shows text 4606 and also
                // disables it.
                int cost = currentFleet.GetTrainCost();
                string talk = "";
                if (cost == 0)
                {
                    talk = LanguageCollect.Instance.GetMenuName(4606);
                }
                else
                {
                    talk = LanguageCollect.Instance.GetMenuName(2829, LanguageCollect.Instance.GetMenuName(commander.name), cost.ToString());
                }
                yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(co, talk, 2828, 1830));
                owner.dialogueCtrl.okButton.onClick.AddListener(() =>
                {
                    StartCoroutine(ITrain(currentFleet));
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
                {
                    StartCoroutine(NoTrain());
                });
                if (cost == 0 || Informations.Instance.GetFaction(Controller.playFaction).supply < cost)
                {
                    owner.dialogueCtrl.okButton.GetComponent<TalkUIButton>().Enable(false);
                }
                else
                {
                    owner.dialogueCtrl.okButton.GetComponent<TalkUIButton>().Enable(true);
                }
                // Lets Update's right-click answer this prompt with NoTrain.
                trainCheck = true;
            }
        }
    }

    /// <summary>
    /// Trains the fleet. It records each unit's level before and after fleet.Train(), lists the
    /// unit types whose level rose, reports them, and then refreshes the panel.
    /// </summary>
    IEnumerator ITrain(Fleet fleet)
    {
        trainCheck = false;
        RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        int co = fleet.commander;
        List<int> hisLvs = new List<int>();
        // Levels are stored by index, which assumes Train keeps the units list the same length and
        // order.
        for (int j = 0; j < fleet.units.Count; j++)
        {
            var hisLv = fleet.units[j].Level;
            hisLvs.Add(hisLv);
        }
        fleet.Train();
        owner.upUICtrl.ShowResource();
        List<int> lvs = new List<int>();
        for (int j = 0; j < fleet.units.Count; j++)
        {
            var lv = fleet.units[j].Level;
            lvs.Add(lv);
        }
        var molds = new List<string>();
        for (int j = 0; j < fleet.units.Count; j++)
        {
            if (lvs[j] > hisLvs[j])
            {
                var mold = fleet.units[j].Mold;
                molds.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(mold).name));
            }
        }
        var message = LanguageCollect.Instance.GetMenuName(2830);
        for (int j = 0; j < molds.Count; j++)
        {
            message += LanguageCollect.Instance.GetMenuName(2831, molds[j]);
        }
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(co, message));
        // OK is re-enabled here because IFleetTrain may have disabled it, and the dialogue buttons
        // are shared.
        owner.dialogueCtrl.okButton.GetComponent<TalkUIButton>().Enable(true);
        owner.ClearGrid();
        owner.ShowMoveGrid();
        if (fleet != null && owner.downUICtrl.gameObject.activeSelf)
        {
            CheckFleetButtons();
            owner.downUICtrl.ShowSelectFleet(fleet);
            owner.downUICtrl.CheckFleetHead();
        }
        yield return StartCoroutine(FleetActButtosIn());
    }

    /// <summary>
    /// Declines training and restores the action panel. OK is re-enabled for later dialogues, and
    /// input and camera control return.
    /// </summary>
    IEnumerator NoTrain()
    {
        trainCheck = false;
        RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        yield return StartCoroutine(FleetActButtosIn());
        owner.dialogueCtrl.okButton.GetComponent<TalkUIButton>().Enable(true);
        owner.isCamControll = true;
        inState = true;
    }

    /// <summary>
    /// Opens the diplomacy state aimed at the target set by the prompt. The selection is cleared
    /// and the lower bars are dismissed before the switch.
    /// </summary>
    IEnumerator GoDiplomacy()
    {
        diplomacyCheck = false;
        inState = false;
        RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));
        owner.selectPoint = new Point(-1, -1);
        owner.upUICtrl.diplomacyButton.GetComponent<SelectButton>().Select();
        StartCoroutine(DownUIDown());
        StartCoroutine(MissionUIOut());
        owner.backFleet = currentFleet;
        owner.ChangeState<StrategyDiplomacyState>();
    }

    /// <summary>
    /// Declines diplomacy and drops the fleet into attack targeting, even when the prompt came from
    /// a capture attempt.
    /// </summary>
    IEnumerator NoDiplomacy()
    {
        diplomacyCheck = false;
        RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));
        owner.selectPoint = currentFleet.point;
        inState = true;
        yield return StartCoroutine(IFleetAttack());
    }

    /// <summary>
    /// Leaves for fleet recruiting when the fleet stands on the player's own planet, and for
    /// disbanding anywhere else, with this fleet as backFleet.
    /// </summary>
    IEnumerator IFleetRecruit()
    {
        if (inState && currentFleet != null)
        {
            inState = false;
            owner.isCamControll = false;
            owner.SetCam(owner.PointtoPos(owner.selectPoint));
            RemoveAllListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            StartCoroutine(DownUIDown());
            StartCoroutine(MissionUIOut());
            yield return StartCoroutine(FleetActButtonsOut());
            if (currentFleet != null)
            {
                StrategyPoint point = owner.GetStrategyPoint(currentFleet.point);
                owner.backFleet = currentFleet;
                if (point.planet != null && point.planet.faction == Controller.playFaction)
                {
                    owner.ChangeState<StrategyPlayerRecruitState>();
                }
                else
                {
                    owner.ChangeState<StrategyPlayerDisbandState>();
                }
            }
        }
    }

    /// <summary>
    /// Leaves for the fleet info state. It works from the player's action panel and the other-fleet
    /// panel alike.
    /// </summary>
    IEnumerator IFleetInfo()
    {
        if (inState && currentFleet != null)
        {
            inState = false;
            owner.isCamControll = false;
            owner.SetCam(owner.PointtoPos(owner.selectPoint));
            RemoveAllListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            StartCoroutine(DownUIDown());
            StartCoroutine(MissionUIOut());
            StartCoroutine(OtherFleetButtonsOut());
            yield return StartCoroutine(FleetActButtonsOut());
            if (currentFleet != null)
            {
                owner.backFleet = currentFleet;
                owner.ChangeState<StrategyFleetInfoState>();
            }
        }
    }

    /// <summary>
    /// Ends the fleet's turn through FleetRest. Only the rest button's handler is removed, so the
    /// other buttons keep theirs until CheckFleetButtons disables them.
    /// </summary>
    IEnumerator IFleetRest()
    {
        if (inState && currentFleet != null)
        {
            inState = false;
            owner.SetCam(owner.PointtoPos(owner.selectPoint));
            owner.restButton.onClick.RemoveAllListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.1f);
            FleetRest(currentFleet);
            inState = true;
        }
    }

    /// <summary>
    /// Marks the fleet as done acting and updates its map marker, the move grid, and (if the lower
    /// bar is active) its buttons and head.
    /// </summary>
    void FleetRest(Fleet fleet)
    {
        fleet.actOver = true;
        owner.SetCam(owner.PointtoPos(owner.selectPoint));
        fleet.controller.CheckActOver();
        owner.ClearGrid();
        owner.ShowMoveGrid();
        if (owner.downUICtrl.gameObject.activeSelf)
        {
            CheckFleetButtons();
            owner.downUICtrl.ShowSelectFleet(fleet);
            owner.downUICtrl.CheckFleetHead();
        }
    }

    /// <summary>
    /// Puts an awake fleet to sleep: its action buttons are disabled through CheckFleetButtons and
    /// its move grid is cleared.
    /// </summary>
    void FleetSleep()
    {
        if (currentFleet != null && !currentFleet.isSleep)
        {
            owner.SetCam(owner.PointtoPos(owner.selectPoint));
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            currentFleet.isSleep = true;
            CheckFleetButtons();
            owner.ClearGrid();
        }
    }

    /// <summary>
    /// Wakes a sleeping fleet and redraws its move grid.
    /// </summary>
    void FleetAwake()
    {
        if (currentFleet != null && currentFleet.isSleep)
        {
            owner.SetCam(owner.PointtoPos(owner.selectPoint));
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            currentFleet.isSleep = false;
            CheckFleetButtons();
            owner.ShowMoveGrid();
        }
    }

    /// <summary>
    /// Undoes the fleet's last move by putting it back at moveBackPoint, then reselects it as Enter
    /// does. If there is nothing to undo, it returns to the main state.
    /// </summary>
    IEnumerator IMoveBack()
    {
        if (currentFleet != null && owner.CheckPoint(currentFleet.moveBackPoint))
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            RemoveAllListeners();
            // The map cell must be cleared before the fleet moves back. Any planet there rechecks
            // its siege display once the fleet has left.
            owner.GetStrategyPoint(currentFleet.point).fleet = null;
            if (owner.GetStrategyPoint(currentFleet.point).planet != null)
            {
                owner.GetStrategyPoint(currentFleet.point).planet.controller.CheckSeige();
            }
            currentFleet.point = currentFleet.moveBackPoint;
            owner.GetStrategyPoint(currentFleet.point).fleet = currentFleet;
            currentFleet.controller.transform.localPosition = owner.PointtoPos(currentFleet.point);
            currentFleet.controller.SortingOrder();
            // The undo point is reset, so that CheckPoint fails on it from now on and the move
            // cannot be undone twice.
            currentFleet.moveBackPoint = new Point(-1, -1);
            owner.selectPoint = currentFleet.point;
            yield return new WaitForSeconds(0.1f);
            owner.isCamControll = true;
            attacking = false;
            transfering = false;
            firstCheck = true;
            inState = true;
            // Same reselection steps as Enter, run with the fleet at its restored point.
            if (owner.CheckPoint(owner.selectPoint) && owner.GetStrategyPoint(owner.selectPoint).fleet != null)
            {
                currentFleet = owner.GetStrategyPoint(owner.selectPoint).fleet;
                owner.SetCam(owner.PointtoPos(owner.selectPoint));
                owner.downUICtrl.Show();

                for (int i = 0, l = owner.downUICtrl.fleetButtons.Length; i < l; i++)
                {
                    int k = i;
                    owner.downUICtrl.fleetButtons[i].onClick.AddListener(() =>
                    {
                        SelectFleet(k);
                    });
                }
                StartCoroutine(ISelectFleet());
            }
        }
        else
        {
            // With nothing to undo, the state goes back to the main map.
            owner.ChangeState<StrategyMainState>();
        }
    }

    /// <summary>
    /// Leaves attack targeting and reshows the fleet's panel. The attack grid is cleared and the
    /// selection is set back to the fleet's point.
    /// </summary>
    IEnumerator IAttackCancel()
    {
        attacking = false;
        RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        owner.ClearGrid();
        owner.selectPoint = currentFleet.point;
        yield return StartCoroutine(AttackCancelButtonsOut());
        owner.isCamControll = true;
        inState = true;
        yield return StartCoroutine(ISelectFleet());
    }

    /// <summary>
    /// Leaves transfer targeting and reshows the fleet's panel, the same way IAttackCancel does for
    /// attacks.
    /// </summary>
    IEnumerator ITransferCancel()
    {
        RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        owner.ClearGrid();
        transfering = false;
        owner.selectPoint = currentFleet.point;
        yield return StartCoroutine(TransferCancelButtonsOut());
        owner.isCamControll = true;
        inState = true;
        yield return StartCoroutine(ISelectFleet());
    }

    /// <summary>
    /// Opens the mission history screen from the history button bound after a capture. It does
    /// nothing unless inState is set.
    /// </summary>
    IEnumerator IHistoryMissionUI()
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.1f);
            owner.selectPoint = new Point(-1, -1);
            StartCoroutine(DownUIDown());
            StartCoroutine(MissionUIOut());
            yield return new WaitForSeconds(0.3f);
            owner.ChangeState<StrategyMissionHistoryUIState>();
        }
    }

    /// <summary>
    /// Waits for the mission panel's own slide-out coroutine.
    /// </summary>
    IEnumerator MissionUIOut()
    {
        yield return StartCoroutine(owner.missionCtrl.UIOut());
    }
}
