/*
 * Wraps the Google Play connection and manager singletons behind static calls for sign-in,
 * leaderboards, achievements and scores. Each static method forwards to the shared Instance. Each
 * instance method returns quietly unless the connection state is connected. Start connects
 * automatically when autoInit is set, and OnEnable and OnDisable add and remove the same six
 * plugin handlers, which mostly log. When a connection attempt finishes, GamePlatformInitialized
 * is raised with its success flag.
 */
using SA.Common.Pattern;
using System;
using UnityEngine;

namespace com.zaltelio.standards
{
    public class GamePlatform : Singleton<GamePlatform>
    {
        public string androidClientID;
        public bool autoInit = true;
        /// <summary>
        /// Raised once for each connection result, with true on success and false on failure, so a
        /// subscriber must attach before the result arrives to see it.
        /// </summary>
        public event Action<bool> GamePlatformInitialized;

        public static void Init(string androidClientID)
        {
            Instance.InitGamePlatform(androidClientID);
        }
        
        /// <summary>
        /// Uses the androidClientID set on the instance, just as Start does when autoInit is on.
        /// </summary>
        public static void AutoInit()
        {
            Init(Instance.androidClientID);
        }
        
        public static void ShowLeaderboards()
        {
            Instance.ShowAllLeaderboards();
        }
          
        public static void ShowLeaderboard(string leaderboardID)
        {
            Instance.ShowSpecificLeaderboard(leaderboardID);
        }
        
        public static void ShowAchievements()
        {
            Instance.ShowAllAchievements();
        }
        
        public static void UnlockAchievement(string achievementID)
        {
                Instance.UnlockGameAchievement(achievementID);
        }
        
        public static void AddAchievementProgress(string achievementID, float progress, int androidSteps)
        {
                Instance.AddGameAchievementProgress(achievementID, progress, androidSteps);
        }
        
        public static void SubmitScore(string leaderboardID, long score)
        {
                Instance.SubmitGameScore(leaderboardID, score);
        }

        public static bool isSignedIn()
        {
            return Instance.isUserSignedIn();
        }

        /// <summary>
        /// Only starts the connection; the outcome arrives later through
        /// ActionConnectionResultReceived.
        /// </summary>
        public void InitGamePlatform(string androidClientID)
        {
            Debug.Log("Calling stans GooglePlayConnection.Connect()");
            GooglePlayConnection.Instance.Connect();
        }
       
        public void ShowAllLeaderboards()
        {
            if (!isUserSignedIn()) return;
            
            GooglePlayManager.Instance.ShowLeaderBoardsUI();
        }
        
        public void ShowSpecificLeaderboard(string leaderboardID)
        {
            if (!isUserSignedIn()) return;
            
            GooglePlayManager.Instance.ShowLeaderBoardById(leaderboardID);
        }
        
        public void ShowAllAchievements()
        {
            if (!isUserSignedIn()) return;
            
            GooglePlayManager.Instance.ShowAchievementsUI();
        }
        
        public void UnlockGameAchievement(string achievementID)
        {
            if (!isUserSignedIn()) return;
            
            GooglePlayManager.Instance.UnlockAchievementById(achievementID);
        }
        
        /// <summary>
        /// Sends androidSteps as the step increment for the achievement.
        /// </summary>
        public void AddGameAchievementProgress(string achievementID, float progress, int androidSteps)
        {
            if (!isUserSignedIn()) return;
            
            GooglePlayManager.Instance.IncrementAchievementById(achievementID, androidSteps);
        }

        public void SubmitGameScore(string leaderboardID, long score)
        {
            if (!isUserSignedIn()) return;
            
            GooglePlayManager.Instance.SubmitScoreById(leaderboardID, score);
        }

        /// <summary>
        /// Any state other than STATE_CONNECTED counts as signed out, so calls made before the
        /// connection result arrives do nothing.
        /// </summary>
        private bool isUserSignedIn()
        {
            if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
            {
                return true;
            }

            return false;
        }
         
        private void ActionConnectionResultReceived(GooglePlayConnectionResult result) 
        {
            if (result.IsSuccess)
            {
                Debug.Log("Connected!");
            } 
            else
            {
                Debug.Log("Cnnection failed with code: " + result.code.ToString());
            }

            // The null check skips raising the event when nothing has subscribed.
            if (GamePlatformInitialized != null)
            {
                GamePlatformInitialized(result.IsSuccess);
            }
        }

        private void OnPlayerDisconnected()
        {
            Debug.Log("Player Disconnected"); 
        }


        private void OnPlayerConnected()
        { 
            // Reads the player name and current account from GooglePlayManager for the log line.
            Debug.Log("Player Connected: " + GooglePlayManager.Instance.player.name + "(" + GooglePlayManager.Instance.currentAccount + ")");
        } 

        private void OnAchievementUpdated(GP_AchievementResult result) {
            Debug.Log("Achievment Updated Id: " + result.achievementId + "\n status: " + result.message);
        }
       

        private void OnScoreSubmited(GP_LeaderboardResult result) {
            if(result.isSuccess){
                // On success, also logs the player's all-time global score read back from the
                // result's leaderboard.
                Debug.Log("Score Submited:  " + result.message + " LeaderboardId: " + result.Leaderboard.Id + 
                    " LongScore: " + result.Leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore);
            } else {
                Debug.Log("Score Submit Fail:  " + result.message);
            }
        }

        private void OnScoreUpdated(GooglePlayResult res) {
            Debug.Log("OnScoreUpdated: " + res.message);
        }





        /// <summary>
        /// Unity runs Start after OnEnable, so the handlers are attached before the connection is
        /// requested.
        /// </summary>
        void Start()
        {
            if (autoInit)
            {
                Debug.Log("GamePlatform.Start(): Auto initializing...");
                Init(androidClientID);
            }
        }

        /// <summary>
        /// Every handler added here is removed in OnDisable, so disabling and re-enabling the
        /// component does not attach duplicates.
        /// </summary>
        void OnEnable()
        {
            GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
            GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
            GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
            GooglePlayManager.ActionAchievementUpdated += OnAchievementUpdated;
            GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
            GooglePlayManager.ActionScoresListLoaded += OnScoreUpdated;
        }

        void OnDisable()
        {
            GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
            GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
            GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
            GooglePlayManager.ActionAchievementUpdated -= OnAchievementUpdated;
            GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
            GooglePlayManager.ActionScoresListLoaded -= OnScoreUpdated;
        }
    }
}
