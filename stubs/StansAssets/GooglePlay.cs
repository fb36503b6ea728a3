// Stands in for Stan's Assets Google Play sign-in, leaderboards and achievements (GooglePlayConnection,
// GooglePlayManager, GP_* results, GPConnectionState...): Connect signs in a local player on the next
// frame; submitted scores and unlocked achievements are kept and their events raised.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTING,
    STATE_CONNECTED
}

public enum GP_ConnectionResultCode
{
    SUCCESS,
    SIGN_IN_FAILED
}

public enum GPBoardTimeSpan
{
    TODAY,
    WEEK,
    ALL_TIME
}

public enum GPCollectionType
{
    GLOBAL,
    FRIENDS
}

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;

    public bool IsSuccess
    {
        get { return code == GP_ConnectionResultCode.SUCCESS; }
    }
}

public class GooglePlayResult
{
    public bool isSuccess = true;
    public string message = "SUCCESS";
}

public class GP_AchievementResult : GooglePlayResult
{
    public string achievementId;
}

public class GP_LeaderboardResult : GooglePlayResult
{
    public GPLeaderBoard Leaderboard;
}

public class GPScore
{
    public long LongScore;
}

public class GPLeaderBoard
{
    public string Id;
    public GPScore PlayerScore = new GPScore();

    // One local player, so every time span and collection holds the same best score.
    public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection)
    {
        return PlayerScore;
    }
}

public class GooglePlayerTemplate
{
    public string name;
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    private static GooglePlayConnection connected;

    public static event Action ActionPlayerConnected;
    public static event Action ActionPlayerDisconnected;
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    private GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

    public static GPConnectionState State
    {
        get { return connected == null ? GPConnectionState.STATE_DISCONNECTED : connected.state; }
    }

    /// <summary>
    /// Sign-in always succeeds one frame later, and ActionPlayerDisconnected is never raised. In
    /// Google Play, sign-in can fail or be cancelled.
    /// </summary>
    public void Connect()
    {
        if (state != GPConnectionState.STATE_DISCONNECTED)
        {
            return;
        }
        connected = this;
        state = GPConnectionState.STATE_CONNECTING;
        EngineHost.NextFrame(() =>
        {
            state = GPConnectionState.STATE_CONNECTED;
            if (ActionPlayerConnected != null)
            {
                ActionPlayerConnected();
            }
            if (ActionConnectionResultReceived != null)
            {
                ActionConnectionResultReceived(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.SUCCESS });
            }
        });
    }
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    public static event Action<GP_AchievementResult> ActionAchievementUpdated;
    public static event Action<GP_LeaderboardResult> ActionScoreSubmited;
    public static event Action<GooglePlayResult> ActionScoresListLoaded;

    public GooglePlayerTemplate player = new GooglePlayerTemplate { name = "Local Player" };
    public string currentAccount = "local.player@localhost";

    // Unlocked achievements hold -1; incremental ones hold their steps so far.
    private Dictionary<string, int> achievements = new Dictionary<string, int>();
    private Dictionary<string, GPLeaderBoard> leaderboards = new Dictionary<string, GPLeaderBoard>();

    public GPLeaderBoard GetLeaderBoard(string leaderboardId)
    {
        GPLeaderBoard board;
        leaderboards.TryGetValue(leaderboardId, out board);
        return board;
    }

    public bool IsAchievementUnlocked(string achievementId)
    {
        int steps;
        return achievements.TryGetValue(achievementId, out steps) && steps < 0;
    }

    public void ShowLeaderBoardsUI()
    {
        // This only logs. The plugin opens Google Play's own screen here, and the same holds for
        // the two Show methods below.
        Debug.Log("GooglePlayManager.ShowLeaderBoardsUI");
    }

    public void ShowLeaderBoardById(string leaderboardId)
    {
        Debug.Log("GooglePlayManager.ShowLeaderBoardById " + leaderboardId);
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("GooglePlayManager.ShowAchievementsUI");
    }

    public void UnlockAchievementById(string achievementId)
    {
        achievements[achievementId] = -1;
        AchievementUpdated(achievementId);
    }

    public void IncrementAchievementById(string achievementId, int steps)
    {
        int current;
        achievements.TryGetValue(achievementId, out current);
        // Steps only add up and never unlock the achievement. Google Play unlocks an incremental
        // achievement once its total steps are reached.
        if (current >= 0)
        {
            achievements[achievementId] = current + steps;
        }
        AchievementUpdated(achievementId);
    }

    public void SubmitScoreById(string leaderboardId, long score)
    {
        GPLeaderBoard board = GetLeaderBoard(leaderboardId);
        if (board == null)
        {
            board = new GPLeaderBoard { Id = leaderboardId, PlayerScore = new GPScore { LongScore = score } };
            leaderboards[leaderboardId] = board;
        }
        // The board keeps the player's best score.
        board.PlayerScore.LongScore = Math.Max(board.PlayerScore.LongScore, score);
        EngineHost.NextFrame(() =>
        {
            if (ActionScoreSubmited != null)
            {
                ActionScoreSubmited(new GP_LeaderboardResult { Leaderboard = board });
            }
        });
    }

    private void AchievementUpdated(string achievementId)
    {
        EngineHost.NextFrame(() =>
        {
            if (ActionAchievementUpdated != null)
            {
                ActionAchievementUpdated(new GP_AchievementResult { achievementId = achievementId });
            }
        });
    }
}
