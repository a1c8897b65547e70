// Stand-in for Unity's UnityEngine (not Unity): AnimationClip/AnimationEvent data, Animator driven by parameters, legacy Animation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A clip: a length, looping or not, and events fired as its time passes them.</summary>
    public class AnimationClip : Object
    {
        public float length;
        public bool loop;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public float frameRate = 60f;
        public bool isLooping { get { return loop; } }
        public bool legacy { get; set; }
        public void AddEvent(AnimationEvent e) { events.Add(e); }
    }

    /// <summary>A method called by name on the animated GameObject when the clip reaches time.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
        public Object objectReferenceParameter;
    }

    /// <summary>The clips an Animator plays, keyed by the trigger or bool parameter that starts each.</summary>
    public class RuntimeAnimatorController : Object
    {
        public Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public AnimationClip[] animationClips { get { return clips.Values.ToArray(); } }
    }

    /// <summary>Plays one clip at a time, advancing it and firing its events (shared by Animator and Animation).</summary>
    [System.Serializable]
    internal sealed class ClipPlayer
    {
        public AnimationClip clip;
        public string key;
        public float time;

        public void Start(AnimationClip c, string k, GameObject g)
        {
            clip = c; key = k; time = 0f;
            Fire(g, float.NegativeInfinity, 0f);
        }

        public void Stop() { clip = null; key = null; time = 0f; }

        /// <summary>Advances by dt, firing the events passed; a clip that doesn't loop ends and leaves the player idle.</summary>
        public void Advance(float dt, GameObject g, System.Func<bool> loops)
        {
            var c = clip;
            if (c == null || dt <= 0f) return;
            float len = c.length, t0 = time, t1 = time + dt;
            for (int guard = 0; guard < 1000; guard++)
            {
                if (t1 < len) { Fire(g, t0, t1); if (clip == c) time = t1; return; }
                Fire(g, t0, float.PositiveInfinity);
                if (clip != c) return;
                if (len <= 0f || !loops()) { Stop(); return; }
                t1 -= len; t0 = 0f; time = 0f;
                Fire(g, float.NegativeInfinity, 0f);
                if (clip != c) return;
            }
        }

        void Fire(GameObject g, float lo, float hi)
        {
            var c = clip;
            foreach (AnimationEvent e in c.events.ToArray())
                if (e.time > lo && e.time <= hi && clip == c) Msg.SendEvent(g, e, c.name);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string key;
        public float normalizedTime, length;
        public bool loop;
        public bool IsName(string name) { return key == name; }
    }

    /// <summary>
    /// SetTrigger(name) or SetBool(name, true) starts the controller's clip under that name (a trigger is consumed by it).
    /// Time advances with scaled deltaTime times speed between Update and LateUpdate; a bool's looping clip repeats
    /// while the bool stays true; a finished clip leaves the animator idle.
    /// </summary>
    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly List<string> risen = new List<string>();
        readonly ClipPlayer player = new ClipPlayer();
        public float speed = 1f;
        public bool applyRootMotion, keepAnimatorControllerStateOnDisable;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; player.Stop(); }
        }

        AnimationClip ClipFor(string name)
        {
            AnimationClip c;
            return controller != null && controller.clips.TryGetValue(name, out c) ? c : null;
        }

        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value)
        {
            bool old;
            bools.TryGetValue(name, out old);
            bools[name] = value;
            if (value && !old) risen.Add(name);
        }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimationClip c = ClipFor(stateName) ?? controller?.clips.Values.FirstOrDefault(x => x.name == stateName);
            if (c != null) player.Start(c, stateName, gameObject);
        }
        public void Rebind() { player.Stop(); triggers.Clear(); }
        public bool isPlaying { get { return player.clip != null; } }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            var c = player.clip;
            return new AnimatorStateInfo { key = player.key, length = c == null ? 0 : c.length, loop = c != null && c.loop, normalizedTime = c == null || c.length <= 0 ? 0 : player.time / c.length };
        }

        internal override void EngineAnimate()
        {
            foreach (string t in triggers.ToArray())
            {
                AnimationClip c = ClipFor(t);
                if (c == null) continue;
                triggers.Remove(t);
                risen.Clear();
                player.Start(c, t, gameObject);
                break;
            }
            foreach (string b in risen.ToArray())
            {
                AnimationClip c = ClipFor(b);
                if (c != null && GetBool(b)) { player.Start(c, b, gameObject); break; }
            }
            risen.Clear();
            if (player.clip != null && player.key != null && bools.ContainsKey(player.key) && !GetBool(player.key) && player.clip.loop) player.Stop();
            player.Advance(Time.deltaTime * speed, gameObject, () => player.clip.loop && (player.key == null || !bools.ContainsKey(player.key) || GetBool(player.key)));
        }

        internal override void EngineDisable() { if (!keepAnimatorControllerStateOnDisable) { player.Stop(); triggers.Clear(); } }
        internal override void EngineCloned() { player.Stop(); }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    /// <summary>
    /// Legacy animation: named clips (AddClip) played by Play(name), or the default clip by Play(). With
    /// playAutomatically the default clip plays whenever the component is enabled. A clip loops if clip.loop or wrapMode Loop.
    /// </summary>
    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        readonly Dictionary<string, AnimationClip> named = new Dictionary<string, AnimationClip>();
        readonly ClipPlayer player = new ClipPlayer();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        public void AddClip(AnimationClip clip, string newName) { named[newName] = clip; }
        public void RemoveClip(string clipName) { named.Remove(clipName); }
        public AnimationClip GetClip(string name) { AnimationClip c; return named.TryGetValue(name, out c) ? c : null; }
        public int GetClipCount() { return named.Count; }
        public System.Collections.IEnumerator GetEnumerator() { return named.Values.ToList().GetEnumerator(); }

        public bool Play()
        {
            if (clip == null) return false;
            string key = named.FirstOrDefault(kv => kv.Value == clip).Key ?? clip.name;
            player.Start(clip, key, gameObject);
            return true;
        }
        public bool Play(string animation)
        {
            AnimationClip c = GetClip(animation);
            if (c == null) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            player.Start(c, animation, gameObject);
            return true;
        }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void Stop() { player.Stop(); }
        public void Stop(string name) { if (player.key == name) player.Stop(); }
        public bool isPlaying { get { return player.clip != null; } }
        public bool IsPlaying(string name) { return player.clip != null && player.key == name; }
        public void Rewind() { player.time = 0f; }
        public void Sample() { }

        internal override void EngineEnable() { if (playAutomatically && clip != null) Play(); }
        internal override void EngineDisable() { player.Stop(); }
        internal override void EngineCloned() { player.Stop(); }
        internal override void EngineAnimate()
        {
            player.Advance(Time.deltaTime, gameObject, () => player.clip.loop || wrapMode == WrapMode.Loop);
        }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
}
