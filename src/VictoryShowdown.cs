/*
 * Runs the end-of-match screens. StartVictory, StartDefeat and StartDraw show their panel, and
 * victory and defeat also credit a gold reward and play a coin animation out of the chest.
 * goldReward holds the last reward so a watched ad can pay it once more. CloseMatch hides the
 * panels, returns to matchmaking and frees memory. The duel and timeout labels fade and scale in,
 * then reset themselves when the fade ends.
 */
using System;
using System.Collections;
using UnityEngine;
using com.zaltelio.standards;

public class VictoryShowdown : MonoBehaviour
{
	[SerializeField] private UISprite spriteChest;
	[SerializeField] private Transform[] coins;
	[SerializeField] private Transform coinsTarget;
	[SerializeField] private UILabel[] labelsCoin;
	[SerializeField] private GameObject[] adButtons;

	public GameObject victory;

	public GameObject defeat;
	
	public GameObject draw;
	
	public GameObject opponentLeftWarning;
	
	public GameObject prematch;
	
	public GameObject duelLabel;

	public GameObject timeoutLabel;

	public SimpleMatchMaker matchmaking;

	public Action onGameClosed;

	private int goldReward;

	/// <summary>
	/// Draw pays no gold, and only the master client logs it, unlike victory and defeat, which
	/// every client logs for itself.
	/// </summary>
	public void StartDraw()
	{
		draw.SetActive(true);
		
		if(opponentLeftWarning.activeInHierarchy)
		{
			opponentLeftWarning.SetActive(false);
		}

		if(PhotonNetwork.isMasterClient)
		{
			AnalyticsController.Instance.TrackMatchResult(MatchResult.Draw);
		}
	}

	/// <summary>
	/// Achievement progress steps by 1 toward 100 or 500 once MatchesWon has reached those counts,
	/// and the leaderboard gets the MatchesWon total. Victory pays 20 gold.
	/// </summary>
	public void StartVictory()
	{
		GamePlatform.UnlockAchievement("ACHIEVEMENT_ID_LITTLE_DOMINATOR");

		if(LocalGameData.RankingData.MatchesWon >= 100)
		{
			GamePlatform.AddAchievementProgress("ACHIEVEMENT_ID_MASTER_DOMINATOR", 1, 100);
		}

		if(LocalGameData.RankingData.MatchesWon >= 500)
		{
			GamePlatform.AddAchievementProgress("ACHIEVEMENT_ID_DIRTY_DOMINATOR", 1, 500);
		}

		GamePlatform.SubmitScore("LEADERBOARD_ID_GREAT_DOMINATORS", LocalGameData.RankingData.MatchesWon);
		
		victory.SetActive(true);

		goldReward = 20;
		LocalGameData.CurrencyData.AddGold(goldReward);
		StartCoroutine(CoinsAnim(goldReward));

		SoundManager.Instance.PlayVictoryMusic();
		
		if(opponentLeftWarning.activeInHierarchy)
		{
			opponentLeftWarning.SetActive(false);
		}
		
		AnalyticsController.Instance.TrackMatchResult(MatchResult.Victory);
	}
	
	public void OpponentLeft()
	{
		opponentLeftWarning.SetActive(true);
		
		if(prematch.activeInHierarchy)
		{
			prematch.SetActive(false);
		}
	}

	public void StartDefeat()
	{	
		defeat.SetActive(true);

		// Defeat pays 10 gold; goldReward keeps it for WatchedVideo.
		goldReward = 10;
		LocalGameData.CurrencyData.AddGold(goldReward);
		StartCoroutine(CoinsAnim(goldReward));

		SoundManager.Instance.PlayDefeatMusic();
		
		if(opponentLeftWarning.activeInHierarchy)
		{
			opponentLeftWarning.SetActive(false);
		}
		
		AnalyticsController.Instance.TrackMatchResult(MatchResult.Defeat);
	}

	/// <summary>
	/// Inactive panels are left alone. The forced GC and the unloading of unused assets run last,
	/// after the close callback.
	/// </summary>
	public void CloseMatch()
	{
		if(victory.activeInHierarchy)
		{	
			victory.SetActive(false);
		}
		
		if(defeat.activeInHierarchy)
		{
			defeat.SetActive(false);
		}

		if(draw.activeInHierarchy)
		{
			draw.SetActive(false);
		}

		if(matchmaking != null)
		{
			matchmaking.ReturnToMatchmaking();
		}

		if(onGameClosed != null)
		{
			onGameClosed();
		}

		GC.Collect();
		Resources.UnloadUnusedAssets();
	}
	
	public void StartDuel()
	{
		duelLabel.SetActive(true);
		
		TweenAlpha _tweenAlpha = TweenAlpha.Begin(duelLabel, 1.2f, 1, 0);
		TweenScale.Begin(duelLabel, 0.8f, Vector3.one);
		
		_tweenAlpha.AddOnFinished(this.DisableDuelLabel);
	}
	
	public void StartTimeout()
	{
		timeoutLabel.SetActive(true);
		
		TweenAlpha _tweenAlpha = TweenAlpha.Begin(timeoutLabel, 1.2f, 1, 0);
		TweenScale.Begin(timeoutLabel, 0.8f, Vector3.one);
		_tweenAlpha.AddOnFinished(this.DisableTimeoutLabel);

		if (PhotonNetwork.isMasterClient)
		{
			AnalyticsController.Instance.TrackMatchResult(MatchResult.Timeout);
		}
	}

	/// <summary>
	/// Alpha and scale are zeroed before the label is hidden, so the next StartTimeout scale tween
	/// grows it from a collapsed state.
	/// </summary>
	void DisableTimeoutLabel()
	{
		UILabel _label = timeoutLabel.GetComponent<UILabel>();
		_label.alpha = 0;
		_label.transform.localScale = Vector3.zero;
		_label.gameObject.SetActive(false);
	}
	
	void DisableDuelLabel()
	{
		UILabel _label = duelLabel.GetComponent<UILabel>();
		_label.alpha = 0;
		_label.transform.localScale = Vector3.zero;
		_label.gameObject.SetActive(false);
	}

	public void WatchAd()
	{
		AdsController.Instance.WatchRewardedVideo(() => {
			WatchedVideo();
		});
	}

	/// <summary>
	/// Pays goldReward a second time and shows the doubled total: after a victory, 20 more gold is
	/// added and the labels read 40. The ad buttons are hidden so they cannot be pressed again.
	/// </summary>
	void WatchedVideo()
	{
		foreach(GameObject _button in adButtons)
		{
			_button.SetActive(false);
		}

		LocalGameData.CurrencyData.AddGold(goldReward);
		StartCoroutine(CoinsAnim(goldReward * 2));
	}

	/// <summary>
	/// Needs at least 10 entries in coins. Each coin starts at the chest and drifts to a random
	/// nearby point. From half a second on, the coins fly to coinsTarget one every 0.1 s.
	/// </summary>
	IEnumerator CoinsAnim(int coinReward)
	{
		float _randX = 0;
		
		float _randY = 0;
		
		int _index = 0;

		float _newScale = 0.1f;
		
		Vector3 _prePos = Vector3.zero;
		
		spriteChest.spriteName = "bauAberto";
		
		for(int i = 0; i < 10; i++)
		{
			coins[i].gameObject.SetActive(true);
			
			coins[i].position = spriteChest.transform.position;
			
			_randX = UnityEngine.Random.Range(-0.2f, 0.2f);
			
			_randY = UnityEngine.Random.Range(0.1f, 0.5f);
			
			_prePos = coins[i].position + new Vector3(_randX,_randY,0);
			
			iTween.MoveTo(coins[i].gameObject, iTween.Hash("position", _prePos, "time", 2f, "easetype", "easeOutCirc"));
		}
		
		yield return new WaitForSeconds(0.5f);
		
		while(_index < 10)
		{
			iTween.MoveTo(coins[_index].gameObject, iTween.Hash("position", coinsTarget.position, "time", 0.75f, "easetype", "easeInBack"));
			
			_index++;
			
			// The modulo is always 0, so this runs for every coin. _newScale flips 0, 0.1, 0 and
			// so on, giving chest scales 1.1, 1.0, 1.1 as a pulse.
			if(_index % 1 == 0)
			{
				_newScale = 0.1f - _newScale;
				TweenScale.Begin(spriteChest.gameObject, 0.09f, new Vector3(1.1f - _newScale, 1.1f - _newScale, 1.1f - _newScale));
			}
			
			yield return new WaitForSeconds(0.1f);
		}
		
		// The labels show coinReward, which WatchedVideo passes as twice the reward.
		foreach(UILabel label in labelsCoin)
		{
			label.text = coinReward.ToString();
		}
		
		yield return new WaitForSeconds(1f);
		
		for(int i=0; i < coins.Length; i++)
		{
			coins[i].gameObject.SetActive(false);
		}
	}
}
