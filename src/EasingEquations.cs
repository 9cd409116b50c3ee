using UnityEngine;

/// <summary>
/// Easing curves for the UI tweens: each maps the progress value (0 to 1) to a point between start
/// and end.
/// </summary>
public static class EasingEquations
{
    public static float Linear(float start, float end, float value)
    {
        return (end - start) * value + start;
    }

    public static float EaseInQuad(float start, float end, float value)
    {
        end -= start;
        return end * value * value + start;
    }
}
