/*
 * Signs the player in and loads their saved data. On enable it waits for GameSparks to become
 * available if not yet authenticated, and initialises the Facebook SDK. A successful connection
 * raises OnConnectedToGS and runs device authentication. ConnectWithFacebook instead logs in
 * through Facebook and hands the token to GameSparks. Both routes end in
 * LoadDataFromAuthenticationResponse, which fills LocalGameData, refreshes cached heroes and
 * cards, and reloads metadata; other code polls IsDataLoaded and IsMetadataLoaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Game.Backend.DataModels;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class GameSparksConnection : MonoBehaviour {

	#region events & callbacks
		public event Action OnDeviceAuthenticated;
	public event Action OnConnectedToGS;
	public Action OnFacebookConnected;
	#endregion

	private bool isDataLoaded;
	public bool IsMetadataLoaded { get; private set; }

	private void OnEnable () {
		if (!GS.Authenticated) {
			// The handler is subscribed only when not yet authenticated. OnDisable removes it,
			// which does nothing if it was never added.
			GS.GameSparksAvailable += ConnectToGamesparks;
		}
		if (!FB.IsInitialized) {
			FB.Init();
		}
	}

	private void OnDisable () {
		GS.GameSparksAvailable -= ConnectToGamesparks;
	}

	#region FACEBOOK LOGIN
		public void ConnectWithFacebook () {
		if (!FB.IsInitialized) {
			// Passing FacebookLogin as the init callback makes login wait until the SDK has
			// finished initialising.
			FB.Init (FacebookLogin);
		} else {
			FacebookLogin ();
		}
	}

	private void FacebookLogin () {
		FB.ActivateApp ();
		FB.LogInWithReadPermissions (new string[] { "public_profile", "email", "user_friends" }, GameSparksLogin);
	}

	private void GameSparksLogin (ILoginResult result) {
		// The login result itself is not checked; if the player is not logged in after the dialog,
		// nothing further happens.
		if (FB.IsLoggedIn) {
			new FacebookConnectRequest ().SetAccessToken (result.AccessToken.TokenString).SetDoNotLinkToCurrentPlayer (false).SetSwitchIfPossible (true).Send ((fbauth_response) => {
				if (fbauth_response.HasErrors) {
					// The retry falls back to device authentication, not another Facebook attempt.
					Modals.ShowWarning (() => AuthenticateDevice (), LangKeys.NotAuthenticated, LangKeys.Retry);
				} else {
					LoadDataFromAuthenticationResponse (fbauth_response);
					if (OnFacebookConnected != null)
						OnFacebookConnected ();
				}
			});
			// These Graph calls go out alongside the GameSparks request. NameCallBack and the
			// authentication reply may therefore set PlayerName in either order, and the last one
			// to run wins.
			FB.API ("me?fields=gender", HttpMethod.GET, GenderCallBack);
            FB.API("me?fields=first_name", HttpMethod.GET, NameCallBack);
        }
	}

	private void GenderCallBack (IGraphResult result) {
		if (!string.IsNullOrEmpty (result.Error)) {
			return;
		}
		Debug.Log ("FacebookLogin.GenderCallBack():");
		string gender;
		IDictionary<string, object> rsd = result.ResultDictionary;
		gender = rsd["gender"].ToString ();
		if (gender.Equals ("male") || gender.Equals ("female")) {
			AnalyticsController.Instance.TrackPlayerGender (gender);
		} else {
			AnalyticsController.Instance.TrackPlayerGender ("unknown");
		}
		Debug.Log ("Gender set: " + gender);
	}
    private void NameCallBack(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            return;
        }
        string name;
        IDictionary<string, object> rsd = result.ResultDictionary;
        name = rsd["first_name"].ToString();
        LocalGameData.PersonalData.PlayerName = name;
    }

    #endregion //FACEBOOK LOGIN

    #region GAMESPARKS AUTHENTICATION
    /// <summary>
    /// A failed connection shows a warning whose retry reconnects only if GameSparks is still
    /// unavailable. The next result comes back through this same handler.
    /// </summary>
    private void ConnectToGamesparks(bool connectionResult) {
		if (connectionResult) {
			if (OnConnectedToGS != null)
				OnConnectedToGS ();
			AuthenticateDevice ();
		} else {
			Modals.ShowWarning (() => {
				if (!GS.Available) {
					GS.Reconnect ();
				}
			}, LangKeys.NoConnection, LangKeys.Retry);
		}
	}

	public void AuthenticateDevice () {
		new DeviceAuthenticationRequest ().Send ((response) => {
			if (response.HasErrors) {
				// Retrying repeats the whole device authentication request.
				Modals.ShowWarning (() => AuthenticateDevice (), LangKeys.NotAuthenticated, LangKeys.Retry);
			} else {
				LoadDataFromAuthenticationResponse (response);
			}
		});
	}

	private void LoadDataFromAuthenticationResponse (AuthenticationResponse response) {
		LocalGameData.GeneralData.SetUserID (response.UserId);
		LocalGameData.PersonalData.PlayerName = response.DisplayName;
		if (response.NewPlayer.Value) { //new player
			new LogEventRequest ().SetEventKey ("NEW_PLAYER_CREATE").Send ((x) => {
				if (x.HasErrors) {
					// The retry re-runs this whole method, so the cache and metadata refreshes
					// below are sent again too.
					Modals.ShowWarning (() => LoadDataFromAuthenticationResponse (response), LangKeys.NoConnection, LangKeys.Retry);
					return;
				}
				// For a new player, the balance is read from the top level of ScriptData and the
				// other sections from its nested data object; ranking is not read on this branch.
				LocalGameData.CurrencyData.FromGSData ("balance", x.ScriptData);
				LocalGameData.DeckData.FromGSData ("deck", x.ScriptData.GetGSData ("data"));
				LocalGameData.BlacksmithData.FromGSData ("blacksmith", x.ScriptData.GetGSData ("data"));
				LocalGameData.CaravanData.FromGSData ("caravan", x.ScriptData.GetGSData ("data"));
				LocalGameData.GeneralData.FromGSData ("general", x.ScriptData.GetGSData ("data"));
				LocalGameData.HeroData.FromGSData ("heroes", x.ScriptData.GetGSData ("data"));
				// This flag is set only after every section has parsed.
				isDataLoaded = true;
            });
		} else {
			new LogEventRequest ().SetEventKey ("REQUEST_PLAYER_DATA").SetEventAttribute ("adress", "all").Send ((x) => {
				// On an error the retry loads the data again; until then isDataLoaded stays false.
				if (x.HasErrors) {
					Modals.ShowWarning (() => LoadDataFromAuthenticationResponse (response), LangKeys.NoConnection, LangKeys.Retry);
					return;
				}

                // Here ranking comes from the top level of ScriptData and the rest from data;
                // currency is not read on this branch.
                LocalGameData.RankingData.FromGSData("ranking", x.ScriptData);
                LocalGameData.GeneralData.FromGSData ("general", x.ScriptData.GetGSData ("data"));
				LocalGameData.DeckData.FromGSData ("deck", x.ScriptData.GetGSData ("data"));
				LocalGameData.BlacksmithData.FromGSData ("blacksmith", x.ScriptData.GetGSData ("data"));
				LocalGameData.CaravanData.FromGSData ("caravan", x.ScriptData.GetGSData ("data"));
				LocalGameData.HeroData.FromGSData ("heroes", x.ScriptData.GetGSData ("data"));
				isDataLoaded = true;
			});
		}

		// These refreshes are sent at once, without waiting for the player-data reply above, so
		// their replies can arrive in any order relative to it.
		foreach (var pair in CachedResources.GetCachedHeroes ()) {
			pair.Value.Refresh ();
		}
		foreach (var pair in CachedResources.GetCachedCards ()) {
			pair.Value.Refresh ();
		}

		LocalGameData.MetaData.Refresh (OnMetadataRefresh);
	}

	/// <summary>
	/// Nothing in this class resets IsMetadataLoaded or isDataLoaded, so after a second sign-in
	/// both stay true from the first load.
	/// </summary>
	private void OnMetadataRefresh () {
		IsMetadataLoaded = true;
	}
	#endregion

	public bool IsDataLoaded () {
		return isDataLoaded;
	}
	public bool IsFacebookLoggedIn () {
		return FB.IsLoggedIn;
	}
}
