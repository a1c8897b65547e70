// Stand-in for Unity's UnityEngine (not Unity): AudioClip, AudioSource, AudioListener. State only; nothing is heard.
namespace UnityEngine
{
    /// <summary>A sound asset: a name and a length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
        public AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { objName = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
        }
    }

    /// <summary>Plays clips in real time (unaffected by timeScale): time advances each frame, stopping at the clip's end unless loop.</summary>
    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        float vol = 1f;
        bool playing;

        public AudioClip clip { get { return clipValue; } set { clipValue = value; } }
        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
        public float pitch = 1f;
        public bool loop, ignoreListenerPause;
        public float time { get; set; }
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            if (clipValue == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = true; time = 0f;
        }
        public void Stop() { playing = false; time = 0f; }

        internal override void EngineEnable() { if (clipValue != null && !playing) Play(); }
        internal override void EngineDisable() { Stop(); }
        internal override void EngineCloned() { Stop(); }

        internal override void EngineLateTick()
        {
            if (AudioListener.pause && !ignoreListenerPause) return;
            if (!playing || clipValue == null) return;
            time += Time.unscaledDeltaTime * System.Math.Abs(pitch);
            if (time < clipValue.length) return;
            if (loop) time = clipValue.length > 0 ? time % clipValue.length : 0f;
            else { playing = false; time = 0f; }
        }
    }

    /// <summary>The listener; pause is global.</summary>
    public class AudioListener : Behaviour
    {
        /// <summary>Pauses every AudioSource without ignoreListenerPause.</summary>
        public static bool pause { get; set; }
    }
}
