/// <summary>
/// Table data for one battle effect (fire, poison, stealth, faults, tactics buffs...).
/// </summary>
public class UnitEffect
{
    public int id;
    /// <summary>Text id of the effect's name.</summary>
    public int name;
    /// <summary>True for harmful effects, which cleansing removes.</summary>
    public bool badEffect;
    /// <summary>True when the effect ticks down at the start of the turn rather than at its end.</summary>
    public bool toNextTurn;
    /// <summary>True when the effect is listed in the troop data panel.</summary>
    public bool showInBattle;
}
