// Stand-in for Photon PUN Classic (PhotonNetwork, PhotonPlayer, RoomOptions, TypedLobby, PhotonTargets).
// It is not that library. Offline mode works as PUN's does: the local client is master, RPCs run at once.
// Online, the "server" is simulated in this process: connecting, the lobby and rooms answer a frame
// later through callbacks, but a room only ever holds the local player. No other player ever joins,
// so an online opponent can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Who receives an RPC.</summary>
public enum PhotonTargets { All, MasterClient, AllBuffered }

/// <summary>A client in the game; ID is its actor number in the room (-1 outside a room).</summary>
public class PhotonPlayer
{
    public int ID { get; internal set; } = -1;
}

/// <summary>Settings for a room created with PhotonNetwork.CreateRoom.</summary>
public class RoomOptions
{
    public byte MaxPlayers;
}

/// <summary>A lobby; null means the default lobby, the only one there is here.</summary>
public class TypedLobby { }

/// <summary>The network client: offline mode, connection, lobby and rooms.</summary>
public static class PhotonNetwork
{
    const int MAX_VIEW_IDS = 1000;

    class Room { public byte maxPlayers; public List<int> actors = new List<int>(); public int master; }

    static bool offline, online;
    static Room room;
    static int lastViewSubId, lastActor;
    static readonly List<Room> serverRooms = new List<Room>();
    static List<Action> pending = new List<Action>();

    /// <summary>The local client.</summary>
    public static readonly PhotonPlayer player = new PhotonPlayer();

    static PhotonNetwork()
    {
        Engine.BeforeFrame += DeliverPending;
        Engine.Reset += () =>
        {
            offline = online = false;
            room = null;
            lastViewSubId = lastActor = 0;
            serverRooms.Clear();
            pending.Clear();
            player.ID = -1;
        };
    }

    /// <summary>Offline the client plays alone with no server. Turning it on ends an online session.</summary>
    public static bool offlineMode
    {
        get => offline;
        set
        {
            if (value && online) { Disconnect(); }
            offline = value;
        }
    }

    /// <summary>True offline, and online when the local player is the room's master client.</summary>
    public static bool isMasterClient => offline || (room != null && room.master == player.ID);

    /// <summary>Whether a player with this actor number is in the current room.</summary>
    internal static bool InRoom(int actor) => !offline && room != null && room.actors.Contains(actor);

    /// <summary>A new view ID owned by the local player (owner * 1000 + a running number).</summary>
    public static int AllocateViewID() => Math.Max(player.ID, 0) * MAX_VIEW_IDS + ++lastViewSubId;

    /// <summary>Loads a scene. The other players would follow it; there are none here.</summary>
    public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

    /// <summary>Connects to the server; it then joins the default lobby and calls OnJoinedLobby.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (offline || online) { return false; }
        Later(() => { online = true; Callback("OnJoinedLobby"); });
        return true;
    }

    /// <summary>Joins any open room with space, or calls OnPhotonRandomJoinFailed.</summary>
    public static bool JoinRandomRoom()
    {
        if (!online || room != null) { return false; }
        Later(() =>
        {
            Room open = serverRooms.FirstOrDefault(r => r.maxPlayers == 0 || r.actors.Count < r.maxPlayers);
            if (open == null) { Callback("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" }); }
            else { Enter(open); Callback("OnJoinedRoom"); }
        });
        return true;
    }

    /// <summary>Creates a room and joins it as master; then calls OnJoinedRoom.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!online || room != null) { return false; }
        Later(() =>
        {
            Room r = new Room { maxPlayers = roomOptions == null ? (byte)0 : roomOptions.MaxPlayers };
            serverRooms.Add(r);
            Enter(r);
            Callback("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>Leaves any room and the server at once.</summary>
    public static void Disconnect()
    {
        if (!online) { return; }
        pending.Clear();
        if (room != null)
        {
            room.actors.Remove(player.ID);
            if (room.actors.Count == 0) { serverRooms.Remove(room); }
            room = null;
            player.ID = -1;
        }
        online = false;
    }

    static void Enter(Room r)
    {
        room = r;
        player.ID = ++lastActor;
        r.actors.Add(player.ID);
        if (r.actors.Count == 1) { r.master = player.ID; }
    }

    static void Later(Action a) => pending.Add(a);

    static void DeliverPending()
    {
        List<Action> now = pending;
        pending = new List<Action>();
        foreach (Action a in now) { a(); }
    }

    /// <summary>Calls the named callback on every MonoBehaviour of the active objects that has it.</summary>
    static void Callback(string name, params object[] args)
    {
        List<MonoBehaviour> targets = new List<MonoBehaviour>();
        foreach (GameObject root in Engine.RootObjects.ToList())
        {
            targets.AddRange(root.GetComponentsInChildren<MonoBehaviour>().Where(m => m.gameObject.activeInHierarchy));
        }
        foreach (MonoBehaviour m in targets) { Invoke(m, name, args, false); }
    }

    /// <summary>
    /// Invokes every method of that name (any access level, inherited ones included, an override once)
    /// that takes as many parameters as given; with rpcOnly, only those marked [PunRPC].
    /// </summary>
    internal static void Invoke(object target, string name, object[] args, bool rpcOnly)
    {
        HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
        for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != name || m.GetParameters().Length != args.Length || !seen.Add(m.GetBaseDefinition())) { continue; }
                if (rpcOnly && !m.IsDefined(typeof(PunRPC), true)) { continue; }
                try { m.Invoke(target, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }
}
