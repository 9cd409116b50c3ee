using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggle button of a menu bar (top-bar tabs, battle menu): a release toggles it between normal
/// and selected, and it has a disabled look.
/// </summary>
public class SelectButton : BaseButton
{
    public Image image;

    public Sprite normalImage;

    public Sprite downImage;

    public Sprite selectImage;

    public Sprite disableImage;

    /// <summary>
    /// True while the button is toggled on.
    /// </summary>
    public bool selected;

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
            this.Select();
        }
    }

    public override void Enable(bool data)
    {
        base.Enable(data);
        this.ShowSprite();
    }

    /// <summary>
    /// Toggles selected and shows the matching sprite.
    /// </summary>
    public void Select()
    {
        this.selected = !this.selected;
        this.ShowSprite();
    }

    private void ShowSprite()
    {
        if (!this.able)
        {
            this.image.sprite = this.disableImage;
        }
        else
        {
            this.image.sprite = this.selected ? this.selectImage : this.normalImage;
        }
    }
}
