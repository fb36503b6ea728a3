/*
 * Runs the caravan screen: it wires the slot and renew buttons, ticks a one-second timer that
 * shows the remaining time and recomputes the rush price, and asks for a refresh when the time
 * runs out. A click on a slot either claims a chest, which plays the coin animation, or lifts a
 * hero card into the purchase panel. Hiring goes through a gold confirmation and then a server
 * PURCHASE_CARAVAN_SLOT event. Renewing offers a rewarded video or a diamond payment and then
 * sends RUSH_CARAVAN. While the tutorial is active, slot data comes from the model's local arrays
 * instead of CaravanData. StartController, which CaravanModel.Start calls, must run before
 * OnEnable can restart the timer.
 */
using Game.Backend;
using com.zaltelio.standards;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System.Collections;
using System.Linq;
using UnityEngine;

/*! \class CaravanController
 *  \brief Main controller of the Caravan scene.
 */
public class CaravanController : CaravanElement
{
	/// <summary>
	/// Leaderboard that receives the count of distinct owned heroes after each hire the server
	/// confirms.
	/// </summary>
	private const string UniqueHeroesLeaderboardId = "YOUR_UNIQUE_HEROES_LEADERBOARD_ID";

	public TutorialCaravanHandler caravanTutorial;

	[SerializeField]
	private int chestID = 999;
	[SerializeField]
	private UIButton btnRenew;

	/// <summary>
	/// Becomes true half a second after the purchase panel opens, and is cleared on close or hire,
	/// so OnClickClose cannot start ReturnHeroToGrid twice or before the card has moved.
	/// </summary>
	private bool canClose;
	/// <summary>
	/// Slot index stored by ClickedSlot and read later by OnClickHire and HireConfirm, so it has to
	/// stay unchanged between the click and the confirmation.
	/// </summary>
	private int curClickedHero;
	/// <summary>
	/// hasRefreshed stops Refresh from being requested on every tick while the time is negative;
	/// hasStarted lets OnEnable restart the timer only after StartController has wired the buttons.
	/// </summary>
	private bool hasRefreshed, hasStarted;

	/// <summary>
	/// Gets the chest ID.
	/// </summary>
	/// <value>The chest ID.</value>
	public int ChestID
	{
		get { return chestID; }
	}

	#region basic

	private void OnDisable()
	{		
		// Unity's string form of StopCoroutine only stops coroutines that were started by name,
		// which is why both StartCoroutine calls pass "WaitUpdateTime".
		StopCoroutine ("WaitUpdateTime");
	}

	private void OnEnable()
	{
		// StartController begins the timer; it begins again each time the controller is enabled again.
		if (hasStarted)
			StartCoroutine ("WaitUpdateTime");
	}

	private void Start()
	{

	}

	/// <summary>
	/// Prepares the slots, events and the timer of the scene.
	/// </summary>
	public void StartController()
	{
		// Outside the tutorial, the cards are built from the server caravan data and slots that
		// are already bought are greyed out.
		if (!LocalSaveData.TutorialData.IsTutorialActive) {
			manager.view.CreateHeroesCard ();
			manager.view.CheckHiredHeroes ();
		}

		for (var i = 0; i < manager.view.HeroesSlot.Length; i++) {
			// Each slot gets its own delegate with its first parameter bound to the loop index, so
			// ClickedSlot receives the index of the slot that was clicked.
			var slotDelegate = new EventDelegate (this, "ClickedSlot");
			slotDelegate.parameters [0].value = i;
			EventDelegate.Add (manager.view.HeroesSlot [i].onClick, slotDelegate);
		}
		// Set replaces any handlers already on the renew button, unlike the Add used for the
		// slots.
		EventDelegate.Set(btnRenew.onClick, () => {
			OnClickRenew();
		});

		hasStarted = true;
		StartCoroutine ("WaitUpdateTime");
	}

	public IEnumerator WaitUpdateTime()
	{
		// Runs until OnDisable stops it; the first update happens at once, then one follows each
		// second.
		while (true) {
			UpdateTime ();
			yield return new WaitForSeconds (1);
		}
	}

	private void UpdateTime()
	{		
		var t = LocalGameData.CaravanData.RemainingTime;

		// A negative remaining time means the caravan has expired; the label holds at 0:00:00
		// until OnRefresh rebuilds the slots.
		if (t.TotalSeconds < 0) {			
			if (!hasRefreshed) {
				hasRefreshed = true;
				LocalGameData.CaravanData.Refresh (OnRefresh);
			}
			manager.view.TimeText.text = "0:00:00";
		} else {			
			// The price grows with the hours left. For example, 2.5 h at 4 diamonds per hour gives
			// floor(10) = 10. With 10 minutes left at the same rate, it gives floor(0.67) = 0, and
			// the model setter raises that to 1.
			manager.model.RenewDiamondCost = Mathf.FloorToInt((float) t.TotalHours * LocalGameData.MetaData.CaravanRushPricePerHour);

			if (btnRenew.GetComponentInChildren<UILabel> () != null) {
				btnRenew.GetComponentInChildren<UILabel> ().text = manager.model.RenewDiamondCost.ToString();
			}

			// Formats as H:MM:SS, so 1 h 5 min 9 s shows as 1:05:09.
			var time = string.Format ("{0:0}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
			manager.view.TimeText.text = time;
		}
	}

	private void OnRefresh()
	{		
		// Clearing the flag lets the next expiry request another refresh; the new caravan time is
		// then copied into local save data.
		hasRefreshed = false;
		manager.view.CreateHeroesCard ();
		manager.view.CheckHiredHeroes ();
		LocalSaveData.LocalData.CaravanTime = LocalGameData.CaravanData.CaravanTime;
	}
	#endregion

	#region purchase_hero
	private void ClickedSlot(int i)
	{
		curClickedHero = i;
		// The hero ID comes from the tutorial model or from the server slot at the same index.
		var heroID = 0;

		if (LocalSaveData.TutorialData.IsTutorialActive) {
			heroID = manager.model.LocalHeroesStats [i].heroID;
		} else {
			heroID = LocalGameData.CaravanData.caravanSlots [i].HeroID;
		}

		// For a chest in the tutorial, the slot is marked used locally. Otherwise the server is
		// asked to buy it, and only a "chest" result updates caravan and balance data and plays
		// the coins. A response with errors does nothing.
		if (heroID == chestID) {  			
			if (LocalSaveData.TutorialData.IsTutorialActive) {
				manager.model.IsSlotsActive [i] = false;
				Singleton<SoundManager>.Instance.PlayCoinSound (1f);
				manager.view.StartCoroutine (manager.view.CoinsAnim (i));
			} else {
				new LogEventRequest ().SetEventKey ("PURCHASE_CARAVAN_SLOT").SetEventAttribute ("slotIndex", i).Send ((x) => {
					if (x.HasErrors) return;
					var result = x.ScriptData.GetString ("result");
					if (result == "chest") {
						LocalGameData.CaravanData.FromGSData ("caravan", x.ScriptData);
						LocalGameData.CurrencyData.FromGSData ("balance", x.ScriptData);
						Singleton<SoundManager>.Instance.PlayCoinSound (1f);
						manager.view.StartCoroutine (manager.view.CoinsAnim (i));
					}
				});
			}
		} else {
			// UIButton.current is the button that raised this click. Its card hides price and
			// attack icon and is disabled so it cannot be clicked again while it sits in the
			// purchase panel.
			var heroCardVisual = UIButton.current.GetComponentInChildren<HeroCardVisual> ();			
			heroCardVisual.PriceGO.SetActive (false);
			heroCardVisual.AtkIcon.gameObject.SetActive (false);
			UIButton.current.isEnabled = false;
			// Closing is allowed only after 0.5 s, via SetCanClose.
			Invoke ("SetCanClose", 0.5f);
			manager.view.OpenPurchaseInfo (UIButton.current.transform, curClickedHero, heroCardVisual);
		}
	}
		
	public void OnClickClose()
	{
		// Clicks are ignored until SetCanClose has run; clearing the flag blocks a second return
		// while the first is running.
		if (canClose) {
			canClose = false;
			manager.view.StartCoroutine(manager.view.ReturnHeroToGrid());
		}
	}

	private void SetCanClose()
	{
		canClose = true;
	}

	public void OnClickHire()
	{
		if (LocalSaveData.TutorialData.IsTutorialActive) {
			// Both branches show the gold price of the selected slot; accepting calls HireConfirm.
			Modals.ShowPaymentConfirmation (manager.model.LocalHeroesStats [curClickedHero].price, Currency.Gold, HireConfirm, LangKeys.ConfirmPayment, LangKeys.Yes, LangKeys.No);
		} else {
			Modals.ShowPaymentConfirmation (LocalGameData.CaravanData.caravanSlots [curClickedHero].HeroStats.price, Currency.Gold, HireConfirm, LangKeys.ConfirmPayment, LangKeys.Yes, LangKeys.No);
		}
	}

	public void HireConfirm()
	{		
		// The tutorial hire is resolved locally. Passing false to ReturnHeroToGrid keeps the hired
		// card disabled, and the slot is marked inactive before the greying pass.
		if (LocalSaveData.TutorialData.IsTutorialActive) {
			Singleton<TutorialManager>.Instance.controller.HandPanel.SetActive (false);
			canClose = false;
			manager.view.StartCoroutine(manager.view.ReturnHeroToGrid(false));
			StartCoroutine(manager.view.ShowHireEffects(manager.model.LocalHeroesStats[curClickedHero], curClickedHero));
			manager.model.IsSlotsActive [curClickedHero] = false;
			manager.view.CheckHiredHeroes ();
		} else {
			// Only a "hero" result applies the hire. ShowHireEffects gets the slot's HeroStats
			// before FromGSData replaces the caravan data, so the effect matches the hero that was
			// bought.
			new LogEventRequest ().SetEventKey ("PURCHASE_CARAVAN_SLOT").SetEventAttribute ("slotIndex", curClickedHero).Send ((x) => {
				if (x.HasErrors) return;
				var result = x.ScriptData.GetString ("result");
				if (result == "hero") {
					canClose = false;			
					manager.view.StartCoroutine(manager.view.ReturnHeroToGrid(false));
					StartCoroutine(manager.view.ShowHireEffects(LocalGameData.CaravanData.caravanSlots[curClickedHero].HeroStats, curClickedHero));
					LocalGameData.CaravanData.FromGSData ("caravan", x.ScriptData);
					LocalGameData.HeroData.FromGSData ("heroes", x.ScriptData);
					LocalGameData.CurrencyData.FromGSData ("balance", x.ScriptData);
					manager.view.CheckHiredHeroes ();
					SendUniqueHeroes();					

					Singleton<AnalyticsController>.Instance.TrackHireHero(LocalGameData.CaravanData.caravanSlots [curClickedHero].HeroID);
				}
			});
		}

	
	}

	private void SendUniqueHeroes()
	{
		// Duplicate entries in AllHeroes count once; for example, heroes [3, 3, 7] submit a score
		// of 2.
		GamePlatform.SubmitScore (UniqueHeroesLeaderboardId, LocalGameData.HeroData.AllHeroes.Distinct().Count());
	}
	#endregion

	#region video/renew
	private void OnClickRenew()
	{	
		// When a video is allowed, the popup offers either ConfirmVideo or ConfirmPay; otherwise
		// the diamond confirmation opens directly.
		if (LocalGameData.CaravanData.CanUseVideo) {			
			Modals.ShowCoinVideoPopup (manager.model.RenewDiamondCost, Currency.Diamond, ConfirmVideo, ConfirmPay, LangKeys.Or);
		} else {			
			ConfirmPay ();
		}
	}

	private void ConfirmPay()
	{
		Modals.ShowPaymentConfirmation (manager.model.RenewDiamondCost, Currency.Diamond, RenewConfirm, LangKeys.ConfirmPayment, LangKeys.Yes, LangKeys.No);
	}

	private void ConfirmVideo()
	{
		// WatchedVideo is the callback passed for the rewarded video.
		Singleton<AdsController>.Instance.WatchRewardedVideo(WatchedVideo, null, true);
	}

	private void WatchedVideo()
	{
		// The server is told this rush came from a video. The UI refresh and the analytics call
		// run only while manager is still set.
		new LogEventRequest ().SetEventKey ("RUSH_CARAVAN").SetEventAttribute ("video","true").Send ((x) => {
			if (!x.HasErrors) {
				LocalGameData.CaravanData.FromGSData ("caravan", x.ScriptData);
				LocalGameData.CurrencyData.FromGSData ("balance", x.ScriptData);

				if (manager != null) {
					RenewCaravan ();

					Singleton<AnalyticsController>.Instance.TrackCaravanRefreshWithVideo();
				}
			}
		});
	}

	private void RenewConfirm()
	{
		// Same rush request as WatchedVideo but with video "false", after the player confirmed the
		// RenewDiamondCost payment.
		new LogEventRequest ().SetEventKey ("RUSH_CARAVAN").SetEventAttribute ("video","false").Send ((x) => {
			if(!x.HasErrors)
			{
				LocalGameData.CaravanData.FromGSData("caravan", x.ScriptData);
				LocalGameData.CurrencyData.FromGSData("balance", x.ScriptData);
				RenewCaravan();

				Singleton<AnalyticsController>.Instance.TrackCaravanRefreshWithDiamonds();
			}
		});
	}

	/// <summary>
	/// Rebuilds and greys the slots, then calls UpdateTime at once so the label and price change
	/// without waiting for the next tick, and saves the new caravan time.
	/// </summary>
	private void RenewCaravan()
	{
		manager.view.CreateHeroesCard ();
		manager.view.CheckHiredHeroes ();
		UpdateTime ();
		LocalSaveData.LocalData.CaravanTime = LocalGameData.CaravanData.CaravanTime;
	}
	#endregion

	public void Exit()
	{
		// Leaves the caravan for the scene named "MainScreen".
		SceneLoader.Load("MainScreen");
	}

}
