// Stand-in for Unity's UnityEngine (not Unity): AnimationClip/AnimationEvent data, Animator driven by parameters, legacy Animation.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A clip: a length and events fired as its time passes them; it plays once. Curves set a field (a bool: value != 0)
    /// of a component on the animated object or its parents from the clip's time. While the Animator's bool holdWhile
    /// is on, the clip stops at holdTime and the hold clip's curves run on the time held.
    /// </summary>
    public class AnimationClip : Object
    {
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public List<(System.Type component, string field, System.Func<float, float> curve)> curves = new List<(System.Type, string, System.Func<float, float>)>();
        public string holdWhile;
        public float holdTime;
        public AnimationClip hold;
    }

    /// <summary>A method called by name on the animated GameObject when the clip reaches time.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
    }

    /// <summary>The clips an Animator plays, keyed by the trigger or bool parameter that starts each.</summary>
    public class RuntimeAnimatorController : Object
    {
        public Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
    }

    /// <summary>Plays one clip at a time, advancing it and firing its events (shared by Animator and Animation).</summary>
    [System.Serializable]
    internal sealed class ClipPlayer
    {
        public AnimationClip clip;
        public float time, held;

        public void Start(AnimationClip c, GameObject g)
        {
            if (clip != null) Write(g, clip, time);
            clip = c; time = held = 0f;
            Fire(g, float.NegativeInfinity, 0f);
        }

        public void Stop() { clip = null; time = held = 0f; }

        /// <summary>Advances by dt, firing the events passed and writing the curves; at its end the clip leaves the player idle.</summary>
        public void Advance(float dt, GameObject g, System.Func<string, bool> isOn = null)
        {
            var c = clip;
            if (c == null || dt <= 0f) return;
            float t1 = time + dt;
            if (c.hold != null && time <= c.holdTime && t1 >= c.holdTime && isOn(c.holdWhile))
            {
                Fire(g, time, c.holdTime);
                if (clip == c) { held += t1 - c.holdTime; time = c.holdTime; Write(g, c.hold, held); }
                return;
            }
            if (t1 < c.length) { Fire(g, time, t1); if (clip == c) { time = t1; Write(g, c, t1); } return; }
            Fire(g, time, float.PositiveInfinity);
            if (clip == c) { Write(g, c, c.length); Stop(); }
        }

        static void Write(GameObject g, AnimationClip c, float t)
        {
            foreach (var (type, field, curve) in c.curves)
            {
                Component target = null;
                for (Transform p = g.transform; p != null && target == null; p = p.parent) target = p.gameObject.GetComponent(type);
                FieldInfo f = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (target != null) f.SetValue(target, f.FieldType == typeof(bool) ? (object)(curve(t) != 0f) : curve(t));
            }
        }

        void Fire(GameObject g, float lo, float hi)
        {
            var c = clip;
            foreach (AnimationEvent e in c.events.ToArray())
                if (e.time > lo && e.time <= hi && clip == c) Msg.SendEvent(g, e, c.name);
        }
    }

    /// <summary>
    /// SetTrigger(name) or SetBool(name, true) starts the controller's clip under that name (a trigger is consumed by it).
    /// Time advances with scaled deltaTime between Update and LateUpdate; a finished clip leaves the animator idle.
    /// </summary>
    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly List<string> risen = new List<string>();
        readonly ClipPlayer player = new ClipPlayer();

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

        internal override void EngineAnimate()
        {
            foreach (string t in triggers.ToArray())
            {
                AnimationClip c = ClipFor(t);
                if (c == null) continue;
                triggers.Remove(t);
                risen.Clear();
                player.Start(c, gameObject);
                break;
            }
            foreach (string b in risen.ToArray())
            {
                AnimationClip c = ClipFor(b);
                if (c != null && GetBool(b)) { player.Start(c, gameObject); break; }
            }
            risen.Clear();
            player.Advance(Time.deltaTime, gameObject, GetBool);
        }

        internal override void EngineDisable() { player.Stop(); triggers.Clear(); }
        internal override void EngineCloned() { player.Stop(); }
    }

    /// <summary>
    /// Legacy animation: named clips (AddClip) played by Play(name), or the default clip by Play(). The default
    /// clip plays whenever the component is enabled (playAutomatically).
    /// </summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> named = new Dictionary<string, AnimationClip>();
        readonly ClipPlayer player = new ClipPlayer();
        public AnimationClip clip;

        public void AddClip(AnimationClip clip, string newName) { named[newName] = clip; }
        public AnimationClip GetClip(string name) { AnimationClip c; return named.TryGetValue(name, out c) ? c : null; }

        public bool Play()
        {
            if (clip == null) return false;
            player.Start(clip, gameObject);
            return true;
        }
        public bool Play(string animation)
        {
            AnimationClip c = GetClip(animation);
            if (c == null) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            player.Start(c, gameObject);
            return true;
        }
        public void Stop() { player.Stop(); }

        internal override void EngineEnable() { if (clip != null) Play(); }
        internal override void EngineDisable() { player.Stop(); }
        internal override void EngineCloned() { player.Stop(); }
        internal override void EngineAnimate() { player.Advance(Time.deltaTime, gameObject); }
    }
}
