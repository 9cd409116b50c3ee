/// <summary>
/// Unit type ids, as read from UnitTypeData.type and Unit.Type. Types 1 to 4 are the ship
/// classes (battleship, cruiser, escort, transport) that callers compare as plain numbers.
/// </summary>
public enum UnitType
{
    /// <summary>A planet fortress: it is placed under the fortress roof and has no level.</summary>
    Fortress = 5,
    /// <summary>A space flagship type, which gets its own arrival and defeat lines.</summary>
    Space = 6,
}
