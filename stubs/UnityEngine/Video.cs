// Stand-in for Unity's UnityEngine.Video (not Unity): VideoPlayer and VideoClip. Nothing is shown; time advances with frames.
namespace UnityEngine.Video
{
    /// <summary>A video asset: a name and a length in seconds.</summary>
    public class VideoClip : Object
    {
        public double length { get; set; }
        public double frameRate { get; set; } = 30;
        public ulong frameCount { get { return (ulong)(length * frameRate); } }
        public VideoClip() { }
    }

    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2 }

    /// <summary>Plays its clip in real time; loopPointReached is raised when the clip's length has played.</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached, started, prepareCompleted;

        bool playing, paused;
        public VideoClip clip;
        public string url = "";
        public VideoSource source;
        public Camera targetCamera;
        public VideoRenderMode renderMode = VideoRenderMode.CameraFarPlane;
        public VideoAudioOutputMode audioOutputMode;
        public bool isLooping, playOnAwake = true, waitForFirstFrame = true, skipOnDrop = true;
        public float playbackSpeed = 1f, targetCameraAlpha = 1f;
        public double time;
        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return paused; } }
        public bool isPrepared { get { return clip != null; } }
        public double length { get { return clip == null ? 0 : clip.length; } }

        public void Prepare() { if (clip != null) prepareCompleted?.Invoke(this); }
        public void Play()
        {
            if (clip == null) return;
            if (!playing) time = 0;
            playing = true; paused = false;
            started?.Invoke(this);
        }
        public void Pause() { if (playing) paused = true; }
        public void Stop() { playing = paused = false; time = 0; }

        internal override void EngineEnable() { if (playOnAwake && clip != null && !playing) Play(); }
        internal override void EngineDisable() { Stop(); }
        internal override void EngineCloned() { playing = paused = false; time = 0; }
        internal override void EngineLateTick()
        {
            if (!playing || paused || clip == null) return;
            time += Time.unscaledDeltaTime * playbackSpeed;
            if (time + 1e-9 < clip.length) return;
            if (isLooping) time = clip.length > 0 ? time % clip.length : 0; else { playing = false; time = clip.length; }
            loopPointReached?.Invoke(this);
        }
    }
}
