/*
 * Shows an option as selected, with the select sprite and near-black text, or as normal, with the
 * normal sprite and near-white text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseOption : MonoBehaviour
{
    public Image image;

    public Sprite normalImage;

    public Sprite selectImage;

    public Text buttonText;

    public void Select(bool select)
    {
        if (select)
        {
            this.image.sprite = this.selectImage;
            this.buttonText.color = new Color32(17, 17, 17, 255);
        }
        else
        {
            this.image.sprite = this.normalImage;
            this.buttonText.color = new Color32(240, 240, 240, 255);
        }
    }
}
