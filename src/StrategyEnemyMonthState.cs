/*
 * Runs the enemy part of a strategy month: on entry it first settles any pending battle report,
 * then steps through the factions one at a time, running the AI turn for each. The report comes
 * from the shared Informations singleton. Depending on result 0, 1 or 2, it destroys the losing
 * fleets, shows or moves the survivors, levels up AI commanders, adjusts both factions' prestige
 * and grants win bonuses. It then advances the player's tutorial and mission counters and clears
 * the report along with BattleController's static fleet fields. Only after that does the faction
 * loop start, using Informations.Instance.actingFaction as its shared cursor: each pass handles
 * one faction, checks for game end and restarts itself with the next index. When the index leaves
 * the range 0 to factionNum minus one, the panel slides out and control passes to
 * StrategyMonthInitState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class StrategyEnemyMonthState : StrategyState {
	
	/// <summary>
	/// Set to true after a battle report has been processed, and to false when Enter found no
	/// report.
	/// </summary>
	private bool battleBack = false;
	/// <summary>
	/// Read after each faction's turn; while true, the faction loop stops without advancing
	/// actingFaction and without changing state.
	/// </summary>
	private bool isBreak = false;
	private bool courtDead;

	public override void Enter () {
		base.Enter ();
		// Starts the report-then-factions sequence; Enter does not wait for it, so the work runs
		// over later frames.
		owner.isCamControll = true;
		StartCoroutine (ICheckBattleReport ());
	}

	public override void Exit () {
		base.Exit ();
	}
	
	void Update () {
		
	}

	protected override void RemoveListeners()
	{
		// RemoveAllListeners drops every runtime listener on the ok, cancel and check buttons,
		// whoever added them.
		owner.dialogueCtrl.okButton.onClick.RemoveAllListeners ();
		owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners ();
		owner.dialogueCtrl.checkButton.onClick.RemoveAllListeners ();
	}
		 
	/// <summary>
	/// If the panel is hidden, it is placed at the right-hand position, activated and slid to the
	/// centre, and the coroutine waits out the 0.2 second slide. Show is then called again in every
	/// case, so a panel that is already visible is just refreshed for the acting faction.
	/// </summary>
	private IEnumerator IUIShow()
	{
		if (!owner.enemyMonthUI.gameObject.activeSelf) {
			owner.enemyMonthUI.GetComponent<RectTransform> ().anchoredPosition = owner.middleMenuTransformRight;
			owner.enemyMonthUI.gameObject.SetActive (true);
			owner.enemyMonthUI.Show (Informations.Instance.actingFaction);
			owner.enemyMonthUI.GetComponent<RectTransform> ().AnchorTo (owner.middleMenuTransformCenter, 0.2f);
			yield return new WaitForSeconds (0.2f);
		}
		owner.enemyMonthUI.Show (Informations.Instance.actingFaction);
	}

	/// <summary>
	/// Slides the panel back to the right and deactivates it after the 0.2 second move; a panel
	/// that is already hidden is left alone.
	/// </summary>
	private IEnumerator IUIOut()
	{
		if (owner.enemyMonthUI.gameObject.activeSelf) {
			owner.enemyMonthUI.GetComponent<RectTransform> ().AnchorTo (owner.middleMenuTransformRight, 0.2f);
			yield return new WaitForSeconds (0.2f);
			owner.enemyMonthUI.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Processes the stored battle report, if there is one, before any faction acts, then hands
	/// over to ICheckActingFaction.
	/// </summary>
	private IEnumerator ICheckBattleReport()
	{
		if (Informations.Instance.battleReport != null) {
			BattleReport report = Informations.Instance.battleReport;
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			// Both branches below overwrite these defaults. With no defending fleet, the location
			// and owner come from the planet, and defenceCoId is derived from the player faction
			// index; that id is only read by the death message, which runs only when the planet
			// belongs to the player.
			Point defencePoint = new Point(-1, -1);
			int defenceFaction = 0;
			int defenceCoId = 0;
			if (report.defenceFleet != null) {
				defencePoint = report.defenceFleet.point;
				defenceFaction = report.defenceFleet.faction;
				defenceCoId = report.defenceFleet.commander;
			} else {
				defencePoint = Informations.Instance.GetPlanet(report.planetId).point;
				defenceFaction = Informations.Instance.GetPlanet(report.planetId).faction;
				defenceCoId = Controller.playFaction + 100;
			}
			// Result 0 destroys the defending side and moves the attacker onto the battle point.
			// Result 1 destroys nobody and gives the defender the prestige. Result 2 destroys the
			// attacking side.
			switch(report.result)
			{
			case 0:

				string winMsg = LanguageCollect.Instance.GetMenuName(2270, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(report.attackFleet.faction).name));
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), winMsg, null, true));
				report.attackFleet.controller.Show();
				// A lost defender is announced only when it belonged to the player; AI losses are
				// processed without dialogue.
				if(defenceFaction == Controller.playFaction)
				{
					yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
					string deadMsg = LanguageCollect.Instance.GetMenuName(2271, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(defenceCoId).name));
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), deadMsg, null, false));

				}
				// deadPoint is recorded and the grid cell is cleared while point still holds the
				// fleet's position; only then is point reset to (-1,-1) and the game object
				// destroyed. In the other order, the lookup would target cell (-1,-1).
				if(report.defenceFleet != null)
				{					
					report.defenceFleet.status = 0;
					report.defenceFleet.lost = 3;
					report.defenceFleet.deadPoint = report.defenceFleet.point;
					Informations.Instance.GetFaction(defenceFaction).RemoveGovernor(report.defenceFleet.commander);
					Point deadStrategyPoint = new Point(report.defenceFleet.point.x, report.defenceFleet.point.y);
					owner.GetStrategyPoint(deadStrategyPoint).fleet = null;
					report.defenceFleet.point = new Point (-1, -1);
					Destroy(report.defenceFleet.controller.gameObject);
				}
				if(report.defenceAidFleet != null)
				{
					if(report.defenceAidFleet.faction == Controller.playFaction)
					{
						yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.defenceAidFleet.point)));
						string deadMsg = LanguageCollect.Instance.GetMenuName(2271, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(report.defenceAidFleet.commander).name));
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), deadMsg, null, false));

					}
					report.defenceAidFleet.status = 0;
					report.defenceAidFleet.lost = 3;
					report.defenceAidFleet.deadPoint = report.defenceAidFleet.point;
					Informations.Instance.GetFaction(report.defenceAidFleet.faction).RemoveGovernor(report.defenceAidFleet.commander);
					owner.GetStrategyPoint(report.defenceAidFleet.point).fleet = null;
					// If the aid fleet sat on a planet's cell, Show is called on that planet's
					// controller once the cell's fleet is cleared.
					if(owner.GetStrategyPoint(report.defenceAidFleet.point).planet != null)
					{
						owner.GetStrategyPoint(report.defenceAidFleet.point).planet.controller.Show();
					}
					report.defenceAidFleet.point = new Point (-1, -1);
					Destroy(report.defenceAidFleet.controller.gameObject);
				}

				Commander advanceCom = Informations.Instance.GetCommander(report.attackFleet.commander);
				// The star < 10 test runs first, so StarExpTable is only indexed for stars below
				// 10. Example: star 4 with exp at or above StarExpTable[4] calls AIGetLevelUp
				// once; only one level-up is granted per report, and a star-10 commander is
				// skipped.
				if(advanceCom.star < 10 && advanceCom.exp >= advanceCom.StarExpTable[advanceCom.star])
				{
					advanceCom.AIGetLevelUp();
				}
				if(report.attackAidFleet != null)
				{
					Commander aidCom = Informations.Instance.GetCommander(report.attackAidFleet.commander);
					// A player-owned aid fleet gets a dialogue line instead of the automatic
					// level-up, which only AI commanders receive.
					if(report.attackAidFleet.faction == Controller.playFaction)
					{
						yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.attackAidFleet.point)));
						string aidWinMsg = LanguageCollect.Instance.GetMenuName(2273);
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.attackAidFleet.commander, aidWinMsg, null, false));
					}
					else if(aidCom.star < 10 && aidCom.exp >= aidCom.StarExpTable[aidCom.star])
					{
						aidCom.AIGetLevelUp();
					}
					report.attackAidFleet.controller.Show ();
				}
				// Forts are cleared only for a positive planet id that has forts; the loop writes
				// five entries, so forts must hold at least five.
				if(report.planetId > 0)			
				{
					if(Informations.Instance.GetPlanet(report.planetId).FortCount() > 0)
					{
						Planet planet = Informations.Instance.GetPlanet(report.planetId);
						for(int i=0; i<5; i++)
						{
							planet.forts[i] = 0;
						}
						planet.controller.Show();
					}  
				}
				// defencePoint was captured before the defending fleet's point was reset, so the
				// attacker still travels to the battle cell, which has just been emptied.
				// AIRestFleet runs only after the move finishes.
				yield return StartCoroutine(owner.RunPath(report.attackFleet, defencePoint));
				AIRestFleet(report.attackFleet);
				if(defenceFaction == Controller.playFaction)
				{
					// The message is built before BattleModifyPrestige runs for either faction.
					string eventMsg = LanguageCollect.Instance.GetMenuName(2062, player.GetBattlePrestige(false).ToString());
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(eventMsg, null, false));
				}
				Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige (true);
				Informations.Instance.GetFaction (defenceFaction).BattleModifyPrestige (false);
				// Win bonuses are checked after prestige changes: the main attacker first, then
				// its aid.
				yield return StartCoroutine(owner.CheckWinBonus(report.attackFleet));
				if(report.attackAidFleet != null)
				{
					yield return StartCoroutine(owner.CheckWinBonus(report.attackAidFleet));
				}
				// In this result, tutorial and mission progress count only when the player fought
				// as the attacking aid.
				if(report.attackAidFleet != null && report.attackAidFleet.faction == Controller.playFaction)
				{
					// teachStepSuccess is set once at tutorial step 3 and stays true for later
					// battles.
					if(Controller.teachStep == 3 && !Informations.Instance.teachStepSuccess)
					{
						Informations.Instance.teachStepSuccess = true;
					}
					if(Informations.Instance.strategyMission != null)
					{
						// Kind 2 counts every defending fleet destroyed. Kind 3 counts only those
						// whose faction equals targetCount.
						if(Informations.Instance.strategyMission.target == 2)
						{
							if(report.defenceFleet != null)
							{
								Informations.Instance.strategyMissionCurrentCount ++;
							}
							if(report.defenceAidFleet != null)
							{
								Informations.Instance.strategyMissionCurrentCount ++;
							}
						}
						if(Informations.Instance.strategyMission.target == 3)
						{
							if(report.defenceFleet != null && report.defenceFleet.faction == Informations.Instance.strategyMission.targetCount)
							{
								Informations.Instance.strategyMissionCurrentCount ++;
							}
							if(report.defenceAidFleet != null && report.defenceAidFleet.faction == Informations.Instance.strategyMission.targetCount)
							{
								Informations.Instance.strategyMissionCurrentCount ++;
							}
						}
					}
				}
				break;
			// No fleet is destroyed here: every fleet involved is shown again, and AI commanders
			// can level up.
			case 1:
				
				string lostMsg = LanguageCollect.Instance.GetMenuName(2272, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(report.attackFleet.faction).name));
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), lostMsg, null, true));
				Commander attackCommander = Informations.Instance.GetCommander (report.attackFleet.commander);
				report.attackFleet.controller.Show();
				if(attackCommander.star < 10 && attackCommander.exp >= attackCommander.StarExpTable[attackCommander.star])
				{
					attackCommander.AIGetLevelUp();
				}
				if(report.attackAidFleet != null)
				{
					Commander aidCommander = Informations.Instance.GetCommander (report.attackAidFleet.commander);
					if(report.attackAidFleet.faction == Controller.playFaction)
					{
						yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.attackAidFleet.point)));
						string aidLostMsg = LanguageCollect.Instance.GetMenuName(2278);
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.attackAidFleet.commander, aidLostMsg, null, false));
					}
					else if(aidCommander.star < 10 && aidCommander.exp >= aidCommander.StarExpTable[aidCommander.star])
					{
						aidCommander.AIGetLevelUp();
					}
					report.attackAidFleet.controller.Show();
				}
				// A player defender gets a dialogue line, while an AI defender gets the level-up
				// check instead. With no defending fleet, only the camera move for the player
				// happens.
				if(defenceFaction == Controller.playFaction)
				{
					yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
					if(report.defenceFleet != null)
					{
						string defenceWinMsg = LanguageCollect.Instance.GetMenuName(2279);
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.defenceFleet.commander, defenceWinMsg, null, false));
						report.defenceFleet.controller.Show();
					}
				}
				else
				{
					if(report.defenceFleet != null)
					{
						Commander defenceCommander = Informations.Instance.GetCommander(report.defenceFleet.commander);
						if(defenceCommander.star < 10 && defenceCommander.exp >= defenceCommander.StarExpTable[defenceCommander.star])
						{
							defenceCommander.AIGetLevelUp();
						}
						report.defenceFleet.controller.Show();	
					}
					
				}
				
				if(report.defenceAidFleet != null)
				{
					Commander aidCommander = Informations.Instance.GetCommander (report.defenceAidFleet.commander);
					report.defenceAidFleet.controller.Show();
					if(report.defenceAidFleet.faction == Controller.playFaction)
					{
						yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.defenceAidFleet.point)));
						string aidWinMsg = LanguageCollect.Instance.GetMenuName(2273);
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.defenceAidFleet.commander, aidWinMsg, null, false));
					}
					else if(aidCommander.star < 10 && aidCommander.exp >= aidCommander.StarExpTable[aidCommander.star])
					{
						aidCommander.AIGetLevelUp();
					}
				}
				
				// The attacker is rested whether it won or was repelled.
				AIRestFleet(report.attackFleet);
				if(defenceFaction == Controller.playFaction)
				{
					// The message is built before prestige changes, with the same text as in
					// result 2.
					string eventMsg = LanguageCollect.Instance.GetMenuName(2078, player.GetBattlePrestige(true).ToString());
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(eventMsg, null, false));
				}
				Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige (false);
				Informations.Instance.GetFaction (defenceFaction).BattleModifyPrestige (true);
				if(report.defenceFleet != null)
				{
					yield return StartCoroutine(owner.CheckWinBonus(report.defenceFleet));
				}
				if(report.defenceAidFleet != null)
				{
					yield return StartCoroutine(owner.CheckWinBonus(report.defenceAidFleet));
				}

				break;
			case 2:
				
				string defenceLostMsg = LanguageCollect.Instance.GetMenuName(2270, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(defenceFaction).name));
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), defenceLostMsg, null, true));
				// The main attack fleet is removed in the same order as a destroyed defender:
				// deadPoint and the grid cell first, then the point reset, then the game object.
				report.attackFleet.status = 0;			
				report.attackFleet.lost = 3;	
				report.attackFleet.deadPoint = report.attackFleet.point;
				Informations.Instance.GetFaction(report.attackFleet.faction).RemoveGovernor(report.attackFleet.commander);
				owner.GetStrategyPoint(report.attackFleet.point).fleet = null;
				if(owner.GetStrategyPoint(report.attackFleet.point).planet != null)
				{
					owner.GetStrategyPoint(report.attackFleet.point).planet.controller.Show();
				}
				report.attackFleet.point = new Point (-1, -1);
				Destroy(report.attackFleet.controller.gameObject);
				if(report.attackAidFleet != null)
				{
					if(report.attackAidFleet.faction == Controller.playFaction)
					{
						yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.attackAidFleet.point)));
						string deadMsg = LanguageCollect.Instance.GetMenuName(2271, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(report.attackAidFleet.commander).name));
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), deadMsg, null, false));

					}
					report.attackAidFleet.status = 0;			
					report.attackAidFleet.lost = 3;
					report.attackAidFleet.deadPoint = report.attackAidFleet.point;
					Informations.Instance.GetFaction(report.attackAidFleet.faction).RemoveGovernor(report.attackAidFleet.commander);
					owner.GetStrategyPoint(report.attackAidFleet.point).fleet = null;
					if(owner.GetStrategyPoint(report.attackAidFleet.point).planet != null)
					{
						owner.GetStrategyPoint(report.attackAidFleet.point).planet.controller.Show();
					}
					report.attackAidFleet.point = new Point (-1, -1);
					Destroy(report.attackAidFleet.controller.gameObject);
				}


				// The defender side is handled as in result 1: a dialogue line for the player, and
				// a level-up check for an AI defending fleet.
				if(defenceFaction == Controller.playFaction)
				{
					yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
					if(report.defenceFleet != null)
					{
						string defenceWinMsg = LanguageCollect.Instance.GetMenuName(2280, LanguageCollect.Instance.GetMenuName(player.name));
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.defenceFleet.commander, defenceWinMsg, null, false));
						report.defenceFleet.controller.Show();

					}
				}
				else
				{
					if(report.defenceFleet != null)
					{
						Commander defenceCommander = Informations.Instance.GetCommander(report.defenceFleet.commander);
						if(defenceCommander.star < 10 && defenceCommander.exp >= defenceCommander.StarExpTable[defenceCommander.star])
						{
							defenceCommander.AIGetLevelUp();
						}
						report.defenceFleet.controller.Show();	
					}

				}
				if(report.defenceAidFleet != null)
				{
					report.defenceAidFleet.controller.Show();
					Commander aidCommander = Informations.Instance.GetCommander (report.defenceAidFleet.commander);

					if(report.defenceAidFleet.faction == Controller.playFaction)
					{
						yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.defenceAidFleet.point)));
						string aidWinMsg = LanguageCollect.Instance.GetMenuName(2273);
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.defenceAidFleet.commander, aidWinMsg, null, false));
					}
					else if(aidCommander.star < 10 && aidCommander.exp >= aidCommander.StarExpTable[aidCommander.star])
					{
						aidCommander.AIGetLevelUp();
					}
				}
				if(defenceFaction == Controller.playFaction)
				{
					string eventMsg = LanguageCollect.Instance.GetMenuName(2078, player.GetBattlePrestige(true).ToString());
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(eventMsg, null, false));
				}
				Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige (false);
				Informations.Instance.GetFaction (defenceFaction).BattleModifyPrestige (true);
				if(report.defenceFleet != null)
				{
					yield return StartCoroutine(owner.CheckWinBonus(report.defenceFleet));
				}
				if(report.defenceAidFleet != null)
				{
					yield return StartCoroutine(owner.CheckWinBonus(report.defenceAidFleet));
				}
				// The player counts as the winning defender through the defending fleet or the
				// defending aid. With no defending fleet, owning the planet at a positive planet
				// id also counts.
				if((report.defenceFleet!=null && report.defenceFleet.faction == Controller.playFaction) 
				   || (report.defenceAidFleet!=null && report.defenceAidFleet.faction == Controller.playFaction) 
				   || (report.defenceFleet == null && report.planetId > 0 && Informations.Instance.GetPlanet(report.planetId).faction == Controller.playFaction))
				{
					if(Controller.teachStep == 3 && !Informations.Instance.teachStepSuccess)
					{
						Informations.Instance.teachStepSuccess = true;
					}
					if(Informations.Instance.strategyMission != null)
					{
						// For kind 2, the main attack fleet always counts, since it was destroyed
						// above, and an attacking aid fleet adds one more. Example: a fleet plus
						// an aid adds 2.
						if(Informations.Instance.strategyMission.target == 2)
						{
							Informations.Instance.strategyMissionCurrentCount ++;
							if(report.attackAidFleet!=null)
							{
								Informations.Instance.strategyMissionCurrentCount ++;
							}
						}
						if(Informations.Instance.strategyMission.target == 3)
						{
							if(report.attackFleet != null && report.attackFleet.faction == Informations.Instance.strategyMission.targetCount)
							{
								Informations.Instance.strategyMissionCurrentCount ++;
							}
							if(report.attackAidFleet != null && report.attackAidFleet.faction == Informations.Instance.strategyMission.targetCount)
							{
								Informations.Instance.strategyMissionCurrentCount ++;
							}
						}
					}
				}
						

				break;
			}

			// Clearing the report means the next Enter finds none and does not replay this battle;
			// the dialogue mask and BattleController's static fleet fields are reset at the same
			// time.
			owner.dialogueCtrl.mask.SetActive (false);
			Informations.Instance.battleReport = null;
			BattleController.attackFleet = null;
			BattleController.defenceFleet = null;
			BattleController.attackAidFleet = null;
			BattleController.defenceAidFleet = null;
			battleBack = true;
		} else {
			battleBack = false;
		}
		// Waits one frame, then starts the faction loop as a separate coroutine without waiting
		// for it, so this coroutine ends here.
		yield return 0;
		StartCoroutine (ICheckActingFaction ());
	}

	/// <summary>
	/// Handles the faction at the shared actingFaction index, then starts a fresh copy of itself
	/// for the next one until the index runs out of range.
	/// </summary>
	private IEnumerator ICheckActingFaction()
	{
		int current = Informations.Instance.actingFaction;
		if (current >= 0 && current < Informations.factionNum) 
		{
			// The player's own faction, and any faction whose active flag is not 1, skip the AI
			// turn but still get the game-ending check and advance the index.
			if (current != Controller.playFaction && Informations.Instance.GetFaction (current).active == 1) 
			{
				yield return StartCoroutine (IUIShow ());

				yield return StartCoroutine (IAIMonth (current));
				// If the AI turn ended the game, the loop stops here with no siege checks, no
				// increment and no state change.
				if(owner.gameOver)
					yield break;
				// Planets are numbered 1 through planetNum inclusive, and CheckSeige runs on each
				// after every AI faction's turn.
				for(int i=1; i<=Informations.planetNum; i++)
				{
					Informations.Instance.GetPlanet(i).controller.CheckSeige();
				}
			}
			if(!isBreak)
			{
				yield return StartCoroutine(owner.ICheckGameEnding());
				if(!owner.gameOver)
				{
					// Advances the shared cursor and restarts the loop. Example: with factionNum 4
					// and actingFaction 2, factions 2 and 3 are handled, then index 4 falls into
					// the else branch below.
					Informations.Instance.actingFaction ++;
					StartCoroutine(ICheckActingFaction());
				}
			}
		} 
		else 
		{
			// Also reached for a negative index. The panel's slide-out is awaited before the state
			// change, so the animation finishes first.
			yield return StartCoroutine (IUIOut ());
			owner.ChangeState <StrategyMonthInitState>() ;
		}
	}	
}
