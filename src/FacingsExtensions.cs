using UnityEngine;

/// <summary>
/// Works out which part of a defender an attack strikes, from the defender's facing.
/// </summary>
public static class FacingsExtensions
{
    /// <summary>
    /// Compares the attack's approach (attacker to target) with the way the target faces. An
    /// approach along the target's facing strikes its Back, one against it strikes its Front, and
    /// anything more than about 63 degrees off both strikes a Side. An attacker on the target's
    /// own tile counts as Front.
    /// </summary>
    public static Facings GetFacing(this Troop attacker, Troop target)
    {
        int dx = target.point.x - attacker.point.x;
        int dy = target.point.y - attacker.point.y;
        if (dx == 0 && dy == 0)
        {
            return Facings.Front;
        }

        int faceX = 0;
        int faceY = 0;
        switch (target.dir)
        {
            case Directions.North:
                faceY = 1;
                break;
            case Directions.East:
                faceX = 1;
                break;
            case Directions.South:
                faceY = -1;
                break;
            case Directions.West:
                faceX = -1;
                break;
        }

        // Cosine of the angle between the approach and the target's facing.
        float dot = (dx * faceX + dy * faceY) / Mathf.Sqrt(dx * dx + dy * dy);
        if (dot >= 0.45f)
        {
            return Facings.Back;
        }
        if (dot <= -0.45f)
        {
            return Facings.Front;
        }
        return Facings.Side;
    }
}
