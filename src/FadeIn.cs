using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen fade-in, played when its GameObject is activated: the black cover clears over
/// duration seconds, then the object turns itself off.
/// </summary>
public class FadeIn : MonoBehaviour
{
    public Image cover;

    public float duration = 0.5f;

    private float elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        cover.color = new Color(0f, 0f, 0f, Mathf.Clamp01(1f - elapsed / duration));
        if (elapsed >= duration)
        {
            elapsed = 0f;
            gameObject.SetActive(false);
        }
    }
}
