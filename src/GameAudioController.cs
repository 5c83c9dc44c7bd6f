using System.Collections;
using UnityEngine;

/// <summary>
/// Persistent singleton that fades each scene sound in to the volume of its type.
/// </summary>
public class GameAudioController : MonoBehaviour
{
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public static GameAudioController instance;
    /// <summary>
    /// One volume for each GameSoundType, by its index.
    /// </summary>
    public float[] volumes = new float[] { 0.6f, 0.4f, 1f };

    public void FadeSoundInAndPlay(AudioSource source, GameSoundType type, float fadeInTime)
    {
        StartCoroutine(FadeIn(source, volumes[(int)type], fadeInTime));
    }

    IEnumerator FadeIn(AudioSource source, float volume, float fadeInTime)
    {
        source.volume = 0;
        source.Play();
        for (float time = 0; time < fadeInTime; time += Time.deltaTime)
        {
            source.volume = volume * time / fadeInTime;
            yield return null;
        }
        source.volume = volume;
    }
}
