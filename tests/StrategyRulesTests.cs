using UnityEngine;
using Xunit;

/// <summary>
/// The strategic rules of fleets, planets and units, played on the map of a new game through the
/// console player: faction 1 (planets 1, 2 and 11; its fleet of a battleship, a cruiser and two
/// escorts at planet 1), with a seeded dice, played through the council meeting to the player's
/// month.
/// </summary>
public class StrategyRulesTests
{
    private static Faction Player
    {
        get { return Informations.Instance.GetFaction(1); }
    }

    [Fact]
    public void AFleetMovesAsFarAsItsSlowestShipAndThenItsMoveIsSpent()
    {
        GamePlayer player = Play.NewMonth(seed: 5, tries: 400);
        Fleet fleet = Player.fleets[0];
        Play.ClickCell(player, new Point(6, 5), pan: true);
        // The battleship's 5 move points carry the fleet 10 cells along its own lane at 0.5 a cell.
        Assert.Equal(5, fleet.Move);
        Assert.True(Play.Map(player).GetMoveRange(fleet).ContainsKey(new Point(16, 5)));
        Assert.False(Play.Map(player).GetMoveRange(fleet).ContainsKey(new Point(17, 5)));

        Play.ClickCell(player, new Point(16, 5), pan: true);
        Assert.Equal(new Point(16, 5), fleet.point);
        Assert.Equal(new Point(6, 5), fleet.moveBackPoint);
        Assert.Empty(Play.Map(player).GetMoveRange(fleet));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void TrainingCostsSupplyAndRaisesTheUnitsLevels()
    {
        GamePlayer player = Play.NewMonth(seed: 5, tries: 400);
        Fleet fleet = Player.fleets[0];
        fleet.units[0].SetExp(150);
        Play.ClickCell(player, new Point(6, 5), pan: true);
        player.Execute("click trainButton");
        player.Wait(1);
        // 100 supply a command point: battleship 3, cruiser 2, escorts 1 each.
        Assert.Contains("Training Aster's fleet will cost 700 supply. Shall we begin?", player.Execute("show dialogueCtrl"));
        player.Execute("click dialogueCtrl.okButton");
        player.Wait(1);
        // Each unit learns twice its commander's military (61); at 200 the battleship reaches level 1.
        Assert.Contains("Training is done.\nBattleship rose a level.", player.Execute("show dialogueCtrl"));
        Assert.Equal(9300, Player.supply);
        Assert.Equal(272, fleet.units[0].Exp);
        Assert.Equal(1, fleet.units[0].Level);
        Assert.Equal(3300, fleet.units[0].PowerMax);
        Assert.Equal(0, fleet.units[1].Level);
        // The fleet is still free to act.
        Assert.False(fleet.actOver);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void RecruitingPaysTheBuildCostWithinTheTypesLimitAndTheGold()
    {
        GamePlayer player = Play.NewMonth(seed: 5, tries: 400);
        Fleet fleet = Player.fleets[0];
        Play.ClickCell(player, new Point(6, 5), pan: true);
        player.Execute("click recruitButton");
        player.Wait(1);
        Assert.Equal("scene Strategy state StrategyPlayerRecruitState", player.Execute("state"));
        // The battleship is the commander's favourite, a fifth off: 2400 gold and 800 supply.
        for (int i = 0; i < 2; i++)
        {
            player.Execute("click fleetRecruitCtrl.recruitButtons[0]");
            player.Execute("click fleetRecruitCtrl.actButton");
            player.Wait(0.2f);
        }
        Assert.Contains("unitButtons4/buttonText: Battleship", player.Execute("show fleetRecruitCtrl"));
        Assert.Equal(6, fleet.units.Count);
        Assert.Equal(5200, Player.gold);
        Assert.Equal(8400, Player.supply);
        Assert.Equal(fleet.units[5].PowerMax, fleet.units[5].power);
        Assert.True(fleet.actOver);
        // A fleet holds at most three battleships.
        player.Execute("click fleetRecruitCtrl.recruitButtons[0]");
        Assert.False(Play.Map(player).fleetRecruitCtrl.actButton.interactable);
        // A cruiser costs 2000 gold.
        Player.gold = 1999;
        player.Execute("click fleetRecruitCtrl.recruitButtons[1]");
        Assert.False(Play.Map(player).fleetRecruitCtrl.actButton.interactable);
        player.Execute("press MouseRightButton");
        player.Wait(1);
        Assert.Equal("scene Strategy state StrategyFleetMainState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void APlanetIsBombedOneMonthAndTakenByAssaultTheNext()
    {
        GamePlayer player = Play.NewMonth(seed: 5, tries: 400);
        Fleet fleet = Player.fleets[0];
        Planet planet = Informations.Instance.GetPlanet(3);
        Play.Place(player, fleet, planet.point);
        Play.ClickCell(player, planet.point, pan: true);
        player.Execute("click captureButton");
        player.Wait(1);
        Assert.False(Play.Map(player).captureNuclearBack.activeSelf);
        player.Execute("click captureBombingButton");
        player.Wait(1);
        Assert.Contains("Bombing Planet 3! Bombing strength: 280.", player.Execute("show dialogueCtrl"));
        player.Execute("click dialogueCtrl.okButton");
        player.Wait(1);
        // Bombing takes 280 defence, half of it from trade and industry, and 10 loyalty; the
        // bombers spend a tenth of their energy.
        Assert.Equal(20, planet.defence);
        Assert.Equal(160, planet.industry);
        Assert.Equal(40, planet.loyalty);
        Assert.Equal(0, planet.faction);
        Assert.Equal(270, fleet.units[0].energy);
        Assert.True(fleet.actOver);

        player.Execute("click downUICtrl.endMonthButton");
        Play.PlayToMain(player, 400);
        Play.ClickCell(player, planet.point, pan: true);
        player.Execute("click captureButton");
        player.Wait(1);
        player.Execute("click captureAssaultButton");
        player.Wait(1);
        player.Execute("click dialogueCtrl.okButton");
        player.Wait(1);
        Assert.Contains("Planet 3 is ours!", player.Execute("show dialogueCtrl"));
        // Assault (120) takes the rest; the new owner's commander (administer 57) costs 22 loyalty.
        Assert.Equal(1, planet.faction);
        Assert.Contains(3, Player.planets);
        Assert.Equal(18, planet.loyalty);
        // The landing ships lose a tenth of their power.
        Assert.Equal(fleet.units[1].PowerMax * 9 / 10, fleet.units[1].power);
        Assert.Equal(fleet.units[0].PowerMax, fleet.units[0].power);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void EndingTheMonthLetsTheOtherFactionsActPaysTaxesAndUpkeepAndStartsTheNextMonth()
    {
        GamePlayer player = Play.NewMonth(seed: 5, tries: 400, setup: info => info.GetPlanet(1).governor = 1);
        int gold = Player.gold;
        int supply = Player.supply;
        Play.EndMonth(player);
        Assert.Equal("scene Strategy state StrategyEnemyMonthState", player.Execute("state"));
        // The banner names each acting faction, the first being faction 2.
        bool shown = false;
        for (int i = 0; i < 20 && !shown; i++)
        {
            player.Wait(0.05f);
            shown = player.Execute("show enemyMonthUI").Contains("factionName: Iron Dominion");
        }
        Assert.True(shown);
        Play.PlayToMain(player, 400);
        Assert.Equal(2, Controller.month);
        Assert.True(Informations.Instance.actingFaction >= Informations.factionNum);
        Assert.False(Player.fleets[0].actOver);
        Assert.Contains("dateText: Year 1000, month 2", player.Execute("show upUICtrl"));
        // Planet 1's governor, Aster (administer 57), grows its trade and industry by 5 and
        // loyalty by 2; the others lose 2 loyalty. Each pays value times loyalty over 200.
        Assert.Equal(305, Informations.Instance.GetPlanet(1).trade);
        Assert.Equal(82, Informations.Instance.GetPlanet(1).loyalty);
        Assert.Equal(78, Informations.Instance.GetPlanet(2).loyalty);
        int tax = 305 * 82 / 200 + 2 * (300 * 78 / 200);
        int income = 2 * 20 + 200;
        Assert.Equal(gold + tax + income, Player.gold);
        // Upkeep: battleship 60, cruiser 40, escorts 20 each.
        Assert.Equal(supply + tax + income - 140, Player.supply);
        // The month is saved in the automatic slot, which the load panel offers.
        player.Execute("click upUICtrl.loadButton");
        player.Wait(1);
        Assert.Contains("saveSolt0/dateText: Year 1000, month 2", player.Execute("show saveLoadCtrl"));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void APlanetActSpendsGoldOnceAMonthAndItsGovernorAddsToIt()
    {
        GamePlayer player = Play.NewMonth(seed: 5, tries: 400, setup: info => info.GetPlanet(1).governor = 1);
        Planet planet = Informations.Instance.GetPlanet(1);
        player.Execute("click upUICtrl.manageButton");
        player.Wait(1);
        Assert.Same(planet, Play.Map(player).planetMCtrl.planet);
        player.Execute("click planetMCtrl.tradeButton");
        // 50 and the governor's administer (Aster, 57).
        Assert.Equal(407, planet.trade);
        Assert.Equal(9500, Player.gold);
        Assert.False(Play.Map(player).planetMCtrl.tradeButton.interactable);
        player.Execute("click planetMCtrl.defenceButton");
        // 50 and the governor's military (61).
        Assert.Equal(411, planet.defence);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void NuclearAndPlagueStrikesLeaveThePlanetDefencelessAtACostInPrestige()
    {
        GamePlayer player = Play.NewMonth(seed: 5, tries: 400);
        Fleet fleet = Player.fleets[0];
        Planet planet = Informations.Instance.GetPlanet(3);
        planet.forts[0] = 10;
        Play.Map(player).StartCoroutine(planet.Nuclear(fleet));
        player.Wait(0.1f);
        Assert.Equal(0, planet.defence + planet.trade + planet.industry + planet.loyalty + planet.FortCount());
        Assert.Equal(80, Player.prestige);

        planet = Informations.Instance.GetPlanet(4);
        Play.Map(player).StartCoroutine(planet.Plague(fleet));
        player.Wait(0.1f);
        Assert.Equal(0, planet.defence + planet.loyalty);
        Assert.Equal(150, planet.trade);
        Assert.Equal(70, Player.prestige);
    }
}
