/*
 * Keeps one music player alive across scene loads: the first instance survives and later copies
 * destroy themselves. FixedUpdate advances CurrentSong, wrapping to zero, whenever playback stops
 * while focused, and the static Stop halts the surviving player.
 */
using NDream.AirConsole;
using UnityEngine;

public class KeepMusic : MonoBehaviour
{
    private static KeepMusic _instance;
    private AudioSource _audioSource;
    public static int Volume = 10;

    [SerializeField]
    private AudioClip[] _musicArray;

    public static int CurrentSong = 0;

    private bool _isFocused = true;

    private void Awake()
    {
        if (_instance)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
            _audioSource = GetComponent<AudioSource>();
            DontDestroyOnLoad(this);
            _audioSource.clip = _musicArray[CurrentSong];
            _audioSource.time = 0;
            // On Android with SocialSystemToggle.AirConsole set, playback waits for AirConsole's
            // onReady; clearing _isFocused keeps FixedUpdate from starting the next track
            // meanwhile.
            if (Application.platform == RuntimePlatform.Android && SocialSystemToggle.AirConsole)
            {
                AirConsole.instance.onReady += DelayedPlay;
                _isFocused = false;
            }
            else
            {
                _audioSource.Play();
            }
        }

        // Runs for destroyed duplicates too; a stored value sets the listener volume on a 0.1
        // scale, so 10 gives 1.0.
        if (PlayerPrefs.HasKey("Volume"))
        {
            Volume = PlayerPrefs.GetInt("Volume", 10);
            AudioListener.volume = Volume * 0.1f;
        }
        else
        {
            PlayerPrefs.SetInt("Volume", Volume);
        }

    }

    private void DelayedPlay(string code)
    {
        _isFocused = true;
        _audioSource.Play();
        // Unsubscribes so a later ready event does not restart playback.
        AirConsole.instance.onReady -= DelayedPlay;
    }
    

    private void FixedUpdate()
    {

        // Skipping clips still loading keeps a not-yet-started clip from counting as finished.
        if (!_audioSource.isPlaying && _isFocused && _audioSource.clip.loadState != AudioDataLoadState.Loading)
        {
            _audioSource.Stop();
            CurrentSong++;
            if (CurrentSong >= _musicArray.Length)
            {
                CurrentSong = 0;
            }
            _audioSource.clip = _musicArray[CurrentSong];
            _audioSource.time = 0;
            _audioSource.Play();

        }
    }

    private void OnApplicationFocus(bool focus)
    {
        _isFocused = focus;
    }

    public static void Stop()
    {
        _instance._audioSource.Stop();
    }
}
