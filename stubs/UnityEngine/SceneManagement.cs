// Stand-in for Unity's UnityEngine.SceneManagement (not Unity): scenes are builders registered with Engine.RegisterScene.
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// LoadScene runs at the end of the current frame (at once when called outside a frame): every root not marked
    /// DontDestroyOnLoad is destroyed, then the registered builder runs.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            if (Engine.SceneBuilder(sceneName) == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (Engine.inFrame) Engine.pendingLoad = sceneName; else DoLoad(sceneName);
        }

        internal static void DoLoad(string sceneName)
        {
            Engine.UnloadScene();
            Engine.ActiveScene = sceneName;
            Engine.SceneBuilder(sceneName)();
        }
    }
}
