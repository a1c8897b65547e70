// Stand-in for iTween (global class): the motions this game starts, driven by the engine's frames. It is not iTween.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Hash-configured motions on a GameObject. Keys: "time" (1 s), "delay", "easetype"
/// (easeOutExpo), "islocal", "position", "x"/"y" or "amount", "volume", "ignoretimescale",
/// "oncomplete" (a method name sent by SendMessage to "oncompletetarget", default the moved object).
/// A motion only advances while its object is active, like a component would.</summary>
public class iTween
{
    public enum EaseType { linear, easeOutExpo }

    static readonly List<iTween> motions = new List<iTween>();
    static readonly System.Random random = new System.Random(1);

    readonly GameObject go;
    readonly Hashtable args;
    readonly string type;
    readonly float delay, time;
    readonly bool realTime;
    readonly Func<Action<float>> setup;
    Action<float> apply;
    float elapsed;
    bool alive = true, started, paused;

    static iTween()
    {
        Engine.AfterFrame += Update;
        Engine.Reset += motions.Clear;
    }

    iTween(GameObject go, Hashtable args, string type, Func<Action<float>> setup)
    {
        this.go = go;
        this.args = args;
        this.type = type;
        this.setup = setup;
        time = Get(args, "time", 1f);
        delay = Get(args, "delay", 0f);
        realTime = Get(args, "ignoretimescale", false);
        motions.Add(this);
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        return h;
    }

    static T Get<T>(Hashtable h, string key, T fallback)
    {
        object v = h[key];
        if (v == null) return fallback;
        if (typeof(T) == typeof(float)) return (T)(object)Convert.ToSingle(v);
        return (T)v;
    }

    static float Ease(Hashtable h, float p)
    {
        if (p >= 1) return 1;
        return Get(h, "easetype", EaseType.easeOutExpo) == EaseType.linear ? p : 1 - MathF.Pow(2, -10 * p);
    }

    static Vector3 Lerp(Vector3 a, Vector3 b, float p) { return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p); }
    static Vector3 Pos(GameObject go, bool local) { return local ? go.transform.localPosition : go.transform.position; }
    static void SetPos(GameObject go, bool local, Vector3 v) { if (local) go.transform.localPosition = v; else go.transform.position = v; }

    /// <summary>Moves to "position" (local when "islocal") from wherever the object is when the motion starts.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        bool local = Get(args, "islocal", false);
        Vector3 to = (Vector3)args["position"];
        new iTween(target, args, "move", () =>
        {
            Vector3 a = Pos(target, local);
            return p => SetPos(target, local, Lerp(a, to, Ease(args, p)));
        });
    }

    /// <summary>Jumps to "position" at once, then moves back to where the object was.</summary>
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        bool local = Get(args, "islocal", false);
        Vector3 back = Pos(target, local);
        SetPos(target, local, (Vector3)args["position"]);
        Hashtable to = (Hashtable)args.Clone();
        to["position"] = back;
        MoveTo(target, to);
    }

    static Vector3 Amount(Hashtable args)
    {
        Vector3 v = Get(args, "amount", Vector3.zero);
        return new Vector3(Get(args, "x", v.x), Get(args, "y", v.y), v.z);
    }

    /// <summary>localScale springs out by the amount ("x"/"y") and settles back on its start scale.</summary>
    public static void PunchScale(GameObject target, Hashtable args)
    {
        Vector3 amount = Amount(args);
        new iTween(target, args, "punchscale", () =>
        {
            Vector3 a = target.transform.localScale;
            return p =>
            {
                float k = p >= 1 ? 0 : MathF.Pow(2, -10 * p) * MathF.Sin(p * 2 * MathF.PI / 0.3f);
                target.transform.localScale = Lerp(a, new Vector3(a.x + amount.x, a.y + amount.y, a.z + amount.z), k);
            };
        });
    }

    /// <summary>Each frame a random offset within "amount", shrinking to nothing; ends on the start position.</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        bool local = Get(args, "islocal", false);
        Vector3 amount = Amount(args);
        new iTween(target, args, "shake", () =>
        {
            Vector3 a = Pos(target, local);
            return p =>
            {
                float k = p >= 1 ? 0 : 1 - p;
                SetPos(target, local, new Vector3(a.x + amount.x * R() * k, a.y + amount.y * R() * k, a.z + amount.z * R() * k));
            };
        });
    }

    static float R() { return (float)random.NextDouble() * 2 - 1; }

    /// <summary>Fades the object's AudioSource to "volume".</summary>
    public static void AudioTo(GameObject target, Hashtable args)
    {
        AudioSource source = target.GetComponent<AudioSource>();
        new iTween(target, args, "audio", () =>
        {
            float v = source.volume, toV = Get(args, "volume", v);
            return p => source.volume = v + (toV - v) * Ease(args, p);
        });
    }

    /// <summary>Pauses every running motion (delays too) until Resume.</summary>
    public static void Pause() { foreach (iTween m in motions) m.paused = true; }

    public static void Resume() { foreach (iTween m in motions) m.paused = false; }

    static void Update()
    {
        foreach (iTween m in motions.ToArray())
        {
            if (!m.alive) continue;
            if (m.go == null) { m.alive = false; continue; }
            if (m.paused || !m.go.activeInHierarchy) continue;
            m.elapsed += m.realTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (m.elapsed < m.delay) continue;
            try
            {
                if (!m.started && !m.Begin()) continue;
                float p = m.time > 0 ? Math.Min(1, (m.elapsed - m.delay) / m.time) : 1;
                m.apply(p);
                if (p >= 1) m.Finish();
            }
            catch (Exception e) { m.alive = false; Engine.ReportException(e); }
        }
        motions.RemoveAll(m => !m.alive);
    }

    /// <summary>Starts the motion once its delay is over. A running motion of the same kind on the
    /// object is replaced, unless it has the very same arguments: then this one is dropped.</summary>
    bool Begin()
    {
        started = true;
        foreach (iTween other in motions)
        {
            if (other == this || !other.alive || !other.started || other.go != go || other.type != type) continue;
            if (SameArgs(other.args)) { alive = false; return false; }
            other.alive = false;
        }
        apply = setup();
        return true;
    }

    bool SameArgs(Hashtable other)
    {
        if (other.Count != args.Count) return false;
        foreach (DictionaryEntry e in args)
            if (!other.ContainsKey(e.Key) || !Equals(other[e.Key], e.Value)) return false;
        return true;
    }

    void Finish()
    {
        alive = false;
        string method = args["oncomplete"] as string;
        GameObject receiver = Get(args, "oncompletetarget", go);
        if (method != null && receiver != null) receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
    }
}
