// Stand-in for Photon PUN Classic (PhotonView, PunRPC, PhotonStream, PhotonMessageInfo). It is not that
// library. RPCs reach only this process: no other player is ever in the room (see PhotonNetwork.cs).
using System;
using UnityEngine;

/// <summary>Marks a method that PhotonView.RPC may call by name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

/// <summary>
/// Network identity of a GameObject: its view ID and owning player, and RPCs to the components on it.
/// </summary>
public class PhotonView : MonoBehaviour
{
    /// <summary>Actor number of the owning player; 0 for a scene object, which the master controls.</summary>
    public int ownerId;
    public int viewID;

    /// <summary>
    /// True when the local player owns this view, or when its owner is not in the room and the local
    /// player is master (always so offline).
    /// </summary>
    public bool isMine => ownerId == PhotonNetwork.player.ID || (!PhotonNetwork.InRoom(ownerId) && PhotonNetwork.isMasterClient);

    /// <summary>
    /// Calls every [PunRPC] method of that name on the components of this GameObject, at once, with the
    /// arguments as given, when the target includes the local player (the only one there is).
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) { return; }
        foreach (MonoBehaviour m in GetComponents<MonoBehaviour>())
        {
            PhotonNetwork.Invoke(m, methodName, parameters, true);
        }
    }
}

/// <summary>
/// The data stream handed to OnPhotonSerializeView. Views are serialized only to other players, and
/// none ever joins here, so nothing calls that method.
/// </summary>
public class PhotonStream
{
    public bool isWriting { get; }
}

/// <summary>Sender details of a message; carries nothing here.</summary>
public struct PhotonMessageInfo { }
