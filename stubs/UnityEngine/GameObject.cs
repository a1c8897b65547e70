// Stand-in for Unity's UnityEngine (not Unity): GameObject (components, activation, lookup, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An object in the world: a Transform plus components, active or not.</summary>
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true, dontDestroy, isAsset, dying;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            objName = name;
            tr = new Transform();
            Attach(tr);
            Engine.gameObjects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Engine.components.Add(c);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool isStatic { get; set; }
        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(Engine.ActiveScene); } }

        /// <summary>Active itself and through all its parents, and part of the world (not a prefab asset).</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (GameObject g = this; ; g = g.tr.parentT.go)
                {
                    if (!g.activeSelfFlag || g.dying || g.destroyed) return false;
                    if (g.tr.parentT is null) return !g.isAsset;
                }
            }
        }

        /// <summary>Active through all parents, ignoring whether the root is a prefab asset.</summary>
        internal bool ActiveInChain
        {
            get
            {
                for (GameObject g = this; g != null; g = g.tr.parentT is null ? null : g.tr.parentT.go)
                    if (!g.activeSelfFlag || g.dying) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.Propagate(this, now);
        }

        public bool CompareTag(string t) { return tag == t; }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform)) return tr as RectTransform ?? ReplaceTransform();
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) is null) AddComponent(req);
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && !(GetComponent(type) is null))
            {
                Debug.LogWarning("Can't add component " + type.Name + " to " + name + " twice.");
                return null;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) c.EngineActivate();
            return c;
        }

        RectTransform ReplaceTransform()
        {
            var old = tr;
            var rt = new RectTransform { lp = old.lp, lr = old.lr, ls = old.ls, parentT = old.parentT, children = old.children };
            if (!(old.parentT is null)) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            foreach (Transform ch in rt.children) ch.parentT = rt;
            rt.go = this;
            components[components.IndexOf(old)] = rt;
            Engine.components.Add(rt);
            old.destroyed = true;
            tr = rt;
            return rt;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }
        public T[] GetComponents<T>() { return Engine.Cast<T>(GetComponents(typeof(T))); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Engine.Collect(this, type, includeInactive, list, true);
            return list.Count > 0 ? list[0] : null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Engine.Collect(this, type, includeInactive, list, false);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Engine.Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(false)); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }

        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = tr; !(t is null); t = t.parentT)
            {
                if (!includeInactive && !t.go.ActiveInChain) continue;
                var c = t.go.GetComponent(type);
                if (!(c is null)) return c;
            }
            return null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T), false); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<Component>();
            for (Transform t = tr; !(t is null); t = t.parentT)
                if (includeInactive || t.go.ActiveInChain) list.AddRange(t.go.GetComponents(typeof(T)));
            return Engine.Cast<T>(list.ToArray());
        }

        // ---- messages ----
        public void SendMessage(string methodName) { Msg.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Msg.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Msg.Send(this, methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Msg.Send(this, methodName, value, true, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (Transform t in Engine.Subtree(tr)) if (t.go.activeInHierarchy) Msg.Send(t.go, methodName, value, value != null, SendMessageOptions.DontRequireReceiver);
        }

        // ---- static lookup ----
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.gameObjects) if (g.activeInHierarchy && g.objName == name) return g;
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Engine.gameObjects) if (g.activeInHierarchy && g.tag == tag) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject g in Engine.gameObjects) if (g.activeInHierarchy && g.tag == tag) list.Add(g);
            return list.ToArray();
        }
    }
}
