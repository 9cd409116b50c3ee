using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a troop's effect (buff) list.
/// </summary>
public class BuffShow : MonoBehaviour
{
    public Text effectName;
    /// <summary>Turns the effect has left.</summary>
    public Text effectTime;

    /// <summary>
    /// Shows the effect; isNew shows it as a new one, without the turns left.
    /// </summary>
    public void Show(TroopEffect troopEffect, bool isNew)
    {
        effectName.text = LanguageCollect.Instance.GetMenuName(troopEffect.effect.name);
        effectTime.text = isNew ? "" : troopEffect.time.ToString();
        effectName.color = troopEffect.effect.badEffect ? Color.red : Color.white;
    }
}
