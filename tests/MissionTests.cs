/*
 * Checks Mission.CheckSuccess goal kind by goal kind on new-game data played as faction 1. Each
 * case builds a goal with Check, sets the one value that goal reads, and asserts the result on
 * both sides of its threshold. NewGame has to run first, because Check writes into and reads from
 * Informations.Instance, which Play.NewData has just rebuilt.
 */
using Xunit;

/// <summary>The rules of a strategy mission's goal (Mission.CheckSuccess) on a new game as faction 1.</summary>
public class MissionTests
{
    private static Faction NewGame()
    {
        Play.NewData();
        return Informations.Instance.GetFaction(1);
    }

    private static bool Check(int target, int targetCount, int targetCount2 = 0)
    {
        // Each call replaces the month's strategy mission, so cases in one test never share a
        // goal. targetCount2 defaults to 0 for kinds that don't read it.
        Informations.Instance.strategyMission = new Mission { target = target, targetCount = targetCount, targetCount2 = targetCount2 };
        return Informations.Instance.strategyMission.CheckSuccess();
    }

    [Fact]
    public void CountGoalsAreMetFromTheirCountOn()
    {
        Faction player = NewGame();

        // Kinds 2 and 3 count fleets destroyed; kind 3's count is targetCount2.
        Informations.Instance.strategyMissionCurrentCount = 1;
        Assert.True(Check(2, 1));
        Assert.False(Check(3, 4, 2));
        Informations.Instance.strategyMissionCurrentCount = 2;
        Assert.True(Check(3, 4, 2));

        player.gold = 8999;
        // Kind 12 compares gold with targetCount inclusively: 8999 fails, and exactly 9000 passes.
        Assert.False(Check(12, 9000));
        player.gold = 9000;
        Assert.True(Check(12, 9000));

        // Kind 11: units of mold 3 (two in the starting fleet) in fleets on the map only.
        Assert.True(Check(11, 3, 2));
        // The two starting units meet a count of 2 but not 3. Setting lost = 3 takes the starting
        // fleet off the map, so not even one unit is counted.
        Assert.False(Check(11, 3, 3));
        player.fleets[0].lost = 3;
        Assert.False(Check(11, 3, 1));
    }

    [Fact]
    public void AFactionGoalIsMetOnceTheFactionIsNoLongerActive()
    {
        NewGame();

        Assert.False(Check(1, 2));
        // Before this, faction 2 is still active and the goal fails. active = 2 is the value the
        // goal reads as no longer active.
        Informations.Instance.GetFaction(2).active = 2;
        Assert.True(Check(1, 2));
    }

    [Fact]
    public void PlanetGoalsNeedThePlanetToBeThePlayers()
    {
        Faction player = NewGame();
        Planet enemy = Informations.Instance.GetPlanet(Informations.Instance.GetFaction(2).planets[0]);

        Assert.False(Check(4, enemy.id));
        enemy.faction = 1;
        Assert.True(Check(4, enemy.id));

        Planet own = Informations.Instance.GetPlanet(player.planets[0]);
        own.trade = 430;
        Assert.True(Check(18, own.id, 430));
        Assert.False(Check(18, own.id, 440));
        own.faction = 2;
        // Kind 18 needs ownership as well as trade of at least targetCount2: 430 meets 430 and 440
        // fails, and giving the planet to faction 2 fails even at 430.
        Assert.False(Check(18, own.id, 430));

        Assert.False(Check(17, 2));
        player.policyStatus[1].learned = 2;
        Assert.True(Check(17, 2));
    }
}
