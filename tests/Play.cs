using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The steps the tests share: a new game started through the console player, the month's council
/// played through to the player's month, and clicks on the strategy map.
/// </summary>
public static class Play
{
    /// <summary>
    /// A fresh engine and a new game's data, faction 1 played, with no scene loaded; seed, when
    /// given, seeds the dice.
    /// </summary>
    public static GamePlayer NewData(int? seed = null)
    {
        if (seed.HasValue)
        {
            UnityEngine.Random.InitState(seed.Value);
        }
        GamePlayer player = new GamePlayer();
        Informations.NewGame();
        Controller.playFaction = 1;
        return player;
    }

    /// <summary>
    /// A new game as faction, chosen on the title, which is reached from the logo scene
    /// ("Leadin", 3 s) or loaded straight ("StartGame"). The map is built in the frames after.
    /// </summary>
    /// <param name="seed">Seeds the dice first, when given.</param>
    /// <param name="data">The folder for saves and collections (a new one when null).</param>
    /// <param name="skipMeeting">Skips the month's council.</param>
    /// <param name="setup">Changes the new game's data before the map is built.</param>
    public static GamePlayer NewGame(int faction = 1, string scene = "Leadin", int? seed = null, string data = null, bool skipMeeting = false, Action<Informations> setup = null)
    {
        if (seed.HasValue)
        {
            UnityEngine.Random.InitState(seed.Value);
        }
        GamePlayer player = new GamePlayer(data);
        player.Start(scene);
        if (scene == "Leadin")
        {
            player.Execute("wait 3");
        }
        player.Execute("click factionButtons[" + faction + "]");
        if (skipMeeting)
        {
            Informations.Instance.skipMeeting = true;
        }
        setup?.Invoke(Informations.Instance);
        return player;
    }

    /// <summary>
    /// A new game as faction 1 (see <see cref="NewGame"/>) on the player's month: the map is
    /// given wait seconds, then the council is played through (<see cref="PlayToMain"/>).
    /// </summary>
    public static GamePlayer NewMonth(string scene = "Leadin", int? seed = null, bool skipMeeting = false, Action<Informations> setup = null, float wait = 1, int tries = 300)
    {
        GamePlayer player = NewGame(1, scene, seed, null, skipMeeting, setup);
        player.Wait(wait);
        PlayToMain(player, tries);
        return player;
    }

    /// <summary>The strategy map's root.</summary>
    public static StrategyController Map(GamePlayer player)
    {
        return (StrategyController)player.root;
    }

    /// <summary>
    /// Reads every dialogue line, on the map or in a battle, and declines the council's goals,
    /// until done holds, for at most tries steps of step seconds; returns whether done holds.
    /// </summary>
    /// <param name="lines">Collects the lines read, when given.</param>
    public static bool Read(GamePlayer player, Func<bool> done, int tries = 300, float step = 0.3f, List<string> lines = null)
    {
        for (int i = 0; i < tries && !done(); i++)
        {
            StrategyController map = player.root as StrategyController;
            DialogueController talk = map != null ? map.dialogueCtrl : ((BattleController)player.root).dialogueCtrl;
            if (talk.okButton.gameObject.activeInHierarchy)
            {
                lines?.Add(talk.wordText.text);
                player.Execute("click dialogueCtrl.okButton");
            }
            else if (map != null && map.CurrentState is StrategyMissionShortCheckState && map.adviseCtrl.downButton.gameObject.activeInHierarchy)
            {
                player.Execute("click adviseCtrl.downButton");
            }
            player.Wait(step);
        }
        return done();
    }

    /// <summary>
    /// Reads every dialogue line and declines the council's goals until the player's month, for at
    /// most tries steps; returns the lines read.
    /// </summary>
    public static List<string> PlayToMain(GamePlayer player, int tries = 300)
    {
        List<string> lines = new List<string>();
        Read(player, () => Map(player).CurrentState is StrategyMainState, tries, lines: lines);
        Assert.Equal("scene Strategy state StrategyMainState", player.Execute("state"));
        return lines;
    }

    /// <summary>Puts the mouse over the strategy map cell point, panning the camera to it first with pan, and clicks it.</summary>
    public static void ClickCell(GamePlayer player, Point point, bool pan = false)
    {
        Vector3 pos = Map(player).PointtoPos(point);
        if (pan)
        {
            Map(player).SetCam(pos);
        }
        player.Execute(FormattableString.Invariant($"map {pos.x} {pos.y}"));
        player.Execute("press MouseLeftButton");
        player.Wait(1);
    }

    /// <summary>Puts the fleet on the map cell point, as if it had sailed there.</summary>
    public static void Place(GamePlayer player, Fleet fleet, Point point)
    {
        Map(player).GetStrategyPoint(fleet.point).fleet = null;
        fleet.point = point;
        Map(player).GetStrategyPoint(point).fleet = fleet;
    }

    /// <summary>The player's fleet rests and the month ends.</summary>
    public static void EndMonth(GamePlayer player)
    {
        Informations.Instance.GetFaction(1).fleets[0].actOver = true;
        player.Execute("click downUICtrl.endMonthButton");
    }
}
