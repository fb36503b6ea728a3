/*
 * Drives the blacksmith screen: Start binds five smith tabs, the booster buttons and two close
 * buttons to handlers here, and InitForges spawns five forge objects whose callbacks route clicks
 * back to this controller. Choosing a tab sets curForge, which the unlock, purchase, collect and
 * rush flows read when no index is passed. curSelectedBooster carries the chosen booster from the
 * price popup to the purchase call. Server events for purchase, unlock, collect, rush and card
 * breaking reload the local blacksmith, currency or deck data from a reply without errors before
 * the view is refreshed. A coroutine recomputes forge statuses every 30 seconds, reading the
 * model's forge list during the tutorial.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using Game.Backend.DataModels;
using com.zaltelio.standards;
using SA.Android.Notifications;
using SA.Common.Pattern;
using System.Collections.Generic;

public class BlacksmithController : BlacksmithElement
{
    [SerializeField] private UIButton[] smithBtns;
    [SerializeField] private UIButton btnCloseBoosterPanel;
    [SerializeField] private UIButton btnCloseCollect;

    /// <summary>
    /// curForge is the tab last chosen in OnClickedSmith and the forge that unlock, purchase and
    /// rush requests act on. curSelectedBooster holds the booster picked in OnClickedBooster so the
    /// argument-less popup callbacks can read it.
    /// </summary>
    private int curForge, curSelectedBooster;
    /// <summary>
    /// Panel flags that OnClickedExit checks to decide whether the exit press closes a panel or
    /// leaves the scene.
    /// </summary>
    private bool isBoosterOpen, isUpgradeOpen, isCollectOpen;
    /// <summary>
    /// Overwritten for each forging forge inside the UpdateForgeInfos loop, so it only holds the
    /// value of the forge being processed in that pass.
    /// </summary>
    private DateTime finishJobTime;
    /// <summary>
    /// Forge data read by UpdateForgeInfos; indexes 0 to 4 line up with the forge objects and smith
    /// tabs.
    /// </summary>
    private Game.Backend.DataModels.BlacksmithData.ForgeData[] forgeList;
    /// <summary>
    /// Transforms of the spawned forges in index order, so mForgeObjList[i] belongs to smith tab i.
    /// </summary>
    private List<Transform> mForgeObjList = new List<Transform>();
    /// <summary>
    /// Kept so OnDisable stops the same coroutine instance that InitForges started.
    /// </summary>
    private IEnumerator updateInfos;

    public UIButton[] SmithButtons { get { return smithBtns; } }
    public List<Transform> ForgeObjList { get { return mForgeObjList; } } 
    public GameObject BtnCloseCollect { get { return btnCloseCollect.gameObject; } }

    void OnDisable()
    {
        StopCoroutine(updateInfos);
    }

    // Use this for initialization
    void Start () {

		// Each tab gets its own EventDelegate whose first parameter is fixed to the loop index, so
		// OnClickedSmith receives 0 to 4; smithBtns needs at least five entries.
		for (int i = 0; i < 5; i++) {
            EventDelegate evtClickSmith = new EventDelegate(this, "OnClickedSmith");
            evtClickSmith.parameters[0].value = i;
			EventDelegate.Set(smithBtns[i].onClick, evtClickSmith);
		}

        // Booster buttons are bound the same way, passing their position in BoosterTypes as the
        // booster id that later indexes BoostersPrice.
        for (int i = 0; i < manager.view.BoosterTypes.Length; i++) {
            UIButton boosterBtn = manager.view.BoosterTypes[i].GetComponent<UIButton>();
            EventDelegate evtClickBooster = new EventDelegate(this, "OnClickedBooster");
            evtClickBooster.parameters[0].value = i;
            EventDelegate.Set(boosterBtn.onClick, evtClickBooster);
        }

        // The close button reuses OpenCloseBoosterPanel with its parameter fixed to false.
        EventDelegate returnBooster = new EventDelegate(this, "OpenCloseBoosterPanel");
        returnBooster.parameters[0].value = false;
        EventDelegate.Set(btnCloseBoosterPanel.onClick, returnBooster);

		EventDelegate.Set (btnCloseCollect.onClick, () => {
			OnCloseCollect ();
		});

        // InitForges fills mForgeObjList, which every later handler indexes by forge number.
        InitForges();
        manager.view.InitCards();


	}

    /**
     *  Creates and Initializes every smith (Forge)
     **/
	void InitForges() {

        for (int i = 0; i < 5; i++) {
            GameObject forge = NGUITools.AddChild(manager.view.ForgeGrid.gameObject, manager.view.ForgePrefab);
            ForgeObj fObj = forge.GetComponent<ForgeObj>();
            // For i = 0 the label reads the localized forge word, " 01", a line break and the
            // localized idle word.
            fObj.ForgeName.text = LocalizationManager.GetKeys(LangKeys.Forge) + " 0" + (i + 1) + "\n" + LocalizationManager.GetKeys(LangKeys.Idle);
            fObj.ForgeNum = i;
            fObj.onClickForge = OnOpenBoosterPanel;
            fObj.onClickUpgrade = OnOpenUpgrade;
            fObj.onClickFinish = OnClickedFinish;
            // Collect is wrapped in a lambda so OnCollectBoosters runs with its default index, the
            // current forge.
            fObj.onClickCollect = () => OnCollectBoosters();
            fObj.onClickUnlock = OnClickedUnlock;
            fObj.onForgeCompleted = UpdateForgeInfos;

            mForgeObjList.Add(forge.transform);

            // Checked after the object joins the list, so an automatic unlock's reply can find it
            // at index i.
            CheckForgeBlockedStatus(i, fObj);
        }

        // Layout is finished a frame later in WaitReposition; the refresh coroutine runs its first
        // UpdateForgeInfos call at once, before its first yield.
        StartCoroutine(WaitReposition());

        updateInfos = WaitUpdateInfos();
        StartCoroutine(updateInfos);
    }

    /**
     * Checks if forge is currently blocked and sets the correct status
     * @param i = current forge index
     * @param fObj = current forge Object
     **/
    void CheckForgeBlockedStatus(int i, ForgeObj fObj) {
        // Locked forges show BLOCKED and keep their lock icon; unlocked forges hide the lock on
        // their tab.
        if (!LocalGameData.BlacksmithData.ForgeList[i].IsUnlocked) {
            fObj.CurrentForgeStatus = ForgeObj.ForgeStatus.BLOCKED;
            // Forges 3 and 4 unlock on their own at ranking 20 and 40; for example a ranking of 25
            // unlocks forge 3 and leaves forge 4 blocked. Passing the index makes UnlockForge skip
            // curForge and the unlock animation.
            if (i == 3 && !LocalGameData.BlacksmithData.ForgeList[i].IsUnlocked && LocalGameData.RankingData.Ranking >= 20) {
                Modals.ShowWarning(null, LangKeys.ForgeUnlockCongratulations);
                UnlockForge(i);
            }
            else if (i == 4 && !LocalGameData.BlacksmithData.ForgeList[i].IsUnlocked && LocalGameData.RankingData.Ranking >= 40) {
                Modals.ShowWarning(null, LangKeys.ForgeUnlockCongratulations);
                UnlockForge(i);
            }
        } else {
            manager.view.SmithLocks[i].SetActive(false);
        }
    }

    /// <summary>
    /// Waits one frame after Reposition so the grid has laid out its children before the scroll
    /// view is resized, then selects tab 0, which hides every forge but the first.
    /// </summary>
    IEnumerator WaitReposition() {

        manager.view.ForgeGrid.Reposition();

        yield return new WaitForEndOfFrame();

        manager.view.ForgeGrid.GetComponentInParent<SVResizeItems>().Resize();

        OnClickedSmith(0); 			
    } 

    /// <summary>
    /// Loops until OnDisable stops it, refreshing statuses and countdown text every 30 seconds of
    /// scaled time.
    /// </summary>
    IEnumerator WaitUpdateInfos() {
        while (true) {
            UpdateForgeInfos();
            yield return new WaitForSeconds(30);
        }
    }

    /**
     *  Update every forge object info. Times and statuses
	 **/
	void UpdateForgeInfos() {

        // In the tutorial the model's list, which the tutorial purchase paths write to, is read
        // instead of the saved blacksmith data.
        if (LocalSaveData.TutorialData.IsTutorialActive) {
            forgeList = manager.model.ForgeList;
        } else {
            forgeList = LocalGameData.BlacksmithData.ForgeList;
        }

        // Only unlocked forges holding a booster (BoosterType not -1) are touched; others keep the
        // status they already show.
        for (int i = 0; i < 5; i++) {

            if (forgeList[i].IsUnlocked) {

                // A destroyed forge object compares equal to null under Unity's overload, and the
                // refresh then ends for all remaining forges.
                if (mForgeObjList[i] == null) {
                    return;
                }

                ForgeObj fObj = mForgeObjList[i].GetComponent<ForgeObj>();

                if (forgeList[i].BoosterType != -1) {
                    // Done when IsActive is set or PurchaseTime plus BoosterDuration has passed:
                    // bought at 10:00 UTC with a 4 hour duration, it shows COMPLETED from 14:00.
                    // The status check makes the view changes run once per transition.
                    if (forgeList[i].IsActive || DateTime.UtcNow > forgeList[i].PurchaseTime.Add(forgeList[i].BoosterDuration)) {
                        if (fObj.CurrentForgeStatus != ForgeObj.ForgeStatus.COMPLETED) {
                            fObj.CurrentForgeStatus = ForgeObj.ForgeStatus.COMPLETED;
                            manager.view.SmithTimeLabels[i].gameObject.SetActive(false);
                            manager.view.SmithAlerts[i].SetActive(true);
                        }
                    } else {
                        // The tutorial uses a fixed four hours after purchase instead of the saved
                        // FinishJobTime.
                        finishJobTime = LocalSaveData.TutorialData.IsTutorialActive ? forgeList[i].PurchaseTime.AddHours(4.0f) : forgeList[i].FinishJobTime;
                        // On entering FORGING the forge gets the shared time label and starts its
                        // own countdown; on later passes only the label text is rewritten.
                        if (fObj.CurrentForgeStatus != ForgeObj.ForgeStatus.FORGING) {
                            fObj.CurrentForgeStatus = ForgeObj.ForgeStatus.FORGING;
                            fObj.SmithTimeLabel = manager.view.SmithTimeLabels[i];
                            fObj.BeginUpdateTime(finishJobTime);
                            manager.view.SmithTimeLabels[i].gameObject.SetActive(true);
                            manager.view.ForgeAnims[i].SetActive(true);
                        } else if (manager.view.SmithTimeLabels[i].gameObject.activeSelf){
                            // Only the Hours and Minutes components are printed: 3 h 7 min 40 s
                            // left shows 03:07.
                            TimeSpan remainingTime = finishJobTime - DateTime.UtcNow;
                            manager.view.SmithTimeLabels[i].text = string.Format("{0:00}:{1:00}", remainingTime.Hours, remainingTime.Minutes);
                        }
                    }
                }
            }
        }
    }

    /**
     * Enables the player to unlock a Forge Hammer
     * Shows the confirmation
     * @param _forge = id of the chosen forge
     * @param _cost = price of the forge
     **/
    void OnClickedUnlock(int _forge, int _cost) {
        // Forge 1 is paid in gold and forge 2 in diamonds; other indexes open no confirmation. The
        // callback takes no index, so the unlock falls back to curForge.
        if (_forge == 1) {
            Modals.ShowPaymentConfirmation(_cost, Currency.Gold, ConfirmUnlockForge);
        }
        else if (_forge == 2) {
            Modals.ShowPaymentConfirmation(_cost, Currency.Diamond, ConfirmUnlockForge);
        }
    }

    /**
     * Redirects the unlocking process to the UnlockForge() function
     **/
    void ConfirmUnlockForge() {
        // No index is passed, so UnlockForge uses curForge and plays the unlock animation at that
        // tab.
        UnlockForge();
    }

    /**
     * Executes the unlocking request to the GameSparks cloud
     **/
    void UnlockForge(int _i = -1) {

        // The default of -1 marks a player-started unlock; an index from CheckForgeBlockedStatus
        // skips the animation.
        if (_i == -1) {
			_i = curForge;
            StartCoroutine(manager.view.UnlockAnim(smithBtns[_i].transform.position));
        }

        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("UNLOCK_FORGE")
            .SetEventAttribute("forgeIndex", _i)
            .Send((response) => {            
                // On success the blacksmith and balance data are reloaded from the reply, then the
                // forge shows IDLE and its lock is hidden; on error only a log line is written and
                // the forge stays BLOCKED.
                if (!response.HasErrors) {
                    LocalGameData.BlacksmithData.FromGSData("blacksmith", response.ScriptData);
					LocalGameData.CurrencyData.FromGSData("balance", response.ScriptData);
					mForgeObjList[_i].GetComponent<ForgeObj> ().CurrentForgeStatus = ForgeObj.ForgeStatus.IDLE;
                    manager.view.SmithLocks[_i].SetActive(false);

                    AnalyticsController.Instance.TrackUnlockForge(_i);

                } else {
                    Debug.Log("NO UNLOCK!!!");
                }
            });
    }

    /**
     * Called when the player clicks on a Booster to purchase
     * @param _selectedBooster = id of the purchased booster 
     * Show the confirmation popup
     **/
    void OnClickedBooster(int _selectedBooster) {

        // Stored in a field because the popups call back without arguments.
        curSelectedBooster = _selectedBooster;

        int price = manager.model.BoostersPrice[curSelectedBooster];

        // Booster 1 offers a rewarded video besides gold; every other booster goes straight to the
        // price question.
        if (curSelectedBooster == 1) {
            Modals.ShowCoinVideoPopup(price, Currency.Gold,
                                      OnConfirmVideo,
                                      OnPaymentQuestion
                                     );
        } else {
            OnPaymentQuestion();
        }
    }

    void OnConfirmVideo() {
        AdsController.Instance.WatchRewardedVideo(VideoPurchaseCards);
    }

    void OnPaymentQuestion() {

        int _price = manager.model.BoostersPrice[curSelectedBooster];

        // Boosters 0 and 1 cost gold and booster 2 costs diamonds; higher indexes show no
        // confirmation, so nothing is bought.
        if (curSelectedBooster < 2) {
            Modals.ShowPaymentConfirmation(_price, Currency.Gold, PurchaseCards);
        } else if (curSelectedBooster == 2) {
            Modals.ShowPaymentConfirmation(_price, Currency.Diamond, PurchaseCards);
        } 
    }

    /// <summary>
    /// Called after a rewarded video; the server event marks the purchase as paid by video.
    /// </summary>
    public void VideoPurchaseCards() {

        if (LocalSaveData.TutorialData.IsTutorialActive) {

            // In the tutorial no request is sent: forge 0 gets a local record stamped with the
            // current UTC time and the view refreshes from the model list.
            manager.model.ForgeList[0] = new Game.Backend.DataModels.BlacksmithData.ForgeData(false, 0, DateTime.UtcNow, true);

            UpdateForgeInfos();

        } else {

            AnalyticsController.Instance.TrackForgeCurrency(AnalyticsController.ForgedType.VIDEO);

            new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("PURCHASE_FORGE_BOOSTER")
            .SetEventAttribute("forgeIndex", curForge)
            .SetEventAttribute("boosterType", curSelectedBooster)
            .SetEventAttribute("video", "true")    
            .Send((response) => {
                    
                if (!response.HasErrors) {

                        LocalGameData.BlacksmithData.FromGSData("blacksmith", response.ScriptData);
						LocalGameData.CurrencyData.FromGSData("balance", response.ScriptData);

                        NotificationHandler.Instance.ScheduleForgeNotification(1);
                        
                        if (mForgeObjList != null || mForgeObjList.Count > 0) {
                            UpdateForgeInfos();
                        }
                    }
                });
        }
        // The panel closes as soon as the request is sent, without waiting for the reply.
        OpenCloseBoosterPanel(false);
    }

    /**
     * Executes the booster purchasing process by sending a request to the GameSparks cloud
     **/
    public void PurchaseCards() {

        // Same tutorial path as VideoPurchaseCards; outside it, curForge is read when the request
        // is built.
        if (LocalSaveData.TutorialData.IsTutorialActive) {

            manager.model.ForgeList[0] = new Game.Backend.DataModels.BlacksmithData.ForgeData(false, 0, DateTime.UtcNow, true);

            UpdateForgeInfos();

        } else {
            int _booster = curSelectedBooster;
            new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("PURCHASE_FORGE_BOOSTER")
            .SetEventAttribute("forgeIndex", curForge)
            .SetEventAttribute("boosterType", _booster)
            .SetEventAttribute("video", "false")    
            .Send((response) => {
                    
                if (!response.HasErrors) {

						LocalGameData.BlacksmithData.FromGSData("blacksmith", response.ScriptData);
						LocalGameData.CurrencyData.FromGSData("balance", response.ScriptData);

                        UpdateForgeInfos();

                        // The booster is the one the request bought, whatever is selected now.
                        if (_booster == 0) {
                            // Boosters 0 and 1 schedule a forge notification and all three record
                            // their currency for analytics; booster 2 schedules none.
                            NotificationHandler.Instance.ScheduleForgeNotification(0);
                            AnalyticsController.Instance.TrackForgeCurrency(AnalyticsController.ForgedType.FREE);

                        } else if (_booster == 1) {
                            NotificationHandler.Instance.ScheduleForgeNotification(1);
                            AnalyticsController.Instance.TrackForgeCurrency(AnalyticsController.ForgedType.GOLD);

                        } else if (_booster == 2) {
                            AnalyticsController.Instance.TrackForgeCurrency(AnalyticsController.ForgedType.DIAMOND);
                        }
                    }
                });
        }
        OpenCloseBoosterPanel(false);
    }

    /**
     * Executes the open upgrade panel action
     **/
    void OnOpenUpgrade(){
        manager.view.PanelUpgrade.SetActive(true);
        manager.view.UpdateCardInfos();
        // Lets OnClickedExit close this panel before leaving the scene.
        isUpgradeOpen = true;
    }

    /**
     * Executes the upgrade action, breaking the player's cards with the given id
     * @param _id = card id to be upgraded
     **/
    public void OnClickedUpgrade(int _id, Transform _t){

        // Get a list of indexes by the card ID
        List<int> cardsIndexes = LocalGameData.DeckData.CardsIndexesById(_id).ToList();
        
        // The server receives the card id and the indexes of every deck card with that id; on
        // success the reply's deck and balance replace the local copies, coins animate from _t and
        // card infos refresh.
        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("BREAK_CARDS")
            .SetEventAttribute("cardID", _id)
            .SetEventAttribute("cardsIndexes", cardsIndexes)
            .Send((response) => {
                    
                    if (!response.HasErrors) {

						LocalGameData.DeckData.FromGSData("deck", response.ScriptData);
						LocalGameData.CurrencyData.FromGSData("balance", response.ScriptData);

                        StartCoroutine(manager.view.CoinsAnim(_t));
                        manager.view.UpdateCardInfos();

                        AnalyticsController.Instance.TrackDestroyCards(_id);
                    }
                });
    }

    /**
     * Executes the collect cards action
     * @param _forge = forge to collect, the selected one by default
     **/
    public void OnCollectBoosters(int _forge = -1) {
        
        // The forge's collect button passes no index; RushForge's reply passes the rushed forge.
        if (_forge == -1)
            _forge = curForge;
        // The tutorial skips the server and shows the model's fixed card list.
        if (LocalSaveData.TutorialData.IsTutorialActive) {
            SetForgeIdleStatus(_forge);
            manager.view.OpenCollectPanel(manager.model.cardsList);
            isCollectOpen = true;
        } else {
            new GameSparks.Api.Requests.LogEventRequest()
                .SetEventKey("COLLECT_FORGE_BOOSTER")
                .SetEventAttribute("forgeIndex", _forge)
                .Send((response) => {
                    if (!response.HasErrors) {

						// Balance, deck and blacksmith data are all reloaded from the reply before
						// any view change.
						LocalGameData.CurrencyData.FromGSData("balance", response.ScriptData);

						LocalGameData.DeckData.FromGSData("deck", response.ScriptData);

						LocalGameData.BlacksmithData.FromGSData("blacksmith", response.ScriptData);

                        // Sent once the reply is in, so the score counts the collected cards.
                        GamePlatform.SubmitScore("YOUR_FORGEMASTER_ACHIEVEMENT_ID", LocalGameData.DeckData.TotalCardsList.Length);

                        // The sequence is lazy, so the Any check, ToList and StoreNewCards each
                        // read and convert the reply's cards list again.
                        IEnumerable<int> cardIds = response.ScriptData.GetGSDataList("cards").Select(gs => Convert.ToInt32(gs.BaseData["cardID"]));

                        // GetCachedCards is indexed by card id, so a single legendary card in the
                        // reply unlocks the achievement.
                        if(cardIds.Any(c => CachedResources.GetCachedCards()[c].rarity == Rarity.Legendary)) {
                            GamePlatform.UnlockAchievement("YOUR_SUPER_FORGEMASTER_ACHIEVEMENT_ID");
                        }

                        // The forge is reset only after a reply without errors; a failed collect
                        // leaves its status unchanged.
                        SetForgeIdleStatus(_forge);
                        manager.view.OpenCollectPanel(cardIds.ToList());
                        isCollectOpen = true;

                        StoreNewCards(cardIds);
                    }
                });
        }
    }

    /// <summary>
    /// Appends the collected ids to the saved new-card list and assigns it back through the
    /// property; a card collected twice appears twice.
    /// </summary>
    void StoreNewCards(IEnumerable<int> _cardIds) {
        List<int> newCardIds = LocalSaveData.LocalData.NewCardsID;
        newCardIds.AddRange(_cardIds);
        LocalSaveData.LocalData.NewCardsID = newCardIds;
    }

    /// <summary>
    /// A FORGING forge is set to COMPLETED first, so its status passes through COMPLETED before
    /// IDLE; the forge's animation, alert and timer are then hidden.
    /// </summary>
    void SetForgeIdleStatus(int _forge) {
        ForgeObj fObj = mForgeObjList[_forge].GetComponent<ForgeObj>();
        if(fObj.CurrentForgeStatus == ForgeObj.ForgeStatus.FORGING) {
            fObj.CurrentForgeStatus = ForgeObj.ForgeStatus.COMPLETED;
        }
        fObj.CurrentForgeStatus = ForgeObj.ForgeStatus.IDLE;
        manager.view.ForgeAnims[_forge].SetActive(false);
        manager.view.SmithAlerts[_forge].SetActive(false);
        manager.view.SmithTimeLabels[_forge].gameObject.SetActive(false);
        
    }

    /**
     * Closes the collect panel
     **/
    void OnCloseCollect(){
        isCollectOpen = false;
        manager.view.CloseCollectPanel();
    }

    /**
     * Executes the Finish action, redirects to the correct method after the confirmation
     * @param _cost = rushing right away, cost
     **/
    void OnClickedFinish(int _cost) {
        // Rushing is paid in diamonds; the confirmation calls RushForge, which acts on curForge.
        Modals.ShowPaymentConfirmation(_cost, Currency.Diamond, RushForge);
    }

    /**
     * Executes the smith selected action
     * @param int smithIndex
     **/
    void OnClickedSmith(int smithIndex) {

		// Only the chosen forge and its tab highlight, the button's first child, stay active;
		// Reposition then lays out the one visible forge.
		for (int i = 0; i < 5; i++) {                                                                                                                                    
			if (smithIndex == i) {
                
				curForge = i;
				smithBtns [i].transform.GetChild (0).gameObject.SetActive (true);
				mForgeObjList [i].gameObject.SetActive (true);
			} else {
				smithBtns [i].transform.GetChild (0).gameObject.SetActive (false);
				mForgeObjList [i].gameObject.SetActive (false);
			}
		}
        manager.view.ForgeGrid.Reposition();
	}

    /**
     * Opens the booster panel
     **/
    void OnOpenBoosterPanel() {
        OpenCloseBoosterPanel(true);
    }

    /**
     * Opens or closes the booster panel
     **/
    void OpenCloseBoosterPanel(bool _enable) {
        isBoosterOpen = _enable;
        manager.view.PanelBoosterType.SetActive(_enable);
    }

    /**
     * Executes the exit scene action, or closes other panels if needed
     **/
    public void OnClickedExit() {
        // Each press closes one panel, upgrade before booster, and MainScreen loads only when no
        // flag is set; with just the collect flag set no branch runs.
        if(!isUpgradeOpen && !isCollectOpen && !isBoosterOpen) {
            SceneLoader.Load("MainScreen");
        } else if (isUpgradeOpen){
            manager.view.PanelUpgrade.SetActive(false);
            isUpgradeOpen = false;
        } else if (isBoosterOpen) {
            OpenCloseBoosterPanel(false);
        }
    }

    /**
     * Rushes the booster process
     **/
    void RushForge() {
        // Copied before sending so the reply collects and cancels the notification for this forge
        // even if the tab changes meanwhile.
        int _forge = curForge;
        new GameSparks.Api.Requests.LogEventRequest()
            .SetEventKey("RUSH_FORGE")
            .SetEventAttribute("forgeIndex", _forge)
            .Send((response) => {

                if (!response.HasErrors) {

                    LocalGameData.CurrencyData.FromGSData("balance", response.ScriptData);
                    LocalGameData.BlacksmithData.FromGSData("blacksmith", response.ScriptData);


					// Sends a collect request for the same forge after the reload, and that reply
					// opens the collect panel.
					OnCollectBoosters(_forge);

					List<LocalNotificationTemplate> pending = AndroidNotificationManager.Instance.LoadPendingNotifications(false);

					// Cancels any pending Android notification whose id matches the one saved for
					// this forge.
					foreach(LocalNotificationTemplate n in pending) {
						if(n.id == LocalSaveData.LocalData.ForgeNotificationIDs[_forge]) {
							AndroidNotificationManager.Instance.CancelLocalNotification(n.id);
						}
					}
                }
            });
    }

}
