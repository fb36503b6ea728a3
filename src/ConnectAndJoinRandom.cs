using UnityEngine;

/// <summary>
/// Connects to Photon from the Loading scene, and on a first play makes the one-player room the
/// tutorial match runs in.
/// </summary>
public class ConnectAndJoinRandom : MonoBehaviour
{
    public bool AutoConnect = true;

    // Clients whose Version differs are kept apart; the same version string as SimpleMatchMaker.
    public byte Version = 1;
    bool ConnectInUpdate = true;

    bool isCreatingRoom;

    public virtual void Update()
    {
        // The connect request is sent only once, even while the connection is still pending.
        if (ConnectInUpdate && AutoConnect && !PhotonNetwork.connected)
        {
            ConnectInUpdate = false;
            PhotonNetwork.ConnectUsingSettings(Version + "." + "BATL");
        }
    }

    /// <summary>
    /// LoadingScreen calls this until a room exists, so a request already sent is not repeated.
    /// </summary>
    public void CreateTutorialRoom()
    {
        if (isCreatingRoom || !PhotonNetwork.connected || PhotonNetwork.room != null)
        {
            return;
        }
        isCreatingRoom = true;
        RoomOptions options = new RoomOptions();
        options.MaxPlayers = 1;
        PhotonNetwork.CreateRoom("Tutorial_" + Random.Range(0, 99999), options, null);
    }

    public virtual void OnJoinedRoom()
    {
        isCreatingRoom = false;
    }

    public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        isCreatingRoom = false;
    }
}
