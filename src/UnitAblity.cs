/// <summary>
/// Unit ability ids, as held in Unit.AblityIds.
/// </summary>
public enum UnitAblity
{
    /// <summary>A huge space sea beast: it can enter reef tiles.</summary>
    HugeBioSea = 4,
    /// <summary>Jumps to any reachable cell instead of moving along a path.</summary>
    Speeding = 17,
    /// <summary>Stays on the field at 0 morale instead of leaving the battle.</summary>
    Indomitable = 20,
    /// <summary>Carries a plague: its fleet can spread plague on a planet.</summary>
    Plague = 21,
}
