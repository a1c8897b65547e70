using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    /// <summary>
    /// The Initialized property always returns false.
    /// </summary>
    static public bool Initialized
    {
        get
        {
            return false;
        }
    }
}
