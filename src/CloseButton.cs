/*
 * Works like the arrow button. It swaps the Image sprite for press, release and disabled states.
 * Click is ignored while disabled; otherwise a coroutine shows the down sprite for 0.2 seconds and
 * then the normal one. A long press shows the down sprite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CloseButton : BaseButton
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
    /// The sprite is set from data alone, so a disabled button shows disableImage even though the
    /// press hooks check able.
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

    private IEnumerator ClickShow()
    {
        this.PressDownDo();
        yield return new WaitForSeconds(0.2f);
        this.PressUpDo();
        yield break;
    }
}
