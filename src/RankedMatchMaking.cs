/*
 * Runs ranked matchmaking in an SQL lobby by searching a rank window around the local player's
 * ranking. Start joins the lobby. Each FindMatch call starts a coroutine that waits for that lobby
 * and then asks for a random two-player room whose C0 property falls within the current window.
 * Each failed join counts as a retry, and after too many retries the search moves to the next
 * entry of rankRanges. Once every range has been tried, the component creates its own room and
 * exposes C0 to the lobby.
 */
using System.Collections;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RankedMatchMaking : MonoBehaviour
{
    public Vector2[] rankRanges;
    private int sameRangeTry;
    private int rangeIndex;
    private TypedLobby sqlLobby;
    public int numberOfTriesInSameRange = 2;
    public float tryDelay = 0.25f;

    public void FindMatch()
    {
        StartCoroutine(FindRankedMatch());
    }

    private void Start()
    {
        sqlLobby = new TypedLobby("rankedLobby", LobbyType.SqlLobby);
        PhotonNetwork.JoinLobby(sqlLobby);
    }

    private IEnumerator FindRankedMatch()
    {
        if (sameRangeTry != 0 && rangeIndex != 0)
        {
            yield return new WaitForSeconds(tryDelay);
        }

        // The offsets are added to the ranking: a ranking of 1000 with the range (-50, 50) gives
        // "C0 BETWEEN 950 AND 1050".
        int minRank = LocalGameData.RankingData.Ranking + (int)rankRanges[rangeIndex].x;
        int maxRank = LocalGameData.RankingData.Ranking + (int)rankRanges[rangeIndex].y;
        string query = string.Format("C0 BETWEEN {0} AND {1}", minRank.ToString(), maxRank.ToString());

        while (!ReferenceEquals(PhotonNetwork.lobby, sqlLobby))
        {
            yield return new WaitForSeconds(0.2f);
        }

        PhotonNetwork.JoinRandomRoom(null, 2, MatchmakingMode.RandomMatching, sqlLobby, query, null);
        Debug.Log("Trying to find: " + query);
    }

    public void AbortMatchMaking()
    {
        rangeIndex = 0;
    }

    public virtual void OnJoinedLobby()
    {
        Debug.Log("JOINED LOBBY " + PhotonNetwork.lobby.Name);
    }

    public virtual void OnPhotonRandomJoinFailed()
    {
        sameRangeTry++;
        // With the default value of 2, each range gets three attempts: counts 1 and 2 retry, and
        // count 3 moves to the next range and resets the count to 0.
        if (sameRangeTry > numberOfTriesInSameRange)
        {
            rangeIndex++;
            sameRangeTry = 0;
        }

        if (rangeIndex >= rankRanges.Length)
        {
            RoomOptions roomOptions = new RoomOptions();
            roomOptions.MaxPlayers = 2;
            Hashtable properties = new Hashtable();
            properties.Add("C0", LocalGameData.RankingData.Ranking);
            roomOptions.CustomRoomProperties = properties;
            roomOptions.CustomRoomPropertiesForLobby = new string[] { "C0" };
            PhotonNetwork.CreateRoom("Ranked_" + LocalGameData.PersonalData.GuildName + Random.Range(0, 99999).ToString(), roomOptions, PhotonNetwork.lobby);
        }
        else
        {
            FindMatch();
        }
    }
}
