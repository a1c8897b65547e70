// Stand-in for Unity's UnityEngine (not Unity): renderers, materials, textures, sprites, cameras, particles, canvases as plain state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public Texture() { }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;
        public Sprite() { }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }
    }

    /// <summary>Material properties kept by name; no shader runs.</summary>
    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
        List<string> keywords = new List<string>();
        public int renderQueue = 2000;

        public Material() { }
        public Material(Material source) { CopyPropertiesFromMaterial(source); objName = source.objName; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        static T Get<T>(Dictionary<string, T> d, string k, T def) { T v; return d.TryGetValue(k, out v) ? v : def; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return Get(floats, name, 0f); }
        public void SetInt(string name, int value) { floats[name] = value; }
        public int GetInt(string name) { return (int)Get(floats, name, 0f); }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return Get(colors, name, Color.white); }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return Get(textures, name, null); }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(offsets, name, Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
        public Vector2 GetTextureScale(string name) { return Get(scales, name, Vector2.one); }
        public bool HasProperty(string name)
        {
            return floats.ContainsKey(name) || colors.ContainsKey(name) || textures.ContainsKey(name) || offsets.ContainsKey(name);
        }
        public void EnableKeyword(string k) { if (!keywords.Contains(k)) keywords.Add(k); }
        public void DisableKeyword(string k) { keywords.Remove(k); }
        public bool IsKeywordEnabled(string k) { return keywords.Contains(k); }
        public void CopyPropertiesFromMaterial(Material m)
        {
            floats = new Dictionary<string, float>(m.floats); colors = new Dictionary<string, Color>(m.colors);
            textures = new Dictionary<string, Texture>(m.textures);
            offsets = new Dictionary<string, Vector2>(m.offsets); scales = new Dictionary<string, Vector2>(m.scales);
            keywords = new List<string>(m.keywords);
        }
    }

    /// <summary>Draws nothing; keeps its materials. material returns this renderer's own copy, made on first use.</summary>
    public class Renderer : Component
    {
        Material[] shared = new Material[1];
        bool instanced;
        public bool enabled = true;
        public int sortingOrder, sortingLayerID;
        public string sortingLayerName = "Default";
        public bool receiveShadows = true;

        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced = false; } }
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < shared.Length; i++)
            {
                Material m = shared[i] != null ? Instantiate(shared[i]) : new Material();
                m.objName = (shared[i] != null ? shared[i].objName : "Default-Material") + " (Instance)";
                shared[i] = m;
            }
        }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        internal override void EngineCloned() { instanced = false; }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public SpriteDrawMode drawMode;
        Vector2 sizeValue = Vector2.one;
        public Vector2 size { get { return sizeValue; } set { sizeValue = value; } }
    }

    [System.Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>Renders nothing. Camera.main is the first enabled camera tagged "MainCamera" on an active object.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public bool orthographic;
        public DepthTextureMode depthTextureMode;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask = -1, targetDisplay;
        public Rect rect = new Rect(0, 0, 1, 1);
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera), false))
                    if (((Camera)o).enabled && ((Camera)o).gameObject.tag == "MainCamera") return (Camera)o;
                return null;
            }
        }
        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (Object o in Engine.FindAll(typeof(Camera), false)) if (((Camera)o).enabled) list.Add((Camera)o);
                return list.ToArray();
            }
        }
    }

    /// <summary>Emits nothing; keeps its playing state. Play and Stop reach child systems too.</summary>
    public class ParticleSystem : Component
    {
        bool playing, paused;
        public float time;
        internal float duration = 5f, simulationSpeed = 1f;
        internal bool looping = true, playOnAwake = true;

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool loop { get { return ps.looping; } set { ps.looping = value; } }
            public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
            public float simulationSpeed { get { return ps.simulationSpeed; } set { ps.simulationSpeed = value; } }
        }
        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !playing; } }
        public bool isEmitting { get { return playing && !paused; } }
        public int particleCount { get { return 0; } }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { if (!p.playing) p.time = 0; p.playing = true; p.paused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var p in Systems(withChildren)) { p.playing = false; p.paused = false; } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var p in Systems(withChildren)) p.paused = p.playing; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { time += t; }
        public void Emit(int count) { }

        internal override void EngineEnable() { if (playOnAwake) Play(false); }
        internal override void EngineDisable() { playing = paused = false; }
        internal override void EngineCloned() { playing = paused = false; time = 0; }
        internal override void EngineLateTick()
        {
            if (!playing || paused) return;
            time += Time.deltaTime * simulationSpeed;
            if (time >= duration) { if (looping) time = duration > 0 ? time % duration : 0; else { playing = false; time = 0; } }
        }
    }

    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public float characterSize = 1f;
        public TextAnchor anchor;
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public float scaleFactor = 1f;
        public bool overrideSorting;
    }
}
