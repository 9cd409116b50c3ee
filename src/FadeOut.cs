using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Screen fade-out that leads to a scene change.
/// </summary>
public class FadeOut : MonoBehaviour
{
    public Image cover;

    public float duration = 0.5f;

    /// <summary>
    /// Fades out and then loads the scene levelName.
    /// </summary>
    public void SetLevelName(string levelName)
    {
        gameObject.SetActive(true);
        StartCoroutine(IFade(levelName));
    }

    /// <summary>
    /// Fades out without loading a scene, to cover a save being loaded.
    /// </summary>
    public void FakeLoad()
    {
        gameObject.SetActive(true);
        StartCoroutine(IFade(null));
    }

    /// <summary>
    /// Darkens the cover over duration seconds, then loads levelName unless it is null.
    /// </summary>
    private IEnumerator IFade(string levelName)
    {
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            cover.color = new Color(0f, 0f, 0f, t / duration);
            yield return null;
        }
        cover.color = Color.black;
        if (levelName != null)
        {
            SceneManager.LoadScene(levelName);
        }
    }
}
