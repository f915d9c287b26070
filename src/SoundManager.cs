/*
 * Holds the game's sound sources. On Start it plays a randomly chosen gameplay track and fades the
 * mixer to the in-game snapshot over one second.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    //sound list
    public AudioSource carImapact;
    public AudioSource finishLine;
    public AudioSource notificationSmall;
    public AudioSource notificationMain;
    public AudioSource carEliminated;
    public AudioSource carCrash;

    public AudioSource BGM;

    public AudioMixerSnapshot inGameSnapShot;
    public AudioMixerSnapshot endGameSnapShot;

    //singlaton
    private static SoundManager _instance;
    /// <summary>
    /// Lazily finds and caches the scene's manager; with none present it logs an error and returns
    /// null.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<SoundManager>();
            }
            if (_instance == null)
            {
                Debug.LogError("There is no sound manager in the scene");
            }
            return _instance;
        }
    }
    // Start is called before the first frame update
    void Start()
    {      
        // The integer Random.Range excludes its upper bound, so the index stays within the music
        // array.
        BGM.clip = RuntimeData.Instance.gameplayMusic[Random.Range(0, RuntimeData.Instance.gameplayMusic.Length)];
        BGM.Play();
        inGameSnapShot.TransitionTo(1.0f);
    }
    public void PlayAudio(AudioSource audio)
    {
        if (audio != null)
        {
            audio.Play();
        }
    }
}
