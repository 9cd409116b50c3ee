/*
 * Swaps an Image's sprite to match the button's state on top of BaseButton's pointer hooks: down
 * sprite while pressed, normal on release, disabled sprite when turned off. A long press shows the
 * down sprite. Click does nothing while disabled; otherwise it plays a short press-and-release on
 * the button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ArrowLeftRightButton : BaseButton
{
    public Image image;

    public Sprite normalImage;

    public Sprite downImage;

    public Sprite disableImage;

    public override void LongPressDo()
    {
        base.LongPressDo();
        this.PressDownDo();
    }

    public override void PressDownDo()
    {
        base.PressDownDo();
        if (this.able)
        {
            this.image.sprite = this.downImage;
        }
    }

    public override void PressUpDo()
    {
        base.PressUpDo();
        if (this.able)
        {
            this.image.sprite = this.normalImage;
        }
    }

    /// <summary>
    /// Unlike the press hooks, this sets the sprite whatever the current able value, so the
    /// disabled sprite appears as soon as the button is turned off.
    /// </summary>
    public override void Enable(bool data)
    {
        base.Enable(data);
        if (data)
        {
            this.image.sprite = this.normalImage;
        }
        else
        {
            this.image.sprite = this.disableImage;
        }
    }

    public override void Click()
    {
        if (this.able)
        {
            base.Click();
            base.StartCoroutine(this.ClickShow());
        }
    }

    /// <summary>
    /// Shows the down sprite for 0.2 seconds and then the normal one, so a Click raised from code
    /// still gives visible feedback.
    /// </summary>
    private IEnumerator ClickShow()
    {
        this.PressDownDo();
        yield return new WaitForSeconds(0.2f);
        this.PressUpDo();
        yield break;
    }
}
