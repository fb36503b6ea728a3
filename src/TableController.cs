/*
 * Runs a match table. Awake numbers each team's slots, finds the MatchFSM and subscribes to hero
 * deaths and the match timeout. AddPlayer seats players in T1Player (the local human) or T2Player
 * and starts the match for the current gameMode once the second seat or an AI is filled. Hero
 * deaths, timeouts and a Photon disconnect all lead to EndGame, which sets EndMatch and ends every
 * slot, and then to a draw or StartVictory. The EndMatch state guards CheckVictory and the
 * disconnect handler so a finished match is not resolved twice.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Game.Backend.DataModels;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using com.zaltelio.standards;

public class TableController : MonoBehaviour {
    bool playersFound;

    #region Test Variables
    public bool IAOpponent;
    #endregion

    public Slot[] t1;
    public Slot[] t2;
    
    #region Player1 Variables
    public GuildPlayer T1Player;
    #endregion

    #region Player2 Variables
    public GuildPlayer T2Player;
    #endregion

    #region Game Scenes Variables
    public VictoryShowdown victoryShowdown;
    public Animator dollyAnimator;
    #endregion

    MatchFSM matchFSM;

    public GameObject[] scenarios;

    bool gameEnded;
    public GameMode gameMode;

    void Awake()
    {
        t1 = TargetManager.GetAllies();
        t2 = TargetManager.GetEnemies();

        for (int i = 0; i < t1.Length; i++)
            t1[i].SlotID = i;

        for (int i = 0; i < t2.Length; i++)
            t2[i].SlotID = i;

        // SetupEvents below needs matchFSM and the slot arrays, so this order matters.
        matchFSM = FindObjectOfType<MatchFSM>();

        SetupEvents();
    }

    void EnableScenario()
    {
        foreach (var go in scenarios)
            go.SetActive(false);

        // Random.Range with ints excludes the max, so any scenario can be picked; scenarios must
        // not be empty.
        scenarios[UnityEngine.Random.Range(0, scenarios.Length)].SetActive(true);
    }

    public virtual void OnPhotonPlayerConnected()
    {
        Debug.Log("Player Connected");
    }

    public void AddPlayer(GuildPlayer player, int tableSlot = -1)
    {
        // tableSlot 1 seats T1Player and any other positive value T2Player; the default -1 or 0
        // seats by ownership instead.
        if (tableSlot > 0)
        {
            if (tableSlot == 1)
                T1Player = player;
            else
                T2Player = player;
        }
        else
        {
            if (player.isMine == true && player.IsHuman == true)
                T1Player = player;
            else
                T2Player = player;
        }

        // RANKED and TRAINING share StartRankedGame; other modes start nothing here.
        if (T2Player == player || player.IsHuman == false)
        {
            switch (gameMode)
            {
                case GameMode.RANKED:
                    StartRankedGame();
                    break;
                case GameMode.TRAINING:
                    StartRankedGame();
                    break;

                case GameMode.SINGLE_PLAYER_CUSTOM_MATCH:
                    StartCustomSinglePlayerMatch();
                    break;
            }
        }
    }

    public GuildPlayer GetEnemyPlayer(bool isHuman = true)
    {
        // Returns T1Player when isHuman is true and T2Player otherwise.
        if (isHuman)
            return T1Player;

        return T2Player;
    }

    protected void StartRankedGame()
    {
        // Only the locally owned player's heroes are set here, plus T2Player's when IAOpponent is
        // on.
        if (T1Player.isMine == true)
        {
            T1Player.SetHeroes();
        }
        else
        {
            T2Player.SetHeroes();
        }

        if (IAOpponent)
        {
            T2Player.SetHeroes();
        }

        EnableScenario();
        
        matchFSM.state = FSMState.Prematch;

        StartCoroutine(AnimateCamera());

        // Only the master client records whether the match is human against human or against AI.
        if (PhotonNetwork.isMasterClient)
        {
            if (T1Player.IsHuman == true && T2Player.IsHuman == true)
                Singleton<AnalyticsController>.Instance.TrackMatchAgainst("Human");
            else
                Singleton<AnalyticsController>.Instance.TrackMatchAgainst("AI");
        }
    }

    IEnumerator AnimateCamera()
    {
        // The camera animation starts 1.5 seconds after the match setup.
        yield return new WaitForSeconds(1.5f);
        dollyAnimator.Play("StartMatchCamera");
    }

    protected void StartCustomSinglePlayerMatch()
    {
        T1Player.SetHeroes();
        // Both players' heroes are set locally, with no scenario change and no analytics.
        T2Player.SetHeroes();

        matchFSM.state = FSMState.Prematch;

        StartCoroutine(AnimateCamera());
    }

    public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // Ignored once the match has ended; otherwise the remaining T1Player wins.
        if (matchFSM.state == FSMState.EndMatch)
            return;

        victoryShowdown.OpponentLeft();
        matchFSM.state = FSMState.EndMatch;

        StartCoroutine(StartVictory(T1Player));
    }

    void CheckVictory()
    {
        if (matchFSM.state == FSMState.EndMatch)
            return;

        int aliveTeam1 = 0;
        int aliveTeam2 = 0;

        for (int i = 0; i < t1.Length; i++)
        {
            if (t1[i].heroController.heroModel.isDead == false)
                aliveTeam1++;
        }

        for (int i = 0; i < t2.Length; i++)
        {
            if (t2[i].heroController.heroModel.isDead == false)
                aliveTeam2++;
        }

        // One hero left per side switches to the Duel state, and the checks below still run.
        if (aliveTeam1 == 1 && aliveTeam2 == 1)
        {
            victoryShowdown.StartDuel();
            matchFSM.state = FSMState.Duel;
        }

        // Both sides empty is a draw; otherwise the side with heroes left wins.
        if (aliveTeam1 <= 0 && aliveTeam2 <= 0)
        {
            DrawGame();
            return;
        }

        if (aliveTeam1 <= 0)
            StartCoroutine(StartVictory(T2Player));

        if (aliveTeam2 <= 0)
            StartCoroutine(StartVictory(T1Player));
    }

    void DrawGame()
    {
        EndGame();
        victoryShowdown.StartDraw();
    }

    IEnumerator StartVictory(GuildPlayer player)
    {
        EndGame();

        if (player != null)
        {
            if (PhotonNetwork.isMasterClient == true && LocalGameData.GeneralData.FirstPlay == false)
            {
                // The result is reported from T1Player's side: "victory" when T1Player won,
                // "defeat" otherwise; it is skipped on first play and on non-master clients.
                string result = player == T1Player ? "victory" : "defeat";

                new LogEventRequest()
                    .SetEventKey("SEND_BATTLE_RESULT")
                    .SetEventAttribute("player_1", T1Player.UserID)
                    .SetEventAttribute("result", result)
                    .SetEventAttribute("player_2", T2Player.UserID)
                    .Send((x) =>
                    {
                        if (!x.HasErrors)
                        {
                            LocalGameData.RankingData.FromGSData("ranking", x.ScriptData);
                        }
                    });
            }
        }

        // The outcome screen appears two seconds after the match is stopped; a null player gets
        // the defeat screen.
        yield return new WaitForSeconds(2f);

        if (player == T1Player)
        {
            victoryShowdown.StartVictory();
            // Rewards are collected only when T1Player wins.
            GiveRewards();
        }
        else
        {
            victoryShowdown.StartDefeat();
        }
    }

    void GiveRewards()
    {
        new LogEventRequest().SetEventKey("COLLECT_BATTLE_REWARD").Send((x) =>
        {
            if (!x.HasErrors)
            {
                LocalGameData.GeneralData.FromGSData("general", x.ScriptData);
                LocalGameData.CurrencyData.FromGSData("balance", x.ScriptData);
                LocalSaveData.LocalData.CanShowFeedback = true;

                // Daily quest analytics fire only when RewardsWin equals 8 after the refresh.
                if (LocalGameData.GeneralData.RewardsWin == 8)
                {
                    Singleton<AnalyticsController>.Instance.TrackDailyQuests();
                }
            }
        });
    }

    void GameTimeout()
    {
        victoryShowdown.StartTimeout();

        EndGame();

        int aliveTeam1 = 0;
        int aliveTeam2 = 0;

        for (int i = 0; i < t1.Length; i++)
        {
            if (t1[i].heroController.heroModel.isDead == false)
                aliveTeam1++;
        }

        for (int i = 0; i < t2.Length; i++)
        {
            if (t2[i].heroController.heroModel.isDead == false)
                aliveTeam2++;
        }

        // Example: three heroes alive on team 1 and two on team 2 gives T1Player the victory;
        // equal counts draw.
        if (aliveTeam1 == aliveTeam2)
        {
            DrawGame();
            return;
        }

        if (aliveTeam1 > aliveTeam2)
            StartCoroutine(StartVictory(T1Player));
        else
            StartCoroutine(StartVictory(T2Player));
    }

    void EndGame()
    {
        matchFSM.state = FSMState.EndMatch;

        for (int i = 0; i < t1.Length; i++)
        {
            t1[i].EndGame();
        }

        for (int i = 0; i < t2.Length; i++)
        {
            t2[i].EndGame();
        }
    }

    void SetupEvents()
    {
        // Each slot's death event re-counts both teams in CheckVictory.
        matchFSM.onGameTimeout += GameTimeout;

        for (int i = 0; i < t1.Length; i++)
        {
            t1[i].onSlotHeroDead += CheckVictory;
        }

        for (int i = 0; i < t2.Length; i++)
        {
            t2[i].onSlotHeroDead += CheckVictory;
        }
    }

    public void CancelMatch()
    {
        // Clears both seats and the AI flag so AddPlayer starts from an empty table.
        IAOpponent = false;

        if (T1Player != null)
            T1Player = null;

        if (T2Player != null)
            T2Player = null;
    }
}
