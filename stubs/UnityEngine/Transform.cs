// Stand-in for Unity's UnityEngine (not Unity): Transform hierarchy and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Self is defined. Unity's Space also has World (0), so world-space moves can't be
    /// expressed in this stub.
    /// </summary>
    public enum Space { Self = 1 }

    /// <summary>Position, rotation and scale of a GameObject, local to its parent.</summary>
    public class Transform : Component
    {
        internal Vector3 lp = Vector3.zero, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        protected internal Transform() { }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }

        public Vector3 position
        {
            get { return parentT is null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT is null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT is null ? lr : parentT.rotation * lr; }
            set { lr = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 lossyScale { get { return parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return parentT is null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentT is null ? p : parentT.InverseTransformPoint(p);
            return Vector3.Scale(Inv(ls), Quaternion.Inverse(lr) * (v - lp));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        static Vector3 Inv(Vector3 s) { return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z); }

        public void SetPositionAndRotation(Vector3 pos, Quaternion rot) { rotation = rot; position = pos; }
        /// <summary>Moves along the object's own axes (the game passes only Space.Self).</summary>
        public void Translate(Vector3 translation, Space relativeTo) { position += TransformDirection(translation); }

        // ---- hierarchy ----
        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (!(t.parentT is null)) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here. In Unity, SetSiblingIndex on a root reorders
            // it among the scene's root objects.
            if (parentT is null) return;
            var list = parentT.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetParent(Transform p) { SetParent(p, true); }
        /// <summary>Reparents; worldPositionStays keeps the world position, rotation and scale, false keeps the local values.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (IsNull(p)) p = null;
            if (ReferenceEquals(p, parentT) || ReferenceEquals(p, this)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            if (!(parentT is null)) parentT.children.Remove(this);
            parentT = p;
            if (!(p is null)) p.children.Add(this);
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                ls = p is null ? ws : Vector3.Scale(ws, Inv(p.lossyScale));
            }
            bool now = go.activeInHierarchy;
            if (was != now) Engine.Propagate(go, now);
        }
    }

    /// <summary>The Transform of a UI element. anchoredPosition is localPosition's x and y.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition { get { return new Vector2(lp.x, lp.y); } set { lp = new Vector3(value.x, value.y, lp.z); } }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 o = value - offsetMin;
                sizeDelta -= o;
                anchoredPosition += Vector2.Scale(o, Vector2.one - pivot);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 o = value - offsetMax;
                sizeDelta += o;
                anchoredPosition += Vector2.Scale(o, pivot);
            }
        }
    }
}
