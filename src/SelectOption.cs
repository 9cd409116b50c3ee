using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One option of an option list (diplomacy proposals): shows its label, a selected look and a
/// disabled look.
/// </summary>
public class SelectOption : BaseButton
{
    public Image image;

    public Sprite normalImage;

    public Sprite selectImage;

    public Sprite disableImage;

    public Text buttonText;

    private bool selected;

    public override void Enable(bool data)
    {
        base.Enable(data);
        this.ShowSprite();
    }

    /// <summary>
    /// Shows the option as the chosen one or not.
    /// </summary>
    public void Select(bool data)
    {
        this.selected = data;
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
