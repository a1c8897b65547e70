// Stand-in for Unity's UnityEngine (not Unity): messages found by name on the most derived class, any access level.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Msg
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        /// <summary>Every method of that name in the type and its bases, most derived first.</summary>
        internal static MethodInfo[] Methods(Type t, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!cache.TryGetValue(t, out byName)) cache[t] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] ms;
            if (byName.TryGetValue(name, out ms)) return ms;
            var list = new List<MethodInfo>();
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                foreach (MethodInfo m in b.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !m.IsAbstract) list.Add(m);
            return byName[name] = list.ToArray();
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> found = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived method of that name taking paramCount parameters, or null.</summary>
        internal static MethodInfo Find(Type t, string name, int paramCount)
        {
            MethodInfo r;
            if (found.TryGetValue((t, name, paramCount), out r)) return r;
            foreach (MethodInfo m in Methods(t, name)) if (m.GetParameters().Length == paramCount) { r = m; break; }
            return found[(t, name, paramCount)] = r;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Engine.ReportException(e); return null; }
        }

        /// <summary>Calls a parameterless message (Awake, Start, Update ...) if the object's class has one.</summary>
        internal static object Call(Object target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            return m == null ? null : Invoke(target, m, null);
        }

        internal static bool Receives(GameObject g, string name)
        {
            foreach (Component c in g.components) if (c is MonoBehaviour && !c.destroyed && Methods(c.GetType(), name).Length > 0) return true;
            return false;
        }

        static bool Fits(object value, Type p)
        {
            return value == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(value);
        }

        /// <summary>SendMessage: calls the method on every MonoBehaviour of an active GameObject.</summary>
        internal static void Send(GameObject g, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool any = false;
            if (g.activeInHierarchy)
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    MethodInfo pick = null; object[] args = null;
                    for (int pass = 0; pass < 2 && pick == null; pass++)
                        foreach (MethodInfo m in Methods(c.GetType(), name))
                        {
                            var ps = m.GetParameters();
                            bool withArg = hasValue == (pass == 0);
                            if (withArg && ps.Length == 1 && (!hasValue || Fits(value, ps[0].ParameterType)))
                            {
                                Type p = ps[0].ParameterType;
                                pick = m; args = new[] { hasValue ? value : p.IsValueType ? Activator.CreateInstance(p) : null };
                                break;
                            }
                            if (!withArg && ps.Length == 0) { pick = m; break; }
                        }
                    if (pick == null) continue;
                    any = true;
                    Invoke(c, pick, args);
                }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        /// <summary>An animation event: the named method on the animated GameObject, with the event's int if it takes one.</summary>
        internal static void SendEvent(GameObject g, AnimationEvent e, string clip)
        {
            bool any = false;
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                foreach (MethodInfo m in Methods(c.GetType(), e.functionName))
                {
                    var ps = m.GetParameters();
                    object[] args;
                    // Only a parameterless method or one taking int is matched. Unity also
                    // delivers animation events to methods taking a float, a string, an object
                    // reference or an AnimationEvent, so such receivers are skipped in this stub
                    // and can lead to the no-receiver error below.
                    if (ps.Length == 0) args = null;
                    else if (ps.Length == 1 && ps[0].ParameterType == typeof(int)) args = new object[] { e.intParameter };
                    else continue;
                    any = true;
                    Invoke(c, m, args);
                    break;
                }
            }
            if (!any) Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + clip + "' on object '" + g.name + "' has no receiver!");
        }
    }
}
