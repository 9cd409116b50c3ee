using UnityEngine;

/// <summary>
/// Plays sound effects and background music by resource path. The engine stand-in has no audio, so
/// it only remembers what was asked for.
/// </summary>
public class SoundController : MonoBehaviour
{
    private static SoundController instance;

    public string lastSound;
    public string backgroundMusic;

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
        lastSound = path;
    }

    public void PlayBackgroundMusic(string path)
    {
        backgroundMusic = path;
    }
}
