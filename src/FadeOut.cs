using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen fade-out that leads to a scene change.
/// </summary>
public class FadeOut : MonoBehaviour
{
    /// <summary>
    /// Fades out and then loads the scene levelName.
    /// </summary>
    public void SetLevelName(string levelName)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Fades out without loading a scene, to cover a save being loaded.
    /// </summary>
    public void FakeLoad()
    {
        throw new System.NotImplementedException();
    }
}
