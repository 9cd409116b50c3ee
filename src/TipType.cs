/// <summary>
/// What a hover tip shows: a help text, a faction, or a unit's weapon, shield or ability.
/// </summary>
public enum TipType
{
    Help,
    Faction,
    UnitWeapon,
    UnitShield,
    UnitAblity
}
