/*
 * Drives the blacksmith screen through the engine host and checks what it shows and stores: forge
 * status, timers, alerts, locks, unlocks by rank, booster purchases, finishing early, collecting
 * and breaking cards. Each test resets the host, edits the player's stored backend data through
 * the static helpers, opens the screen, clicks buttons and popups, and then compares the UI with
 * the backend data and the local mirrors. Forge indexes in the helpers match the order of both the
 * controller's forge list and the stored "forges" list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks;
using UnityEngine;
using Xunit;

public class BlacksmithJobsTests
{
    /// <summary>
    /// Every test opens the same post-tutorial save, so all of them start from the same balances
    /// and cards.
    /// </summary>
    readonly string folder = GameStart.PastTutorial();
    BlacksmithController controller;
    BlacksmithView view;
    ForgeObj[] forges;

    public BlacksmithJobsTests()
    {
        // Clears engine state left by earlier tests, so each test starts with no scene and no
        // pending notifications.
        EngineHost.Reset();
    }

    /// <summary>
    /// A player past the tutorial, whose stored data `change` edits, opens the blacksmith from the
    /// main screen.
    /// </summary>
    void Open(Action change = null)
    {
        // The first visit loads the player, so that `change` can edit data that is already there.
        GameStart.ToMainScreen(folder);
        change?.Invoke();
        // Rebuilds the local blacksmith data from the edited backend data; without this step the
        // screen would still show the state from before the edit.
        LocalGameData.BlacksmithData.Refresh();
        EngineHost.RunSeconds(0.2f);
        // Goes back to the main screen before entering the blacksmith, so the screen is built from
        // the refreshed data.
        GameStart.ToMainScreen(folder);
        ToBlacksmith();
    }

    /// <summary>
    /// From the main screen, the blacksmith's button.
    /// </summary>
    void ToBlacksmith()
    {
        Kit.Click(GameObject.Find("BtnBlacksmith").GetComponent<UIButton>());
        // Fails the test unless a forge shows up within the wait limit of 5.
        Assert.True(EngineHost.RunUntil(() => Kit.Find<ForgeObj>() != null, 5));
        EngineHost.RunSeconds(0.2f);
        controller = Kit.Find<BlacksmithController>();
        view = Kit.Find<BlacksmithView>();
        // Each component is taken from the controller's forge list in order, so forges[i] is the
        // same forge as Stored(i).
        forges = controller.ForgeObjList.Select(t => t.GetComponent<ForgeObj>()).ToArray();
    }

    /// <summary>
    /// Returns the backend's own dictionary, not a copy: writes to it change the stored data
    /// directly, and numbers in it are doubles.
    /// </summary>
    static Dictionary<string, object> Stored(int forge) => (Dictionary<string, object>)GSBackend.PlayerData.GetGSData("blacksmith").GetGSDataList("forges")[forge].BaseData;

    /// <summary>
    /// The forge is always marked unlocked. A booster of -1 gives an unlocked forge with nothing
    /// forging.
    /// </summary>
    static void SetForge(int forge, int booster, double hoursAgo, bool canCollect = false)
    {
        Dictionary<string, object> f = Stored(forge);
        f["isUnlocked"] = true;
        f["boosterType"] = (double)booster;
        f["canCollect"] = canCollect;
        // Backdates the purchase by `hoursAgo` and writes it as a sortable UTC timestamp, so the
        // remaining time is counted from that point.
        f["boosterPurchaseTime"] = DateTime.UtcNow.AddHours(-hoursAgo).ToString("s") + "Z";
    }

    static double Balance(string currency) => GSBackend.PlayerData.GetGSData("balance").GetDouble(currency).Value;

    static void Press(Component button)
    {
        Kit.Click(button);
        // Gives click handlers, tweens and backend round trips time to finish before the next
        // assertion.
        EngineHost.RunSeconds(0.3f);
    }

    /// <summary>
    /// Clicks the named button on the popup that is open now.
    /// </summary>
    static void Popup(string button) => Press(Kit.Get<UIButton>(Kit.Find<PopupModal>(), button));

    static UIButton Button(ForgeObj forge, string name) => Kit.Get<UIButton>(forge, name);

    /// <summary>
    /// Selecting a forge goes through its smith button, which also hides the other forges.
    /// </summary>
    void Select(int forge) => Press(controller.SmithButtons[forge]);

    [Fact]
    public void OpenShowsFiveForgesTimersAlertsLocksAndUnlocksByRank()
    {
        Open(() =>
        {
            ((Dictionary<string, object>)GSBackend.PlayerData.GetGSData("ranking").BaseData)["stars"] = 70.0;
            SetForge(1, 2, 0);
            SetForge(2, 0, 0, true);
        });

        Assert.Equal(5, forges.Length);
        // Opening shows only forge 0; the other forges stay hidden until they are selected.
        Assert.Equal(new[] { true, false, false, false, false }, forges.Select(f => f.gameObject.activeSelf));
        Assert.Equal("Forge 01\nIdle", forges[0].ForgeName.text);
        Assert.Equal(ForgeObj.ForgeStatus.FORGING, forges[1].CurrentForgeStatus);
        // Booster 2 started just now, so the clock reads 03:xx or 04:xx; the pattern allows for
        // time spent while the screen opens.
        Assert.Matches("^0[34]:[0-5][0-9]$", view.SmithTimeLabels[1].text);
        Assert.True(view.SmithTimeLabels[1].gameObject.activeSelf);
        Assert.Equal(ForgeObj.ForgeStatus.COMPLETED, forges[2].CurrentForgeStatus);
        // Only the forge that can collect shows an alert.
        Assert.Equal(new[] { false, false, true, false, false }, view.SmithAlerts.Select(a => a.activeSelf));
        // Rank 20 unlocks forge 3 for free; forge 4 waits for rank 40.
        Assert.Equal(Localization.Get("ForgeUnlockCongratulations"), Kit.Find<PopupModal>().GetBodyText());
        Assert.True((bool)Stored(3)["isUnlocked"]);
        Assert.Equal(ForgeObj.ForgeStatus.IDLE, forges[3].CurrentForgeStatus);
        Assert.Equal(new[] { false, false, false, false, true }, view.SmithLocks.Select(l => l.activeSelf));
        Assert.Equal(ForgeObj.ForgeStatus.BLOCKED, forges[4].CurrentForgeStatus);
        // The booster prices shown, in order of booster type.
        Assert.Equal(new[] { "0", "100", "10" }, view.BoosterTypes.Select(b => b.GetComponentInChildren<UILabel>(true).text));
    }

    [Fact]
    public void PastTheLastTierTheTopRankUnlocksForgesThreeAndFour()
    {
        // This star count lies past every rank tier.
        Open(() => ((Dictionary<string, object>)GSBackend.PlayerData.GetGSData("ranking").BaseData)["stars"] = 300.0);
        Assert.True((bool)Stored(3)["isUnlocked"] && (bool)Stored(4)["isUnlocked"]);
    }

    [Fact]
    public void SelectingAForgeShowsOnlyIt()
    {
        Open();
        Select(2);
        Assert.Equal(new[] { false, false, true, false, false }, forges.Select(f => f.gameObject.activeSelf));
        // Child 0 of each smith button marks the selected forge, so only button 2 has it on.
        Assert.Equal(new[] { false, false, true, false, false }, controller.SmithButtons.Select(b => b.transform.GetChild(0).gameObject.activeSelf));
    }

    [Fact]
    public void UnlockForgeOneWithGoldAndForgeTwoNeedsDiamonds()
    {
        Open();
        Select(1);
        Press(Button(forges[1], "btnUnlock"));
        Popup("posBtn");
        Assert.True((bool)Stored(1)["isUnlocked"]);
        // The unlock price is taken from both the backend balance and the local currency data.
        Assert.Equal(40, Balance("gold"));
        Assert.Equal(40, LocalGameData.CurrencyData.Gold);
        Assert.False(view.SmithLocks[1].activeSelf);
        Assert.Equal(ForgeObj.ForgeStatus.IDLE, forges[1].CurrentForgeStatus);

        // 50 diamonds asked, 20 owned.
        Select(2);
        Press(Button(forges[2], "btnUnlock"));
        Popup("posBtn");
        // The diamond shortage ends in the no-diamond popup, and the forge stays locked.
        Assert.Equal(Localization.Get("NoDiamond"), Kit.Find<PopupModal>().GetBodyText());
        Assert.False((bool)Stored(2)["isUnlocked"]);
        Assert.True(view.SmithLocks[2].activeSelf);
    }

    [Fact]
    public void StartBoostersWithGoldVideoAndDiamonds()
    {
        Open(() =>
        {
            // Forges 1 and 2 are unlocked but idle, so booster panels can be opened on them.
            SetForge(1, -1, 0);
            SetForge(2, -1, 0);
        });
        // Booster 1 on forge 0, paid in gold from the coin-or-video popup.
        Press(Button(forges[0], "btnForge"));
        Assert.True(view.PanelBoosterType.activeSelf);
        Press(view.BoosterTypes[1].GetComponent<UIButton>());
        // Choosing negative in the coin-or-video popup means paying with coins; the following
        // popup confirms.
        Popup("negBtn");
        Popup("posBtn");
        Assert.False(view.PanelBoosterType.activeSelf);
        Assert.Equal(1.0, Stored(0)["boosterType"]);
        Assert.Equal(440, Balance("gold"));
        Assert.Equal(ForgeObj.ForgeStatus.FORGING, forges[0].CurrentForgeStatus);
        // Starting a booster schedules a local notification whose ID is saved for the forge.
        int id = LocalSaveData.LocalData.ForgeNotificationIDs[0];
        Assert.Contains(AndroidNotificationManager.Instance.LoadPendingNotifications(), n => n.id == id);

        // Booster 1 on forge 1 for a video: nothing paid.
        Select(1);
        Press(Button(forges[1], "btnForge"));
        Press(view.BoosterTypes[1].GetComponent<UIButton>());
        // Confirming the coin-or-video popup picks the video, so the gold balance does not change.
        Popup("posBtn");
        Assert.Equal(1.0, Stored(1)["boosterType"]);
        Assert.Equal(440, Balance("gold"));

        // Booster 2 on forge 2 for 10 diamonds.
        Select(2);
        Press(Button(forges[2], "btnForge"));
        Press(view.BoosterTypes[2].GetComponent<UIButton>());
        Popup("posBtn");
        Assert.Equal(2.0, Stored(2)["boosterType"]);
        // Paying 10 diamonds from 20 leaves 10, on the backend and in the local data alike.
        Assert.Equal(10, Balance("diamond"));
        Assert.Equal(10, LocalGameData.CurrencyData.Diamond);
        Assert.Equal(ForgeObj.ForgeStatus.FORGING, forges[2].CurrentForgeStatus);
    }

    [Fact]
    public void InTheTutorialTheFreeBoosterForgesOnForgeZeroWithNothingSentAndBackLeaves()
    {
        // A fresh folder is still in the tutorial.
        GameStart.ToMainScreen(GameStart.NewFolder());
        // Snapshot of the backend data; the later comparison shows that the tutorial booster
        // changes nothing stored.
        string stored = GSBackend.PlayerData.JSON;
        ToBlacksmith();
        Press(Button(forges[0], "btnForge"));
        Press(view.BoosterTypes[0].GetComponent<UIButton>());
        Popup("posBtn");
        Assert.Equal(ForgeObj.ForgeStatus.FORGING, forges[0].CurrentForgeStatus);
        Assert.True(view.SmithTimeLabels[0].gameObject.activeSelf);
        Assert.Equal(stored, GSBackend.PlayerData.JSON);
        // The forge in the tutorial must not log exceptions.
        Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Exception"));

        Press(GameObject.Find("btnBack").GetComponent<UIButton>());
        Assert.True(EngineHost.RunUntil(() => Kit.Find<MainScreenViewController>() != null, 30));
    }

    [Fact]
    public void FinishNowWithDiamondsCollectsAndCancelsTheNotification()
    {
        Open();
        Press(Button(forges[0], "btnForge"));
        Press(view.BoosterTypes[0].GetComponent<UIButton>());
        Popup("posBtn");
        // Starting booster 0 schedules exactly one notification.
        Assert.Single(AndroidNotificationManager.Instance.LoadPendingNotifications());

        // Just under one hour left at 6 diamonds an hour: 5, floored as the backend takes it.
        Press(Button(forges[0], "btnFinish"));
        Assert.Equal("5", Kit.Get<UILabel>(Kit.Find<PopupModal>(), "diamondCostText").text);
        Popup("posBtn");
        // Paying 5 of 20 diamonds leaves 15.
        Assert.Equal(15, Balance("diamond"));
        Assert.Equal(-1.0, Stored(0)["boosterType"]);
        // Finishing early collects at once: booster 0 gives 3 cards, and the forge goes back to
        // idle with booster -1.
        Assert.Equal(3, Kit.Get<UIGrid>(view, "collectGrid").GetComponentsInChildren<CardVisual>().Length);
        Assert.Equal(ForgeObj.ForgeStatus.IDLE, forges[0].CurrentForgeStatus);
        // Finishing early also cancels the forge's pending notification.
        Assert.Empty(AndroidNotificationManager.Instance.LoadPendingNotifications());
    }

    [Fact]
    public void CollectShowsTheNewCardsAndKeepsThem()
    {
        // Booster 2, bought 5 hours ago, is already done, so the forge shows as completed.
        Open(() => SetForge(0, 2, 5));
        Assert.Equal(ForgeObj.ForgeStatus.COMPLETED, forges[0].CurrentForgeStatus);
        Press(Button(forges[0], "btnCollect"));

        int[] shown = Kit.Get<UIGrid>(view, "collectGrid").GetComponentsInChildren<CardVisual>().Select(c => c.Card.CardID).ToArray();
        Assert.Equal(8, shown.Length);
        // The 8 new cards are added after the 10 the deck had, in the order shown, and are all
        // marked as new.
        Assert.Equal(shown, LocalGameData.DeckData.TotalCardsList.Skip(10).Select(c => c.CardID));
        Assert.Equal(shown, LocalSaveData.LocalData.NewCardsID);
        // 10 stored cards + 8 collected = 18.
        Assert.Equal(18, GSBackend.PlayerData.GetGSData("deck").GetGSDataList("allCards").Count);
        Assert.Equal(-1.0, Stored(0)["boosterType"]);
        Assert.False(view.SmithAlerts[0].activeSelf);

        Press(Kit.Get<UIButton>(controller, "btnCloseCollect"));
        Assert.False(Kit.Get<GameObject>(view, "panelCollect").activeSelf);
    }

    [Fact]
    public void BreakAllCopiesOfACardForItsReward()
    {
        Open(() =>
        {
            List<object> cards = (List<object>)GSBackend.PlayerData.GetGSData("deck").BaseData["allCards"];
            // Four more copies of card 3 are added; with the copy already there, the break grid
            // shows x5.
            cards.AddRange(Enumerable.Range(0, 4).Select(i => new Dictionary<string, object> { ["cardID"] = 3.0 }));
        });
        Press(Button(forges[0], "btnUpgrade"));
        Assert.True(view.PanelUpgrade.activeSelf);
        UIGrid grid = Kit.Get<UIGrid>(view, "breakGrid");
        Transform item = grid.GetChildList()[2];
        Assert.Equal(new[] { Localization.Get("card3_name"), "x5", "0/5" }, item.GetComponentsInChildren<UILabel>().Select(l => l.text));

        // Breaking a card removes every copy: 10 + 4 - 5 = 9 cards stay, and the reward goes to
        // gold on the backend and in the local data.
        Press(item.GetComponent<UIButton>());
        Assert.Equal(590, Balance("gold"));
        Assert.Equal(590, LocalGameData.CurrencyData.Gold);
        Assert.DoesNotContain(LocalGameData.DeckData.TotalCardsList, c => c.CardID == 3);
        Assert.Equal(9, GSBackend.PlayerData.GetGSData("deck").GetGSDataList("allCards").Count);
        Assert.Equal(9, grid.GetChildList().Count);
    }

    [Fact]
    public void BackClosesAnOpenPanelThenLeaves()
    {
        Open();
        Press(Button(forges[0], "btnUpgrade"));
        // The first back only closes the upgrade panel.
        Press(GameObject.Find("btnBack").GetComponent<UIButton>());
        Assert.False(view.PanelUpgrade.activeSelf);
        Press(Button(forges[0], "btnForge"));
        Press(GameObject.Find("btnBack").GetComponent<UIButton>());
        Assert.False(view.PanelBoosterType.activeSelf);
        // With no panel open, back leaves for the main screen.
        Press(GameObject.Find("btnBack").GetComponent<UIButton>());
        Assert.True(EngineHost.RunUntil(() => Kit.Find<MainScreenManager>() != null, 10));
    }
}
