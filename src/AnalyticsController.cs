/*
 * Turns game events into named analytics events through static FirebaseAnalytics calls. Each Track
 * method maps its argument (an enum, a string or an id) onto one of the private event-name
 * constants and logs it, some with a single parameter dictionary. Analytics is configured and
 * enabled in Awake, and the methods share no state beyond those constants.
 */
using System.Collections.Generic;
using com.zaltelio.standards;

public class AnalyticsController : Singleton<AnalyticsController>
{
	/// <summary>
	/// Each constant's value is the exact event name sent, so changing a value changes the event
	/// name that gets logged.
	/// </summary>
	private const string STARTED_GAME = "STARTED_GAME";
	private const string OPENED_STORE = "OPENED_STORE";
	private const string WATCHED_VIDEO = "WATCHED_VIDEO";
	private const string COMPLETED_DAILY_QUESTS = "COMPLETED_DAILY_QUESTS";

	private const string UNLOCKED_FORGE = "UNLOCKED_FORGE";
	private const string HIRED_HERO = "HIRED_HERO";
	private const string DESTROYED_CARDS = "DESTROYED_CARDS";

	/// <summary>
	/// The logged name is LOGIN_GOOGLEPLAY, not the constant's name.
	/// </summary>
	private const string LOGIN_GOOGLE = "LOGIN_GOOGLEPLAY";
	private const string LOGIN_FB = "LOGIN_FB";

	private const string PLAYER_GENDER_MALE = "PLAYER_GENDER_MALE";
	private const string PLAYER_GENDER_FEMALE = "PLAYER_GENDER_FEMALE";
	private const string PLAYER_GENDER_UNKNOWN = "PLAYER_GENDER_UNKNOWN";

	private const string TUTORIAL_COMPLETED = "TUTORIAL_COMPLETED";
	private const string TUTORIAL_COMPLETE_PART = "TUTORIAL_COMPLETE_PART";
	private const string TUTORIAL_COMPLETE_ALL = "TUTORIAL_COMPLETE_ALL";

	private const string FORGED_FREE = "FORGED_FREE";
	private const string FORGED_GOLD = "FORGED_GOLD";
	private const string FORGED_VIDEO = "FORGED_VIDEO";
	private const string FORGED_DIAMOND = "FORGED_DIAMOND";

	private const string SELECTED_FACTION_YELLOW = "SELECTED_FACTION_YELLOW";
	private const string SELECTED_FACTION_RED = "SELECTED_FACTION_RED";
	private const string SELECTED_FACTION_GREEN = "SELECTED_FACTION_GREEN";
	private const string SELECTED_FACTION_PURPLE = "SELECTED_FACTION_PURPLE";
	private const string SELECTED_FACTION_BLUE = "SELECTED_FACTION_BLUE";
	private const string SELECTED_FACTION_NEUTRAL = "SELECTED_FACTION_NEUTRAL";

	private const string MATCH_RESULT_DRAW = "MATCH_RESULT_DRAW";
	private const string MATCH_RESULT_VICTORY = "MATCH_RESULT_VICTORY";
	private const string MATCH_RESULT_DEFEAT = "MATCH_RESULT_DEFEAT";
	private const string MATCH_RESULT_TIMEOUT = "MATCH_RESULT_TIMEOUT";
	private const string MATCH_OPPONENT_HUMAN = "MATCH_OPPONENT_HUMAN";
	private const string MATCH_OPPONENT_AI = "MATCH_OPPONENT_AI";

	private const string CARAVAN_REFRESH_VIDEO = "CARAVAN_REFRESH_VIDEO";
	private const string CARAVAN_REFRESH_DIAMONDS = "CARAVAN_REFRESH_DIAMONDS";

	/// <summary>
	/// Maps one to one onto the FORGED_ constants in TrackForgeCurrency.
	/// </summary>
	public enum ForgedType { FREE, GOLD, VIDEO, DIAMOND }

	/// <summary>
	/// Turns analytics on and sets the minimum session duration and the session timeout; the values
	/// are passed straight to FirebaseAnalytics.
	/// </summary>
	void Awake()
	{
		FirebaseAnalytics.Init();
		FirebaseAnalytics.SetEnabled(true);
		FirebaseAnalytics.SetMinimumSessionDuration(5000);
		FirebaseAnalytics.SetSessionTimeoutDuration(1800000);
	}



	/// <summary>
	/// Login stuff
	/// </summary>

	public void TrackLoginFB()
	{
		FirebaseAnalytics.LogEvent(LOGIN_FB);
	}

	public void TrackLoginGP()
	{
		FirebaseAnalytics.LogEvent(LOGIN_GOOGLE);
	}



	public void TrackStartGame()
	{
		FirebaseAnalytics.LogEvent(STARTED_GAME);
	}



	public void TrackOpenStore()
	{
		FirebaseAnalytics.LogEvent(OPENED_STORE);
	}



	public void TrackWatchVideoReward()
	{
		FirebaseAnalytics.LogEvent(WATCHED_VIDEO);
	}



	public void TrackDailyQuests()
	{
		FirebaseAnalytics.LogEvent(COMPLETED_DAILY_QUESTS);
	}



	/// <summary>
	/// Matching is exact and case-sensitive. "male" and "female" get their own events, while
	/// anything else, such as "Male", logs PLAYER_GENDER_UNKNOWN. A null argument throws on the
	/// Equals call.
	/// </summary>
	public void TrackPlayerGender(string _gender)
	{
		if(_gender.Equals("male"))
		{
			FirebaseAnalytics.LogEvent(PLAYER_GENDER_MALE);
		}
		else if(_gender.Equals("female"))
		{
			FirebaseAnalytics.LogEvent(PLAYER_GENDER_FEMALE);
		}
		else
		{
			FirebaseAnalytics.LogEvent(PLAYER_GENDER_UNKNOWN);
		}
	}



	public void TrackTutorial()
	{
		FirebaseAnalytics.LogEvent(TUTORIAL_COMPLETED);
	}



	/// <summary>
	/// All four ForgedType values have a case, so every call logs exactly one event.
	/// </summary>
	public void TrackForgeCurrency(ForgedType _forgedType)
	{
		switch(_forgedType)
		{
			case ForgedType.FREE:
				FirebaseAnalytics.LogEvent(FORGED_FREE);
				break;

			case ForgedType.GOLD:
				FirebaseAnalytics.LogEvent(FORGED_GOLD);
				break;

			case ForgedType.VIDEO:
				FirebaseAnalytics.LogEvent(FORGED_VIDEO);
				break;

			case ForgedType.DIAMOND:
				FirebaseAnalytics.LogEvent(FORGED_DIAMOND);
				break;
		}
	}



	/// <summary>
	/// Faction values outside the six listed cases fall through the switch and log nothing.
	/// </summary>
	public void TrackSelectFaction(Faction _faction)
	{
		switch(_faction)
		{
			case Faction.YELLOW:
				FirebaseAnalytics.LogEvent(SELECTED_FACTION_YELLOW);
				break;
				
			case Faction.RED:
				FirebaseAnalytics.LogEvent(SELECTED_FACTION_RED);
				break;
				
			case Faction.GREEN:
				FirebaseAnalytics.LogEvent(SELECTED_FACTION_GREEN);
				break;

			case Faction.PURPLE:
				FirebaseAnalytics.LogEvent(SELECTED_FACTION_PURPLE);
				break;
				
			case Faction.BLUE:
				FirebaseAnalytics.LogEvent(SELECTED_FACTION_BLUE);
				break;
				
			case Faction.NEUTRAL:
				FirebaseAnalytics.LogEvent(SELECTED_FACTION_NEUTRAL);
				break;
		}
	}



	/// <summary>
	/// Only Draw, Victory, Defeat and Timeout are logged; any other MatchResult hits the empty
	/// default and nothing is sent.
	/// </summary>
	public void TrackMatchResult(MatchResult _matchResult)
	{
		switch(_matchResult)
		{
			case MatchResult.Draw:
				FirebaseAnalytics.LogEvent(MATCH_RESULT_DRAW);
				break;

			case MatchResult.Victory:
				FirebaseAnalytics.LogEvent(MATCH_RESULT_VICTORY);
				break;

			case MatchResult.Defeat:
				FirebaseAnalytics.LogEvent(MATCH_RESULT_DEFEAT);
				break;

			case MatchResult.Timeout:
				FirebaseAnalytics.LogEvent(MATCH_RESULT_TIMEOUT);
				break;
				
			default:
				break;
		}
	}

	/// <summary>
	/// Sends one event with a single Forge parameter holding the given number.
	/// </summary>
	public void TrackUnlockForge(int _forge)
	{
		Dictionary<string, object> _parameters = new Dictionary<string, object>();
		
		_parameters.Add("Forge", _forge);
		
		FirebaseAnalytics.LogEvent(UNLOCKED_FORGE, _parameters);
	}



	/// <summary>
	/// Only the exact string "Human" counts as a human opponent. Every other value, including
	/// "human", is logged as AI, and null throws.
	/// </summary>
	public void TrackMatchAgainst(string _opponent)
	{
		if(_opponent.Equals("Human"))
		{
			FirebaseAnalytics.LogEvent(MATCH_OPPONENT_HUMAN);
		}
		else
		{
			FirebaseAnalytics.LogEvent(MATCH_OPPONENT_AI);
		}
	}



	/// <summary>
	/// Reports the hero by the first entry of its localization key rather than by id: for id 7 the
	/// key is char7_name. If the key is missing, the Hero parameter is an empty string. An entry
	/// whose array is empty would throw on index 0.
	/// </summary>
	public void TrackHireHero(int _heroID)
	{
		string[] _heroNames;
		string _heroName = string.Empty;
		
		if(Localization.dictionary.TryGetValue("char" + _heroID + "_name", out _heroNames))
		{
			_heroName = _heroNames[0];
		}
		
		Dictionary<string, object> _parameters = new Dictionary<string, object>();
		
		_parameters.Add("Hero", _heroName);
		
		FirebaseAnalytics.LogEvent(HIRED_HERO, _parameters);
	}



	/// <summary>
	/// Logs the card id under the parameter key "Card ID", space included.
	/// </summary>
	public void TrackDestroyCards(int _cardID)
	{
		Dictionary<string, object> _parameters = new Dictionary<string, object>();
		
		_parameters.Add("Card ID", _cardID);
		
		FirebaseAnalytics.LogEvent(DESTROYED_CARDS, _parameters);
	}


	public void TrackCaravanRefreshWithVideo()
	{
		FirebaseAnalytics.LogEvent(CARAVAN_REFRESH_VIDEO);
	}

	public void TrackCaravanRefreshWithDiamonds()
	{
		FirebaseAnalytics.LogEvent(CARAVAN_REFRESH_DIAMONDS);
	}
}
