// Stand-in for Unity's UnityEngine (not Unity): Component, Behaviour and MonoBehaviour (lifecycle, coroutines, Invoke).
using System.Collections;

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

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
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

        // ---- Invoke ----
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        /// <summary>
        /// A negative or very small positive repeatRate, which Unity's InvokeRepeating rejects with
        /// an exception, is accepted here without a check; zero means a single call in both, which
        /// is the path Invoke takes.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, due = Engine.timeD + time, repeat = repeatRate, minFrame = Time.frameCount + 1 });
        }
    }
}
