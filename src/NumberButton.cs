/*
 * Swaps an Image between its normal and down sprites as the button is pressed and released, and
 * plays a 0.2 second press-and-release when clicked. Enable is not overridden, so disabling it
 * only blocks these sprite changes and clicks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NumberButton : BaseButton
{
    public Image image;

    public Sprite normalImage;

    public Sprite downImage;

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
    /// Clicks while able is false have no effect and show no animation.
    /// </summary>
    public override void Click()
    {
        if (this.able)
        {
            base.Click();
            base.StartCoroutine(this.ClickShow());
        }
    }

    private IEnumerator ClickShow()
    {
        this.PressDownDo();
        yield return new WaitForSeconds(0.2f);
        this.PressUpDo();
        yield break;
    }
}
