using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the close-up fight view of an attack or an ambush.
/// </summary>
public class FightController : MonoBehaviour
{
    /// <summary>
    /// Destroys go after delay seconds; fight effects use it to remove themselves.
    /// </summary>
    public static IEnumerator SelfDestroy(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(go);
    }

    /// <summary>
    /// An AI troop attacks a player troop, which answers with counterOrder (weapon slot 0 or 1,
    /// -1 for none), its shield or a dodge.
    /// </summary>
    public IEnumerator AIAttacPlayer(Troop attackTroop, Troop defenceTroop, Weapon attackWeapon, int counterOrder, bool shield, bool dodge)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// A hidden AI troop ambushes a player troop with the weapon in slot weaponOrder.
    /// </summary>
    public IEnumerator AIAmbushPlayer(Troop ambushTroop, Troop troop, int weaponOrder)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// A hidden player troop ambushes an AI troop with the weapon in slot weaponOrder.
    /// </summary>
    public IEnumerator PlayerAmbushAI(Troop ambushTroop, Troop troop, int weaponOrder)
    {
        throw new System.NotImplementedException();
    }
}
