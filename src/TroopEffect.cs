using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A timed effect on a troop in battle: the effect data and the turns it has left.
/// </summary>
public class TroopEffect
{
    /// <summary>The effect data, shared from the table (effects are compared by reference).</summary>
    public UnitEffect effect;
    /// <summary>Turns left; the effect is removed at 0.</summary>
    public int time;

    /// <param name="id">Effect id (see Ability).</param>
    /// <param name="time">Turns the effect lasts.</param>
    public TroopEffect(int id, int time)
    {
        this.effect = Informations.Instance.GetUnitEffect(id);
        this.time = time;
    }
}
