using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// What a saved scene gives a component before Awake: every serialized field the builder left
/// null gets what Unity would load. Arrays and lists come empty, strings "", [Serializable]
/// classes a new instance, and the engine's display types a blank object: a child GameObject
/// (holding the component for component types) or a blank asset named after the field.
/// Also the small helpers the builders make objects with.
/// </summary>
public static class SceneFill
{
    static readonly Assembly EngineAssembly = typeof(GameObject).Assembly;

    /// <summary>Adds the component and fills its serialized fields.</summary>
    public static T Add<T>(GameObject go) where T : Component
    {
        T c = go.AddComponent<T>();
        Fill(c);
        return c;
    }

    public static void Fill(Component c)
    {
        for (Type t = c.GetType(); t != null && t.Assembly != EngineAssembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!IsSerialized(f) || !IsNull(f.GetValue(c)))
                    continue;
                object value = Blank(f.FieldType, f.Name, c);
                if (value != null)
                    f.SetValue(c, value);
            }
        }
    }

    /// <summary>The engine's own types (UnityEngine, its UI and Video parts, TextMesh Pro).</summary>
    static bool IsEngineType(Type t)
    {
        return t.Assembly == EngineAssembly && (t.Namespace == "TMPro" || t.Namespace == "UnityEngine" || t.Namespace?.StartsWith("UnityEngine.") == true);
    }

    static bool IsNull(object value)
    {
        return value == null || (value is Object o && o == null);
    }

    static bool IsSerialized(FieldInfo f)
    {
        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)))
            return false;
        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
            return false;
        return Serializable(f.FieldType);
    }

    static bool Serializable(Type t)
    {
        if (t.IsArray)
            return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            return Serializable(t.GetGenericArguments()[0]);
        if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            return true;
        if (typeof(Delegate).IsAssignableFrom(t) || t.Namespace?.StartsWith("System") == true)
            return false;
        bool marked = t.IsDefined(typeof(SerializableAttribute), false);
        return marked || (t.IsValueType && t.Assembly == EngineAssembly);
    }

    static object Blank(Type t, string name, Component owner)
    {
        if (t == typeof(string))
            return "";
        if (t.IsArray)
            return Array.CreateInstance(t.GetElementType(), 0);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            return Activator.CreateInstance(t);
        if (t.IsAbstract || t.IsValueType)
            return null;
        if (t == typeof(GameObject))
            return Child(owner.gameObject, name);
        if (typeof(Object).IsAssignableFrom(t) && !IsEngineType(t))
            return null;
        if (typeof(Component).IsAssignableFrom(t))
        {
            bool ui = t == typeof(RectTransform) || t.Namespace == "TMPro" || t.Namespace == "UnityEngine.UI";
            GameObject child = ui ? UI(owner.gameObject, name) : Child(owner.gameObject, name);
            return child.GetComponent(t) ?? child.AddComponent(t);
        }
        if (typeof(Object).IsAssignableFrom(t))
        {
            if (typeof(ScriptableObject).IsAssignableFrom(t) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            Object asset = (Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }
        object plain = Activator.CreateInstance(t, true);
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (IsSerialized(f) && f.GetValue(plain) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                f.SetValue(plain, Blank(f.FieldType, f.Name, owner));
        }
        return plain;
    }

    /// <summary>
    /// A scene root, made inactive: its components get their fields before the builder activates
    /// the roots, in order, which runs their Awake as a scene load does.
    /// </summary>
    public static GameObject Root(List<GameObject> roots, string name, bool ui)
    {
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    /// <summary>
    /// A new GameObject under parent (a root when parent is null). Objects under a UI object get a
    /// RectTransform, like everything on a Canvas.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        bool ui = parent != null && parent.transform is RectTransform;
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        if (!active)
            go.SetActive(false);
        return go;
    }

    /// <summary>A UI object: a child with a RectTransform even under a plain parent.</summary>
    public static GameObject UI(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        if (!active)
            go.SetActive(false);
        return go;
    }

    /// <summary>A label: a UI child holding a TextMeshProUGUI with the text the scene shows.</summary>
    public static TMPro.TextMeshProUGUI Label(GameObject parent, string name, string text)
    {
        TMPro.TextMeshProUGUI label = UI(parent, name).AddComponent<TMPro.TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Links a grid of nodes, grid[x, y] with y growing north, to their four neighbours. Links
    /// wrap round and skip holes (null); a link that would come back to the node itself is left
    /// null.
    /// </summary>
    public static void Link(SquareNode[,] grid)
    {
        int[] dx = { 0, 1, 0, -1 }, dy = { 1, 0, -1, 0 };
        int w = grid.GetLength(0), h = grid.GetLength(1);
        for (int x = 0; x < w; x++)
        {
            for (int y = 0; y < h; y++)
            {
                if (grid[x, y] == null)
                    continue;
                grid[x, y].neighbors = new SquareNode[4];
                for (int d = 0; d < 4; d++)
                {
                    for (int i = 1; i <= w + h; i++)
                    {
                        SquareNode n = grid[((x + dx[d] * i) % w + w) % w, ((y + dy[d] * i) % h + h) % h];
                        if (n == null)
                            continue;
                        grid[x, y].neighbors[d] = n == grid[x, y] ? null : n;
                        break;
                    }
                }
            }
        }
    }
}
