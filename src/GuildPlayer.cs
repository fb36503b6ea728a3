/*
 * Networked player seat for a table match, used either by a human client or as a computer
 * opponent. After Photon creates the object, OnlinePlayerAllocation sends a buffered
 * AllocatePlayer RPC that sets name, faction, user id and ranking, and registers the object with
 * the scene's TableController on every client. SetHeroes then runs RpcSetHeroes: on all clients
 * for a human, and only locally for the computer. RpcSetHeroes marks T1 as master, fills heroList
 * if it is empty and spawns one hero view per entry. Each hero view is set up by a coroutine after
 * a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;
using System.Linq;
public class GuildPlayer : Photon.MonoBehaviour
{
    // Sets player as IA
    public bool IsHuman = true;
    //Player Name
    public string playerName = "playername";
    public string UserID;
    //Defines what Heroes this player has
    public Hero[] heroList;
    //Check if this player is master or slave
    public bool isMaster;
    private int testIndex;

    private bool IsLocal;
    // Checks if this instance of GuildPlayer is yours
    public bool isMine;
    //Defines the faction
    public Faction faction;
    public int PhotonID;

    private TableController tableController;

    public int rankingValue;

    private IAModel iaModel;

    void Awake()
    {
        tableController = FindObjectOfType<TableController>();
    }

    /// <summary>
    /// Turns this object into the computer opponent. It must run before OnlinePlayerAllocation,
    /// because the non-human branch there reads iaModel, and IsHuman is only set to false here.
    /// Closing the room keeps a human from joining the match the computer has taken.
    /// </summary>
    public void SetupAsIA(IAModel model)
    {
        PhotonID = 2;
        IsHuman = false;
        isMine = false;
        iaModel = model;
        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.room.IsOpen = false;
        }
        tableController.IAOpponent = true;
    }

    //Check if i'm the owner of this player object and the sync masterclient
    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        // Copied from the view so that copies owned by other clients keep isMine false, and the
        // early return below skips them.
        isMine = photonView.isMine;
        if (!photonView.isMine)
        {
            return;
        }

        // If the owner is alone in the room, the sender (the client that created this object)
        // becomes master client.
        if (PhotonNetwork.otherPlayers.Length == 0)
        {
            PhotonNetwork.SetMasterClient(info.sender);
        }

        // Lets code that only holds the PhotonPlayer reach this GameObject.
        info.sender.TagObject = this.gameObject;
    }

    //Adding player to the table allocation system
    public void OnlinePlayerAllocation(int tableSlot = -1)
    {
        string userID = LocalGameData.GeneralData.UserID;
        // The computer sends a name picked at random from its model's list, where the exclusive
        // upper bound covers every entry, and the faction of its chosen configuration. It still
        // sends the local player's ranking.
        if (!IsHuman)
        {
            userID = "IA Player";
            photonView.RPC("AllocatePlayer", PhotonTargets.AllBuffered, tableSlot, iaModel.playerName[Random.Range(0, iaModel.playerName.Length)], iaModel.configuration[iaModel.randomConfiguration].faction, userID, LocalGameData.RankingData.Ranking);
        }
        else
        {
            // AllBuffered stores the call on the server, so clients that join later also run the
            // allocation for this player.
            photonView.RPC("AllocatePlayer", PhotonTargets.AllBuffered, tableSlot, LocalGameData.PersonalData.PlayerName, LocalGameData.HeroData.ChosenFaction, userID, LocalGameData.RankingData.Ranking);
        }
    }

    [PunRPC]
    protected void AllocatePlayer(int tableSlot, string m_playerName, Faction m_faction, string userID, int ranking)
    {
        playerName = m_playerName;
        faction = m_faction;
        // AddPlayer runs before UserID and rankingValue are assigned, so during that call those
        // fields still hold their earlier values.
        tableController.AddPlayer(this, tableSlot);
        UserID = userID;
        rankingValue = ranking;
    }

    /// <summary>
    /// An override list wins outright. Otherwise a human builds one Hero per selected index:
    /// SelectedIndexes {0, 3} gives heroes with the HeroIDs of AllHeroes[0] and AllHeroes[3]. The
    /// computer copies heroTeam from the first IAModel found in the scene, not from iaModel.
    /// </summary>
    public void SetHeroList(Hero[] overrideList = null)
    {
        if (overrideList != null)
        {
            heroList = overrideList;
            return;
        }
        if (IsHuman)
        {
            heroList = LocalGameData.HeroData.SelectedIndexes.Select(x => new Hero() { heroID = LocalGameData.HeroData.AllHeroes[x].HeroID }).ToArray();
        }
        else
        {
            heroList = FindObjectOfType<IAModel>().heroTeam.ToArray();
        }
    }

    // Defines the player function
    protected void SetAsServer()
    {
        if (tableController == null)
        {
            tableController = FindObjectOfType<TableController>();
        }
        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.room.IsOpen = false;
        }
        // Slot T1 is always the master and T2 the slave, so every client that runs this labels the
        // two seats the same way.
        tableController.T1Player.gameObject.name = "Master Player";
        tableController.T2Player.gameObject.name = "Slave Player";
        tableController.T1Player.isMaster = true;
        tableController.T2Player.isMaster = false;
    }

    /// <summary>
    /// A human broadcasts, so each client runs RpcSetHeroes. The computer object calls it directly
    /// and only on this client.
    /// </summary>
    public void SetHeroes()
    {
        if (IsHuman)
        {
            photonView.RPC("RpcSetHeroes", PhotonTargets.All);
            return;
        }
        this.RpcSetHeroes();
    }

    [PunRPC]
    public void RpcSetHeroes()
    {
        SetAsServer();
        // Only an empty list is refilled, so a list set earlier through an override is kept.
        if (heroList.Length <= 0)
        {
            SetHeroList();
        }
        InstantiateHeroes();
    }

    public void InstantiateHeroes()
    {
        // Every client receives the RPC, but only the owner, or the local computer player, spawns
        // heroes, so each hero is created only once.
        if(isMine || !IsHuman)
        {
            for (int i = 0; i < heroList.Length; i++)
            {
                GameObject heroObject;
                // Inside a room, the view is network-instantiated so other clients get a copy.
                // Offline it is loaded from Resources and instantiated locally.
                if(PhotonNetwork.room != null)
                {
                    heroObject = PhotonNetwork.Instantiate("HeroView", new Vector3(0, 0, 0), Quaternion.identity, 0);
                } else
                {
                    heroObject = Instantiate(Resources.Load("HeroView", typeof(GameObject))) as GameObject;
                }
                HeroModel heroModel = heroObject.GetComponent<HeroModel>();
                HeroController heroController = heroObject.GetComponent<HeroController>();
                heroModel.heroID = heroList[i].HeroID;
                // The slot number is the hero's position in heroList.
                heroModel.SlotID = i;
                StartCoroutine(SetModels(heroModel, heroController, i));
            }
        }
    }

    IEnumerator SetModels(HeroModel model, HeroController controller, int i)
    {
        model.isHuman = this.IsHuman;
        // Waits 0.2 s of scaled game time. After that the slot is assigned first, then the model
        // and appearance are set, and the life bar is refreshed last.
        yield return new WaitForSeconds(0.2f);
        controller.SetHeroToSlot(i, true);
        model.SetHeroModel(heroList[i].HeroID,IsHuman);
        controller.HeroAppearence();
        model.slot.UpdateLifeBar();
    }
}
