using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.zaltelio.standards;

public class SimpleMatchMaker : MonoBehaviour
{
    [HideInInspector]
    public bool isTutorialMatch = false;
    private int timeCount;

    public TableController controller;
    public PopupModal popup;
    public GameObject matchmakingPanel;

    public UIButton fightButton;

    private System.Action onPopupCanceled;
    private System.Action onConnectionFailed;
    public TableController tableController;
    public GameObject board;

    [SerializeField]
    private UILabel playerName;

    [SerializeField]
    private GameObject[] rankings;
    [SerializeField]
    private UISprite factionIcon;

    string gameMatchName = "rankedMatch";
    // We try to connect at the start of this scene, so we set this to true.
    // Usually, the lobby would be the main menu and from there on, you would decide when to connect.
    // But even in the main menu, this should be active whenever your application wants to be online.
    // Typically, this is the only setting you need to change for a PUN game. The rest can be left default.
    public bool AutoConnect = true;

    // PUN versions split clients.
    // Usually, you will increase this value with new builds.
    // This allows players with the same build to play together (even though the version number we use here is not visible).
    public byte Version = 1;
    bool ConnectInUpdate = true;

    bool waitingInRoom = false;
    public AudioClip lookingForMatchSFX;
    private RankedMatchMaking photonRankedMatchmaking;
    public int timeToFindOponent = 12;
    void Start()
    {
        switch (LocalGameData.HeroData.ChosenFaction)
        {
            case Faction.BLUE:
                factionIcon.spriteName = "faction_blue";
                break;
            case Faction.GREEN:
                factionIcon.spriteName = "faction_green";
                break;
            case Faction.NEUTRAL:
                factionIcon.spriteName = "faction_neutral";
                break;
            case Faction.PURPLE:
                factionIcon.spriteName = "faction_purple";
                break;
            case Faction.RED:
                factionIcon.spriteName = "faction_red";
                break;
            case Faction.YELLOW:
                factionIcon.spriteName = "faction_yellow";
                break;
            default:
                Debug.Log("There's something wrong! Faction not found!");
                break;
        }
        // The computer opponent joins after this many one-second ticks in the room without a
        // match.
        timeCount = timeToFindOponent;
        matchmakingPanel.SetActive(true);
        this.onPopupCanceled += this.Disconnect;
        this.onConnectionFailed += this.OnConnectionFailed;
        FindObjectOfType<MatchFSM>().onPreMatch += CloseMatchMakingScreen;
        FindObjectOfType<MatchFSM>().onStartMatch += ShowOpponentInfos;
        photonRankedMatchmaking = FindObjectOfType<RankedMatchMaking>();
        // If the client is not in the lobby it leaves any old room and reconnects through Update.
        // The fight button stays disabled until OnConnectedToMaster or OnJoinedLobby enables it.
        if (PhotonNetwork.insideLobby)
        {
            fightButton.isEnabled = true;
        }
        else
        {
            if (!isTutorialMatch)
            {
                PhotonNetwork.LeaveRoom();
                this.AutoConnect = true;
            }
           
            fightButton.isEnabled = false;
        }
    }

    void CloseMatchMakingScreen()
    {
        board.SetActive(true);
        popup.SetTexts(Localization.Get("matchmaking_found"), Localization.Get("match_cancel"));
        waitingInRoom = false;
        popup.ToggleButton(false);
        photonRankedMatchmaking.AbortMatchMaking();
        StartCoroutine(DisableMatchMakerRoutine());
    }

    void ShowOpponentInfos()
    {
        GuildPlayer opponent;
        // The opponent is whichever table player this client does not own.
        if (!tableController.T2Player.isMine)
        {
            opponent = tableController.T2Player;
        }
        else
        {
            opponent = tableController.T1Player;
        }
        playerName.text = opponent.playerName;
        foreach (GameObject item in rankings)
        {
            item.SetActive(false);
        }
        // One badge covers each 5 ranking steps, shifted by one, so ranking 4 gives index 1 and
        // ranking 3 gives index 0. Values past the last badge use the final one.
        int ranking = opponent.rankingValue + 1;
        int rankingIndex = Mathf.FloorToInt(ranking / 5);
        if (rankingIndex < rankings.Length)
        {
            rankings[rankingIndex].SetActive(true);
            rankings[rankingIndex].GetComponentInChildren<UILabel>().text = opponent.rankingValue.ToString();
        }
        else
        {
            rankings[rankings.Length - 1].SetActive(true);
            rankings[rankings.Length - 1].GetComponentInChildren<UILabel>().text = opponent.rankingValue.ToString();
        }
    }

    IEnumerator DisableMatchMakerRoutine()
    {
        // Leaves the "found" text up for 1.5s before fading, and waits out the 1s alpha tween
        // before disabling the panel.
        yield return new WaitForSecondsRealtime(1.5f);
        Singleton<SoundManager>.Instance.PlayMusic();
        popup.gameObject.SetActive(false);
        TweenAlpha alpha = TweenAlpha.Begin(matchmakingPanel, 1f, 0f);
        alpha.delay = 0f;
        yield return new WaitForSecondsRealtime(1f);
        matchmakingPanel.gameObject.SetActive(false);
    }

    public void JoinRoom()
    {
        Singleton<SoundManager>.Instance.PlaySound(lookingForMatchSFX, 1f);
        photonRankedMatchmaking.FindMatch();
        popup.gameObject.SetActive(true);
        popup.Warning(onPopupCanceled, Localization.Get("match_connect"), Localization.Get("match_cancel"));
        popup.ToggleButton(false);

    }
    public void Disconnect()
    {

        Debug.Log("Disconnected");
        popup.gameObject.SetActive(false);
        // The match is cancelled and the room left before local GuildPlayers are destroyed, so no
        // player object is left behind for the next search.
        tableController.CancelMatch();

        PhotonNetwork.LeaveRoom();
        fightButton.isEnabled = false;
        waitingInRoom = false;
        // The countdown is reset and its coroutines stopped, so the next search again waits the
        // full time before a computer opponent joins.
        timeCount = timeToFindOponent;
        StopCoroutine("TextCountDown");
        StopCoroutine("IACountdown");
        photonRankedMatchmaking.AbortMatchMaking();
        foreach (GuildPlayer item in FindObjectsOfType<GuildPlayer>())
        {
            Destroy(item.gameObject);
        }
    }

    public void ReturnToMatchmaking()
    {
        matchmakingPanel.gameObject.SetActive(true);
        TweenAlpha alpha = TweenAlpha.Begin(matchmakingPanel, 1f, 1f);
        alpha.delay = 0f;
        // The scene reloads only after the fade-in finishes. Disconnect runs right away, during
        // the fade.
        alpha.SetOnFinished(RestartMatchmakingScreen);
        Disconnect();
        
    }

    void RestartMatchmakingScreen()
    {
        Debug.Log("RELOADING GAMEPLAY SCENE");
        SceneManager.LoadScene("Gameplay");
    }
    // Unity calls Update() every frame.
    public virtual void Update()
    {
        // this is called, when the user returns to the demo scene. when we are not connected and not connecting (e.g. AutoConnect), we should connect
        if (ConnectInUpdate && AutoConnect && !PhotonNetwork.connected)
        {
            Debug.Log("Update() was called by Unity. Scene is loaded. Let's connect to the Photon Master Server. Calling: PhotonNetwork.ConnectUsingSettings();");

            // Cleared first so the connect request is sent only once, even if the connection is
            // still pending on later frames.
            ConnectInUpdate = false;
            // Clients whose Version differs are kept apart. The game version string is built as
            // e.g. "1.BATL".
            PhotonNetwork.ConnectUsingSettings(Version + "." + "BATL");
        }
    }

    // Below, we implement some callbacks of PUN.
    // You can find more information about implementing interfaces in the Scripting Reference and on the PUN pages.
    // http://photonengine.com/photon-unity-networking/docs

    public virtual void OnConnectedToMaster()
    {
        Debug.Log("OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room. Calling: PhotonNetwork.JoinRandomRoom();");
        popup.SetTexts(Localization.Get("matchmaking_found"), Localization.Get("match_cancel"));
        fightButton.isEnabled = true;
    }

    public virtual void OnJoinedLobby()
    {
        Debug.Log("OnJoinedLobby(). This client is connected and does get a room-list, which gets stored as PhotonNetwork.GetRoomList(). This script now calls: PhotonNetwork.JoinRandomRoom();");
        popup.SetTexts("Procurando oponente...", Localization.Get("match_cancel"));
        fightButton.isEnabled = true;
    }

    // the following methods are implemented to give you some context. re-implement them as needed.

    public virtual void OnPhotonRandomJoinFailed()
    {
        Debug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one. Calling: PhotonNetwork.CreateRoom(null, new RoomOptions() {maxPlayers = 4}, null);");
    }

    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        popup.gameObject.SetActive(true);
        popup.Warning(onConnectionFailed, cause.ToString(), "Ok");
        popup.ToggleButton(true);
    }

    public void OnJoinedRoom()
    {
        // Shows one of the random messages, keys 1 to 8, since Random.Range with ints leaves out
        // its upper bound.
        popup.Warning(onPopupCanceled, Localization.Get("matchmaking_" + Random.Range(1, 9).ToString()), Localization.Get("match_cancel"));
        tableController.gameMode = GameMode.RANKED;
        popup.ToggleButton(true);
        GameObject guild = PhotonNetwork.Instantiate("GuildPlayer", new Vector3(0f, 0f, 0f), Quaternion.identity, 0);
        guild.GetComponent<GuildPlayer>().OnlinePlayerAllocation();
        waitingInRoom = true;
        StartCoroutine("TextCountDown");
        // Both coroutines stop when waitingInRoom goes false, whether because a match was found or
        // because the computer took over, or when the search is cancelled.
        StartCoroutine("IACountdown");
    }

    public void OnConnectionFailed()
    {
        SceneManager.LoadScene("MainScreen");
    }

    IEnumerator TextCountDown()
    {
        while (waitingInRoom)
        {
            popup.SetBodyText(Localization.Get("matchmaking_" + Random.Range(1, 9).ToString()));
            yield return new WaitForSecondsRealtime(3f);
        }
    }

    IEnumerator IACountdown()
    {
        while (waitingInRoom)
        {
            if (timeCount <= 0)
            {
                // The room is closed before the computer opponent is created, so a late human
                // cannot join as a third player.
                waitingInRoom = false;
                if (PhotonNetwork.room != null)
                {
                    PhotonNetwork.room.IsOpen = false;
                }
                StartIA();
                timeCount = timeToFindOponent;
                break;
            }
            yield return new WaitForSecondsRealtime(1f);
            timeCount -= 1;
        }
    }

    public void StartIA()
    {
        int playerRankLevel = LocalGameData.RankingData.Ranking;
        GameObject iaInstance = null;
        // Rank below 10 gives Easy, 10 to 30 gives Medium, above 30 gives Hard. Each rank matches
        // exactly one band.
        if (playerRankLevel < 10)
        {

            iaInstance = Instantiate(Resources.Load("IA_Player_Easy", typeof(GameObject))) as GameObject;
        }
        if (playerRankLevel >= 10 && playerRankLevel <= 30)
        {
            iaInstance = Instantiate(Resources.Load("IA_Player_Medium", typeof(GameObject))) as GameObject;
        }
        if (playerRankLevel > 30)
        {
            iaInstance = Instantiate(Resources.Load("IA_Player_Hard", typeof(GameObject))) as GameObject;
        }
        // Moved far off-screen, since only its components are needed.
        iaInstance.transform.position = new Vector3(0, 10000, 10000);
        waitingInRoom = false;
    }

    public void StartTutorialIA()
    {
        tableController.gameMode = GameMode.TRAINING;
        popup.ToggleButton(true);
        GameObject guild = PhotonNetwork.Instantiate("GuildPlayer", new Vector3(0f, 0f, 0f), Quaternion.identity, 0);
        guild.GetComponent<GuildPlayer>().OnlinePlayerAllocation();
        Debug.Log("Starting Tutorial IA");
        GameObject iaInstance = Instantiate(Resources.Load("IA_Player_Tutorial", typeof(GameObject))) as GameObject;
        iaInstance.transform.position = new Vector3(0, 10000, 10000);
        waitingInRoom = false;
    }

}
