/// <summary>
/// The four grid facings of a battle troop. North is +y and East is +x on the battle grid.
/// The value order matters: a troop's sprite index is colorStyle * 4 + (int)dir, and the AI
/// tries every facing by casting 0..3.
/// </summary>
public enum Directions
{
    North,
    East,
    South,
    West
}
