using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Tooltip shown while the pointer hovers over a UI element; the content depends on the tip
/// type.
/// </summary>
public class HoverTipController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public TipType type;

    /// <summary>
    /// Text of a Help tip.
    /// </summary>
    public string text;

    public int id;

    /// <summary>
    /// The tip box, shown while the pointer is over the element.
    /// </summary>
    public Text tipText;

    /// <summary>
    /// Tip showing a plain text.
    /// </summary>
    public void SetData(TipType type, string text)
    {
        this.type = type;
        this.text = text;
    }

    /// <summary>
    /// Tip about a unit, or about its weapon or ability number index.
    /// </summary>
    public void SetData(TipType type, Unit unit, int index = 0)
    {
        this.type = type;
    }

    /// <summary>
    /// Tip about an id, such as a faction's flag.
    /// </summary>
    public void SetData(TipType type, int style, int id)
    {
        this.type = type;
        this.id = id;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (type == TipType.Help)
        {
            tipText.text = text;
        }
        else if (type == TipType.Faction)
        {
            tipText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(id).name);
        }
        tipText.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tipText.gameObject.SetActive(false);
    }
}
