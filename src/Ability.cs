/// <summary>
/// Battle effect ids, as held by TroopEffect.effect and tested with EffectListContain.
/// </summary>
public enum Ability
{
    /// <summary>Attached to another unit: the troop cannot move.</summary>
    Attached = 13,
    /// <summary>Reinforcing: the troop cannot move.</summary>
    ReinforceEffect = 14,
    /// <summary>Stealth: hidden from enemies until revealed.</summary>
    Dive = 15,
    /// <summary>Artillery mode: the troop cannot move.</summary>
    ArtilleryModel = 16,
}
