/*
 * Opens each strategy panel from the map of a new game played as faction 1 and drives it with
 * clicks, checking the state machine's state, the panel's text and the game data it changes. Every
 * test starts with Play.NewMonth with skipMeeting and a 2-second wait, so the map is ready with no
 * council. Some pass a setup hook (SecondFleet, BeforePlanet3 or an inline one), which changes the
 * new data before the map is built. Waits after clicks give state changes and animations time to
 * finish, and every test ends by asserting that no runtime error was logged.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The strategy panels, opened from the map of a new game through the console player: faction 1
/// (planets 1 to 3, its one fleet at planet 1) on the player's month. The month's council is its
/// own job; these skip it and start on the map.
/// </summary>
public class StrategyPanelTests
{
    /// <summary>Gives faction 1 a second fleet, Elin's flagship, next to the first at (7, 5).</summary>
    private static void SecondFleet(Informations info)
    {
        // The arguments are faction, commander id and cell, as in the enemy fleets built in the
        // capture test. (7, 5) is the cell next to planet 1's cell at (6, 5).
        Fleet fleet = new Fleet(1, 5, new Point(7, 5));
        info.GetFaction(1).fleets.Add(fleet);
        // This runs before the map is built, so the map shows both fleets from the start.
        info.GetCommander(5).busying = true;
    }

    /// <summary>
    /// Puts faction 1's fleet on planet 3 (30, 5), one bombing from falling, and gives its
    /// commander 10 experience short of a level.
    /// </summary>
    private static void BeforePlanet3(Informations info)
    {
        // Starting on the planet's cell lets the capture begin without sailing there.
        info.GetFaction(1).fleets[0].point = new Point(30, 5);
        // With defence 1, a single bombing takes the planet.
        info.GetPlanet(3).defence = 1;
        info.GetCommander(1).exp = 40;
    }

    /// <summary>Whether the panel at path shows a commander (the stand-in's panels start out active, but blank).</summary>
    private static bool Shows(GamePlayer player, string path)
    {
        // 'show' dumps a panel's texts; a nameText entry is what this counts as the panel having
        // content.
        return player.Execute("show " + path).Contains("nameText");
    }

    [Fact]
    public void FleetInfoShowsTheCommanderAndGoesBackToTheFleet()
    {
        GamePlayer player = Play.NewMonth(skipMeeting: true, wait: 2);
        // Clicking the first fleet's cell selects it: selectPoint becomes that cell, and
        // selectPlayerFleet becomes 0, the fleet's index in faction 1's list.
        Play.ClickCell(player, new Point(6, 5));
        Assert.Equal(new Point(6, 5), Play.Map(player).selectPoint);
        Assert.Equal(0, Play.Map(player).downUICtrl.selectPlayerFleet);
        Assert.Contains("fleetCommander: ", player.Execute("show downUICtrl"));
        // The 1-second wait lets the switch to the fleet info state finish before the state is
        // read.
        player.Execute("click playerInfoButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyFleetInfoState", player.Execute("state"));
        string shown = player.Execute("show fleetInfoCtrl");
        Assert.Contains("coCtrl/nameText: Aster", shown);
        // Military 61 is the starting commander's value in the new-game data, so changing that
        // data breaks this assert.
        Assert.Contains("coCtrl/militaryText: 61", shown);

        // Opening the story view hides the skill panel.
        player.Execute("click fleetInfoCtrl.coCtrl.storyButton");
        Assert.False(Play.Map(player).fleetInfoCtrl.coCtrl.skillUI.activeSelf);
        // A right click leaves the info state for the fleet's own main state, not the map's, and
        // hides the panel.
        player.Execute("press MouseRightButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyFleetMainState", player.Execute("state"));
        Assert.False(Play.Map(player).fleetInfoCtrl.gameObject.activeSelf);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void APolicyIsResearchedFromThePolicyPanel()
    {
        GamePlayer player = Play.NewMonth(skipMeeting: true, wait: 2);
        Faction faction = Informations.Instance.GetFaction(1);
        player.Execute("click upUICtrl.policyButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyPolicyState", player.Execute("state"));
        // Order 5 needs a root policy first, so it can't be started.
        player.Execute("click policyCtrl.policyButtons[4]");
        player.Execute("wait 0.2");
        // Selecting an order that can't be started leaves the act button disabled.
        Assert.False(Play.Map(player).policyCtrl.actButton.interactable);

        player.Execute("click policyCtrl.policyButtons[1]");
        player.Execute("wait 0.2");
        // Buttons are indexed from zero, so button 1 drives policyStatus[1].
        Assert.Contains("nameText: Martial Tradition", player.Execute("show policyCtrl"));
        player.Execute("click policyCtrl.actButton");
        player.Execute("wait 0.2");
        // Acting sets learned to 1, research under way. Gold falls from the new game's 10000 (the
        // amount the load test reads back) to 9000.
        Assert.Equal(1, faction.policyStatus[1].learned);
        Assert.Equal(9000, faction.gold);
        // One policy is researched at a time.
        player.Execute("click policyCtrl.policyButtons[0]");
        player.Execute("wait 0.2");
        // While policy 1 is being researched, even button 0 can't be started.
        Assert.False(Play.Map(player).policyCtrl.actButton.interactable);

        player.Execute("press MouseRightButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void AGameSavedToASlotLoadsBackFromThePanel()
    {
        GamePlayer player = Play.NewMonth(skipMeeting: true, wait: 2);
        player.Execute("click upUICtrl.saveButton");
        player.Execute("wait 1");
        // Saving stays disabled until a slot is selected.
        Assert.False(Play.Map(player).saveLoadCtrl.saveLoadButton.interactable);
        player.Execute("click saveLoadCtrl.slots[2].selectButton");
        player.Execute("click saveLoadCtrl.saveLoadButton");
        player.Execute("wait 0.5");
        // The slot's text refreshes right after saving and shows faction 1's name.
        Assert.Contains("slots2/factionText: Aurora League", player.Execute("show saveLoadCtrl"));
        player.Execute("press MouseRightButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));

        // Gold is changed after the save, so reading 10000 after the load proves the slot's data
        // was restored.
        Informations.Instance.GetFaction(1).gold = 5;
        player.Execute("click upUICtrl.loadButton");
        player.Execute("wait 1");
        // Slot 5 is on the second page and empty.
        player.Execute("click saveLoadCtrl.downButton");
        player.Execute("wait 0.5");
        player.Execute("click saveLoadCtrl.slots[5].selectButton");
        // An empty slot can't be loaded, so the button stays disabled.
        Assert.False(Play.Map(player).saveLoadCtrl.saveLoadButton.interactable);
        player.Execute("click saveLoadCtrl.upButton");
        player.Execute("wait 0.5");
        player.Execute("click saveLoadCtrl.slots[2].selectButton");
        player.Execute("click saveLoadCtrl.saveLoadButton");
        // The 4-second wait gives the strategy scene time to reload from the save.
        player.Execute("wait 4");
        Assert.Equal("Strategy", Runtime.sceneName);
        Assert.Equal(10000, Informations.Instance.GetFaction(1).gold);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void ExitLeadsToTheTitleAndTheClearPanelCloses()
    {
        GamePlayer player = Play.NewMonth(skipMeeting: true, wait: 2);
        player.Execute("click upUICtrl.clearButton");
        player.Execute("wait 1");
        // The clear panel is its own state, and clearCloseButton takes it straight back to the
        // main state.
        Assert.Equal("scene Strategy state StrategyGameClearState", player.Execute("state"));
        player.Execute("click clearCloseButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));

        player.Execute("click upUICtrl.exitButton");
        player.Execute("wait 1");
        // Exit asks for confirmation through the dialogue. OK leads to the title, which gets 3
        // seconds to load.
        player.Execute("click dialogueCtrl.okButton");
        player.Execute("wait 3");
        Assert.Equal("StartGame", Runtime.sceneName);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void TheStrategyAndHistoryPanelsShowTheGoals()
    {
        GamePlayer player = Play.NewMonth(skipMeeting: true, wait: 2);
        // The goal is set directly instead of through the council. Counting months from the start,
        // monthLimit 13 lands in month 1 of the following year, which is what the limit text
        // shows.
        Informations.Instance.strategyMission = new Mission { missionName = 2100, target = 22, targetCount = 1, targetCount2 = 5, monthLimit = 13 };
        player.Execute("click missionCtrl.strategyButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMissionShortUIState", player.Execute("state"));
        string shown = player.Execute("show missionCtrl");
        Assert.Contains("strategyNameText: Fortify a planet", shown);
        Assert.Contains("strategyLimitText: Year 1001, month 1", shown);
        player.Execute("click missionCtrl.strategyOKButton");
        player.Execute("wait 1");
        // Only the panel being hidden is checked after OK, not the state it returns to.
        Assert.False(Play.Map(player).missionCtrl.strategyUI.gameObject.activeSelf);

        player.Execute("click missionCtrl.historyButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMissionHistoryUIState", player.Execute("state"));
        // No goal has been finished yet, so the history shows its None text.
        Assert.Contains("historyNameText: None", player.Execute("show missionCtrl"));
        player.Execute("press MouseRightButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void APlanetsPanelAppointsAGovernor()
    {
        GamePlayer player = Play.NewMonth(skipMeeting: true, wait: 2);
        Planet planet = Informations.Instance.GetPlanet(2);
        // Clicking the planet's cell at (18, 5) opens its manage state instead of selecting a
        // fleet.
        Play.ClickCell(player, planet.point);
        Assert.Equal("scene Strategy state StrategyPlanetManageState", player.Execute("state"));
        Assert.Equal(new Point(18, 5), Play.Map(player).selectPoint);
        string shown = player.Execute("show planetMCtrl");
        Assert.Contains("nameText: Planet 2", shown);
        Assert.Contains("planetButtons1/buttonText: Planet 2", shown);
        // There is no governor yet, so the displace button is hidden.
        Assert.False(Play.Map(player).planetMCtrl.displaceButton.gameObject.activeSelf);

        player.Execute("click planetMCtrl.governorButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyGovernorState", player.Execute("state"));
        // The leader's fleet is the one candidate.
        Assert.Contains("govButtons0/buttonText: Aster", player.Execute("show selectGovCtrl"));
        Assert.False(Play.Map(player).selectGovCtrl.govButtons[1].gameObject.activeSelf);
        // Appointing plays two dialogue lines, each closed with OK, before the manage state
        // returns.
        player.Execute("click selectGovCtrl.appointButton");
        player.Execute("wait 1");
        player.Execute("click dialogueCtrl.okButton");
        player.Execute("wait 1");
        player.Execute("click dialogueCtrl.okButton");
        player.Execute("wait 1");
        // governor holds the appointed commander's id, here 1, the leader.
        Assert.Equal(1, planet.governor);
        Assert.Equal("scene Strategy state StrategyPlanetManageState", player.Execute("state"));
        Assert.Contains("governorText: Aster", player.Execute("show planetMCtrl"));

        player.Execute("click planetMCtrl.displaceButton");
        // Displacing sets it back to 0 at once, with no dialogue.
        Assert.Equal(0, planet.governor);
        player.Execute("press MouseRightButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void UnitsAreDisbandedAwayFromAHomePlanet()
    {
        GamePlayer player = Play.NewMonth(skipMeeting: true, wait: 2);
        Fleet fleet = Informations.Instance.GetFaction(1).fleets[0];
        Play.ClickCell(player, new Point(6, 5));
        // The first click selects the fleet, and the second sails it to (9, 5), off any planet.
        // There the recruit button opens disbanding instead.
        Play.ClickCell(player, new Point(9, 5));
        player.Execute("wait 2");
        Assert.Equal(new Point(9, 5), fleet.point);
        player.Execute("click recruitButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyPlayerDisbandState", player.Execute("state"));
        // Button 3 is the fleet's fourth unit. Disbanding it leaves 3 units, shown against the
        // fleet's cap of 10.
        player.Execute("click disbandCtrl.unitButtons[3]");
        player.Execute("click disbandCtrl.actButton");
        Assert.Equal(3, fleet.units.Count);
        Assert.Contains("countText: 3/10", player.Execute("show disbandCtrl"));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void AUnitMovesToTheNextFleet()
    {
        GamePlayer player = Play.NewMonth(skipMeeting: true, setup: SecondFleet, wait: 2);
        Faction faction = Informations.Instance.GetFaction(1);
        Play.ClickCell(player, new Point(6, 5));
        player.Execute("click transferButton");
        player.Execute("wait 1");
        // With the transfer started from the first fleet, clicking the second fleet's cell picks
        // it as the target.
        Play.ClickCell(player, new Point(7, 5));
        Assert.Equal("scene Strategy state StrategyTransferState", player.Execute("state"));
        player.Execute("click transferCtrl.leftButtons[3]");
        player.Execute("click transferCtrl.toRightButton");
        // The new fleet holds one unit, so the moved unit lands at right index 1. That gives 4 - 1
        // = 3 and 1 + 1 = 2 below.
        Assert.Contains("rightButtons1/buttonText: Escort", player.Execute("show transferCtrl"));
        player.Execute("click transferCtrl.actButton");
        player.Execute("wait 1");
        // Acting uses up the first fleet's action for the month and plays dialogue, which is read
        // until the fleet main state returns.
        Assert.True(Play.Read(player, () => Play.Map(player).CurrentState is StrategyFleetMainState, 100));
        Assert.Equal(3, faction.fleets[0].units.Count);
        Assert.Equal(2, faction.fleets[1].units.Count);
        Assert.True(faction.fleets[0].actOver);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void PersonnelAppointsAMarshalAndGivesTheMapBack()
    {
        GamePlayer player = Play.NewMonth(skipMeeting: true, setup: SecondFleet, wait: 2);
        Faction faction = Informations.Instance.GetFaction(1);
        player.Execute("click upUICtrl.personnelButton");
        player.Execute("wait 1");
        // The second fleet's commander 5 is listed at button 1.
        Assert.Contains("personButtons1/buttonText: Elin", player.Execute("show personnelCtrl"));
        player.Execute("click personnelCtrl.personButtons[1]");
        player.Execute("click personnelCtrl.marshalButton");
        // Making commander 5 marshal leaves counsellor at 0.
        Assert.Equal(5, faction.marshal);
        Assert.Equal(0, faction.counsellor);
        Assert.Contains("marshalText: Elin", player.Execute("show personnelCtrl"));
        player.Execute("press MouseRightButton");
        player.Execute("wait 1");
        Assert.False(Play.Map(player).personnelCtrl.gameObject.activeSelf);
        // Opening another panel after personnel closes shows the map takes input again.
        player.Execute("click upUICtrl.policyButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyPolicyState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void TakingAPlanetLevelsTheCommanderUpAndThePrisonersAreExecutedReleasedOrRecruited()
    {
        GamePlayer player = Play.NewMonth(skipMeeting: true, wait: 2, setup: info =>
        {
            BeforePlanet3(info);
            // Planet 3 is the Iron Dominion's last planet; Fenn, Juno and Lira command its fleets.
            Faction enemy = info.GetFaction(2);
            // Every other planet of faction 2 is emptied to faction 0, so planet 3 is its only
            // one.
            enemy.planets.ForEach(p => info.GetPlanet(p).faction = 0);
            enemy.planets.Clear();
            enemy.planets.Add(3);
            info.GetPlanet(3).faction = 2;
            foreach (int co in new[] { 12, 10, 6 })
            {
                // Each fleet is inserted at index 1, so the order after the first fleet ends as 6,
                // 10, 12. The prisoners come up in that order and meet execute, release and
                // recruit in turn. lost = 1 and cell (-1, -1) keep these fleets off the map.
                enemy.fleets.Insert(1, new Fleet(2, co, new Point(-1, -1)) { lost = 1 });
            }
        });
        Faction faction = Informations.Instance.GetFaction(1);
        Commander commander = Informations.Instance.GetCommander(1);
        player.Execute("click downUICtrl.fleetButtons[0]");
        player.Execute("wait 1");
        player.Execute("click captureButton");
        player.Execute("wait 1");
        player.Execute("click captureBombingButton");
        string shown = null;
        string[] acts = { "executeButton", "releaseButton", "recruitButton" };
        foreach (string act in acts)
        {
            // Each round waits for the prisoner panel or the level-up panel. The level-up comes
            // once, when the planet falls and commander 1, at 40 experience, reaches star 2.
            Assert.True(Play.Read(player, () => Shows(player, "prisonerCtrl") || Shows(player, "coLvUpCtrl"), 100));
            if (Shows(player, "coLvUpCtrl"))
            {
                Assert.Equal(1, Informations.Instance.GetPlanet(3).faction);
                Assert.Equal(2, commander.star);
                player.Execute("wait 0.5");
                // Picking skill button 1 and keeping the panel text lets the last asserts check
                // the shown description against the skill actually learned.
                player.Execute("click coLvUpCtrl.skillButtons[1]");
                player.Execute("wait 0.3");
                shown = player.Execute("show coLvUpCtrl");
                player.Execute("click coLvUpCtrl.okButton");
                Assert.True(Play.Read(player, () => Shows(player, "prisonerCtrl"), 100));
            }
            player.Execute("wait 0.5");
            player.Execute("click prisonerCtrl." + act);
            player.Execute("wait 0.5");
        }
        Assert.True(Play.Read(player, () => Play.Map(player).CurrentState is StrategyMainState, 100));
        Assert.Empty(faction.prisoners);
        // Executed commander 6 is gone, released 10 joins RougeList, and recruited 12 leads a new
        // faction 1 fleet after the leader's.
        Assert.Equal(new[] { 1, 12 }, faction.fleets.ConvertAll(f => f.commander));
        Assert.Contains(10, Informations.Instance.RougeList);
        Assert.DoesNotContain(6, Informations.Instance.RougeList);
        // The learned skill is found as the first of the commander's skills that is neither 0 nor
        // 2.
        int skill = Array.Find(commander.skills, k => k != 0 && k != 2);
        Assert.Contains("skillInfoText: " + LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderSkill(skill).info), shown);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void PeaceIsBoughtInTheDiplomacyPanel()
    {
        GamePlayer player = Play.NewMonth(skipMeeting: true, wait: 2);
        Faction faction = Informations.Instance.GetFaction(1);
        player.Execute("click upUICtrl.diplomacyButton");
        player.Execute("wait 1");
        player.Execute("click diplomacyCtrl.flagButtons[2]");
        player.Execute("wait 1");
        Assert.Contains("factionName: Stellar Union", player.Execute("show diplomacyCtrl"));
        // At war, option 0 proposes peace; Doran, close to Aster in mind, asks for gold.
        player.Execute("click diplomacyCtrl.options[0]");
        player.Execute("wait 1");
        player.Execute("click diplomacyCtrl.actButton");
        // Dialogue is read until faction 4 leaves faction 1's enemies. The next asserts show that
        // peace takes the enmity off both sides.
        Assert.True(Play.Read(player, () => !faction.enemies.Contains(4), 100));
        // Gold falls from 10000 to 5000, the price that was asked.
        Assert.Equal(5000, faction.gold);
        Assert.DoesNotContain(1, Informations.Instance.GetFaction(4).enemies);
        // The panel comes back once the news is read.
        Assert.True(Play.Read(player, () => Play.Map(player).diplomacyCtrl.gameObject.activeSelf, 100));
        player.Execute("wait 0.5");
        player.Execute("press MouseRightButton");
        player.Execute("wait 1");
        // A right click closes the diplomacy panel back to the map's main state.
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }
}
