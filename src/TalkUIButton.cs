using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialogue and command button (ok, cancel, recruit, save) with pressed, normal and disabled sprites.
/// </summary>
public class TalkUIButton : BaseButton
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

    public override void Enable(bool data)
    {
        base.Enable(data);
        this.image.sprite = data ? this.normalImage : this.disableImage;
    }

    /// <summary>
    /// A code-driven click (for example a right click standing in for it) shows the pressed
    /// sprite for 0.2 seconds; disabled buttons ignore it.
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
    }
}
