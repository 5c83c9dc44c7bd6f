/*
 * Fades in this scene's music and ambient sources through the shared GameAudioController, tagging
 * each source with its sound category. It runs at Start and can be called again through
 * VolumeChange; without an audio controller instance it does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class SceneBackgroundSoundController : MonoBehaviour
{
    public float fadeInTime = 3;
    public AudioSource[] music;
    public AudioSource[] ambient;

    
    // Start is called before the first frame update
    void Start()
    {
        VolumeChange();
    }

    public void VolumeChange()
    {
        if(GameAudioController.instance == null) { return; }

        foreach (AudioSource source in music)
        {
            GameAudioController.instance.FadeSoundInAndPlay(source, GameSoundType.Music, fadeInTime);
        }
        foreach (AudioSource source in ambient)
        {
            GameAudioController.instance.FadeSoundInAndPlay(source, GameSoundType.Ambient, fadeInTime);
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
