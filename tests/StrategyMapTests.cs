using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The strategy map and the player's month, played through the console player from a new game.
/// </summary>
public class StrategyMapTests
{
    [Fact]
    public void AGoalTakenAtTheCouncilIsTheMonthsStrategy()
    {
        GamePlayer player = Play.NewGame(scene: "StartGame");
        player.Wait(1);
        StrategyController owner = Play.Map(player);
        string offers = "";
        for (int i = 0; i < 100 && !offers.Contains("MissionName"); i++)
        {
            if (owner.dialogueCtrl.okButton.gameObject.activeInHierarchy)
            {
                player.Execute("click dialogueCtrl.okButton");
            }
            player.Wait(0.3f);
            offers = player.Execute("show adviseCtrl");
        }
        // The military goal is on the left, the administrative one on the right; either may be missing.
        string side = offers.Contains("leftMissionName") ? "left" : "right";
        player.Wait(0.5f);
        player.Execute("click adviseCtrl." + side + "Button");
        for (int i = 0; i < 100 && !(owner.CurrentState is StrategyMissionShortUIState); i++)
        {
            player.Execute("click dialogueCtrl.okButton");
            player.Wait(0.3f);
        }
        string name = LanguageCollect.Instance.GetMenuName(Informations.Instance.strategyMission.missionName);
        Assert.Contains(side + "MissionName: " + name, offers);
        player.Wait(0.5f);
        Assert.Contains("strategyNameText: " + name, player.Execute("show missionCtrl"));
        player.Execute("click missionCtrl.strategyOKButton");
        player.Wait(1);
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void TheMapShowsThePlayersPlanetsFleetsAndResources()
    {
        GamePlayer player = Play.NewMonth(scene: "StartGame", tries: 200);
        string planets = player.Execute("show planetList");
        Assert.Equal(3, planets.Split("(Aurora League)").Length - 1);
        Assert.Contains("Planet 1 (Aurora League)", planets);
        Assert.Equal(4, player.Execute("show fleetList").Split('\n').Length);
        string top = player.Execute("show upUICtrl");
        Assert.Contains("goldText: 10000", top);
        Assert.Contains("factionText: Aurora League", top);
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void AClickOnAFleetSelectsItAndOneOnAPlanetOpensItsManagement()
    {
        GamePlayer player = Play.NewMonth(scene: "StartGame", tries: 200);
        StrategyController owner = Play.Map(player);
        // The player's fleet stands on its capital, planet 1 at cell (6, 5).
        player.Execute("map -26.75 -12.25");
        player.Execute("press MouseLeftButton");
        player.Wait(1);
        Assert.Equal("scene Strategy state StrategyFleetMainState", player.Execute("state"));
        Assert.Equal(new Point(6, 5), owner.selectPoint);
        Assert.Equal(0, owner.downUICtrl.selectPlayerFleet);
        Assert.Contains("fleetCommander: ", player.Execute("show downUICtrl"));

        player = Play.NewMonth(scene: "StartGame", tries: 200);
        owner = Play.Map(player);
        // Planet 2 at cell (18, 5) has no fleet.
        player.Execute("map -20.75 -12.25");
        player.Execute("press MouseLeftButton");
        Assert.Equal("scene Strategy state StrategyPlanetManageState", player.Execute("state"));
        Assert.Equal(new Point(18, 5), owner.selectPoint);
    }

    [Fact]
    public void TheCameraPansAtTheScreenEdgeAndZoomsWithinItsBounds()
    {
        GamePlayer player = Play.NewMonth(scene: "StartGame", tries: 200);
        StrategyController owner = Play.Map(player);
        Vector3 left = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 2f, 0));
        float y = Camera.main.transform.position.y;
        player.Execute(FormattableString.Invariant($"map {left.x} {left.y}"));
        player.Wait(1);
        Assert.Equal(-27f, Camera.main.transform.position.x);
        Assert.Equal(y, Camera.main.transform.position.y);

        // Zooming in widens the bounds by one unit.
        player.Execute("press MouseWheel 1");
        player.Wait(0.5f);
        Assert.Equal(3f, Camera.main.orthographicSize);
        Assert.Equal(-28f, Camera.main.transform.position.x);
        player.Execute("press MouseWheel 1");
        Assert.Equal(3f, Camera.main.orthographicSize);
        player.Execute("press MouseWheel -1");
        player.Execute("press MouseWheel -1");
        Assert.Equal(4f, Camera.main.orthographicSize);
    }

    [Fact]
    public void EndMonthLetsTheOtherFactionsActAndStartsTheNextMonth()
    {
        GamePlayer player = Play.NewMonth(scene: "StartGame", tries: 200);
        StrategyController owner = Play.Map(player);
        Faction me = Informations.Instance.GetFaction(1);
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
        Play.PlayToMain(player, 200);
        Assert.Equal(2, Controller.month);
        Assert.True(Informations.Instance.actingFaction >= Informations.factionNum);
        Assert.False(me.fleets[0].actOver);
        Assert.Contains("dateText: Year 1000, month 2", player.Execute("show upUICtrl"));
        // The month is saved in the automatic slot, which the load panel offers.
        player.Execute("click upUICtrl.loadButton");
        player.Wait(1);
        Assert.Contains("saveSolt0/dateText: Year 1000, month 2", player.Execute("show saveLoadCtrl"));
        Assert.Empty(Runtime.errors);
    }

    [Fact]
    public void TheFogLiftsWithinRadarRangeOfThePlayersPlanetsAndFleetsOnly()
    {
        GamePlayer player = Play.NewMonth(scene: "StartGame", tries: 200);
        StrategyController owner = Play.Map(player);
        Transform fog = owner.fogBack;
        Func<int, int, bool> fogged = (x, y) => fog.GetChild(x * owner.yMax + y).gameObject.activeSelf;
        Assert.False(fogged(6, 5));
        Assert.False(fogged(6 + Informations.radarRange, 5));
        Assert.True(fogged(6 + Informations.radarRange + 1, 5 + 1));
        // The other factions' capitals are out of sight.
        Assert.True(fogged(114, 53));
    }

    [Fact]
    public void ALaneMarksTheCellsBetweenItsPlanetsOnly()
    {
        GamePlayer player = Play.NewMonth(scene: "StartGame", tries: 200);
        StrategyController owner = Play.Map(player);
        // Lane 1 runs from planet 1 (6, 5) to planet 2 (18, 5).
        Assert.Equal(0, owner.GetStrategyPoint(new Point(6, 5)).lane);
        Assert.Equal(1, owner.GetStrategyPoint(new Point(7, 5)).lane);
        Assert.Equal(1, owner.GetStrategyPoint(new Point(17, 5)).lane);
        Assert.Equal(0, owner.GetStrategyPoint(new Point(12, 6)).lane);
    }

    [Fact]
    public void ATalkWaitsForOkAndThePromptReturnsWithItsButtonsUp()
    {
        GamePlayer player = Play.NewMonth(scene: "StartGame", tries: 200);
        StrategyController owner = Play.Map(player);
        DialogueController talk = owner.dialogueCtrl;
        Coroutine line = owner.StartCoroutine(talk.TalkShort(1, "Hello"));
        player.Wait(1);
        Assert.Contains("wordText: Hello", player.Execute("show dialogueCtrl"));
        Assert.True(talk.mask.activeSelf);
        player.Execute("click dialogueCtrl.okButton");
        player.Wait(0.3f);
        Assert.Equal("", player.Execute("show dialogueCtrl"));
        Assert.False(talk.mask.activeSelf);

        bool up = false;
        owner.StartCoroutine(Prompt(talk, () => up = true));
        player.Wait(0.3f);
        Assert.True(up);
        Assert.True(talk.cancelButton.gameObject.activeSelf);
        Assert.False(talk.checkButton.gameObject.activeSelf);
        Assert.True(talk.selectOptionButtons[1].gameObject.activeSelf);
        Assert.False(talk.selectOptionButtons[2].gameObject.activeSelf);
    }

    private static System.Collections.IEnumerator Prompt(DialogueController talk, Action done)
    {
        yield return talk.SelectOptionTwoButton(1, "Which?", 1829, 1830, new System.Collections.Generic.List<int> { 1, 2 });
        done();
    }
}
