using System;
using UnityEngine;

/// <summary>
/// Tweens for UI and map objects: AnchorTo, MoveTo, MoveToLocal and ScaleTo move an object to its
/// target over game time; a new tween of the same kind on an object replaces the running one.
/// </summary>
public static class RectTransformAnimationExtensions
{
    /// <summary>
    /// Runs one tween on its object, frame by frame, and removes itself when done.
    /// </summary>
    public class Tweener : MonoBehaviour
    {
        public string kind;
        public Vector3 from;
        public Vector3 to;
        public float duration;
        public Func<float, float, float, float> equation;
        public Action<Vector3> apply;
        private float elapsed;

        private void Update()
        {
            elapsed += Time.deltaTime;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            apply(new Vector3(equation(from.x, to.x, t), equation(from.y, to.y, t), equation(from.z, to.z, t)));
            if (t >= 1f)
            {
                Destroy(this);
            }
        }
    }

    public static void AnchorTo(this RectTransform t, Vector2 position, float duration = 0.5f, Func<float, float, float, float> equation = null)
    {
        Run(t, "anchor", t.anchoredPosition, position, duration, equation, v => t.anchoredPosition = v);
    }

    public static void MoveTo(this Transform t, Vector3 position, float duration = 0.5f, Func<float, float, float, float> equation = null)
    {
        Run(t, "move", t.position, position, duration, equation, v => t.position = v);
    }

    public static void MoveToLocal(this Transform t, Vector3 position, float duration = 0.5f, Func<float, float, float, float> equation = null)
    {
        Run(t, "local", t.localPosition, position, duration, equation, v => t.localPosition = v);
    }

    public static void ScaleTo(this Transform t, Vector3 scale, float duration = 0.5f, Func<float, float, float, float> equation = null)
    {
        Run(t, "scale", t.localScale, scale, duration, equation, v => t.localScale = v);
    }

    private static void Run(Transform t, string kind, Vector3 from, Vector3 to, float duration, Func<float, float, float, float> equation, Action<Vector3> apply)
    {
        foreach (Tweener old in t.GetComponents<Tweener>())
        {
            if (old.kind == kind)
            {
                UnityEngine.Object.Destroy(old);
                old.enabled = false;
            }
        }
        Tweener tween = t.gameObject.AddComponent<Tweener>();
        tween.kind = kind;
        tween.from = from;
        tween.to = to;
        tween.duration = duration;
        tween.equation = equation ?? EasingEquations.Linear;
        tween.apply = apply;
    }
}
