/// <summary>
/// How a computer-controlled side behaves when no act scores above zero.
/// </summary>
public enum AIType
{
    /// <summary>Passive: stays in place.</summary>
    None,
    /// <summary>Seeks the nearest visible enemy to attack or engage.</summary>
    NormalAttack,
    /// <summary>Defends actively: seeks the nearest visible enemy like NormalAttack.</summary>
    ActiveDefence,
    /// <summary>Holds the nearest friendly-vision target or the nearest orbit tile.</summary>
    NormalDefence
}
