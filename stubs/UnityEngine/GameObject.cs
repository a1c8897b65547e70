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
        /// <summary>
        /// Any int is accepted here, while Unity refuses a layer outside 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";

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

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform)) return tr as RectTransform ?? ReplaceTransform();
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) is null) AddComponent(rc.m_Type0);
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
        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }
        public T[] GetComponents<T>() { return Engine.Cast<T>(GetComponents(typeof(T))); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Engine.Collect(this, type, includeInactive, list, true);
            return list.Count > 0 ? list[0] : null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Engine.Collect(this, type, includeInactive, list, false);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Engine.Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

        // ---- messages ----
        public void SendMessage(string methodName) { Msg.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Msg.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Msg.Send(this, methodName, null, false, options); }

        // ---- static lookup ----
        public static GameObject Find(string name)
        {
            // Only an exact match of the object's own name is found here, whereas Unity's Find
            // also accepts a path of names joined by slashes.
            foreach (GameObject g in Engine.gameObjects) if (g.activeInHierarchy && g.objName == name) return g;
            return null;
        }
    }
}
