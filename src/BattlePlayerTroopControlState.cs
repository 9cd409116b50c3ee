/*
 * Drives the battle screen while one troop is selected. Enter shows that troop's move range and
 * builds an action menu, Update turns mouse clicks into selection, movement or cancel steps, and
 * coroutines carry each menu choice on to another battle state. Clicking a reachable tile walks
 * the troop tile by tile along the predecessor chain of its move area, or jumps it straight there.
 * A hidden enemy on the way springs an ambush that ends the move early. A set of boolean flags
 * records which sub-mode is open (moving, waiting on an animation, weapon list, facing choice or a
 * confirm dialog), and Update checks them so that only the matching handler reacts to a right
 * click. Cancel paths re-run Enter to rebuild the view, while confirmed actions switch owner to
 * another state, and Exit then clears the ranges and flags.
 */
using Rewired;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BattlePlayerTroopControlState : BattleState
{
	/// <summary>
	/// Master gate for Update's left-click and main right-click handling. Coroutines clear it as
	/// soon as they begin a transition, so clicks during animations or state changes are ignored.
	/// Enter and the ambush paths set it back.
	/// </summary>
	bool inState;
	/// <summary>
	/// True from the start of MovePath until the troop has arrived and the menu is rebuilt. While
	/// it is set, Update ignores clicks, so a second path cannot start during a walk.
	/// </summary>
	bool inMoving;
	/// <summary>
	/// Set by UIIn while the menu slides in and by the right-click cancel path. Input stays blocked
	/// until ButtonsAddListener has wired the new buttons.
	/// </summary>
	bool isWaiting;

	/// <summary>
	/// Chooses which menu UIIn and ButtonsAddListener build: the weapon list when true, the main
	/// action menu otherwise. A right click while it is set backs out to the main menu.
	/// </summary>
	bool isWeapon;

	//待机转向
	bool inDirection;

	//雷达揭露
	bool inRadar;

	//集中精力
	bool inFocus;

	//操纵检修
	bool inOverhaul;

	/// <summary>
	/// Set by MoveTo or TransmitTo when the destination holds an enemy with effect 15. MovePath
	/// reads it to stop walking and return to the turn state instead of opening the menu, then
	/// clears it.
	/// </summary>
	bool isAmbush;

    /// <summary>
    /// Set while the confirm dialog from IOnAppearButton is open. IAppear and IAppearBack act only
    /// when it is set, so a second click on either dialog button does nothing.
    /// </summary>
    bool inAppear;

    /// <summary>
    /// Reachable tiles from GetMoveArea. Each entry holds the movement left on arrival and the
    /// previous tile on its route. GetPath follows the previous links, and MoveTo and TransmitTo
    /// read movementLeft.
    /// </summary>
    Dictionary<Point, MoveCost> movePoints = new Dictionary<Point, MoveCost>();
	/// <summary>
	/// Tiles a click may send the troop to. SelectPoint starts a move only when the clicked point
	/// is a key here, but GetPath and MoveTo index movePoints with no check, so every key here is
	/// expected to be in movePoints too.
	/// </summary>
	Dictionary<Point, MoveCost> moveTargetPoints = new Dictionary<Point, MoveCost>();

	Troop currentTroop;
	/// <summary>
	/// Tile the troop stood on when Enter ran for a troop of the acting side. After a finished
	/// move, MovePath clears the troop from this tile and places it on the new one. It is set only
	/// in that branch.
	/// </summary>
	Point beginPoint;

	public override void Enter ()
	{
		base.Enter ();

		// Cancel coroutines re-run Enter to rebuild the view in place, so every mode flag is reset
		// here and not only in Exit.
		inState = true;
		inMoving = false;
		isWaiting = false;
		isWeapon = false;
		inDirection = false;
		inRadar = false;
		inFocus = false;
        inAppear = false;
        inOverhaul = false;
		owner.isCamControll = false;

        // Only the tactics button of the active language variant is dimmed and disabled. The two
        // variants use separate button objects.
        if (Controller.languageSelect == "CN")
        {
            owner.leftUpCtrl.tacticsButtonCNAnim.enabled = false;
            owner.leftUpCtrl.tacticsCNButton.image.sprite = owner.leftUpCtrl.tacticsButtonBandCNImage;
            owner.leftUpCtrl.tacticsCNButton.enabled = false;
        }
        else
        {
            owner.leftUpCtrl.tacticsButtonAnim.enabled = false;
            owner.leftUpCtrl.tacticsButton.image.sprite = owner.leftUpCtrl.tacticsButtonBandImage;
            owner.leftUpCtrl.tacticsButton.enabled = false;
        }

        // The command button is disabled and its panel closed for as long as a troop is selected.
        owner.leftUpCtrl.commandButton.GetComponent<SelectButton>().Enable(false);
        StartCoroutine(owner.leftUpCtrl.ICommandOff());

        // Precondition: owner.selectPoint must be a tile holding a troop, because its Side is read
        // on the next lines.
        MapTile mapTile = owner.GetTile (owner.selectPoint);
		currentTroop = mapTile.troop;

		// Only a troop of the side whose turn it is gets move data. Other troops only have their
		// range shown. SelectPoint checks the side again before moving, so movement never reads
		// the dictionaries for a foreign troop.
		if (mapTile.troop.Side == owner.sideTurn [owner.currentSide]) {
			beginPoint = currentTroop.point;
			movePoints = owner.GetMoveArea (currentTroop);
			moveTargetPoints = owner.GetMoveTargetArea (currentTroop);
			owner.ShowPlayerMoveRange ();
		} else {
			owner.ShowOtherTroopMoveRange ();
		}

		if (currentTroop != null) {
			StartCoroutine (UIIn ());
		}

		// The tile info panel slides in from the right only if it is hidden. If it is already
		// shown, it is just refreshed below.
		if (!owner.tileInfoCtrl.gameObject.activeSelf) {
			owner.tileInfoCtrl.GetComponent<RectTransform>().anchoredPosition = owner.downmenuTransformRight;
			owner.tileInfoCtrl.gameObject.SetActive(true);
			owner.tileInfoCtrl.GetComponent<RectTransform> ().AnchorTo(owner.downmenuTransformCenter, 0.2f);
		}

        owner.tileInfoCtrl.Show (owner.selectPoint);

		owner.SetCam (owner.selectPoint);
	}

	void Update ()
	{
		// Left clicks and the main right-click handling run only when idle: in the state, no menu
		// animation pending and no move in progress.
		if (inState) {
			if (!isWaiting) {
				if (!inMoving) {
					// Clicks over UI are left to the UI, so pressing a menu entry does not also
					// select the tile beneath it.
					if(!EventSystem.current.IsPointerOverGameObject()){
						if (ReInput.players.GetPlayer (0).GetButtonDown ("MouseLeftButton")) {
							Point point = BattleController.PostionToPoint (Camera.main.ScreenToWorldPoint (owner.mousePosition));
							// Once the troop has moved and a move backup exists, map clicks are
							// ignored until the move is undone or an action is chosen from the
							// menu.
							if( currentTroop != null && currentTroop.moveBackUp != null){
								return;
							}
							StartCoroutine (SelectPoint (point));
						}
					}
					if(currentTroop != null){
						if (ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton")) {
							// A right click backs out of the innermost open mode. In facing
							// choice, IChooseDir with the troop's current direction ends the wait
							// action without turning.
							if (inDirection) {
								IChooseDir (currentTroop.dir);
							} else if (isWeapon) {
								// The weapon list's last button is the back entry. IOnAttackBack
								// clears isWeapon before its first yield, so if the click also
								// fires that button's listener, the second run does nothing.
								int lastNum = owner.troopActCtrl.buttons.Count - 1;
								owner.troopActCtrl.buttons [lastNum].GetComponent<TalkUIButton> ().Click ();
								StartCoroutine (IOnAttackBack ());
							} else {
								// For a troop that can still act, button 0 is the undo entry after
								// a move, and IOnMoveCancel restores the saved position. Without a
								// move, the close button drops the selection.
								if (!currentTroop.actionOver && currentTroop.Side == owner.sideTurn [owner.currentSide]) {
									if (owner.troopActCtrl.gameObject.activeSelf) {
										// Blocks further input while the cancel coroutine runs.
										// Enter or Exit resets it.
										isWaiting = true;
										if(currentTroop.moveBackUp != null){
											owner.troopActCtrl.buttons [0].GetComponent<TalkUIButton> ().Click ();
											StartCoroutine (IOnMoveCancel ());
										} else{
											owner.troopActCtrl.closeButton.GetComponent<CloseButton>().Click();
											StartCoroutine(IControlCancel());
										}
									}
								} else {
									// Finished or foreign troops only have the close path.
									if (owner.troopActCtrl.gameObject.activeSelf) {
										owner.troopActCtrl.closeButton.GetComponent<CloseButton> ().Click ();
										StartCoroutine (IControlCancel ());
									}
								}
							}
						}
					}
				}
			}
		}
		// Confirm dialogs are handled outside the inState gate, because the coroutines that open
		// them clear inState first. Each Back coroutine checks its own flag again before acting.
		if(currentTroop != null){
			if (ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton")) {
				if (inRadar) {
					owner.dialogueCtrl.cancelButton.GetComponent<TalkUIButton> ().Click ();
					StartCoroutine (IRadarBack ());
				} else if (inFocus) {
					owner.dialogueCtrl.cancelButton.GetComponent<TalkUIButton> ().Click ();
					StartCoroutine (IFocusBack ());
				} else if (inOverhaul) {
					owner.dialogueCtrl.cancelButton.GetComponent<TalkUIButton> ().Click ();
					StartCoroutine (IOverhaulBack ());
				}else if (inAppear) {
                    owner.dialogueCtrl.cancelButton.GetComponent<TalkUIButton>().Click();
                    StartCoroutine (IAppearBack ());
                }
			}
		}
	}

	protected override void AddListeners ()
	{
		// The close button always cancels the whole selection. This listener stays for the life of
		// the state, while menu entries are rebound by ButtonsAddListener each time the menu is
		// rebuilt.
		owner.troopActCtrl.closeButton.onClick.AddListener (() => {
			StartCoroutine (IControlCancel ());
		});
    }

	protected override void RemoveListeners ()
	{
		// RemoveAllListeners drops every listener on this button, not only the one added above.
		owner.troopActCtrl.closeButton.onClick.RemoveAllListeners ();
	}

	public override void Exit ()
	{
		// Emptying the dictionaries means a later Enter for a non-acting troop starts with no move
		// data.
		movePoints.Clear ();
		moveTargetPoints.Clear ();

		inState = false;
		isWeapon = false;
		isWaiting = false;
		inDirection = false;
		inRadar = false;
		inFocus = false;
        inAppear = false;
        inOverhaul = false;
        inMoving = false;
        // Move and ability highlights are removed before the next state draws its own.
        owner.ClearMoveRange ();
		owner.ClearActionRange ();
		owner.isCamControll = false;

        base.Exit ();
	}

	/// <summary>
	/// Rebuilds the action menu: hides any open panel, fills the entry text for the current mode,
	/// slides the menu in and only then binds handlers. The entry order here must match
	/// ButtonsAddListener exactly, because handlers are attached to buttons by position.
	/// </summary>
	IEnumerator UIIn ()
	{
		isWaiting = true;
		// Waits for the old menu to leave, because the same menu object is reused for the new
		// entries.
		yield return StartCoroutine (UIOut ());
		owner.troopActCtrl.GetComponent<RectTransform> ().anchoredPosition = owner.menuTransformRight;
		owner.troopActCtrl.gameObject.SetActive (true);

		List<string> menuStrings = new List<string> ();
		// Foreign troops and troops whose action is over get a single entry, which
		// ButtonsAddListener binds to IOnDataButton. Only the title differs between the two cases.
		if (currentTroop.Side != owner.sideTurn [owner.currentSide]) {
			owner.troopActCtrl.closeBack.SetActive (true);
			menuStrings.Add (LanguageCollect.Instance.GetMenuName (1863));
			owner.troopActCtrl.title.text = LanguageCollect.Instance.GetMenuName (4104);
		} else if (currentTroop.actionOver) {
			owner.troopActCtrl.closeBack.SetActive (true);
			menuStrings.Add (LanguageCollect.Instance.GetMenuName (1863));
			owner.troopActCtrl.title.text = LanguageCollect.Instance.GetMenuName (4102);
		} else {
			// Weapon mode lists each non-null weapon slot, then a back entry. For example, with
			// only slot 1 filled there are two entries: weapon 1 at index 0 and back at index 1.
			if (isWeapon) {
				owner.troopActCtrl.closeBack.SetActive (false);
				if (currentTroop.Weapons [0] != null) {
					menuStrings.Add (currentTroop.Weapons [0].Name);
				}
				if (currentTroop.Weapons [1] != null) {
					menuStrings.Add (currentTroop.Weapons [1].Name);
				}
				menuStrings.Add (LanguageCollect.Instance.GetMenuName (9));
				owner.troopActCtrl.title.text = LanguageCollect.Instance.GetMenuName (4103);
			}
            else {
                // The undo entry exists only after a move and is always first. closeBack is turned
                // off in that case.
                if (currentTroop.moveBackUp != null)
                {
                    owner.troopActCtrl.closeBack.SetActive(false);
                    menuStrings.Add(LanguageCollect.Instance.GetMenuName(2352));
                }
                else
                {
                    owner.troopActCtrl.closeBack.SetActive(true);
                }
                if (currentTroop.Weapons [0] != null || currentTroop.Weapons [1] != null) {
					menuStrings.Add (LanguageCollect.Instance.GetMenuName (1860));
				}
				// A troop with effect 15 gets an extra entry, and ability id 1 is then left out of
				// the list below.
				if (currentTroop.EffectListContain (15)) {// 潜伏
					menuStrings.Add (LanguageCollect.Instance.GetMenuName (2238));
				}
				// Only abilities flagged isAct become entries. ButtonsAddListener uses the same
				// filter, so the indices stay aligned.
				for (int i = 0; i < currentTroop.Ablitys.Count; i++) {
					if (currentTroop.Ablitys[i].isAct) {
						int index = i;
						if (currentTroop.Ablitys [index].id != 1 || !currentTroop.EffectListContain (15)) {
							menuStrings.Add (LanguageCollect.Instance.GetMenuName (currentTroop.Ablitys [index].name));
						}
					}
				}
				// The main menu always ends with these two entries, bound to IOnDataButton and
				// IOnWait.
				menuStrings.Add (LanguageCollect.Instance.GetMenuName (1863));
				menuStrings.Add (LanguageCollect.Instance.GetMenuName (2759));
				owner.troopActCtrl.title.text = LanguageCollect.Instance.GetMenuName (4102);
			}
		}

		owner.troopActCtrl.Show (menuStrings);

		owner.troopActCtrl.GetComponent<RectTransform> ().AnchorTo(owner.menuTransformCenter, 0.2f);

		// Handlers are added only after the 0.2 s slide, and isWaiting blocks Update until then.
		yield return new WaitForSeconds (.2f);

		ButtonsAddListener ();
		isWaiting = false;
	}

	/// <summary>
	/// Slides out whichever of the action menu and tip panel is open. Each is deactivated in the
	/// same frame its slide starts. The 0.2 s wait happens only if something was open, so callers
	/// never pause for nothing.
	/// </summary>
	IEnumerator UIOut ()
	{
		bool isActive = false;
		if (owner.troopActCtrl.gameObject.activeSelf) {
			isActive = true;
			owner.troopActCtrl.GetComponent<RectTransform> ().AnchorTo(owner.menuTransformRight, 0.2f);
			owner.troopActCtrl.gameObject.SetActive (false);
		}
		if (owner.tipPanel.gameObject.activeSelf) {
			isActive = true;
			owner.tipPanel.GetComponent<RectTransform> ().AnchorTo(owner.upmenuTransformRight, 0.2f);
			owner.tipPanel.gameObject.SetActive (false);
		}
		if (isActive) {
			yield return new WaitForSeconds (0.2f);
		}
	}

	IEnumerator SelectPoint (Point point)
	{
		// Clicks on invalid points or on the already selected tile do nothing.
		if (owner.CheckPoint (point) && owner.selectPoint != point) {
            // Move branch: the troop must be on the acting side, still have its action and not
            // have moved yet, and the point must be a move target.
            if (currentTroop != null && currentTroop.Side == owner.sideTurn [owner.currentSide] && !currentTroop.actionOver && currentTroop.moveBackUp == null && moveTargetPoints != null && moveTargetPoints.ContainsKey(point)) {
				if (!owner.tileInfoCtrl.gameObject.activeSelf) {
					owner.tileInfoCtrl.GetComponent<RectTransform>().anchoredPosition = owner.downmenuTransformRight;
					owner.tileInfoCtrl.gameObject.SetActive(true);
					owner.tileInfoCtrl.GetComponent<RectTransform>().AnchorTo(owner.downmenuTransformCenter, 0.2f);
				}
				owner.tileInfoCtrl.Show (point);

				if (!owner.indicator.gameObject.activeSelf) {
					owner.indicator.gameObject.SetActive (true);
				}
				owner.indicator.localPosition = BattleController.PointToPostion (point);
				// selectPoint becomes the destination before the walk. MovePath later sets it to
				// where the troop actually ended.
				owner.selectPoint = point;
				yield return StartCoroutine (MovePath (point));
			} else {
                // Any other click on a discovered tile with a troop selects that troop. An enemy
                // or enemy aid with effect 15 is excluded and treated like an empty tile.
                MapTile tile = owner.GetTile (point);
                if(tile.troop != null && tile.discover){
					if((tile.troop.Side != Sides.Enemy && tile.troop.Side != Sides.EnemyAid) || !tile.troop.EffectListContain(15)){
						owner.indicator.localPosition = BattleController.PointToPostion (point);
						owner.selectPoint = point;
						yield return StartCoroutine (owner.MoveCam (BattleController.PointToPostion (point)));
						// Enter re-runs on this same state object to switch to the new troop
						// without leaving the state.
						Enter ();
						yield break;
					}
				}
				// Otherwise the selection is dropped. The indicator stays on the clicked tile only
				// if that tile is discovered.
				inState = false;
				if (currentTroop != null) {
					if (currentTroop.faceSelect.activeSelf) {
						currentTroop.faceSelect.SetActive (false);
					}
				}
				StartCoroutine (TileInfoOut ());
				yield return StartCoroutine (UIOut ());
				if (!tile.discover) {
					// (-1, -1) serves as the no-selection point. GetPath also uses it as the end
					// of a predecessor chain.
					owner.selectPoint = new Point (-1, -1);
					owner.indicator.gameObject.SetActive (false);
				} else {
					owner.selectPoint = point;
					owner.indicator.localPosition = BattleController.PointToPostion (point);
				}
				currentTroop = null;

				owner.ChangeState<BattlePlayerTurnState>();
			}
		}
	}

	/// <summary>
	/// Unlike UIOut, this waits for the slide to finish before deactivating the panel.
	/// </summary>
	IEnumerator TileInfoOut ()
	{
		if (owner.tileInfoCtrl.gameObject.activeSelf) {
			owner.tileInfoCtrl.GetComponent<RectTransform> ().AnchorTo(owner.downmenuTransformRight, 0.2f);
			yield return new WaitForSeconds (.2f);
			owner.tileInfoCtrl.gameObject.SetActive (false);
		}
	}

	IEnumerator MovePath (Point point)
	{
		owner.isCamControll = false;
		// The undo entry calls LoadBackUp, so this snapshot must be taken before any step changes
		// the troop.
		currentTroop.SaveBackUp ();
		inMoving = true;
		// The panels slide out in parallel with the move. These coroutines are not awaited.
		StartCoroutine (UIOut ());
		StartCoroutine (TileInfoOut ());
		// Units with ability id 17 jump straight to the target. All others step along the path.
		if (currentTroop.unit.AblityIds.Contains (17)) {
			yield return StartCoroutine (TransmitTo (point));
		} else {
			// Each step is awaited. An ambush on a step stops the walk, leaving the troop on the
			// tile before it.
			List<Point> path = GetPath (point);
			if (path.Count > 0) {
				for (int i = 0; i < path.Count; i++) {
					yield return StartCoroutine (MoveTo (path [i]));
					if (isAmbush) {
						break;
					}
				}
			}
		}
		// After an ambush, the ambush code has already settled the troop. The selection is dropped
		// and control returns to the turn state without a menu.
		if (isAmbush) {
			isAmbush = false;
            owner.selectPoint = new Point (-1, -1);
            owner.ChangeState<BattlePlayerTurnState> ();
		} else {
			// Board occupancy changes only here, after the whole path, moving the troop reference
			// from beginPoint to the final tile.
			MapTile oldMapTile = owner.GetTile (beginPoint);
			MapTile newMapTile = owner.GetTile (currentTroop.point);
			oldMapTile.troop = null;
			newMapTile.troop = currentTroop;
			// The camera moves only when the info panel was hidden. It targets the clicked point,
			// which after a finished walk is the troop's tile.
			if (!owner.tileInfoCtrl.gameObject.activeSelf) {
                owner.tileInfoCtrl.GetComponent<RectTransform>().anchoredPosition = owner.downmenuTransformRight;
                owner.tileInfoCtrl.gameObject.SetActive (true);
				owner.tileInfoCtrl.Show (currentTroop.point);
				owner.tileInfoCtrl.GetComponent<RectTransform> ().AnchorTo(owner.downmenuTransformCenter, 0.2f);
				yield return StartCoroutine (owner.MoveCam (BattleController.PointToPostion (point)));
			}
			owner.ClearMoveRange ();
			owner.selectPoint = currentTroop.point;
			// The rebuilt menu now includes the undo entry. inMoving stays true until the menu is
			// ready, so clicks cannot start another walk in between.
			yield return StartCoroutine (UIIn ());
			inMoving = false;
		}
	}

    IEnumerator TransmitTo (Point point)
    {
        // The troop turns to face the target before it vanishes.
        currentTroop.dir = DirectionsExtensions.GetDirection (currentTroop.point, point);
        owner.SetTroopSprite (currentTroop);

        Vector3 begin = BattleController.PointToPostion (currentTroop.point);
		Vector3 target = BattleController.PointToPostion (point);
        MapTile tile = owner.GetTile(point);
		// Fades alpha from 0.9 to 0 in ten 0.01 s steps, moves the sprite, then fades back up in
		// five steps of 0.2 up to 1.
		for (int a = 9; a >= 0; a --) {
			currentTroop.sr.color = new Color (currentTroop.sr.color.r, currentTroop.sr.color.g, currentTroop.sr.color.b, a * .1f);
			yield return new WaitForSeconds (.01f);
		}
		yield return new WaitForSeconds (.01f);
		currentTroop.transform.localPosition = target;
		for (int a = 1; a <= 5; a ++) {
			currentTroop.sr.color = new Color (currentTroop.sr.color.r, currentTroop.sr.color.g, currentTroop.sr.color.b, a * .2f);
			yield return new WaitForSeconds (.01f);
		}
		// The target's occupant is checked only after the jump, so the troop appears on the
		// ambusher's tile before being sent back.
		if (tile.troop != null && tile.troop.CheckEnemy (currentTroop) && tile.troop.EffectListContain (15)) {
			MapTile oldMapTile = owner.GetTile (beginPoint);
			// Clearing moveBackUp removes the undo entry, so an ambushed move cannot be taken
			// back.
			currentTroop.moveBackUp = null;

			// currentTroop.point is still the start tile here, so the ambusher turns toward where
			// the troop came from.
			tile.troop.dir = DirectionsExtensions.GetDirection (point, currentTroop.point);
			owner.SetTroopSprite (tile.troop);
			owner.selectPoint = currentTroop.point;
			isAmbush = true;
			owner.isCamControll = false;
			inState = false;

			owner.ClearMoveRange ();
			yield return StartCoroutine (tile.troop.RemoveDive ());
			// The ambusher can strike only with a weapon whose ability.target is 1, with enough
			// energy, and without effects 3, 5 and 12. Slot 0 is also blocked by effect 6, and
			// slot 1 by effect 7.
			if ((tile.troop.Weapons [0] != null && !tile.troop.EffectListContain (3) && !tile.troop.EffectListContain (5) && !tile.troop.EffectListContain (12) && !tile.troop.EffectListContain (6) && tile.troop.Weapons [0].ability.target == 1 && tile.troop.currentEnergy >= tile.troop.Weapons [0].Energy)
			    || (tile.troop.Weapons [1] != null && !tile.troop.EffectListContain (3) && !tile.troop.EffectListContain (5) && !tile.troop.EffectListContain (12) && !tile.troop.EffectListContain (7) && tile.troop.Weapons [1].ability.target == 1 && tile.troop.currentEnergy >= tile.troop.Weapons [1].Energy)) {
				int weaponIndex = 0;
				// Slot 0 is preferred whenever it passes the same test. Slot 1 is used only when
				// slot 0 fails.
				if (tile.troop.Weapons [0] != null && !tile.troop.EffectListContain (3) && !tile.troop.EffectListContain (5) && !tile.troop.EffectListContain (12) && !tile.troop.EffectListContain (6) && tile.troop.Weapons [0].ability.target == 1 && tile.troop.currentEnergy >= tile.troop.Weapons [0].Energy) {
					weaponIndex = 0;
				} else {
					weaponIndex = 1;
				}
				owner.enemySelect.localPosition = BattleController.PointToPostion (point);
				owner.enemySelect.gameObject.SetActive (true);
				// With the fight view on, fightCtrl resolves the exchange. Otherwise it is
				// resolved here.
				if (Informations.Instance.isfightView) {
					owner.UIMask.SetActive (true);
					owner.tileInfoCtrl.gameObject.SetActive (false);
					yield return StartCoroutine (owner.fightCtrl.AIAmbushPlayer (tile.troop, currentTroop, weaponIndex));
				} else {
					// Each of the weapon's count shots hits when Random.Range(0, 100), an int from
					// 0 to 99, is below CheckHit. For example, count 3 and a hit value of 60 give
					// each shot a 60% chance, for 0 to 3 hits.
					int hitNum = 0;
					for (int weaponCount = 0; weaponCount < tile.troop.Weapons [weaponIndex].count; weaponCount++) {
						if (Random.Range (0, 100) < tile.troop.CheckHit (currentTroop, tile.troop.Weapons [weaponIndex])) {
							hitNum++;
						}
					}
					if (hitNum == 0) {
						yield return StartCoroutine (tile.troop.AttackMiss (currentTroop, tile.troop.Weapons [weaponIndex]));
					} else {
						yield return StartCoroutine (tile.troop.Ambush (currentTroop, tile.troop.Weapons [weaponIndex], hitNum));
					}
					
					// A second volley follows only if both troops remain, the ambusher can pay the
					// energy again, and it has effect 48 with damageType 4 or effect 49 with
					// damageType 1.
					if (!tile.troop.isDestory && !tile.troop.isRetreat
					    && !currentTroop.isDestory && !currentTroop.isRetreat
					    && tile.troop.currentEnergy >= tile.troop.Weapons [weaponIndex].Energy) {
						if ((tile.troop.EffectListContain (48) && tile.troop.Weapons [weaponIndex].ability.damageType == 4) 
						    || (tile.troop.EffectListContain (49) && tile.troop.Weapons [weaponIndex].ability.damageType == 1)) {
							hitNum = 0;
							for (int weaponCount = 0; weaponCount < tile.troop.Weapons [weaponIndex].count; weaponCount++) {
								if (Random.Range (0, 100) < tile.troop.CheckHit (currentTroop, tile.troop.Weapons [weaponIndex])) {
									hitNum++;
								}
							}
							if (hitNum == 0) {
								yield return StartCoroutine (tile.troop.AttackMiss (currentTroop, tile.troop.Weapons [weaponIndex]));
							} else {
								yield return StartCoroutine (tile.troop.Ambush (currentTroop, tile.troop.Weapons [weaponIndex], hitNum));
							}
						}
					}
				}
				owner.enemySelect.gameObject.SetActive (false);
			} else {
				// With no usable weapon, the ambusher only plays a text animation.
				yield return StartCoroutine (tile.troop.TextAnim (2758));
			}
			owner.tileInfoCtrl.gameObject.SetActive (false);
			owner.indicator.gameObject.SetActive (false);

			// A surviving troop fades back to its start position, and its action ends there.
			if (!currentTroop.isDestory && !currentTroop.isRetreat) {
				for (int a = 9; a >= 0; a--) {
					currentTroop.sr.color = new Color (currentTroop.sr.color.r, currentTroop.sr.color.g, currentTroop.sr.color.b, a * .1f);
					yield return new WaitForSeconds (.01f);
				}
				yield return new WaitForSeconds (.02f);
				currentTroop.transform.localPosition = begin;
				for (int a = 1; a <= 5; a++) {
					currentTroop.sr.color = new Color (currentTroop.sr.color.r, currentTroop.sr.color.g, currentTroop.sr.color.b, a * .2f);
					yield return new WaitForSeconds (.01f);
				}
				currentTroop.ActionOver ();
				inMoving = false;
			}
			// inState returns even if the troop was destroyed. MovePath then switches to the turn
			// state.
			inState = true;
		} else {
			// On a normal arrival, the logical point and remaining movement for the target come
			// from movePoints.
			currentTroop.point = point;
			currentTroop.currentMove = movePoints [point].movementLeft;
			currentTroop.SortingOrder ();
		}
    }

	IEnumerator MoveTo (Point point)
	{
		currentTroop.dir = DirectionsExtensions.GetDirection (currentTroop.point, point);
		owner.SetTroopSprite (currentTroop);

		MapTile tile = owner.GetTile (point);

		// The next tile's occupant is tested before the troop steps onto it. A hidden enemy there
		// stops the troop on its current tile.
		if (tile.troop != null && tile.troop.CheckEnemy (currentTroop) && tile.troop.EffectListContain (15)) {
			MapTile oldMapTile = owner.GetTile (beginPoint);
			currentTroop.moveBackUp = null;
			// Unlike TransmitTo, occupancy is updated here, because the troop really stays on the
			// tile it reached before the ambush.
			oldMapTile.troop = null;
			owner.GetTile (currentTroop.point).troop = currentTroop;

			tile.troop.dir = DirectionsExtensions.GetDirection (point, currentTroop.point);
			owner.SetTroopSprite (tile.troop);
			owner.selectPoint = currentTroop.point;
			isAmbush = true;
			owner.isCamControll = false;
			inState = false;

			owner.ClearMoveRange ();
			yield return StartCoroutine (tile.troop.RemoveDive ());
			if ((tile.troop.Weapons [0] != null && !tile.troop.EffectListContain (3) && !tile.troop.EffectListContain (5) && !tile.troop.EffectListContain (12) && !tile.troop.EffectListContain (6) && tile.troop.Weapons [0].ability.target == 1 && tile.troop.currentEnergy >= tile.troop.Weapons [0].Energy)
			    || (tile.troop.Weapons [1] != null && !tile.troop.EffectListContain (3) && !tile.troop.EffectListContain (5) && !tile.troop.EffectListContain (12) && !tile.troop.EffectListContain (7) && tile.troop.Weapons [1].ability.target == 1 && tile.troop.currentEnergy >= tile.troop.Weapons [1].Energy)) {
				int weaponIndex = 0;
				if (tile.troop.Weapons [0] != null && !tile.troop.EffectListContain (3) && !tile.troop.EffectListContain (5) && !tile.troop.EffectListContain (12) && !tile.troop.EffectListContain (6) && tile.troop.Weapons [0].ability.target == 1 && tile.troop.currentEnergy >= tile.troop.Weapons [0].Energy) {
					weaponIndex = 0;
				} else {
					weaponIndex = 1;
				}
				owner.enemySelect.localPosition = BattleController.PointToPostion (point);
				owner.enemySelect.gameObject.SetActive (true);
				// The enemySelect marker slides from the ambusher to the troop to show the attack.
				owner.enemySelect.MoveToLocal (BattleController.PointToPostion (currentTroop.point), 0.2f);
				yield return new WaitForSeconds (.2f);
				if (Informations.Instance.isfightView) {
					owner.UIMask.SetActive (true);
					owner.tileInfoCtrl.gameObject.SetActive (false);
					yield return StartCoroutine (owner.fightCtrl.AIAmbushPlayer (tile.troop, currentTroop, weaponIndex));
				} else {
					int hitNum = 0;
					for (int weaponCount = 0; weaponCount < tile.troop.Weapons [weaponIndex].count; weaponCount++) {
						if (Random.Range (0, 100) < tile.troop.CheckHit (currentTroop, tile.troop.Weapons [weaponIndex])) {
							hitNum++;
						}
					}
					if (hitNum == 0) {
						yield return StartCoroutine (tile.troop.AttackMiss (currentTroop, tile.troop.Weapons [weaponIndex]));
					} else {
						yield return StartCoroutine (tile.troop.Ambush (currentTroop, tile.troop.Weapons [weaponIndex], hitNum));
					}

					if (!tile.troop.isDestory && !tile.troop.isRetreat
					    && !currentTroop.isDestory && !currentTroop.isRetreat
					    && tile.troop.currentEnergy >= tile.troop.Weapons [weaponIndex].Energy) {
						if ((tile.troop.EffectListContain (48) && tile.troop.Weapons [weaponIndex].ability.damageType == 4)
						    || (tile.troop.EffectListContain (49) && tile.troop.Weapons [weaponIndex].ability.damageType == 1)) {
							hitNum = 0;
							for (int weaponCount = 0; weaponCount < tile.troop.Weapons [weaponIndex].count; weaponCount++) {
								if (Random.Range (0, 100) < tile.troop.CheckHit (currentTroop, tile.troop.Weapons [weaponIndex])) {
									hitNum++;
								}
							}
							if (hitNum == 0) {
								yield return StartCoroutine (tile.troop.AttackMiss (currentTroop, tile.troop.Weapons [weaponIndex]));
							} else {
								yield return StartCoroutine (tile.troop.Ambush (currentTroop, tile.troop.Weapons [weaponIndex], hitNum));
							}
						}
					}
				}
				owner.enemySelect.gameObject.SetActive (false);
			} else {
				yield return StartCoroutine (tile.troop.TextAnim (2758));
			}
			owner.tileInfoCtrl.gameObject.SetActive (false);
			owner.indicator.gameObject.SetActive (false);

			// There is no fade back here: the troop stays where it stopped.
			if (!currentTroop.isDestory && !currentTroop.isRetreat) {
				currentTroop.ActionOver ();
				inMoving = false;
			}
			inState = true;
		} else {
			Vector3 begin = BattleController.PointToPostion (currentTroop.point);
			Vector3 target = BattleController.PointToPostion (point);
			float distance = Vector3.Distance (begin,target);
			// Five MoveTowards steps of a fifth of the distance each, 0.01 s apart, cover the
			// whole step. For example, a 1-unit step advances 0.2 per iteration.
			for (int a = 0; a < 5; a ++) {
				currentTroop.transform.localPosition = Vector3.MoveTowards (currentTroop.transform.localPosition, target, distance * 0.2f);
				yield return new WaitForSeconds (.01f);
			}
			// The logical point updates only after the visual move, so the next step's direction
			// is computed from this tile.
			currentTroop.point = point;
			currentTroop.currentMove = movePoints [point].movementLeft;
			currentTroop.SortingOrder ();
        }
    }

	List<Point> GetPath (Point point)
	{
		List<Point> path = new List<Point> ();
		// This local hides the beginPoint field. It is the troop's current tile.
		Point beginPoint = currentTroop.point;
		Point endPoint = point;
		// Follows previousPoint links back from the target until a tile whose predecessor is the
		// start or (-1, -1), then reverses the list. For example, the route A→B→C from start A
		// gives [B, C]; the start tile is never included.
		while (movePoints [endPoint].previousPoint != new Point (-1, -1) && movePoints [endPoint].previousPoint != beginPoint) {
			path.Add (endPoint);
			endPoint = movePoints [endPoint].previousPoint;
		}
		path.Add (endPoint);
		path.Reverse ();

		return path;
	}

	void ButtonsAddListener ()
	{
		// Each branch must attach handlers in the order UIIn added the entries, because buttons
		// are addressed by a running index.
		if (currentTroop.actionOver || currentTroop.Side != owner.sideTurn [owner.currentSide]) {
			owner.troopActCtrl.buttons [0].onClick.AddListener (() => {
				StartCoroutine (IOnDataButton ());
			});
			owner.troopActCtrl.buttons [0].gameObject.AddComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (4553));
		} else {
			int buttonIndex;
			if (isWeapon) {
				buttonIndex = 0;
				if (currentTroop.Weapons [0] != null) {
					// The button stays bound but is disabled under effect 3, 5, 6 or 12, under
					// effect 11 when ability.target is 1, or when a non-Organism troop lacks the
					// energy. Organism units skip the energy check.
					if (currentTroop.EffectListContain (3) || currentTroop.EffectListContain (5) || currentTroop.EffectListContain (6) || currentTroop.EffectListContain (12)
						|| (currentTroop.EffectListContain (11) && currentTroop.Weapons [0].ability.target == 1)
						|| (!currentTroop.unit.Organism && currentTroop.currentEnergy < currentTroop.Weapons [0].Energy)) {
						owner.troopActCtrl.buttons [buttonIndex].GetComponent<TalkUIButton> ().Enable (false);
					}
					owner.troopActCtrl.buttons [buttonIndex].onClick.AddListener (() => {
						StartCoroutine (IOnWeapon (0));
					});
					owner.troopActCtrl.buttons [buttonIndex].gameObject.AddComponent<HoverTipController> ().SetData (TipType.UnitWeapon, currentTroop.unit, 0);
					buttonIndex++;
				}
				if (currentTroop.Weapons [1] != null) {
					// Same test as slot 0, except that effect 7 replaces effect 6.
					if (currentTroop.EffectListContain (3) || currentTroop.EffectListContain (5) || currentTroop.EffectListContain (7) || currentTroop.EffectListContain (12)
						|| (currentTroop.EffectListContain (11) && currentTroop.Weapons [1].ability.target == 1)
						|| (!currentTroop.unit.Organism && currentTroop.currentEnergy < currentTroop.Weapons [1].Energy)) {
						owner.troopActCtrl.buttons [buttonIndex].GetComponent<TalkUIButton> ().Enable (false);
					}
					owner.troopActCtrl.buttons [buttonIndex].gameObject.AddComponent<HoverTipController> ().SetData (TipType.UnitWeapon, currentTroop.unit, 1);
					owner.troopActCtrl.buttons [buttonIndex].onClick.AddListener (() => {
						StartCoroutine (IOnWeapon (1));
					});
					buttonIndex++;
				}
				// The back entry takes whatever index follows the weapons, matching UIIn.
				owner.troopActCtrl.buttons [buttonIndex].onClick.AddListener (() => {
					StartCoroutine (IOnAttackBack ());
				});
				owner.troopActCtrl.buttons [buttonIndex].gameObject.AddComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (4572));
				buttonIndex++;
			} 
            else {
				buttonIndex = 0;
                if (currentTroop.moveBackUp != null)
                {
                    owner.troopActCtrl.buttons[buttonIndex].onClick.AddListener(() => {
                        StartCoroutine(IOnMoveCancel());
                    });
                    owner.troopActCtrl.buttons[buttonIndex].gameObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4555));
                    buttonIndex++;
                }
				// The attack entry is disabled under effects 3, 5 or 12. The per-weapon checks
				// happen when the weapon list is built.
				if (currentTroop.Weapons [0] != null || currentTroop.Weapons [1] != null) {
					if (currentTroop.EffectListContain (3) || currentTroop.EffectListContain (5)
					    || currentTroop.EffectListContain (12)) {
						owner.troopActCtrl.buttons [buttonIndex].GetComponent<TalkUIButton> ().Enable (false);
					}
					owner.troopActCtrl.buttons [buttonIndex].onClick.AddListener (() => {
						StartCoroutine (IOnAttack ());
					});
					owner.troopActCtrl.buttons [buttonIndex].gameObject.AddComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (4551));
					buttonIndex++;
				} 
                if (currentTroop.EffectListContain (15)) // 潜伏
                {
					owner.troopActCtrl.buttons [buttonIndex].onClick.AddListener (() => {
						StartCoroutine (IOnAppearButton ());
					});
					owner.troopActCtrl.buttons [buttonIndex].gameObject.AddComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (4552));
					buttonIndex++;
				}
                for (int a = 0; a < currentTroop.Ablitys.Count; a++) {
					if (currentTroop.Ablitys [a].isAct) {
						// Same isAct and effect 15 filter as UIIn, so index a lands on the right
						// button.
						if (currentTroop.Ablitys [a].id != 1 || !currentTroop.EffectListContain (15)) {
							if (currentTroop.EffectListContain (3) || currentTroop.EffectListContain (5)
							    || currentTroop.EffectListContain (12)
							    || (!currentTroop.unit.Organism && currentTroop.currentEnergy < currentTroop.Ablitys [a].energy)) {
								owner.troopActCtrl.buttons [buttonIndex].GetComponent<TalkUIButton> ().Enable (false);
							}
							// Ability id 16 is disabled once the troop has moved.
							if (currentTroop.Ablitys [a].id == 16 && currentTroop.moveBackUp != null) {
								owner.troopActCtrl.buttons [buttonIndex].GetComponent<TalkUIButton> ().Enable (false);
							}
							// A for loop shares one variable across iterations, so a is copied
							// here and each lambda captures its own value.
							int index = a;
							owner.troopActCtrl.buttons [buttonIndex].gameObject.AddComponent<HoverTipController> ().SetData (TipType.UnitAblity, currentTroop.unit, index);
							owner.troopActCtrl.buttons [buttonIndex].onClick.AddListener (() => {
								StartCoroutine (IOnAbility (index));
							});
							buttonIndex ++;
						}
					}
				}
				// The data and wait entries come last, matching the last two strings in UIIn.
				owner.troopActCtrl.buttons [buttonIndex].onClick.AddListener (() => {
					StartCoroutine (IOnDataButton ());
				});
				owner.troopActCtrl.buttons [buttonIndex].gameObject.AddComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (4553));
				buttonIndex++;
				owner.troopActCtrl.buttons [buttonIndex].onClick.AddListener (() => {
					StartCoroutine (IOnWait ());
				});
				owner.troopActCtrl.buttons [buttonIndex].gameObject.AddComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (4554));
				buttonIndex++;
			}
		}
	}

    /// <summary>
    /// Drops the selection entirely. It hides the face picker and panels, sets selectPoint to (-1,
    /// -1) and returns to the turn state.
    /// </summary>
    IEnumerator IControlCancel ()
	{
		inState = false;

		SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
		yield return new WaitForSeconds (.1f);

		if (currentTroop != null) {
			if (currentTroop.faceSelect.activeSelf) {
				currentTroop.faceSelect.SetActive (false);
			}
		}
		StartCoroutine (TileInfoOut ());
		yield return StartCoroutine (UIOut ());
		owner.selectPoint = new Point (-1, -1);
		owner.indicator.gameObject.SetActive (false);
		currentTroop = null;

        owner.ChangeState<BattlePlayerTurnState> ();
	}

	IEnumerator IOnMoveCancel ()
	{
		inState = false;

		SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
		yield return new WaitForSeconds (.1f);

		// LoadBackUp restores the snapshot taken in MovePath. The indicator and camera follow the
		// restored point before Enter rebuilds the range and menu from there.
		currentTroop.LoadBackUp ();
		owner.selectPoint = currentTroop.point;

		if (!owner.indicator.gameObject.activeSelf) {
			owner.indicator.gameObject.SetActive (true);
		}
		owner.indicator.localPosition = BattleController.PointToPostion (owner.selectPoint);

		yield return StartCoroutine (owner.MoveCam (BattleController.PointToPostion (owner.selectPoint)));

		yield return StartCoroutine (UIOut ());

		Enter ();
	}

	IEnumerator IOnAttack ()
	{
		// The guard stops a repeated click from rebuilding the weapon list twice.
		if (!isWeapon) {
			SoundController.Instance.PlaySound ("Effect/UI/buttonL");
			yield return new WaitForSeconds (.1f);
			isWeapon = true;
			yield return StartCoroutine (UIIn ());
		}
	}

	IEnumerator IOnAttackBack ()
	{
		if (isWeapon) {
			isWeapon = false;
			SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
			yield return new WaitForSeconds (.1f);
			yield return StartCoroutine (UIIn ());
		}
	}

	/// <summary>
	/// Hands the chosen weapon to the action state through owner. actAbility is cleared so that
	/// only one action is set.
	/// </summary>
	IEnumerator IOnWeapon (int weaponIndex)
	{
		if (isWeapon) {
			inState = false;
			isWeapon = false;
			SoundController.Instance.PlaySound ("Effect/UI/buttonL");
			yield return new WaitForSeconds (.1f);
			owner.actTroop = currentTroop;
			owner.actAbility = null;
			owner.actWeapon = currentTroop.Weapons [weaponIndex];
			yield return StartCoroutine (UIOut ());

			owner.ChangeState<BattlePlayerTroopActionState> ();
		}
	}

	IEnumerator IOnAbility (int abilityIndex)
	{
		inState = false;

		SoundController.Instance.PlaySound ("Effect/UI/buttonL");
		yield return new WaitForSeconds (.1f);

		UnitAbility ability = currentTroop.Ablitys [abilityIndex];

		yield return StartCoroutine (UIOut ());

		// The first group of ids needs a target and goes through the action state with actWeapon
		// cleared. Ids 1, 7, 8 and 21 act on the troop itself, each through its own coroutine.
		switch (ability.id) {
		case 2://毒雾吐息
		case 3://鳞粉洒落
		case 12://阵列反射装置
		case 14://延时鱼雷
		case 16://机甲重建
		case 19://定向鱼雷
		case 22://战术导弹
		case 24://跃升弹投射器
			owner.actTroop = currentTroop;
			owner.actAbility = ability;
			owner.actWeapon = null;
			owner.ChangeState<BattlePlayerTroopActionState>();
			break;
		case 1://潜行
			StartCoroutine (IOnStealthButton ());
			break;
		case 7://雷达揭露
			StartCoroutine (IOnRadarButton ());
			break;
		case 8://集中精力
			StartCoroutine (IOnFocusButton ());
			break;
		case 21://操纵检修
			StartCoroutine (IOnOverhaulButton ());
			break;
		}
	}

	IEnumerator IOnDataButton ()
	{
		// The menu slides out before the switch to the data state.
		inState = false;

		SoundController.Instance.PlaySound ("Effect/UI/buttonL");
		yield return new WaitForSeconds (.1f);

		yield return StartCoroutine (UIOut ());
		owner.ChangeState<BattleTroopDataUIState> ();
	}

	IEnumerator IOnWait ()
	{
		SoundController.Instance.PlaySound ("Effect/UI/buttonL");
		yield return new WaitForSeconds (.1f);

		if (currentTroop) {
			// The face picker is wired only when it is hidden. Each button's old listeners are
			// removed first, so reopening does not stack handlers.
			if (!currentTroop.faceSelect.gameObject.activeSelf) {
				owner.SetFaceSelectColor (currentTroop);
				currentTroop.faceSelect.gameObject.SetActive (true);
				for (int a = 0; a < 4; a++) {
					// dir is declared inside the loop, so each lambda keeps its own direction. The
					// four buttons map to Directions values 0 to 3.
					Directions dir = (Directions)a;
					currentTroop.faceSelectButtons [a].onClick.RemoveAllListeners ();
					currentTroop.faceSelectButtons [a].onClick.AddListener (() => {
						IChooseDir (dir);
					});
				}
			}
		}
		// With inDirection set, a right click in Update confirms the current facing.
		inDirection = true;

		yield return StartCoroutine (UIOut ());
	}

	void IChooseDir (Directions dir)
	{
		// The guard lets only the first of a button click or a right click take effect. The
		// listeners are then removed, so the picker cannot fire again.
		if (inDirection) {
			inDirection = false;
			inState = false;
			SoundController.Instance.PlaySound ("Effect/UI/buttonL");
			for (int a = 0; a < 4; a++) {
				currentTroop.faceSelectButtons [a].onClick.RemoveAllListeners ();
			}
			owner.ClearMoveRange ();
			owner.ClearActionRange ();
			currentTroop.dir = dir;
			owner.SetFaceSelectColor (currentTroop);
			owner.SetTroopSprite (currentTroop);
			// Rest is called after the new facing and sprite are set, just before returning to the
			// turn state.
			currentTroop.Rest ();
			currentTroop.faceSelect.gameObject.SetActive (false);
			owner.ChangeState<BattlePlayerTurnState> ();
		}
	}

	/// <summary>
	/// Unlike the other self-targeted abilities, this one opens no confirm dialog. Dive finishes
	/// before control returns to the turn state.
	/// </summary>
	IEnumerator IOnStealthButton ()
	{
		SoundController.Instance.PlaySound ("Effect/UI/buttonL");

		inState = false;
		yield return StartCoroutine (UIOut ());
		yield return StartCoroutine (currentTroop.Dive ());
		owner.ChangeState<BattlePlayerTurnState> ();
	}

    IEnumerator IOnAppearButton()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");

        inState = false;
        yield return StartCoroutine(UIOut());
        // The speaker is the commander of the acting player or aid fleet. It falls back to the
        // play faction's counsellor when that fleet is null or the side is neither.
        int speaker = 0;
        if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null)
        {
            speaker = owner.playerFleet.commander;
        }
        else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null)
        {
            speaker = owner.playerAidFleet.commander;
        }
        else
        {
            speaker = Informations.Instance.GetFaction(Controller.playFaction).GetCounsellor();
        }
        yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(speaker, LanguageCollect.Instance.GetMenuName(4608), 2363, 1830));

        // Handlers are added after the dialog opens, and inAppear is set last, so a right click
        // before that is ignored.
        owner.dialogueCtrl.okButton.onClick.AddListener(() => {
            StartCoroutine(IAppear());
        });
        owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
            StartCoroutine(IAppearBack());
        });

        inAppear = true;
    }

    /// <summary>
    /// Cancelling re-runs Enter, which rebuilds the menu for the same troop.
    /// </summary>
    IEnumerator IAppearBack()
    {
        if (inAppear)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");

            inState = false;
            inAppear = false;
            yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));
            Enter();
        }
    }

    /// <summary>
    /// Confirming spends the action: RemoveDive runs, then ActionOver.
    /// </summary>
    IEnumerator IAppear()
    {
        if (inAppear)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");

            inState = false;
            inAppear = false;
            yield return StartCoroutine(owner.dialogueCtrl.MoveOut(true));
            yield return StartCoroutine(currentTroop.RemoveDive());
            currentTroop.ActionOver();
            owner.ChangeState<BattlePlayerTurnState>();
        }
    }

    IEnumerator IOnRadarButton (){
		SoundController.Instance.PlaySound ("Effect/UI/buttonL");

		yield return StartCoroutine (UIOut());
		// The ability data comes from Informations by id, not from the troop's list. Its range is
		// drawn around the troop before the dialog opens.
		UnitAbility ability = Informations.Instance.GetUnitAbility (7);
		int peopleId = 0;
		if (owner.sideTurn [owner.currentSide] == Sides.Player && owner.playerFleet != null) {
			peopleId = owner.playerFleet.commander;
		} else if (owner.sideTurn [owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null) {
			peopleId = owner.playerAidFleet.commander;
		} else {
			peopleId = Informations.Instance.GetFaction(Controller.playFaction).GetCounsellor();
		}

		owner.ShowAblityRange(currentTroop, ability);

		// The dialog text is the ability's info, then on a new line menu text 2365 filled with the
		// energy cost.
		string talk = LanguageCollect.Instance.GetMenuName(ability.info) + "\r\n" + LanguageCollect.Instance.GetMenuName(2365, ability.energy.ToString());
		yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (peopleId, talk, 2363, 1830));
		owner.dialogueCtrl.okButton.onClick.AddListener (() => {
			StartCoroutine (IRadar ());
		});
		owner.dialogueCtrl.cancelButton.onClick.AddListener (() => {
			StartCoroutine (IRadarBack ());
		});
		// Set only after both handlers are bound, so Update's right-click cancel cannot run before
		// the dialog is ready.
		inRadar = true;
	}

	/// <summary>
	/// Clears the drawn ability range before Enter redraws the move range.
	/// </summary>
	IEnumerator IRadarBack ()
	{
		if (inRadar) {
			SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");

			inState = false;
			owner.ClearActionRange ();
			inRadar = false;
			yield return StartCoroutine (owner.dialogueCtrl.MoveOut (true));
			Enter ();
		}
	}

	/// <summary>
	/// The range is cleared and the dialog closed before Radar runs. The turn state follows once
	/// Radar ends.
	/// </summary>
	IEnumerator IRadar ()
	{
		if (inRadar) {
			SoundController.Instance.PlaySound ("Effect/UI/buttonL");

			inState = false;
			owner.ClearActionRange ();
			inRadar = false;
			yield return StartCoroutine (owner.dialogueCtrl.MoveOut(true));
			yield return StartCoroutine (currentTroop.Radar ());
			owner.ChangeState<BattlePlayerTurnState> ();
		}
	}

	/// <summary>
	/// Same confirm-dialog flow as IOnRadarButton, using ability 8 with IFocus and IFocusBack.
	/// </summary>
	IEnumerator IOnFocusButton (){
		SoundController.Instance.PlaySound ("Effect/UI/buttonL");

		yield return StartCoroutine (UIOut());
		UnitAbility ability = Informations.Instance.GetUnitAbility (8);
		int peopleId = 0;
		if (owner.sideTurn [owner.currentSide] == Sides.Player && owner.playerFleet != null) {
			peopleId = owner.playerFleet.commander;
		} else if (owner.sideTurn [owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null) {
			peopleId = owner.playerAidFleet.commander;
		} else {
			peopleId = Informations.Instance.GetFaction(Controller.playFaction).GetCounsellor();
		}

		owner.ShowAblityRange(currentTroop, ability);

		string talk = LanguageCollect.Instance.GetMenuName(ability.info) + "\r\n" + LanguageCollect.Instance.GetMenuName(2365, ability.energy.ToString());
		yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (peopleId, talk, 2363, 1830));
		owner.dialogueCtrl.okButton.onClick.AddListener (() => {
			StartCoroutine (IFocus ());
		});
		owner.dialogueCtrl.cancelButton.onClick.AddListener (() => {
			StartCoroutine (IFocusBack ());
		});
		inFocus = true;
	}

	/// <summary>
	/// Mirrors IRadarBack for the inFocus dialog.
	/// </summary>
	IEnumerator IFocusBack ()
	{
		if (inFocus) {
			SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");

			inState = false;
			owner.ClearActionRange ();
			inFocus = false;
			yield return StartCoroutine (owner.dialogueCtrl.MoveOut (true));
			Enter ();
		}
	}

	/// <summary>
	/// Mirrors IRadar, with Focus run on the troop.
	/// </summary>
	IEnumerator IFocus ()
	{
		if (inFocus) {
			SoundController.Instance.PlaySound ("Effect/UI/buttonL");

			inState = false;
			owner.ClearActionRange ();
			inFocus = false;
			yield return StartCoroutine (owner.dialogueCtrl.MoveOut (true));
			yield return StartCoroutine (currentTroop.Focus ());
			owner.ChangeState<BattlePlayerTurnState> ();
		}
	}

	/// <summary>
	/// Same confirm-dialog flow as IOnRadarButton, using ability 21 with IOverhaul and
	/// IOverhaulBack.
	/// </summary>
	IEnumerator IOnOverhaulButton (){
		SoundController.Instance.PlaySound ("Effect/UI/buttonL");

		yield return StartCoroutine (UIOut());
		UnitAbility ability = Informations.Instance.GetUnitAbility (21);
		int peopleId = 0;
		if (owner.sideTurn [owner.currentSide] == Sides.Player && owner.playerFleet != null) {
			peopleId = owner.playerFleet.commander;
		} else if (owner.sideTurn [owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null) {
			peopleId = owner.playerAidFleet.commander;
		} else {
			peopleId = Informations.Instance.GetFaction(Controller.playFaction).GetCounsellor();
		}

		owner.ShowAblityRange(currentTroop, ability);

		string talk = LanguageCollect.Instance.GetMenuName(ability.info) + "\r\n" + LanguageCollect.Instance.GetMenuName(2365, ability.energy.ToString());
		yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (peopleId, talk, 2363, 1830));
		owner.dialogueCtrl.okButton.onClick.AddListener (() => {
			StartCoroutine (IOverhaul ());
		});
		owner.dialogueCtrl.cancelButton.onClick.AddListener (() => {
			StartCoroutine (IOverhaulBack ());
		});
		inOverhaul = true;
	}

	/// <summary>
	/// Mirrors IRadarBack for the inOverhaul dialog.
	/// </summary>
	IEnumerator IOverhaulBack ()
	{
		if (inOverhaul) {
			SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");

			inState = false;
			owner.ClearActionRange ();
			inOverhaul = false;
			yield return StartCoroutine (owner.dialogueCtrl.MoveOut (true));
			Enter ();
		}
	}

	/// <summary>
	/// Mirrors IRadar, with Overhaul run on the troop before the turn state takes over.
	/// </summary>
	IEnumerator IOverhaul ()
	{
		if (inOverhaul) {
			SoundController.Instance.PlaySound ("Effect/UI/buttonL");

			inState = false;
			owner.ClearActionRange ();
			inOverhaul = false;
			yield return StartCoroutine (owner.dialogueCtrl.MoveOut (true));
			yield return StartCoroutine (currentTroop.Overhaul ());
			owner.ChangeState<BattlePlayerTurnState> ();
		}
	}
}
