using UnityEngine;
using Xunit;

/// <summary>The strategy panels, opened from the map of a new game through the console player.</summary>
public class StrategyPanelTests
{
    private const string map = "needs the strategy map (issue 6)";

    private const string rules = "needs the strategy map (issue 6) and the planet rules (issue 5)";

    /// <summary>A new game as faction 1 (planets 1 to 3, its one fleet at planet 1), on the player's month.</summary>
    private static GamePlayer NewGame()
    {
        GamePlayer player = new GamePlayer();
        player.Start();
        player.Execute("wait 3");
        player.Execute("click factionButtons[1]");
        // The month's council is its own job; these start on the map.
        Informations.Instance.skipMeeting = true;
        player.Execute("wait 2");
        return player;
    }

    private static StrategyController Map(GamePlayer player)
    {
        return (StrategyController)player.root;
    }

    /// <summary>Clicks the map cell point.</summary>
    private static void ClickCell(GamePlayer player, Point point)
    {
        Vector3 pos = Map(player).PointtoPos(point);
        player.Execute("map " + pos.x + " " + pos.y);
        player.Execute("press MouseLeftButton");
        player.Execute("wait 1");
    }

    [Fact(Skip = map)]
    public void FleetInfoShowsTheCommanderAndGoesBackToTheFleet()
    {
        GamePlayer player = NewGame();
        ClickCell(player, new Point(6, 5));
        player.Execute("click playerInfoButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyFleetInfoState", player.Execute("state"));
        string shown = player.Execute("show fleetInfoCtrl");
        Assert.Contains("coCtrl/nameText: Aster", shown);
        Assert.Contains("coCtrl/militaryText: 61", shown);

        player.Execute("click fleetInfoCtrl.coCtrl.storyButton");
        Assert.False(Map(player).fleetInfoCtrl.coCtrl.skillUI.activeSelf);
        player.Execute("press MouseRightButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyFleetMainState", player.Execute("state"));
        Assert.False(Map(player).fleetInfoCtrl.gameObject.activeSelf);
        Assert.Empty(Runtime.errors);
    }

    [Fact(Skip = map)]
    public void APolicyIsResearchedFromThePolicyPanel()
    {
        GamePlayer player = NewGame();
        Faction faction = Informations.Instance.GetFaction(1);
        player.Execute("click upUICtrl.policyButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyPolicyState", player.Execute("state"));
        // Order 5 needs a root policy first, so it can't be started.
        player.Execute("click policyCtrl.policyButtons[4]");
        player.Execute("wait 0.2");
        Assert.False(Map(player).policyCtrl.actButton.interactable);

        player.Execute("click policyCtrl.policyButtons[1]");
        player.Execute("wait 0.2");
        Assert.Contains("nameText: Policy 2", player.Execute("show policyCtrl"));
        player.Execute("click policyCtrl.actButton");
        player.Execute("wait 0.2");
        Assert.Equal(1, faction.policyStatus[1].learned);
        Assert.Equal(9000, faction.gold);
        // One policy is researched at a time.
        player.Execute("click policyCtrl.policyButtons[0]");
        player.Execute("wait 0.2");
        Assert.False(Map(player).policyCtrl.actButton.interactable);

        player.Execute("press MouseRightButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }

    [Fact(Skip = map)]
    public void AGameSavedToASlotLoadsBackFromThePanel()
    {
        GamePlayer player = NewGame();
        player.Execute("click upUICtrl.saveButton");
        player.Execute("wait 1");
        Assert.False(Map(player).saveLoadCtrl.saveLoadButton.interactable);
        player.Execute("click saveLoadCtrl.slots[2].selectButton");
        player.Execute("click saveLoadCtrl.saveLoadButton");
        player.Execute("wait 0.5");
        Assert.Contains("slots2/factionText: Aurora League", player.Execute("show saveLoadCtrl"));
        player.Execute("press MouseRightButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));

        Informations.Instance.GetFaction(1).gold = 5;
        player.Execute("click upUICtrl.loadButton");
        player.Execute("wait 1");
        // Slot 5 is on the second page and empty.
        player.Execute("click saveLoadCtrl.downButton");
        player.Execute("wait 0.5");
        player.Execute("click saveLoadCtrl.slots[5].selectButton");
        Assert.False(Map(player).saveLoadCtrl.saveLoadButton.interactable);
        player.Execute("click saveLoadCtrl.upButton");
        player.Execute("wait 0.5");
        player.Execute("click saveLoadCtrl.slots[2].selectButton");
        player.Execute("click saveLoadCtrl.saveLoadButton");
        player.Execute("wait 4");
        Assert.Equal("Strategy", Runtime.sceneName);
        Assert.Equal(10000, Informations.Instance.GetFaction(1).gold);
        Assert.Empty(Runtime.errors);
    }

    [Fact(Skip = map)]
    public void ExitLeadsToTheTitleAndTheClearPanelCloses()
    {
        GamePlayer player = NewGame();
        player.Execute("click upUICtrl.clearButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyGameClearState", player.Execute("state"));
        player.Execute("click clearCloseButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));

        player.Execute("click upUICtrl.exitButton");
        player.Execute("wait 1");
        player.Execute("click dialogueCtrl.okButton");
        player.Execute("wait 3");
        Assert.Equal("StartGame", Runtime.sceneName);
        Assert.Empty(Runtime.errors);
    }

    [Fact(Skip = map)]
    public void TheStrategyAndHistoryPanelsShowTheGoals()
    {
        GamePlayer player = NewGame();
        Informations.Instance.strategyMission = new Mission { missionName = 2100, target = 22, targetCount = 1, targetCount2 = 5, monthLimit = 13 };
        player.Execute("click missionCtrl.strategyButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMissionShortUIState", player.Execute("state"));
        string shown = player.Execute("show missionCtrl");
        Assert.Contains("strategyNameText: [2100]", shown);
        Assert.Contains("strategyLimitText: [1927] 1001 1", shown);
        player.Execute("click missionCtrl.strategyOKButton");
        player.Execute("wait 1");
        Assert.False(Map(player).missionCtrl.strategyUI.gameObject.activeSelf);

        player.Execute("click missionCtrl.historyButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMissionHistoryUIState", player.Execute("state"));
        Assert.Contains("historyNameText: [1842]", player.Execute("show missionCtrl"));
        player.Execute("press MouseRightButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }

    [Fact(Skip = rules)]
    public void APlanetsPanelAppointsAGovernor()
    {
        GamePlayer player = NewGame();
        Planet planet = Informations.Instance.GetPlanet(2);
        ClickCell(player, planet.point);
        Assert.Equal("scene Strategy state StrategyPlanetManageState", player.Execute("state"));
        string shown = player.Execute("show planetMCtrl");
        Assert.Contains("nameText: Planet 2", shown);
        Assert.Contains("planetButtons1/buttonText: Planet 2", shown);
        Assert.False(Map(player).planetMCtrl.displaceButton.gameObject.activeSelf);

        player.Execute("click planetMCtrl.governorButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyGovernorState", player.Execute("state"));
        // The leader's fleet is the one candidate: planet 1's governor is taken.
        Assert.Contains("govButtons0/buttonText: Aster", player.Execute("show selectGovCtrl"));
        Assert.False(Map(player).selectGovCtrl.govButtons[1].gameObject.activeSelf);
        player.Execute("click selectGovCtrl.appointButton");
        player.Execute("wait 1");
        player.Execute("click dialogueCtrl.okButton");
        player.Execute("wait 1");
        player.Execute("click dialogueCtrl.okButton");
        player.Execute("wait 1");
        Assert.Equal(1, planet.governor);
        Assert.Equal("scene Strategy state StrategyPlanetManageState", player.Execute("state"));
        Assert.Contains("governorText: Aster", player.Execute("show planetMCtrl"));

        player.Execute("click planetMCtrl.displaceButton");
        Assert.Equal(0, planet.governor);
        player.Execute("press MouseRightButton");
        player.Execute("wait 1");
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }
}
