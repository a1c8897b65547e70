// Stand-in for Unity's UnityEngine.Video (not Unity): VideoPlayer and VideoClip. Nothing is shown; time advances with frames.
namespace UnityEngine.Video
{
    /// <summary>A video asset: a name and a length in seconds.</summary>
    public class VideoClip : Object
    {
        public double length { get; set; }
        public VideoClip() { }
    }

    /// <summary>Plays its clip once in real time; loopPointReached is raised when the clip's length has played.</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;

        bool playing;
        public VideoClip clip;
        public Camera targetCamera;
        public double time;
        public bool isPlaying { get { return playing; } }
        public double length { get { return clip == null ? 0 : clip.length; } }

        public void Play()
        {
            if (clip == null) return;
            if (!playing) time = 0;
            playing = true;
        }
        public void Stop() { playing = false; time = 0; }

        internal override void EngineEnable() { if (clip != null && !playing) Play(); }
        internal override void EngineDisable() { Stop(); }
        internal override void EngineCloned() { Stop(); }
        internal override void EngineLateTick()
        {
            if (!playing || clip == null) return;
            time += Time.unscaledDeltaTime;
            if (time + 1e-9 < clip.length) return;
            playing = false; time = clip.length;
            loopPointReached?.Invoke(this);
        }
    }
}
