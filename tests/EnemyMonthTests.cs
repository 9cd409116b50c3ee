using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The computer factions' month and the auto battle, played through the console player.</summary>
public class EnemyMonthTests
{
    [Fact]
    public void AComputerFactionsMonthRecruitsCapturesAndSettlesATrade()
    {
        Planet neutral = null;
        GamePlayer player = Play.NewMonth(scene: "StartGame", seed: 1, skipMeeting: true, setup: info =>
        {
            // Faction 3's fleet stands on weakly held neutral planet 41; faction 2 (a merchant
            // side) has a trade of goods 7 due this month that went through the player's planet 2.
            neutral = info.GetPlanet(41);
            neutral.defence = 200;
            info.GetFaction(3).fleets[0].point = neutral.point;
            info.GetFaction(2).tradeLog = new int[] { 1, 7, 3, 1, 2 };
        });
        int gold = Informations.Instance.GetFaction(1).gold;
        Play.EndMonth(player);
        List<string> lines = Play.PlayToMain(player);
        Assert.Equal(2, Controller.month);

        // The fleet's assault (240) takes the planet's defence to 0 and the planet.
        Assert.Equal(3, neutral.faction);
        Assert.Contains(41, Informations.Instance.GetFaction(3).planets);
        Assert.Contains("Planet 41 is ours!", lines);
        // Faction 4's fleet, at home, recruited a fifth unit.
        Assert.Equal(5, Informations.Instance.GetFaction(4).fleets[0].units.Count);
        // Goods of 5000 at the best outcome come back as 12500; the player takes a tenth.
        Assert.Contains("Sovereign, Iron Dominion's cargo of antimatter fetched a fortune: 12500 gold! It passed through Planet 2; our duty came to 1250 gold.", lines);
        Assert.Equal(1250, Informations.Instance.eventGold);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void AnEnemyAttackOffersFightAutoOrRetreatAndTheAutoBattleIsSettled()
    {
        Fleet mine = null, raider = null;
        GamePlayer player = Play.NewMonth(scene: "StartGame", seed: 1, skipMeeting: true, setup: info =>
        {
            // Faction 2's fleet, with no gold to recruit, lies next to the player's fleet.
            mine = info.GetFaction(1).fleets[0];
            raider = info.GetFaction(2).fleets[0];
            raider.point = new Point(mine.point.x + 1, mine.point.y);
            info.GetFaction(2).gold = 0;
        });
        StrategyController owner = Play.Map(player);
        Play.EndMonth(player);
        Assert.True(Play.Read(player, () => Play.Map(player).dialogueCtrl.checkButton.gameObject.activeInHierarchy));
        string offer = player.Execute("show dialogueCtrl");
        Assert.Contains("wordText: Sovereign, Brann of Iron Dominion is attacking us!", offer);
        Assert.Contains("okButton: Fight", offer);
        Assert.Contains("checkButton: Auto battle", offer);
        Assert.Contains("cancelButton: Retreat", offer);

        // Auto battle, then confirm.
        player.Execute("click dialogueCtrl.checkButton");
        player.Wait(1);
        Assert.Contains("wordText: Sovereign, shall we fight this battle on our own?", player.Execute("show dialogueCtrl"));
        player.Execute("click dialogueCtrl.okButton");
        List<string> lines = Play.PlayToMain(player);
        Assert.Equal(2, Controller.month);

        // The defence won (4078 to the player, 2280 from the commander): the raider is off the
        // map for three months with only its flagship, kept at 1 power.
        Assert.Equal("Sovereign, we won the battle!", lines[0]);
        Assert.Contains("The attackers are crushed! Glory to Aurora League!", lines);
        Assert.Equal(3, raider.lost);
        Assert.Equal(new Point(-1, -1), raider.point);
        Assert.Equal(1, raider.units.Single().power);
        Assert.True(raider.units[0].flagShip);
        Assert.Null(owner.GetStrategyPoint(new Point(mine.point.x + 1, mine.point.y)).fleet);
        Assert.True(mine.units.Count < 4 && mine.units.Count > 0);
        Assert.Null(Informations.Instance.battleReport);
        Assert.Null(BattleController.attackFleet);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void AnEnemyThatBeatsAPlanetNoFleetHoldsIsSettled()
    {
        Planet planet = null;
        Fleet raider = null;
        GamePlayer player = Play.NewMonth(scene: "StartGame", seed: 1, skipMeeting: true, setup: info =>
        {
            // The player's fleet is away at planet 2; faction 2's, with no gold to recruit, lies
            // next to planet 1 and its fort.
            planet = info.GetPlanet(1);
            info.GetFaction(1).fleets[0].point = info.GetPlanet(2).point;
            raider = info.GetFaction(2).fleets[0];
            raider.point = new Point(planet.point.x + 1, planet.point.y);
            info.GetFaction(2).gold = 0;
        });
        Play.EndMonth(player);
        Assert.True(Play.Read(player, () => Play.Map(player).dialogueCtrl.checkButton.gameObject.activeInHierarchy));
        // Retreat: the planet is left to its own garrison.
        player.Execute("click dialogueCtrl.cancelButton");
        List<string> lines = Play.PlayToMain(player);
        Assert.Equal(2, Controller.month);

        // Result 0: the garrison falls, the fort is razed, the raider moves onto the planet and
        // the player's prestige falls.
        Assert.Contains(lines, l => l.Contains("Aurora Garrison"));
        Assert.Contains("Our prestige falls by 10.", lines);
        Assert.Equal(0, planet.FortCount());
        Assert.Equal(planet.point, raider.point);
        Assert.Equal(90, Informations.Instance.GetFaction(1).prestige);
        Assert.Null(Informations.Instance.battleReport);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void AnAutoBattleOnAPlanetClearsTheFortsItDestroys()
    {
        StrategyController owner = Play.Map(Play.NewMonth(scene: "StartGame", seed: 3, skipMeeting: true));
        // Two forts, in slots 0 and 2, hold planet 2 against a fleet and its aid.
        Planet planet = Informations.Instance.GetPlanet(2);
        planet.forts = new int[] { 10, 0, 10, 0, 0 };
        Fleet attack = Informations.Instance.GetFaction(2).fleets[0];
        Fleet aid = Informations.Instance.GetFaction(3).fleets[0];
        int result = owner.autoCtrl.AutoBattle(attack, null, aid, null, planet);

        Assert.Equal(0, result);
        Assert.Equal(new int[5], planet.forts);
        // The fleets keep the power they came out with.
        Assert.True(attack.TotalPower + aid.TotalPower < 14000);
        Assert.All(attack.units.Concat(aid.units), u => Assert.True(u.power > 0));
    }

    [Fact]
    public void AutoBattleDamageAndHitFollowTheFoughtBattlesRules()
    {
        Play.NewMonth(scene: "StartGame", seed: 1, skipMeeting: true);
        Fleet fleet = Informations.Instance.GetFaction(2).fleets[0];
        TroopAuto battleship = new TroopAuto(fleet.units[0], Sides.None);
        TroopAuto cruiser = new TroopAuto(fleet.units[1], Sides.None);
        TroopAuto escort = new TroopAuto(fleet.units[2], Sides.None);
        Weapon gun = cruiser.Weapons[0];

        // 200 a shot; a side hit adds a fifth, a back hit three tenths, and the battleship's
        // shield halves what is left.
        Assert.Equal(200, cruiser.GetDamage(battleship, gun, null, false, false, 0));
        Assert.Equal(240, cruiser.GetDamage(battleship, gun, null, false, false, 1));
        Assert.Equal(260, cruiser.GetDamage(battleship, gun, null, false, false, 2));
        Assert.Equal(130, cruiser.GetDamage(battleship, gun, battleship.Shield, false, false, 2));
        // Low morale takes a further two tenths, as in the fought battle.
        battleship.currentMorale = 50;
        Assert.Equal(240, cruiser.GetDamage(battleship, gun, null, false, false, 0));

        // A type 1 weapon always hits; the escort's lead in agility (30 to 5) takes half of it,
        // 12, off the battleship's type 3 gun (70).
        Assert.Equal(100, battleship.CheckHit(escort, gun, false));
        Assert.Equal(58, battleship.CheckHit(escort, battleship.Weapons[1], false));
        Assert.Equal(70, escort.CheckHit(battleship, battleship.Weapons[1], false));
    }

    [Fact]
    public void AnEnemyAttackFoughtOutIsSettledOnTheMap()
    {
        Fleet mine = null, raider = null;
        GamePlayer player = Play.NewMonth(scene: "StartGame", seed: 1, skipMeeting: true, setup: info =>
        {
            mine = info.GetFaction(1).fleets[0];
            raider = info.GetFaction(2).fleets[0];
            raider.point = new Point(mine.point.x + 1, mine.point.y);
            info.GetFaction(2).gold = 0;
            info.isfightView = false;
        });
        Play.EndMonth(player);
        Assert.True(Play.Read(player, () => Play.Map(player).dialogueCtrl.checkButton.gameObject.activeInHierarchy));
        // Fight: the raider strikes first and each of its attacks is answered with a counter.
        player.Execute("click dialogueCtrl.okButton");
        Func<BattleController> battle = () => player.root as BattleController;
        for (int i = 0; i < 200 && !(battle()?.CurrentState is BattlePlayerTurnState); i++)
        {
            DialogueController talk = battle()?.dialogueCtrl ?? Play.Map(player).dialogueCtrl;
            if (talk.okButton.gameObject.activeInHierarchy)
            {
                player.Execute("click dialogueCtrl.okButton");
            }
            else if (battle()?.fightCheckCtrl.gameObject.activeSelf == true)
            {
                player.Execute("click fightCheckCtrl.counterFightButton");
            }
            player.Wait(0.5f);
        }
        Assert.Same(mine, battle().playerFleet);
        Assert.Same(raider, battle().enemyFleet);

        // The raiders flee at the end of the player's turn: the defence wins.
        foreach (Troop t in battle().enemyTroops)
        {
            t.isRetreat = true;
        }
        player.Execute("click turnEndButton");
        for (int i = 0; i < 100 && battle().battleEndCtrl.resultText.text.Length == 0; i++)
        {
            if (battle().dialogueCtrl.okButton.gameObject.activeInHierarchy)
            {
                player.Execute("click dialogueCtrl.okButton");
            }
            player.Wait(0.5f);
        }
        player.Wait(2);
        Assert.Contains("resultText: Victory", player.Execute("show battleEndCtrl"));
        player.Execute("click battleEndCtrl.exitButton");
        player.Wait(5);
        List<string> lines = Play.PlayToMain(player);
        Assert.Equal(2, Controller.month);

        // Result 2: the raider is off the map for three months; the player's prestige rises.
        Assert.Equal("Aurora League has won the battle.", lines[0]);
        Assert.Contains("Our prestige rises by 10.", lines);
        Assert.Equal(3, raider.lost);
        Assert.Equal(new Point(-1, -1), raider.point);
        Assert.Equal(110, Informations.Instance.GetFaction(1).prestige);
        Assert.Null(Informations.Instance.battleReport);
        Assert.Empty(Runtime.errors);
    }
}
