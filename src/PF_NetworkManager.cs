using UnityEngine;

/// <summary>
/// Takes the game online: connects to the Photon server, joins an open two-player room or creates
/// one, then opens game setup, whose Online branch seats the master in slot 0 and the other in slot 1.
/// </summary>
public class PF_NetworkManager : Photon.PunBehaviour
{
    public static PF_NetworkManager instance;

    /// <summary>Only clients of the same game version are matched together.</summary>
    public const string GAME_VERSION = "1";
    public const byte MAX_PLAYERS = 2;

    /// <summary>
    /// The menu scene is loaded again when a player backs out of online game setup, so the session
    /// left from there (its room and connection) ends here.
    /// </summary>
    private void Awake()
    {
        instance = this;
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// Starts a fresh connection, dropping any session left from an earlier visit. The callbacks
    /// below carry on from there: lobby, a random room or else a new one, then game setup.
    /// </summary>
    public static void Connect()
    {
        // The menu scene may not hold a manager, so one is made to receive the callbacks.
        if (instance == null)
        {
            new GameObject("PF_NetworkManager").AddComponent<PF_NetworkManager>();
        }
        PhotonNetwork.Disconnect();
        PhotonNetwork.ConnectUsingSettings(GAME_VERSION);
    }

    public override void OnJoinedLobby()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// No open room was found, so this client makes one and waits in game setup for the second player.
    /// </summary>
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = MAX_PLAYERS }, null);
    }

    public override void OnJoinedRoom()
    {
        PF_GameSetupUI.instance.Enter();
    }
}
