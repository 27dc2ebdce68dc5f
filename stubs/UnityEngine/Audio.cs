// Stand-in for Unity's audio (AudioSource, AudioClip, AudioDataLoadState, AudioListener). Nothing
// is heard: a source keeps the clock of its clip from Time.time, so isPlaying and time follow the
// clip's length, and the listener keeps the master volume.
namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded, Loading, Loaded }

    public sealed class AudioClip : Object
    {
        private AudioClip() { }

        /// <summary>Seconds: samples divided by frequency.</summary>
        public float length { get; private set; }
        public AudioDataLoadState loadState { get; private set; }

        /// <summary>A silent clip of lengthSamples samples at frequency per second.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip
            {
                name = name,
                length = frequency > 0 ? (float)lengthSamples / frequency : 0,
                loadState = AudioDataLoadState.Loaded
            };
    }

    public class AudioListener : Behaviour
    {
        private static float _volume = 1;

        /// <summary>Master volume, 0 to 1.</summary>
        public static float volume
        {
            get => _volume;
            set => _volume = Mathf.Clamp01(value);
        }
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _from;
        private float _startedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        /// <summary>True from Play until the clip's length has passed (for ever when looping) or Stop.</summary>
        public bool isPlaying
        {
            get
            {
                Position();
                return _playing;
            }
        }

        /// <summary>Playback position in seconds; setting it moves the position (and where Play starts).</summary>
        public float time
        {
            get => Position();
            set
            {
                _from = Mathf.Clamp(value, 0, clip == null ? 0 : clip.length);
                _startedAt = Time.time;
            }
        }

        /// <summary>Plays the clip from the set time, or from the start if it was already playing.</summary>
        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            if (isPlaying) _from = 0;
            _startedAt = Time.time;
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
            _from = 0;
        }

        private float Position()
        {
            if (!_playing) return _from;
            float length = clip == null ? 0 : clip.length;
            float t = _from + Time.time - _startedAt;
            if (loop && length > 0) return t % length;
            if (t < length) return t;
            Stop();
            return 0;
        }
    }
}
