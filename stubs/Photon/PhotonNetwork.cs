// Stands in for Photon PUN classic (PhotonNetwork and its room, lobby and player types): one local
// client whose "server" is this process. Callbacks go out as Unity messages on a following frame.
using System;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
    // This client's state. It lives as long as PUN's hidden "PhotonMono" object; EngineHost.Reset
    // destroys that object, which starts a fresh client.
    class Client
    {
        public ConnectionState state = ConnectionState.Disconnected;
        public bool insideLobby;
        public TypedLobby lobby;
        public TypedLobby askedLobby;
        public Room room;
        public PhotonPlayer player = new PhotonPlayer();
    }

    static GameObject session;
    static Client client = new Client();

    static Client C
    {
        get
        {
            if (session == null)
            {
                client = new Client();
            }
            return client;
        }
    }

    static Client Open()
    {
        if (session == null)
        {
            client = new Client();
            session = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(session);
        }
        return client;
    }

    internal static PhotonPlayer LocalPlayer => C.player;

    public static bool connected => C.state == ConnectionState.Connected;
    public static ConnectionState connectionState => C.state;
    public static bool insideLobby => C.insideLobby;
    public static bool isMasterClient => C.room != null;
    public static Room room => C.room;
    public static TypedLobby lobby => C.lobby;
    public static PhotonPlayer[] otherPlayers => new PhotonPlayer[0];

    // A PUN callback to every active MonoBehaviour.
    static void Send(string message, params object[] args)
    {
        EngineHost.SendMessageToAll(message, args);
    }

    static bool Refuse(string call, bool refused)
    {
        if (refused)
        {
            Debug.LogError("PhotonNetwork." + call + " refused in state " + C.state + (C.room != null ? " (in a room)" : ""));
        }
        return refused;
    }

    /// <summary>
    /// gameVersion and any server settings play no part, and the connection never fails.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        Client c = Open();
        if (Refuse("ConnectUsingSettings", c.state != ConnectionState.Disconnected))
        {
            return false;
        }
        c.state = ConnectionState.Connecting;
        EngineHost.NextFrame(() =>
        {
            c.state = ConnectionState.Connected;
            OnMaster(c);
        });
        return true;
    }

    // On the master server: connected or back from a room. A lobby asked for is joined.
    static void OnMaster(Client c)
    {
        Send("OnConnectedToMaster");
        if (c.askedLobby != null)
        {
            JoinAskedLobby(c);
        }
    }

    static void JoinAskedLobby(Client c)
    {
        c.insideLobby = true;
        c.lobby = c.askedLobby;
        Send("OnJoinedLobby");
    }

    // Remembered until the client is on the master server, then joined there.
    public static bool JoinLobby(TypedLobby typedLobby)
    {
        Client c = Open();
        if (Refuse("JoinLobby", c.room != null))
        {
            return false;
        }
        c.askedLobby = typedLobby;
        if (c.state == ConnectionState.Connected)
        {
            EngineHost.NextFrame(() => JoinAskedLobby(c));
        }
        return true;
    }

    // The only open room is one this client made, so no random room is ever found.
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
    {
        if (Refuse("JoinRandomRoom", !connected || C.room != null))
        {
            return false;
        }
        EngineHost.NextFrame(() => Send("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" }));
        return true;
    }

    /// <summary>
    /// Only the custom properties are used; roomName, typedLobby, MaxPlayers and the lobby-listed
    /// properties are ignored.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        Client c = C;
        if (Refuse("CreateRoom", !connected || c.room != null))
        {
            return false;
        }
        EngineHost.NextFrame(() =>
        {
            c.room = new Room(roomOptions != null ? roomOptions.CustomRoomProperties : null);
            c.insideLobby = false;
            Send("OnCreatedRoom");
            Send("OnJoinedRoom");
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        Client c = C;
        if (c.room == null)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
            return false;
        }
        c.room = null;
        EngineHost.NextFrame(() =>
        {
            Send("OnLeftRoom");
            OnMaster(c);
        });
        return true;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        return C.room != null && masterClientPlayer == C.player;
    }

    /// <summary>
    /// The group argument is ignored, and a prefab without a PhotonView gets one added, where PUN
    /// logs an error and returns null.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (Refuse("Instantiate(" + prefabName + ")", C.room == null || prefab == null))
        {
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        PhotonView view = go.GetComponent<PhotonView>();
        if (view == null)
        {
            view = go.AddComponent<PhotonView>();
        }
        view.owner = C.player;
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(C.player), SendMessageOptions.DontRequireReceiver);
        return go;
    }
}

// The room this client made (PhotonNetwork.room).
public class Room
{
    public bool IsOpen { get; set; }
    public Hashtable CustomProperties { get; private set; }

    internal Room(Hashtable customProperties)
    {
        IsOpen = true;
        CustomProperties = new Hashtable();
        if (customProperties != null)
        {
            foreach (var pair in customProperties)
            {
                CustomProperties[pair.Key] = pair.Value;
            }
        }
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
    public string Name;

    /// <summary>
    /// The lobby type is not kept, unlike PUN's TypedLobby, which stores it.
    /// </summary>
    public TypedLobby(string name, LobbyType type)
    {
        Name = name;
    }
}

public class PhotonPlayer
{
    public object TagObject;

    internal PhotonPlayer()
    {
    }
}

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;

    internal PhotonMessageInfo(PhotonPlayer player)
    {
        sender = player;
    }
}

public class PhotonStream
{
}

public enum DisconnectCause
{
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    AllViaServer,
    AllBufferedViaServer
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
