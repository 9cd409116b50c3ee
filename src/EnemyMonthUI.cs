using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Banner shown while the computer factions take their monthly turns.
/// </summary>
public class EnemyMonthUI : MonoBehaviour
{
    public Image flag;

    /// <summary>
    /// The acting faction's name.
    /// </summary>
    public Text factionName;

    /// <summary>
    /// Shows which faction is acting.
    /// </summary>
    public void Show(int faction)
    {
        Faction acting = Informations.Instance.GetFaction(faction);
        flag.sprite = Resources.Load<Sprite>("UI/Flag/flag" + acting.colorStyle);
        factionName.text = LanguageCollect.Instance.GetMenuName(acting.name);
    }
}
