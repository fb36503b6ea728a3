// Stands in for the Facebook SDK (Facebook.Unity: FB, ILoginResult, IGraphResult, HttpMethod):
// Init completes on the next frame, login ends logged in as one local player with an access token,
// and FB.API answers "me?fields=..." with that player's fields.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public class AccessToken
    {
        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        public AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }

    public interface ILoginResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }
    }

    public static class FB
    {
        // The one local player every login signs in as.
        private static readonly Dictionary<string, object> player = new Dictionary<string, object>
        {
            { "id", "100000000000001" },
            { "name", "Local Player" },
            { "first_name", "Local" },
            { "last_name", "Player" },
            { "gender", "unknown" },
            { "email", "local.player@localhost" }
        };

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// authResponse and onHideUnity are ignored here and no network call is made, unlike the
        /// SDK; the callback just runs one frame later.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            EngineHost.NextFrame(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        public static void ActivateApp()
        {
            Debug.Log("FB.ActivateApp");
        }

        /// <summary>
        /// permissions are ignored and no login dialog appears, unlike the SDK. Login succeeds only
        /// if Init has completed.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback = null)
        {
            EngineHost.NextFrame(() =>
            {
                IsLoggedIn = IsInitialized;
                Result result = new Result();
                if (IsLoggedIn)
                {
                    result.AccessToken = new AccessToken("local-token-" + player["id"], (string)player["id"]);
                }
                else
                {
                    result.Error = "FB.Init has not completed";
                }
                if (callback != null)
                {
                    callback(result);
                }
            });
        }

        /// <summary>
        /// method and formData are ignored and nothing is sent over the network, unlike the SDK.
        /// Only the me node is answered, from the local player.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Result result = new Result();
            string[] parts = query.Split('?');
            if (!IsLoggedIn)
            {
                result.Error = "not logged in";
            }
            else if (parts[0] != "me")
            {
                result.Error = "unknown node " + parts[0];
            }
            else
            {
                result.ResultDictionary = new Dictionary<string, object> { { "id", player["id"] } };
                string fields = parts.Length > 1 && parts[1].StartsWith("fields=") ? parts[1].Substring(7) : "name";
                foreach (string field in fields.Split(','))
                {
                    if (player.ContainsKey(field))
                    {
                        result.ResultDictionary[field] = player[field];
                    }
                }
            }
            EngineHost.NextFrame(() =>
            {
                if (callback != null)
                {
                    callback(result);
                }
            });
        }

        private class Result : ILoginResult, IGraphResult
        {
            public AccessToken AccessToken { get; set; }

            public string Error { get; set; }

            public IDictionary<string, object> ResultDictionary { get; set; }
        }
    }
}
