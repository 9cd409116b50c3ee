using System.Collections;
using UnityEngine;

/// <summary>
/// A unit drawn in the close-up fight view (FightUnit76, FightUnit117, ...). The fight view
/// drives it through Move or Stand, Attack and EnemyHit; SetTroop binds it to the battle troop it
/// shows.
/// </summary>
public interface IFightUnit
{
    /// <summary>Slides the unit in to its stand point.</summary>
    IEnumerator Move();

    /// <summary>Places the unit at its stand point without travel.</summary>
    IEnumerator Stand();

    /// <summary>Plays the attack with the weapon in slot weaponOrder.</summary>
    IEnumerator Attack(int weaponOrder);

    /// <summary>Plays the reaction to one incoming attack from enemy with enemyWeapon.</summary>
    IEnumerator EnemyHit(Troop enemy, UnitWeapon enemyWeapon, bool dead, bool shield, bool dodge);

    /// <summary>Binds the unit to the troop it shows (and recolours it to the troop's faction).</summary>
    void SetTroop(Troop t);
}
