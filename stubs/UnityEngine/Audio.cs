// Stand-in for Unity's UnityEngine (not Unity): AudioClip, AudioSource, AudioListener. State only; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A sound asset: a name and a length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 2;
        public int samples { get { return (int)(length * frequency); } }
        public AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { objName = name, frequency = frequency, channels = channels, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
        }
    }

    /// <summary>Plays clips in real time (unaffected by timeScale): time advances each frame, stopping at the clip's end unless loop.</summary>
    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        float vol = 1f;
        bool playing, paused;
        readonly List<float> oneShots = new List<float>();

        public AudioClip clip { get { return clipValue; } set { clipValue = value; } }
        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
        public float pitch = 1f;
        public bool loop, mute, ignoreListenerPause, ignoreListenerVolume, bypassEffects, spatialize;
        public bool playOnAwake = true;
        public float spatialBlend, panStereo, dopplerLevel = 1f, minDistance = 1f, maxDistance = 500f;
        public int priority = 128;
        public float time { get; set; }
        public bool isPlaying { get { return playing && !paused || oneShots.Count > 0; } }

        public void Play()
        {
            if (clipValue == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = true; paused = false; time = 0f;
        }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { playing = false; paused = false; time = 0f; oneShots.Clear(); }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            oneShots.Add(clip.length);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var g = new GameObject("One shot audio");
            g.transform.position = position;
            var s = g.AddComponent<AudioSource>();
            s.clip = clip; s.volume = volume; s.Play();
            Destroy(g, clip.length);
        }

        internal override void EngineEnable() { if (playOnAwake && clipValue != null && !playing) Play(); }
        internal override void EngineDisable() { playing = false; paused = false; time = 0f; oneShots.Clear(); }
        internal override void EngineCloned() { playing = paused = false; time = 0f; oneShots.Clear(); }

        internal override void EngineLateTick()
        {
            if (AudioListener.pause && !ignoreListenerPause) return;
            float dt = Time.unscaledDeltaTime;
            for (int i = oneShots.Count - 1; i >= 0; i--) if ((oneShots[i] -= dt) <= 0) oneShots.RemoveAt(i);
            if (!playing || paused || clipValue == null) return;
            time += dt * System.Math.Abs(pitch);
            if (time < clipValue.length) return;
            if (loop) time = clipValue.length > 0 ? time % clipValue.length : 0f;
            else { playing = false; time = 0f; }
        }
    }

    /// <summary>The listener; pause and volume are global.</summary>
    public class AudioListener : Behaviour
    {
        /// <summary>Pauses every AudioSource without ignoreListenerPause.</summary>
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }
}
