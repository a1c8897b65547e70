// Stand-in for Unity's UnityEngine.SceneManagement (not Unity): scenes are builders registered with Engine.RegisterScene.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName ?? ""; } }
        public bool isLoaded { get { return !string.IsNullOrEmpty(sceneName); } }
        public bool IsValid() { return isLoaded; }
        public int buildIndex { get { return -1; } }
        public GameObject[] GetRootGameObjects() { return new List<GameObject>(Engine.RootObjects).ToArray(); }
    }

    internal sealed class PendingLoad
    {
        public string name;
        public LoadSceneMode mode;
        public AsyncOperation op;
    }

    /// <summary>
    /// LoadScene runs at the end of the current frame (at once when called outside a frame): every root not marked
    /// DontDestroyOnLoad is destroyed, then the registered builder runs.
    /// </summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Request(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Request(sceneName, mode).op; }

        static PendingLoad Request(string sceneName, LoadSceneMode mode)
        {
            var p = new PendingLoad { name = sceneName, mode = mode, op = new AsyncOperation() };
            if (Engine.SceneBuilder(sceneName) == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return p;
            }
            if (Engine.inFrame) Engine.pendingLoad = p; else DoLoad(p);
            return p;
        }

        internal static void DoLoad(PendingLoad p)
        {
            if (!p.op.allowSceneActivation) { Engine.pendingLoad = p; return; }
            if (p.mode == LoadSceneMode.Single) { Engine.UnloadScene(); Engine.ActiveScene = p.name; Engine.levelTimeD = 0; }
            Engine.SceneBuilder(p.name)();
            p.op.Complete();
            sceneLoaded?.Invoke(new Scene(p.name), p.mode);
        }
    }
}
