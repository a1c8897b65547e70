// Stand-in for Unity's UnityEngine (not Unity): Component, Behaviour and MonoBehaviour (lifecycle, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    /// <summary>Something attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enabledState;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go is null ? null : go.tr; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.tag == t; }

        // lifecycle, driven by the engine
        internal virtual bool LifecycleEnabled { get { return true; } }
        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }
        internal virtual void EngineCloned() { }
        internal virtual void EngineAnimate() { }
        internal virtual void EngineLateTick() { }

        internal void EngineActivate()
        {
            if (destroyed || go is null) return;
            if (!awoken)
            {
                awoken = true;
                EngineAwake();
                if (destroyed || !go.activeInHierarchy) return;
            }
            if (LifecycleEnabled && !enabledState)
            {
                enabledState = true;
                EngineEnable();
                var mb = this as MonoBehaviour;
                if (mb != null && !mb.started) Engine.QueueStart(mb);
            }
        }

        internal void EngineDeactivate()
        {
            if (!enabledState) return;
            enabledState = false;
            EngineDisable();
        }

        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return go.TryGetComponent(out component); }
        public Component[] GetComponents(Type type) { return go.GetComponents(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { go.GetComponents(results); }
        public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
        public Component GetComponentInChildren(Type t, bool includeInactive) { return go.GetComponentInChildren(t, includeInactive); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return go.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { go.GetComponentsInChildren(results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { go.GetComponentsInChildren(includeInactive, results); }
        public Component GetComponentInParent(Type t) { return go.GetComponentInParent(t); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public T GetComponentInParent<T>(bool includeInactive) { return go.GetComponentInParent<T>(includeInactive); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.BroadcastMessage(methodName, value, options); }
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        bool enabledFlag = true;
        internal override bool LifecycleEnabled { get { return enabledFlag; } }

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (go is null || destroyed) return;
                if (value) { if (go.activeInHierarchy) EngineActivate(); }
                else EngineDeactivate();
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && !(go is null) && go.activeInHierarchy; } }
    }

    /// <summary>Base of game scripts: messages are called by name, coroutines and Invoke run on the frame loop.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started, startQueued;

        internal override void EngineAwake() { Msg.Call(this, "Awake"); }
        internal override void EngineEnable() { Msg.Call(this, "OnEnable"); }
        internal override void EngineDisable() { Msg.Call(this, "OnDisable"); }
        internal override void EngineDestroy() { Msg.Call(this, "OnDestroy"); }
        internal override void EngineCloned() { started = false; startQueued = false; }

        public bool useGUILayout { get; set; }
        public static void print(object message) { Debug.Log(message); }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (go is null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Msg.Find(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine(Msg.Invoke(this, m, value == null ? null : new[] { value }) as IEnumerator);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines) if (ReferenceEquals(c.owner, this) && c.root == routine) c.done = true;
        }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        // ---- Invoke ----
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, due = Engine.timeD + time, repeat = repeatRate, minFrame = Time.frameCount + 1 });
        }
        public void CancelInvoke() { foreach (var e in Engine.invokes) if (ReferenceEquals(e.owner, this)) e.cancelled = true; }
        public void CancelInvoke(string methodName) { foreach (var e in Engine.invokes) if (ReferenceEquals(e.owner, this) && e.method == methodName) e.cancelled = true; }
        public bool IsInvoking() { foreach (var e in Engine.invokes) if (ReferenceEquals(e.owner, this) && !e.cancelled) return true; return false; }
        public bool IsInvoking(string methodName) { foreach (var e in Engine.invokes) if (ReferenceEquals(e.owner, this) && !e.cancelled && e.method == methodName) return true; return false; }
    }
}
