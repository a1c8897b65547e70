using UnityEngine;

/// <summary>
/// Covers a load into the gameplay scene. It survives the scene switch and brings its own
/// AudioListener on a child; PF_GameplayManager turns that listener off and destroys the screen
/// once the round is set up.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        GameObject listener = new GameObject("Listener");
        listener.transform.SetParent(transform);
        listener.AddComponent<AudioListener>();
    }
}
