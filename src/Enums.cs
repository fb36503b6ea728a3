/*
 * Declares the enums, byte codes and interfaces the Photon networking layer uses for connecting,
 * authentication, encryption, room joining, lobbies, matchmaking, ownership, logging and view
 * synchronization. Enums backed by byte keep each value within one byte.
 */
using UnityEngine;

public enum AuthModeOption
{
    Auth = 0,
    AuthOnce = 1,
    AuthOnceWss = 2
}

public enum ConnectionState
{
    Disconnected = 0,
    Connecting = 1,
    Connected = 2,
    Disconnecting = 3,
    InitializingApplication = 4
}

/// <summary>
/// As plain byte constants rather than an enum, these need no cast where a byte key is expected.
/// </summary>
public static class EncryptionDataParameters
{
    public const byte Mode = 0;
    public const byte Secret1 = 1;
    public const byte Secret2 = 2;
}

public enum EncryptionMode
{
    PayloadEncryption = 0,
    DatagramEncryption = 10
}

public enum JoinMode : byte
{
    Default = 0,
    CreateIfNotExists = 1,
    JoinOrRejoin = 2,
    RejoinOnly = 3
}

internal enum JoinType
{
    CreateRoom = 0,
    JoinRoom = 1,
    JoinRandomRoom = 2,
    JoinOrCreateRoom = 3
}

public enum LobbyType : byte
{
    Default = 0,
    SqlLobby = 2,
    AsyncRandomLobby = 3
}

public enum MatchmakingMode : byte
{
    FillRoom = 0,
    SerialMatching = 1,
    RandomMatching = 2
}

public enum OnSerializeRigidBody
{
    OnlyVelocity = 0,
    OnlyAngularVelocity = 1,
    All = 2
}

public enum OnSerializeTransform
{
    OnlyPosition = 0,
    OnlyRotation = 1,
    OnlyScale = 2,
    PositionAndRotation = 3,
    All = 4
}

public enum OwnershipOption
{
    Fixed = 0,
    Takeover = 1,
    Request = 2
}

public enum PhotonLogLevel
{
    ErrorsOnly = 0,
    Informational = 1,
    Full = 2
}

/// <summary>
/// This is a flags enum, so GameAndActor equals Game | Actor (1 | 2 = 3) and a value can be tested
/// for either bit.
/// </summary>
[System.Flags]
public enum PropertyTypeFlag : byte
{
    None = 0,
    Game = 1,
    Actor = 2,
    GameAndActor = 3
}

public enum ReceiverGroup : byte
{
    Others = 0,
    All = 1,
    MasterClient = 2
}

public enum ServerConnection
{
    MasterServer = 0,
    GameServer = 1,
    NameServer = 2
}

public enum ViewSynchronization
{
    Off = 0,
    ReliableDeltaCompressed = 1,
    Unreliable = 2,
    UnreliableOnChange = 3
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

/// <summary>
/// A pool takes a prefab id with a position and rotation, returns the GameObject to use, and gets
/// that object back through Destroy.
/// </summary>
public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
    void Destroy(GameObject gameObject);
}
