using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fleet head (commander portrait) in the bottom bar of the strategy map.
/// </summary>
public class FleetHeadButton : MonoBehaviour
{
    public Image head;

    /// <summary>
    /// The commander's name.
    /// </summary>
    public Text nameText;

    /// <summary>
    /// Frame around the selected head.
    /// </summary>
    public GameObject selectMark;

    /// <summary>
    /// Shown once the fleet has acted this month.
    /// </summary>
    public GameObject actOverMark;

    /// <summary>
    /// Shows fleet's commander and whether the fleet has acted.
    /// </summary>
    public void Show(Fleet fleet)
    {
        Commander commander = Informations.Instance.GetCommander(fleet.commander);
        head.sprite = Resources.Load<Sprite>("UI/Head/head" + commander.id);
        nameText.text = LanguageCollect.Instance.GetMenuName(commander.name);
        actOverMark.SetActive(fleet.actOver);
    }

    /// <summary>
    /// Shows the head as selected or not; locked is true while the current fleet still has an
    /// undoable move, so switching fleets is not allowed.
    /// </summary>
    public void Select(bool selected, bool locked)
    {
        selectMark.SetActive(selected);
        GetComponent<Button>().interactable = selected || !locked;
    }
}
