/*
 * Covers a new game started from the title and the data rules that rest on it: the chosen
 * faction's starting holdings, a save loaded back from slot 3, unit collections kept in a data
 * folder across runs, menu text formatting, policy unlocking, friendship through allies and
 * vassals, and commander experience. The tests that need only data build a GamePlayer and call
 * Informations.NewGame without starting a scene. The tests that play go through Play or drive the
 * console player directly.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>A new game, its saves and the rules of Faction and Commander that rest on its data.</summary>
public class NewGameTests
{
    [Fact]
    public void TitleListsThePlayableFactionsAndStartsTheChosenOne()
    {
        GamePlayer player = new GamePlayer();
        player.Start();
        // The 3-second wait lets the logo scene hand over to the title before its text is read. A
        // faction that isn't offered has no name in that text.
        player.Execute("wait 3");
        string titles = player.Execute("show");
        Assert.Contains("Iron Dominion", titles);
        Assert.DoesNotContain("Faction 5", titles);

        player.Execute("click factionButtons[2]");
        Assert.Equal("Strategy", Runtime.sceneName);
        Assert.Equal(2, Controller.playFaction);
        Assert.Equal(1, Controller.month);
        Assert.Equal(Informations.beginYear, Controller.Year);
        Faction faction = Informations.Instance.GetFaction(2);
        Assert.Equal(new List<int> { 9, 10, 20 }, faction.planets);
        Assert.Single(faction.fleets);
        Assert.Equal(4, faction.fleets[0].units.Count);
        Assert.Equal(faction.leader, faction.fleets[0].commander);
    }

    [Fact]
    public void ASavedGameLoadsBackWhereItWas()
    {
        Play.NewGame();
        Controller.month = 7;
        Fleet fleet = Informations.Instance.GetFaction(1).fleets[0];
        fleet.point = new Point(30, 5);
        Informations.Instance.GetPlanet(3).faction = 1;
        // The report holds the fleet object itself, so loading has to point it back at the loaded
        // fleet; the Assert.Same below checks that reference, not just equal values.
        Informations.Instance.battleReport = new BattleReport { attackFleet = fleet };
        RecordController.SaveGame(3);

        // Fresh data and month 1 overwrite everything that was saved, so any value read after
        // LoadGame can only have come from slot 3.
        Informations.NewGame();
        Controller.month = 1;
        RecordController.LoadGame(3);

        Assert.Equal(7, Controller.month);
        Assert.Equal(1, Controller.playFaction);
        Assert.Equal(1, Informations.Instance.GetPlanet(3).faction);
        Fleet loaded = Informations.Instance.GetFaction(1).fleets[0];
        Assert.Equal(new Point(30, 5), loaded.point);
        Assert.Equal(4, loaded.units.Count);
        Assert.Same(loaded, Informations.Instance.battleReport.attackFleet);
        // The test never touches relation tables, so after loading they must still equal those of
        // a fresh game.
        Assert.Equal(Informations.Instance.GetFaction(2).relationTable[1], Informations.NewGame().GetFaction(2).relationTable[1]);
    }

    [Fact]
    public void CollectionsAreKeptAcrossRuns()
    {
        // A unique temporary folder keeps this test's collections apart from every other run's.
        string data = Path.Combine(Path.GetTempPath(), "collections-" + System.Guid.NewGuid().ToString("N"));
        Play.NewGame(data: data);
        // Clearing every flag before gaining one means only unit 2 can have been recorded.
        Controller.unitCollections = new bool[Controller.unitCollections.Length];
        RecordController.GainUnitCollection(2);

        // Clearing again before the second NewGame means the flag read back must come from the
        // data folder, not from memory.
        Controller.unitCollections = new bool[Controller.unitCollections.Length];
        Play.NewGame(data: data);
        Assert.True(Controller.unitCollections[2]);
        Assert.False(Controller.unitCollections[1]);
    }

    [Fact]
    public void MenuTextsFillTheirArgumentsAndShowMissingIdsAsPlaceholders()
    {
        Assert.Equal("Iron Dominion", LanguageCollect.Instance.GetMenuName(5002));
        // Id 3215 has no text, so the result is the id in brackets followed by each argument,
        // separated by spaces.
        Assert.Equal("[3215] a b", LanguageCollect.Instance.GetMenuName(3215, "a", "b"));
    }

    [Fact]
    public void PoliciesOpenRowByRowUnderALearnedRoot()
    {
        new GamePlayer();
        Informations.NewGame();
        Faction faction = Informations.Instance.GetFaction(1);
        // With no policy learned, nothing past order 4 is offered.
        Assert.Empty(faction.GetAblePolicy().FindAll(o => o > 4));

        // learned = 2 is the learned state; research started from the panel only sets 1, as
        // StrategyPanelTests shows.
        faction.policyStatus[0].learned = 2;
        List<int> able = faction.GetAblePolicy();
        // Root 1 sits in column 1: row 2 opens in columns 1 and 2 (orders 5 and 6).
        Assert.Contains(5, able);
        Assert.Contains(6, able);
        Assert.DoesNotContain(7, able);
        Assert.DoesNotContain(9, able);
    }

    [Fact]
    public void FriendsAndEnemiesFollowAlliancesAndVassals()
    {
        new GamePlayer();
        Informations.NewGame();
        Faction one = Informations.Instance.GetFaction(1);
        Faction two = Informations.Instance.GetFaction(2);
        Faction three = Informations.Instance.GetFaction(3);
        Assert.False(one.CheckFriend(2));
        // Factions 2 and 3 start as enemies, so the enmity is removed on both sides before 3
        // becomes 2's vassal. Both the suzerain link and the vassal link are set.
        two.enemies.Remove(3);
        three.enemies.Remove(2);
        three.suzerain = 2;
        two.vassals.Add(3);
        Assert.True(three.CheckFriend(2));
        // A vassal's enemies are its suzerain's, and an enemy's vassals are enemies too.
        Assert.Equal(new HashSet<int>(two.Enemies), new HashSet<int>(three.Enemies));
        Assert.Contains(3, one.Enemies);
        // Allying 1 with 2 also makes 2's vassal 3 a friend of 1, reversing its place in one's
        // enemies just above.
        one.allies.Add(2);
        Assert.True(one.CheckFriend(3));
    }

    [Fact]
    public void CommandersGainExperienceAndRankUpOneStarAtATime()
    {
        new GamePlayer();
        Informations.NewGame();
        Commander commander = Informations.Instance.GetCommander(13);
        // 240 experience is enough for two ranks in a row. The first level-up gives star 2, three
        // distinct new skills and more military, the second still returns a report, and the third
        // has nothing to give and returns null.
        commander.GetCommanderExp(240);
        Assert.Equal(240, commander.exp);
        int military = commander.military;
        CommanderLevelUpReport report = commander.CommanderLevelUp();
        Assert.Equal(2, commander.star);
        Assert.Equal(3, new HashSet<int>(report.newSkills).Count);
        Assert.True(commander.military > military);
        Assert.NotNull(commander.CommanderLevelUp());
        Assert.Null(commander.CommanderLevelUp());

        // Personality is a circle of 100: 5 and 95 are 10 apart.
        Commander other = Informations.Instance.GetCommander(14);
        commander.personality = 5;
        other.personality = 95;
        // The difference is taken around the circle: going straight gives 95 - 5 = 90, so the
        // shorter way round, 100 - 90 = 10, is returned.
        Assert.Equal(10, commander.PersonalityDValue(14));
    }
}
