// Stand-in for Unity's UnityEngine (not Unity): the deep clone behind Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies every instance field (private and inherited too). References to GameObjects and components inside
    /// the cloned hierarchy are remapped to the copies, also inside arrays and collections; arrays and collections
    /// are copied to new containers, [Serializable] classes of the game are copied by value ([NonSerialized] fields keep
    /// their initial values), other references are shared.
    /// </summary>
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> deepStruct = new Dictionary<Type, bool>();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (Object.IsNull(parent)) parent = null;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.NewId();
                copy.objName = original.objName + "(Clone)";
                if (copy is ScriptableObject) { Msg.Call(copy, "Awake"); Msg.Call(copy, "OnEnable"); }
                return copy;
            }

            var pairs = new List<KeyValuePair<Object, Object>>();
            Alloc(src, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            var root = (GameObject)map[src];
            foreach (var p in pairs)
            {
                p.Value.NewId();
                if (p.Value is GameObject g) { g.dontDestroy = g.isAsset = g.dying = false; Engine.gameObjects.Add(g); }
                else
                {
                    var c = (Component)p.Value;
                    c.awoken = c.enabledState = false;
                    c.EngineCloned();
                    Engine.components.Add(c);
                }
            }
            root.objName = src.objName + "(Clone)";
            Transform st = src.tr, rt = root.tr;
            rt.parentT = null;
            if (parent != null && !worldStays && pos == null) { rt.parentT = parent; parent.children.Add(rt); }
            else
            {
                rt.lp = pos ?? st.position;
                rt.lr = rot ?? st.rotation;
                if (pos == null) rt.ls = st.lossyScale;
                if (parent != null) rt.SetParent(parent, true);
            }
            if (root.activeInHierarchy) Engine.Propagate(root, true);
            return (Object)map[original];
        }

        static void Alloc(GameObject g, Dictionary<object, object> map, List<KeyValuePair<Object, Object>> pairs)
        {
            var ng = (GameObject)RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
            map[g] = ng;
            pairs.Add(new KeyValuePair<Object, Object>(g, ng));
            foreach (Component c in g.components)
            {
                if (c.destroyed) continue;
                var nc = (Object)RuntimeHelpers.GetUninitializedObject(c.GetType());
                map[c] = nc;
                pairs.Add(new KeyValuePair<Object, Object>(c, nc));
            }
            foreach (Transform ch in g.tr.children) Alloc(ch.go, map, pairs);
        }

        static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] fs;
            if (fieldCache.TryGetValue(t, out fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                list.AddRange(b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[t] = list.ToArray();
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Unlike Unity, which copies only serialized fields (public or marked SerializeField)
            // into the clone, every instance field of the object and its base classes is copied
            // here, private and non-serialized ones included.
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static bool IsGameSerializable(Type t)
        {
            if (!t.IsClass || !t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
            string asm = t.Assembly.GetName().Name;
            return asm != "mscorlib" && !asm.StartsWith("System") && !asm.StartsWith("Microsoft");
        }

        static bool NeedsDeep(Type t)
        {
            bool r;
            if (deepStruct.TryGetValue(t, out r)) return r;
            deepStruct[t] = false;
            r = false;
            if (!t.IsPrimitive && !t.IsEnum)
                foreach (FieldInfo f in Fields(t))
                    if (!f.FieldType.IsValueType || NeedsDeep(f.FieldType)) { r = true; break; }
            return deepStruct[t] = r;
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string) return v;
            Type t = v.GetType();
            if (t.IsValueType)
            {
                if (!NeedsDeep(t)) return v;
                foreach (FieldInfo f in Fields(t)) f.SetValue(v, Copy(f.GetValue(v), map));
                return v;
            }
            object m;
            if (map.TryGetValue(v, out m)) return m;
            if (v is Object || v is Delegate || v is Type) return v;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                map[v] = na;
                Type et = t.GetElementType();
                if (et.IsPrimitive || et.IsEnum || et == typeof(string) || (et.IsValueType && !NeedsDeep(et))) return na;
                if (a.Rank == 1) { for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i); return na; }
                var idx = new int[a.Rank];
                for (int n = 0; n < a.Length; n++)
                {
                    int rem = n;
                    for (int d = a.Rank - 1; d >= 0; d--) { int len = a.GetLength(d); idx[d] = a.GetLowerBound(d) + rem % len; rem /= len; }
                    na.SetValue(Copy(a.GetValue(idx), map), idx);
                }
                return na;
            }
            if (t.IsGenericType && t.Namespace == "System.Collections.Generic")
            {
                Type def = t.GetGenericTypeDefinition();
                // Dictionaries, hash sets, queues, stacks and linked lists are copied into new
                // containers with their contents here, though Unity's serializer does not carry
                // these collection types over to a clone.
                if (v is IDictionary d)
                {
                    var nd = (IDictionary)Activator.CreateInstance(t);
                    map[v] = nd;
                    foreach (DictionaryEntry e in d) nd[Copy(e.Key, map)] = Copy(e.Value, map);
                    return nd;
                }
                if (v is IList l)
                {
                    var nl = (IList)Activator.CreateInstance(t);
                    map[v] = nl;
                    foreach (object o in l) nl.Add(Copy(o, map));
                    return nl;
                }
                if (v is IEnumerable en && (def == typeof(HashSet<>) || def == typeof(Queue<>) || def == typeof(Stack<>) || def == typeof(LinkedList<>)))
                {
                    Type et = t.GetGenericArguments()[0];
                    var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                    foreach (object o in en) items.Add(Copy(o, map));
                    if (def == typeof(Stack<>)) { var rev = new ArrayList(items); rev.Reverse(); items.Clear(); foreach (object o in rev) items.Add(o); }
                    var nc = Activator.CreateInstance(t, items);
                    map[v] = nc;
                    return nc;
                }
                return v;
            }
            if (IsGameSerializable(t))
            {
                bool ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
                object nc = ctor ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = nc;
                foreach (FieldInfo f in Fields(t))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(nc, Copy(f.GetValue(v), map));
                return nc;
            }
            return v;
        }
    }
}
