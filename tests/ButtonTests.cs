/*
 * Checks how the BaseButton subclasses react to presses, releases, long presses and being
 * disabled, by calling each button's pointer handlers directly on a blank object made with
 * Runtime.Blank. Time passes only through GamePlayer.Wait, so each delay is tested by waiting just
 * short of it or just past it. Sprites are compared by reference with the button's own
 * normalImage, downImage and disableImage. Tests in the assembly run one at a time because they
 * share the static Runtime.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The press, release and long-press widgets, as a prefab placeholder holds them.</summary>
public class ButtonTests
{
    /// <summary>
    /// These tests read only the button field; the stub's constructor accepts the null event
    /// system.
    /// </summary>
    private static readonly PointerEventData left = new PointerEventData(null) { button = PointerEventData.InputButton.Left };
    private static readonly PointerEventData right = new PointerEventData(null) { button = PointerEventData.InputButton.Right };

    private static T Make<T>(GamePlayer player) where T : BaseButton
    {
        GameObject go = Runtime.Blank(typeof(T).Name, null);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Reflection lets the theory read the image field of whichever subclass it is given as a Type.
    /// </summary>
    private static Image ImageOf(BaseButton b) { return (Image)b.GetType().GetField("image").GetValue(b); }

    private static Sprite SpriteOf(BaseButton b, string field) { return (Sprite)b.GetType().GetField(field).GetValue(b); }

    [Theory]
    [InlineData(typeof(CloseButton))]
    [InlineData(typeof(ArrowLeftRightButton))]
    [InlineData(typeof(NumberButton))]
    public void PressShowsTheDownSpriteAndReleaseTheNormalOne(Type type)
    {
        GamePlayer player = new GamePlayer();
        BaseButton b = (BaseButton)Runtime.Blank(type.Name, null).AddComponent(type);
        // A right-button press must leave the sprite unchanged.
        b.OnPointerDown(right);
        Assert.NotEqual(SpriteOf(b, "downImage"), ImageOf(b).sprite);
        b.OnPointerDown(left);
        Assert.Equal(SpriteOf(b, "downImage"), ImageOf(b).sprite);
        b.OnPointerUp(left);
        Assert.Equal(SpriteOf(b, "normalImage"), ImageOf(b).sprite);

        // A code-driven click shows the pressed sprite for 0.2 s.
        b.Click();
        Assert.Equal(SpriteOf(b, "downImage"), ImageOf(b).sprite);
        player.Wait(0.25f);
        Assert.Equal(SpriteOf(b, "normalImage"), ImageOf(b).sprite);
    }

    [Fact]
    public void LongPressFiresOnceAfterPingAndALaterReleaseDoesNothing()
    {
        GamePlayer player = new GamePlayer();
        CloseButton b = Make<CloseButton>(player);
        // Ping is 1 s, so the waits of 0.5 s and then 0.6 s fall on either side of it: nothing
        // changes at 0.5 s, and the down sprite shows at 1.1 s. The sprite is cleared first so
        // that any change can be seen.
        b.Ping = 1f;
        b.OnPointerDown(left);
        b.image.sprite = null;
        player.Wait(0.5f);
        Assert.Null(b.image.sprite);
        player.Wait(0.6f);
        Assert.Equal(b.downImage, b.image.sprite);
        b.OnPointerUp(left);
        Assert.Equal(b.downImage, b.image.sprite);
    }

    [Fact]
    public void APressWithinTwoTenthsOfASecondOfTheLastIsIgnored()
    {
        GamePlayer player = new GamePlayer();
        CloseButton b = Make<CloseButton>(player);
        b.OnPointerDown(left);
        b.OnPointerUp(left);
        // This press comes at the same moment as the first one, inside the 0.2 s guard.
        b.OnPointerDown(left);
        Assert.Equal(b.normalImage, b.image.sprite);
        player.Wait(0.25f);
        b.OnPointerDown(left);
        Assert.Equal(b.downImage, b.image.sprite);
    }

    [Fact]
    public void DisabledButtonShowsItsDisabledSpriteAndIgnoresPressAndClick()
    {
        GamePlayer player = new GamePlayer();
        CloseButton b = Make<CloseButton>(player);
        b.Enable(false);
        Assert.False(b.GetComponent<Button>().enabled);
        Assert.Equal(b.disableImage, b.image.sprite);
        b.OnPointerDown(left);
        b.Click();
        Assert.Equal(b.disableImage, b.image.sprite);
        b.Enable(true);
        Assert.True(b.GetComponent<Button>().enabled);
        Assert.Equal(b.normalImage, b.image.sprite);
    }
}
