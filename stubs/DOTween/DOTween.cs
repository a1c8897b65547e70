// Stand-in for DOTween (DG.Tweening): a small tween engine covering the calls this game makes. It is not DOTween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Easing curves. Tweeners default to OutQuad, sequences to Linear.</summary>
    public enum Ease { Linear, OutQuad }

    /// <summary>Anything that runs over time: a Tweener or a Sequence. Advances on scaled time.</summary>
    public abstract class Tween
    {
        internal object target, id;
        internal float delay, duration, elapsed;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal bool active = true, started;

        protected Tween(object target, float duration, Ease ease)
        {
            this.target = target;
            this.duration = duration;
            this.ease = ease;
            DOTween.tweens.Add(this);
        }

        internal static float Eased(Ease e, float p) { return e == Ease.OutQuad ? p * (2 - p) : p; }
        internal abstract void Startup();
        internal abstract void Apply(float time);

        /// <summary>Moves the tween to a time after its delay; at or past the duration it completes once.</summary>
        internal void Run(float time)
        {
            if (!active) return;
            if (!started) { started = true; Startup(); }
            if (time < duration) { Apply(time); return; }
            Apply(duration);
            active = false;
            if (onComplete != null) onComplete();
        }

        public bool IsPlaying() { return active; }

        /// <summary>Stops the tween; with complete it first jumps to the end and runs OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (complete) Run(duration);
            active = false;
        }
    }

    /// <summary>Tweens one value. setup runs when the tween starts (after its delay), reads the start
    /// value and returns the function that applies an eased progress 0..1.</summary>
    public class Tweener : Tween
    {
        readonly Func<Action<float>> setup;
        Action<float> apply;
        internal Action from;

        internal Tweener(object target, float duration, Func<Action<float>> setup, Ease ease = Ease.OutQuad)
            : base(target, duration, ease) { this.setup = setup; }

        internal override void Startup() { apply = setup(); }
        internal override void Apply(float time) { apply(Eased(ease, duration > 0 ? time / duration : 1)); }

        internal static Tweener Lerp<T>(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            Tweener t = new Tweener(target, duration, () => { T a = get(); return p => set(lerp(a, end, p)); });
            t.from = () => { T current = get(); set(end); end = current; };
            return t;
        }
    }

    /// <summary>Tweens played one after another on a single timeline; its ease spans the whole timeline.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence() : base(null, 0, Ease.Linear) { }

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add(new KeyValuePair<float, Tween>(duration + t.delay, t));
            duration += t.delay + t.duration;
            return this;
        }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }

        internal override void Startup() { }

        internal override void Apply(float time)
        {
            float pos = duration > 0 ? Eased(ease, time / duration) * duration : 0;
            if (time >= duration) pos = duration;
            foreach (KeyValuePair<float, Tween> item in items)
            {
                Tween t = item.Value;
                if (pos >= item.Key && t.active && !DOTween.Gone(t)) t.Run(pos - item.Key);
            }
        }
    }

    /// <summary>Runs every live tween once a frame on Time.deltaTime; tweens whose target was destroyed stop.</summary>
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.AfterFrame += Update;
            Engine.Reset += tweens.Clear;
        }

        internal static bool Gone(Tween t) { return t.target is UnityEngine.Object o && o == null; }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (Gone(t)) { t.active = false; continue; }
                t.elapsed += dt;
                try { if (t.elapsed >= t.delay) t.Run(t.elapsed - t.delay); }
                catch (Exception e) { t.active = false; Engine.ReportException(e); }
            }
            tweens.RemoveAll(t => !t.active);
        }

        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Lerp(null, getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p);
        }

        /// <summary>Kills every running tween whose target or id is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false) { return Kill(targetOrId, complete, true); }

        internal static int Kill(object targetOrId, bool complete, bool byId)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !(ReferenceEquals(t.target, targetOrId) || byId && ReferenceEquals(t.id, targetOrId))) continue;
                t.Kill(complete);
                n++;
            }
            return n;
        }
    }

    /// <summary>Chained settings. Each returns the tween it was called on, so after Append they set up the Sequence.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>Tweens start by themselves; Play only keeps the call harmless.</summary>
        public static T Play<T>(this T t) where T : Tween { return t; }

        /// <summary>Puts the target at the given end value now and tweens back to where it was.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t.from != null) t.from();
            return t;
        }
    }
}
