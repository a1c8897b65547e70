// Stand-in for Photon PUN Classic (Photon.PunBehaviour). It is not that library.
using UnityEngine;

namespace Photon
{
    /// <summary>
    /// A MonoBehaviour with its GameObject's PhotonView and the PUN callbacks as virtual methods, which
    /// PhotonNetwork calls by name on every active behaviour that has them.
    /// </summary>
    public class PunBehaviour : MonoBehaviour
    {
        /// <summary>The PhotonView on this GameObject (null when there is none).</summary>
        public PhotonView photonView => GetComponent<PhotonView>();

        public virtual void OnJoinedLobby() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnJoinedRoom() { }
    }
}
