// Stand-in for the Rewired input library, written for this project from the game's calls.
// It is not Rewired: it keeps the few members the game uses and does their work in memory.
namespace Rewired.Data
{
    /// <summary>
    /// Base of the component that saves and loads players' input data; the game derives its own.
    /// Put one on an active object (or set ReInput.userDataStore) and ReInput.userDataStore
    /// returns it. Maps are written with ControllerMap.ToJsonString and read back with
    /// Player.controllers.maps.AddMapFromJson.
    /// </summary>
    public abstract class UserDataStore : UnityEngine.MonoBehaviour
    {
    }
}
