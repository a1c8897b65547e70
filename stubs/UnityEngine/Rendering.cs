// Stand-in for Unity's UnityEngine (not Unity): renderers, materials, textures, sprites, cameras, particles, text meshes as plain state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture() { }
    }

    /// <summary>A blank placeholder image, of no size.</summary>
    public class Sprite : Object
    {
        public Sprite() { }
    }

    /// <summary>Colours, textures and texture offsets kept by name (floats and scales, which nothing reads, are not); no shader runs.</summary>
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material() { }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        static T Get<T>(Dictionary<string, T> d, string k, T def) { T v; return d.TryGetValue(k, out v) ? v : def; }
        public void SetFloat(string name, float value) { }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return Get(colors, name, Color.white); }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return Get(textures, name, null); }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(offsets, name, Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { }
    }

    /// <summary>Draws nothing; keeps its material. material returns this renderer's own copy, made on first use.</summary>
    public class Renderer : Component
    {
        Material shared;
        bool instanced;
        public bool enabled = true;

        public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }
        public Material material
        {
            get { Instance(); return shared; }
            set { shared = value; instanced = true; }
        }
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            Material m = shared != null ? Instantiate(shared) : new Material();
            m.objName = (shared != null ? shared.objName : "Default-Material") + " (Instance)";
            shared = m;
        }
        internal override void EngineCloned() { instanced = false; }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        Vector2 sizeValue = Vector2.one;
        public Vector2 size { get { return sizeValue; } set { sizeValue = value; } }
    }

    [System.Flags]
    public enum DepthTextureMode { None = 0, Depth = 1 }

    /// <summary>Renders nothing. Camera.main is the first enabled camera tagged "MainCamera" on an active object.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public DepthTextureMode depthTextureMode;

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera), false))
                    if (((Camera)o).enabled && ((Camera)o).gameObject.tag == "MainCamera") return (Camera)o;
                return null;
            }
        }
    }

    /// <summary>Emits nothing; Play, Stop and Clear have nothing to act on.</summary>
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}
