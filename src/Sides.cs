/// <summary>
/// The side a battle troop fights for. None marks no side, e.g. no temporary side override.
/// </summary>
public enum Sides
{
    None,
    Player,
    PlayerAid,
    Enemy,
    EnemyAid
}
