using UnityEngine;

/// <summary>
/// Plays sound effects and background music by resource path. The engine stand-in has no audio, so
/// it plays nothing.
/// </summary>
public class SoundController : MonoBehaviour
{
    private static SoundController instance;

    public static SoundController Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("SoundController");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SoundController>();
            }
            return instance;
        }
    }

    public void PlaySound(string path)
    {
    }

    public void PlayBackgroundMusic(string path)
    {
    }
}
