/*
 * Plays a new game on the strategy map through the console player and checks the council's goal
 * choice, camera panning and zoom, the fog of war and lane marks. Each test starts at the title
 * scene, skipping the logo. The last three use Play.NewMonth to read through the council to the
 * player's month before they inspect the map. Camera and fog values are read straight from Unity
 * objects, and cells are given as map points.
 */
using System;
using UnityEngine;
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
        // Reads the council's dialogue one line at a time until the advise panel shows a mission
        // name, for at most 100 steps of 0.3 seconds.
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
        // After the choice, dialogue is read until the mission summary state opens.
        for (int i = 0; i < 100 && !(owner.CurrentState is StrategyMissionShortUIState); i++)
        {
            player.Execute("click dialogueCtrl.okButton");
            player.Wait(0.3f);
        }
        // The offered name must match the mission now stored as the month's strategy, which proves
        // the click took that goal.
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
    public void TheCameraPansAtTheScreenEdgeAndZoomsWithinItsBounds()
    {
        GamePlayer player = Play.NewMonth(scene: "StartGame", tries: 200);
        StrategyController owner = Play.Map(player);
        // The world point at the left screen edge, at mid-height, puts the mouse where edge
        // panning starts.
        Vector3 left = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 2f, 0));
        float y = Camera.main.transform.position.y;
        player.Execute(FormattableString.Invariant($"map {left.x} {left.y}"));
        player.Wait(1);
        // One second at the edge pans the camera left only as far as its bound of -27, and y stays
        // where it was.
        Assert.Equal(-27f, Camera.main.transform.position.x);
        Assert.Equal(y, Camera.main.transform.position.y);

        // Zooming in widens the bounds by one unit.
        player.Execute("press MouseWheel 1");
        player.Wait(0.5f);
        // One notch in shrinks the size to 3, and the wider bound lets the camera pan on to -28.
        // Size 3 is the floor: a second notch in changes nothing, and two notches out stop at 4.
        Assert.Equal(3f, Camera.main.orthographicSize);
        Assert.Equal(-28f, Camera.main.transform.position.x);
        player.Execute("press MouseWheel 1");
        Assert.Equal(3f, Camera.main.orthographicSize);
        player.Execute("press MouseWheel -1");
        player.Execute("press MouseWheel -1");
        Assert.Equal(4f, Camera.main.orthographicSize);

        // A held key pans on every frame, not only on the one it goes down in.
        float x = Camera.main.transform.position.x;
        // Centring the mouse on the camera keeps edge panning from adding to the key's pan.
        player.Execute(FormattableString.Invariant($"map {x} {Camera.main.transform.position.y}"));
        player.Execute("key D 1");
        // Holding D for one second must move the camera more than 5 units, far more than a single
        // frame's step.
        Assert.True(Camera.main.transform.position.x > x + 5);
    }

    [Fact]
    public void TheFogLiftsWithinRadarRangeOfThePlayersPlanetsAndFleetsOnly()
    {
        GamePlayer player = Play.NewMonth(scene: "StartGame", tries: 200);
        StrategyController owner = Play.Map(player);
        Transform fog = owner.fogBack;
        // Fog tiles are children laid out column by column, so cell (x, y) is child x * yMax + y.
        Func<int, int, bool> fogged = (x, y) => fog.GetChild(x * owner.yMax + y).gameObject.activeSelf;
        // Planet 1 is at (6, 5). The cell radarRange to its right is still clear, but one more
        // step in both x and y is fogged.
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
        // (12, 6) is one row off the lane, so it stays unmarked.
        Assert.Equal(0, owner.GetStrategyPoint(new Point(12, 6)).lane);
    }
}
