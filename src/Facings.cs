/// <summary>
/// Where an attack comes from, seen from the defender's facing. Side and Back attacks deal extra
/// damage, and a defender hit from the Back cannot counter.
/// </summary>
public enum Facings
{
    Front,
    Side,
    Back
}
