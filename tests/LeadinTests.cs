/*
 * Plays the logo scene through the console player: the company logo shows first, the scene is
 * still Leadin after 1.1 seconds, and the title has replaced it by 2.6 seconds, with no runtime
 * errors.
 */
using UnityEngine;
using Xunit;

/// <summary>The logo scene, played through the console player.</summary>
public class LeadinTests
{
    [Fact]
    public void LogoShowsAndLoadsTheTitle()
    {
        GamePlayer player = new GamePlayer();
        player.Start();
        Leadin leadin = (Leadin)player.root;
        Assert.Equal("scene Leadin state -", player.Execute("state"));
        Assert.True(leadin.companyLogo.activeSelf);
        Assert.False(leadin.publishLogo.activeSelf);

        player.Execute("wait 1.1");
        Assert.Equal("Leadin", Runtime.sceneName);

        player.Execute("wait 1.5");
        Assert.Equal("StartGame", Runtime.sceneName);
        // Unity's bool conversion of an object is false once it is destroyed, so this checks that
        // the logo scene's root went with its scene.
        Assert.False(leadin);
        Assert.Empty(Runtime.errors);
    }
}
