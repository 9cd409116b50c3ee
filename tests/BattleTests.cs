/*
 * Plays the battle scene end to end through the console player: each test builds a game with
 * Play.NewData or Play.NewGame, drives it with text commands (map, press, click, state, show) and
 * Wait, and polls with Play.Read until a state is reached. The helpers StartBattle, ClickCell,
 * Entry, UseTactic and EnemyTurn hold the shared steps: StartBattle fills the static
 * BattleController fields and only then starts the scene, and EnemyTurn answers prompts until
 * control returns. State lives in the Informations.Instance singleton and in the BattleController
 * statics, which persist between tests. Every test ends by asserting that Runtime.errors stayed
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The battle scene, played through the console player from a new game's fleets.</summary>
public class BattleTests
{
    /// <summary>
    /// A new game as faction 1, whose fleet attacks faction 2's fleet two cells east of it in open
    /// space; the battle scene is loaded as the strategy map would, with the fight view off.
    /// </summary>
    private static GamePlayer StartBattle(out BattleController battle)
    {
        GamePlayer player = Play.NewData(8);
        Informations info = Informations.Instance;
        info.isfightView = false;
        // Each faction's first fleet is used; this throws if either faction has no fleet.
        Fleet mine = info.GetFaction(1).fleets[0];
        Fleet theirs = info.GetFaction(2).fleets[0];
        theirs.point = new Point(mine.point.x + 2, mine.point.y);
        // The static fields are filled before player.Start so that the scene finds them set when
        // it loads.
        BattleController.attackFleet = mine;
        BattleController.defenceFleet = theirs;
        // Aid fleets and the planet are reset on every call, because static fields keep whatever a
        // previous test in the same process left there.
        BattleController.attackAidFleet = null;
        BattleController.defenceAidFleet = null;
        BattleController.planetId = 0;
        BattleController.systemId = 1;
        BattleController.noPlanetFleetType = 0;
        player.Start("Battle");
        // The cast throws if the started scene's root is not a BattleController.
        BattleController b = (BattleController)player.root;
        // The battle is polled every half second until the player's turn begins, so callers always
        // receive a scene that is ready for input.
        Play.Read(player, () => b.CurrentState is BattlePlayerTurnState, step: 0.5f);
        battle = b;
        return player;
    }

    /// <summary>A left click on the map cell p.</summary>
    private static void ClickCell(GamePlayer player, Point p)
    {
        // The cell becomes a world position, and the command uses the invariant culture so a
        // coordinate such as 3.5 is never written as 3,5 under another locale.
        Vector3 v = BattleController.PointToPostion(p);
        player.Execute(FormattableString.Invariant($"map {v.x} {v.y}"));
        player.Execute("press MouseLeftButton");
        // Two seconds of waiting give the click time to be handled before the caller asserts
        // anything.
        player.Wait(2);
    }

    /// <summary>The index of the troop menu entry with that text.</summary>
    private static int Entry(BattleController battle, string text)
    {
        // FindIndex returns -1 when no entry has that text, which would then yield a click on
        // buttons[-1].
        return battle.troopActCtrl.buttons.FindIndex(b => b.GetComponentInChildren<UnityEngine.UI.Text>().text == text);
    }

    [Fact]
    public void TheBattleDeploysBothSidesAndATroopMovesAndTurnsToAFacing()
    {
        GamePlayer player = StartBattle(out BattleController battle);
        Assert.Equal("scene Battle state BattlePlayerTurnState", player.Execute("state"));
        // The map is 14 by 10 cells, and each side starts with four troops.
        Assert.Equal(14, battle.xMax);
        Assert.Equal(10, battle.yMax);
        Assert.Equal(4, battle.playerTroops.Count);
        Assert.Equal(4, battle.enemyTroops.Count);
        // The attacker comes in from the west edge facing east; the defender holds the middle.
        Assert.All(battle.playerTroops, t => Assert.True(t.point.x <= 2 && t.dir == Directions.East));
        Assert.All(battle.enemyTroops, t => Assert.True(t.point.x >= 6 && t.point.x <= 7 && t.dir == Directions.West));
        // Every player troop must also be registered on the tile it stands on.
        Assert.All(battle.playerTroops, t => Assert.Same(t, battle.GetTile(t.point).troop));

        Troop troop = battle.playerTroops[0];
        Point start = troop.point;
        // Clicking an own troop moves the scene into the troop control state.
        ClickCell(player, start);
        Assert.Equal("scene Battle state BattlePlayerTroopControlState", player.Execute("state"));

        // First throws if no reachable cell lies exactly two cells from the start.
        Point target = battle.GetMoveTargetArea(troop).Keys.First(p => p.Distance(start) == 2);
        // A click on a seen enemy shows its range; the own troop's range then moves no one.
        Troop enemy = battle.enemyTroops[0];
        Point enemyAt = enemy.point;
        // The enemy's tile is marked as discovered so the click counts as one on a seen enemy.
        battle.GetTile(enemyAt).discover = true;
        ClickCell(player, enemyAt);
        Assert.Equal("scene Battle state BattlePlayerTroopControlState", player.Execute("state"));
        ClickCell(player, target);
        Assert.Equal(enemyAt, enemy.point);
        // Reselecting the troop before the second click on the target is what actually moves it.
        ClickCell(player, start);
        ClickCell(player, target);
        Assert.Equal(target, troop.point);
        // A move must clear the old tile and set the new one, so that tile and troop always agree.
        Assert.Null(battle.GetTile(start).troop);
        Assert.Same(troop, battle.GetTile(target).troop);

        // The last entry is the wait, which asks for a facing.
        player.Execute("click troopActCtrl.buttons[" + (battle.troopActCtrl.buttons.Count - 1) + "]");
        player.Wait(1);
        Assert.True(troop.faceSelect.activeSelf);
        // Facing buttons are indexed by the Directions value cast to int.
        player.Execute("click playerTroops[0].faceSelectButtons[" + (int)Directions.South + "]");
        player.Wait(1);
        Assert.Equal(Directions.South, troop.dir);
        // Choosing a facing ends the troop's action and returns control to the turn state.
        Assert.True(troop.actionOver);
        Assert.Equal("scene Battle state BattlePlayerTurnState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void ATroopAttacksAnEnemyInRange()
    {
        GamePlayer player = StartBattle(out BattleController battle);
        Troop troop = battle.playerTroops[0];
        Troop enemy = battle.enemyTroops[0];
        // The enemy has come alongside.
        Point next = troop.point.Right;
        // The enemy is moved by hand: its old tile is cleared first, then its point and its new
        // tile are set, so the tile map stays consistent.
        battle.GetTile(enemy.point).troop = null;
        enemy.point = next;
        battle.GetTile(next).troop = enemy;
        // Fog is recomputed so the moved enemy counts as seen before the attack.
        battle.CheckFog();
        int power = enemy.currentPower;
        int energy = troop.currentEnergy;

        ClickCell(player, troop.point);
        // The first menu entry is clicked twice; after that the scene must be waiting for a target
        // in the action state.
        player.Execute("click troopActCtrl.buttons[0]");
        player.Wait(1);
        player.Execute("click troopActCtrl.buttons[0]");
        player.Wait(1);
        Assert.Equal("scene Battle state BattlePlayerTroopActionState", player.Execute("state"));
        ClickCell(player, next);
        player.Wait(5);

        Assert.True(troop.actionOver);
        // Attacking the cell to the right turns the troop to face east.
        Assert.Equal(Directions.East, troop.dir);
        Assert.True(troop.currentEnergy < energy);
        // The check passes if either side lost power, so the test does not depend on one
        // particular hit landing.
        Assert.True(enemy.currentPower < power || troop.currentPower < troop.MaxPower);
        Assert.Equal("scene Battle state BattlePlayerTurnState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void ACruiserSuppliesEnergyToAShipAlongside()
    {
        GamePlayer player = StartBattle(out BattleController battle);
        // Mold is the unit class number, where 2 is a cruiser and 1 a battleship.
        Troop cruiser = battle.playerTroops.First(t => t.unit.Mold == 2);
        Troop ship = battle.playerTroops.First(t => t.unit.Mold == 1);
        // The battleship has spent energy and lies alongside.
        Point next = battle.GetCircle(cruiser.point, 1, false).First(p => battle.GetTile(p).troop == null || battle.GetTile(p).troop == ship);
        battle.GetTile(ship.point).troop = null;
        ship.point = next;
        battle.GetTile(next).troop = ship;
        // With 100 energy removed, a full refill and the cruiser paying exactly 100 show that the
        // supply transfers just the missing amount.
        ship.currentEnergy -= 100;
        int energy = cruiser.currentEnergy;

        ClickCell(player, cruiser.point);
        player.Execute("click troopActCtrl.buttons[" + Entry(battle, "Supply") + "]");
        player.Wait(1);
        Assert.Equal("scene Battle state BattlePlayerTroopActionState", player.Execute("state"));
        ClickCell(player, next);
        player.Wait(3);
        Assert.Equal(ship.MaxEnergy, ship.currentEnergy);
        Assert.Equal(energy - 100, cruiser.currentEnergy);
        Assert.True(cruiser.actionOver);
        Assert.Equal("scene Battle state BattlePlayerTurnState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void TheInfoPanelsOpenAndClose()
    {
        GamePlayer player = StartBattle(out BattleController battle);
        // The command button opens the submenu that holds the mission button.
        player.Execute("click leftUpCtrl.commandButton");
        Assert.True(battle.leftUpCtrl.missionButton.gameObject.activeSelf);

        player.Execute("click leftUpCtrl.infoButton");
        player.Wait(1);
        Assert.Equal("scene Battle state BattleCommanderInfoState", player.Execute("state"));
        // The commander panel lists the player's side first, then the enemy's.
        Assert.Equal(new List<Sides> { Sides.Player, Sides.Enemy }, battle.commanderInfoCtrl.sides);
        player.Execute("click commanderInfoCtrl.commanderInfoCtrl.skillButton");
        Assert.True(battle.commanderInfoCtrl.commanderInfoCtrl.skillUI.activeSelf);
        // A right click closes the whole panel, skill view included.
        player.Execute("press MouseRightButton");
        player.Wait(1);
        Assert.False(battle.commanderInfoCtrl.gameObject.activeSelf);

        player.Execute("click leftUpCtrl.missionButton");
        player.Wait(1);
        Assert.Contains("20", player.Execute("show missionCtrl.turnText"));
        player.Execute("click missionCtrl.backButton");
        player.Wait(1);

        // The options switch the grid off.
        player.Execute("click leftUpCtrl.optionButton");
        player.Wait(1);
        player.Execute("click battleOptionCtrol.gridButton");
        // One press of the grid button turns grid view off.
        Assert.False(Informations.Instance.isGridView);
        player.Execute("click battleOptionCtrol.backButton");
        player.Wait(1);
        Assert.Equal("scene Battle state BattlePlayerTurnState", player.Execute("state"));

        // A troop's data, from its menu.
        ClickCell(player, battle.playerTroops[1].point);
        // The entry before the last one opens the troop data, since the last entry is the wait.
        player.Execute("click troopActCtrl.buttons[" + (battle.troopActCtrl.buttons.Count - 2) + "]");
        player.Wait(1);
        Assert.Equal("scene Battle state BattleTroopDataUIState", player.Execute("state"));
        Assert.Equal(battle.playerTroops[1].Name, battle.troopDataCtrl.selectUnitName.text);
        player.Execute("click troopDataCtrl.backButton");
        player.Wait(1);
        Assert.Equal("scene Battle state BattlePlayerTroopControlState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }

    /// <summary>Fills the tactic points and presses the tactics button.</summary>
    private static void UseTactic(GamePlayer player, BattleController battle)
    {
        // The points are filled directly, bypassing any gain over turns.
        battle.playerTP = battle.playerTPMax;
        // The menu looks again at the points when the turn comes back to it.
        player.Execute("click leftUpCtrl.commandButton");
        player.Execute("click leftUpCtrl.missionButton");
        player.Wait(1);
        player.Execute("click missionCtrl.backButton");
        player.Wait(1);
        player.Execute("click leftUpCtrl.tacticsButton");
    }

    [Fact]
    public void TheCommandersTacticStrikesEveryEnemy()
    {
        GamePlayer player = StartBattle(out BattleController battle);
        // The player's commander is given tactic 1 for this test.
        Informations.Instance.GetCommander(battle.playerFleet.commander).tactics = 1;
        UseTactic(player, battle);
        // The test polls until every enemy carries effect 5, then waits so the tactic can finish.
        Play.Read(player, () => battle.enemyTroops.All(t => t.EffectListContain(5)), step: 0.5f);
        player.Wait(5);
        Assert.All(battle.enemyTroops, t => Assert.True(t.EffectListContain(5)));
        Assert.Equal(0, battle.playerTP);
        // Using the tactic spends every point and raises the maximum by tacticsCost plus
        // tacticsCostAdd.
        Assert.Equal(Informations.tacticsCost + Informations.tacticsCostAdd, battle.playerTPMax);
        Assert.False(battle.leftUpCtrl.tacticsButton.enabled);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void APlayableLeadersTacticRestoresTheShipsPower()
    {
        GamePlayer player = StartBattle(out BattleController battle);
        // The new game's commander already has tactic 2, so nothing is changed before it is used.
        Assert.Equal(2, Informations.Instance.GetCommander(battle.playerFleet.commander).tactics);
        Troop ship = battle.playerTroops.First(t => t.unit.Mold == 1);
        ship.currentPower = ship.MaxPower / 2;
        UseTactic(player, battle);
        Play.Read(player, () => ship.currentPower > ship.MaxPower / 2, step: 0.5f);
        player.Wait(5);
        // 30% of its power comes back.
        Assert.Equal(ship.MaxPower / 2 + (int)(ship.MaxPower * 0.3), ship.currentPower);
        Assert.Equal(0, battle.playerTP);
        Assert.Empty(Runtime.errors);
    }

    /// <summary>
    /// Ends the player's turn and answers each attack and line until the turn comes back or the
    /// battle ends; returns every battle report written on the way.
    /// </summary>
    private static List<BattleReport> EnemyTurn(GamePlayer player, BattleController battle)
    {
        List<BattleReport> reports = new List<BattleReport>();
        player.Execute("click turnEndButton");
        player.Wait(1);
        Assert.Equal(Sides.Enemy, battle.sideTurn[battle.currentSide]);
        // At most 1200 waits of 0.05 seconds, about a minute of play; the loop stops early once
        // the player's turn is back or a result text appears.
        for (int i = 0; i < 1200 && !(battle.CurrentState is BattlePlayerTurnState) && battle.battleEndCtrl.resultText.text.Length == 0; i++)
        {
            // Each attack on the player's troops waits for the answer to be chosen.
            if (battle.fightCheckCtrl.gameObject.activeSelf)
            {
                // Every attack on the player is answered with a counter fight, so the enemy turn
                // never stalls on that prompt.
                player.Execute("click fightCheckCtrl.counterFightButton");
            }
            if (battle.dialogueCtrl.okButton.gameObject.activeInHierarchy)
            {
                player.Execute("click dialogueCtrl.okButton");
            }
            BattleReport report = Informations.Instance.battleReport;
            // A report that stays set across many polls is recorded only once.
            if (report != null && !reports.Contains(report))
            {
                reports.Add(report);
            }
            player.Wait(0.05f);
        }
        return reports;
    }

    [Fact]
    public void TheEnemyActsInItsTurnAndTheTurnComesBack()
    {
        GamePlayer player = StartBattle(out BattleController battle);
        List<Point> before = battle.enemyTroops.Select(t => t.point).ToList();
        EnemyTurn(player, battle);
        Assert.Equal("scene Battle state BattlePlayerTurnState", player.Execute("state"));
        // One enemy turn moves the count from 1 to 2.
        Assert.Equal(2, battle.turnCount);
        // At least one enemy must have changed cell during its turn.
        Assert.NotEqual(before, battle.enemyTroops.Select(t => t.point).ToList());
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void AnEnemyWhoseFirstWeaponIsLockedFiresItsSecond()
    {
        GamePlayer player = StartBattle(out BattleController battle);
        // Effect 6 locks the first weapon alone; the battleship and the cruiser still have their second.
        foreach (Troop t in battle.enemyTroops)
        {
            t.AddEffect(new TroopEffect(6, 2));
        }
        int energy = battle.enemyTroops.Sum(t => t.currentEnergy);
        EnemyTurn(player, battle);
        // Any drop in the enemies' total energy shows that at least one of them fired a weapon.
        Assert.True(battle.enemyTroops.Sum(t => t.currentEnergy) < energy);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void TheEnemyThatDestroysTheLastShipWinsWithOneReport()
    {
        GamePlayer player = StartBattle(out BattleController battle);
        // Turn 1 never ends the battle.
        EnemyTurn(player, battle);
        player.Wait(1);
        foreach (Troop t in battle.playerTroops)
        {
            // Leaving every player ship at 1 power lets any hit in the next enemy turn destroy it.
            t.currentPower = 1;
        }
        List<BattleReport> reports = EnemyTurn(player, battle);
        Assert.Equal("scene Battle state BattleEndingState", player.Execute("state"));
        Assert.All(battle.playerTroops, t => Assert.True(t.isDestory));
        // Exactly one report is written, and its result of 2 belongs to the defeat.
        BattleReport report = Assert.Single(reports);
        Assert.Equal(2, report.result);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void AnAttackFromTheMapIsFoughtAndTheMapSettlesItsReport()
    {
        GamePlayer player = Play.NewGame(scene: "StartGame");
        // The game is polled until the strategy map reaches its main state.
        Play.Read(player, () => Play.Map(player).CurrentState is StrategyMainState, step: 0.5f);
        StrategyController map = Play.Map(player);
        Fleet mine = Informations.Instance.GetFaction(1).fleets[0];
        Fleet theirs = Informations.Instance.GetFaction(2).fleets[0];
        // Faction 2's fleet has come alongside.
        map.GetStrategyPoint(theirs.point).fleet = null;
        theirs.point = new Point(mine.point.x + 1, mine.point.y);
        map.CreateFleets();
        Point there = theirs.point;

        Play.ClickCell(player, mine.point);
        player.Execute("click attackButton");
        player.Wait(1);
        Play.ClickCell(player, there);
        Assert.Contains("okButton: Attack", player.Execute("show dialogueCtrl"));
        player.Execute("click dialogueCtrl.okButton");
        // A right click while the commander speaks does not call the attack off.
        player.Execute("press MouseRightButton");
        // The test polls until the battle scene has loaded and the player's turn has begun.
        Play.Read(player, () => Runtime.sceneName == "Battle" && ((BattleController)player.root).CurrentState is BattlePlayerTurnState, step: 0.5f);
        BattleController battle = (BattleController)player.root;
        Assert.Same(mine, battle.playerFleet);

        // The defenders flee.
        foreach (Troop t in battle.enemyTroops)
        {
            // Flagging every defender as retreating lets the battle end as soon as the turn
            // passes.
            t.isRetreat = true;
        }
        player.Execute("click turnEndButton");
        Play.Read(player, () => battle.battleEndCtrl.resultText.text.Length > 0, step: 0.5f);
        player.Wait(1);
        // A result of 0 marks a victory here, unlike the 2 of the defeat test.
        Assert.Equal(0, Informations.Instance.battleReport.result);
        Assert.Contains("resultText: Victory", player.Execute("show battleEndCtrl"));
        Assert.False(battle.battleEndCtrl.refightButton.gameObject.activeSelf);

        // Exiting returns to the strategy map, which settles the report and announces the prestige
        // gain.
        player.Execute("click battleEndCtrl.exitButton");
        player.Wait(5);
        Assert.Equal("Strategy", Runtime.sceneName);
        Assert.Contains("Our prestige rises by 10.", player.Execute("show dialogueCtrl"));
        player.Execute("click dialogueCtrl.okButton");
        player.Wait(1);
        Assert.Equal(3, theirs.lost);
        // The winner moves onto the defender's cell and counts as having acted.
        Assert.Equal(there, mine.point);
        Assert.True(mine.actOver);
        // Once the map has settled the report, it is cleared.
        Assert.Null(Informations.Instance.battleReport);
        Assert.Equal(110, Informations.Instance.GetFaction(1).prestige);
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }
}
