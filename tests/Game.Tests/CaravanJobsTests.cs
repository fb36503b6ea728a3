/*
 * Drives the caravan screen through the engine host and checks its three offers, the restock
 * countdown and refetch, opening the chest, showing and hiring a hero, restocking for a video or
 * for diamonds, leaving, and the tutorial path. Tests edit the local caravan and currency data and
 * the backend's raw caravan dictionary, click slots and popup buttons, and then compare the views,
 * the controller and the stored data. Age moves the refresh time back both locally and on the
 * backend, so the two copies agree when the countdown is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.zaltelio.standards;
using GameSparks;
using UnityEngine;
using Xunit;

public class CaravanJobsTests
{
    CaravanView view;
    CaravanController controller;

    public CaravanJobsTests()
    {
        // Clears engine state left by earlier tests, so that each Open starts from a clean scene.
        EngineHost.Reset();
    }

    /// <summary>
    /// A player on the main screen (in the tutorial, or past it) taps the caravan button.
    /// </summary>
    void Open(bool tutorial = false, Action before = null)
    {
        // A new folder is still in the tutorial; the other folder is past it.
        GameStart.ToMainScreen(tutorial ? GameStart.NewFolder() : GameStart.PastTutorial());
        // `before` runs after the data has loaded and before the caravan is built, so its edits
        // show when the screen is drawn.
        before?.Invoke();
        Kit.Click(Button("BtnCaravan"));
        Assert.True(EngineHost.RunUntil(() => Kit.Find<CaravanView>() != null));
        EngineHost.RunSeconds(0.5f);
        view = Kit.Find<CaravanView>();
        controller = Kit.Find<CaravanController>();
    }

    /// <summary>
    /// Looks through every live UIButton by name; First throws if none has that name.
    /// </summary>
    static UIButton Button(string name) => UnityEngine.Object.FindObjectsOfType<UIButton>().First(b => b.name == name);

    UIButton Slot(int i) => view.HeroesSlot[i];

    /// <summary>
    /// The backend's own caravan dictionary; writes to it change stored data.
    /// </summary>
    static Dictionary<string, object> StoredCaravan => (Dictionary<string, object>)BackendData["caravan"];

    static IDictionary<string, object> BackendData => GSBackend.PlayerData.BaseData;

    /// <summary> Presses the positive (or negative) button of the popup Modals shows last. </summary>
    static void Answer(bool yes = true)
    {
        // Acts on whichever popup Modals holds as current, so after a click that chains popups
        // this answers the newest one.
        Kit.Click(Kit.Get<UIButton>(Singleton<Modals>.Instance.currentPopupModal, yes ? "posBtn" : "negBtn"));
        EngineHost.RunSeconds(1);
    }

    static void Age(double hours)
    {
        // Local time and the backend's refreshedTime are both moved back, so neither one restores
        // a fresh timer.
        LocalGameData.CaravanData.CaravanTime = DateTime.UtcNow.AddHours(-hours);
        StoredCaravan["refreshedTime"] = DateTime.UtcNow.AddHours(-hours).ToString("s") + "Z";
    }

    [Fact]
    public void OpenShowsThreeOffersTheCountdownAndTheRestockPriceAndRefetchesWhenItRunsOut()
    {
        // A slot bought before the caravan was restocked on the server.
        Open(before: () => LocalGameData.CaravanData.caravanSlots[1].isActive = false);
        for (int i = 0; i < 3; i++)
        {
            var offer = LocalGameData.CaravanData.caravanSlots[i];
            // The chest slot is told apart by its hero ID matching the controller's chest ID; it
            // shows a sprite, not a price.
            if (offer.HeroID == controller.ChestID)
            {
                Assert.Equal("baus1", Slot(i).transform.GetChild(0).GetComponent<UISprite>().spriteName);
            }
            else
            {
                Assert.Equal(offer.HeroStats.price.ToString(), Kit.Get<UILabel>(Slot(i).GetComponentInChildren<HeroCardVisual>(), "goldPriceLabel").text);
            }
        }
        // An inactive offer shows as a disabled slot.
        Assert.False(Slot(1).isEnabled);
        // A fresh caravan counts down from just under four hours.
        Assert.StartsWith("3:59:", view.TimeText.text);
        // The full restock price shown on the renew button.
        Assert.Equal("15", Kit.Get<UIButton>(controller, "btnRenew").GetComponentInChildren<UILabel>().text);

        // Moving the refresh back 5 hours makes the countdown run out, so the controller fetches
        // new offers, restarts the timer and turns every slot back on.
        Age(5);
        EngineHost.RunSeconds(2);
        Assert.StartsWith("3:59:", view.TimeText.text);
        Assert.True(LocalGameData.CaravanData.caravanSlots.All(s => s.isActive));
        Assert.True(view.HeroesSlot.All(s => s.isEnabled));
        Assert.Equal(Color.white, Slot(1).GetComponent<UISprite>().color);

        // Turning the controller off stops its countdown: no more fetches.
        controller.enabled = false;
        Age(5);
        EngineHost.RunSeconds(2);
        // The remaining time goes negative because the disabled controller no longer refetches.
        Assert.True(LocalGameData.CaravanData.RemainingTime < TimeSpan.Zero);
        // Turning it on again starts the countdown again.
        controller.enabled = true;
        EngineHost.RunSeconds(2);
        // Enabling the controller again restarts the countdown, which fetches at once and makes
        // the remaining time positive.
        Assert.True(LocalGameData.CaravanData.RemainingTime > TimeSpan.Zero);
    }

    [Fact]
    public void OpeningTheChestPaysCoinsAndGreysTheSlot()
    {
        Open();
        int gold = LocalGameData.CurrencyData.Gold;
        // Slot 2 holds the chest.
        Kit.Click(Slot(2));
        EngineHost.RunSeconds(3);
        // The chest pays 50 gold, added both to the local data and to the backend balance.
        Assert.Equal(gold + 50, LocalGameData.CurrencyData.Gold);
        Assert.Equal(gold + 50.0, ((Dictionary<string, object>)BackendData["balance"])["gold"]);
        Assert.False(Slot(2).isEnabled);
        // An opened chest changes its sprite and turns grey.
        Assert.Equal("baus2", Slot(2).transform.GetChild(0).GetComponent<UISprite>().spriteName);
        Assert.Equal(Color.grey, Slot(2).transform.GetChild(0).GetComponent<UISprite>().color);
    }

    [Fact]
    public void AHeroOnOfferIsShownAndPutBack()
    {
        Open();
        var hero = LocalGameData.CaravanData.caravanSlots[0].HeroStats;
        Kit.Click(Slot(0));
        GameObject panelHire = Kit.Get<GameObject>(view, "panelHire");
        Assert.True(panelHire.activeSelf && Kit.Get<GameObject>(view, "hireBox").activeSelf);
        // Showing the hero moves its slot under the hire panel's container and hides the price.
        Assert.Same(Kit.Get<GameObject>(view, "heroContainer").transform, Slot(0).transform.parent);
        HeroDescriptionHandler info = Kit.Get<HeroDescriptionHandler>(view, "heroDescription");
        Assert.Equal(hero.HP.ToString(), Kit.Get<UILabel>(info, "hp").text);
        Assert.EndsWith("% chance", Kit.Get<UILabel>(info, "block").text);
        Assert.False(Slot(0).GetComponentInChildren<HeroCardVisual>().PriceGO.activeSelf);

        // The first close does not hide the panel yet.
        Kit.Click(view.BtnClose);
        EngineHost.RunSeconds(1);
        Assert.True(panelHire.activeSelf);

        Kit.Click(view.BtnClose);
        EngineHost.RunSeconds(1);
        Assert.False(panelHire.activeSelf);
        // After the second close the slot is back in the grid, enabled, with its price showing.
        Assert.Same(Kit.Get<UIGrid>(view, "grid").transform, Slot(0).transform.parent);
        Assert.True(Slot(0).isEnabled && Slot(0).GetComponentInChildren<HeroCardVisual>().PriceGO.activeSelf);

        // Turning the view off midway stops the card's way back.
        Kit.Click(Slot(0));
        EngineHost.RunSeconds(1);
        Kit.Click(view.BtnClose);
        // With the view disabled the card stops on its way back, so the panel stays open.
        view.enabled = false;
        EngineHost.RunSeconds(1);
        Assert.True(panelHire.activeSelf);
    }

    [Fact]
    public void HiringAHeroAsksForGoldAndAddsTheHero()
    {
        Open();
        var offer = LocalGameData.CaravanData.caravanSlots[0];
        int heroes = LocalGameData.HeroData.AllHeroes.Length;
        int gold = LocalGameData.CurrencyData.Gold;
        // Leaves exactly price - 1 gold; for example price 100 and gold 300 removes 201 and leaves
        // 99.
        LocalGameData.CurrencyData.RemoveGold(gold - offer.HeroStats.price + 1);
        EngineHost.RunSeconds(1);
        Kit.Click(Slot(0));
        Kit.Click(view.BtnHire);
        // The confirm popup shows the hero's gold price.
        Assert.Equal(offer.HeroStats.price.ToString(), Kit.Get<UILabel>(Singleton<Modals>.Instance.currentPopupModal, "goldCostText").text);
        Answer();
        // Short by one gold, confirming opens the no-money popup, and no hero is added.
        Assert.StartsWith("ShowNoMoneyPopup", Singleton<Modals>.Instance.currentPopupModal.name);
        Assert.Equal(heroes, LocalGameData.HeroData.AllHeroes.Length);
        Answer();

        // One more gold makes the balance equal the price, so hiring works and leaves 0.
        LocalGameData.CurrencyData.AddGold(1);
        EngineHost.RunSeconds(1);
        Kit.Click(view.BtnHire);
        Answer();
        Assert.Equal(heroes + 1, LocalGameData.HeroData.AllHeroes.Length);
        // The hired hero is added at the end of the hero list.
        Assert.Equal(offer.HeroID, LocalGameData.HeroData.AllHeroes.Last().HeroID);
        Assert.Equal(0, LocalGameData.CurrencyData.Gold);
        Assert.False(Slot(0).isEnabled);
        Assert.Equal(Color.grey, Slot(0).GetComponentInChildren<HeroCardVisual>().AtkIcon.color);
    }

    [Fact]
    public void RestockingWithAVideoThenWithDiamondsBringsNewOffersAndResetsTheTimer()
    {
        Open();
        // Opens the chest, so slot 2 is disabled before the restock.
        Kit.Click(Slot(2));
        EngineHost.RunSeconds(3);
        Age(2);
        EngineHost.RunSeconds(1);
        // Kept so its removal can be checked; Unity's == null also holds for a destroyed object.
        GameObject card = Slot(0).transform.GetChild(0).gameObject;
        Kit.Click(Kit.Get<UIButton>(controller, "btnRenew"));
        // Accepting the renew popup restocks for a video: the old card is destroyed, the chest
        // slot is enabled again and the timer restarts.
        Answer();
        Assert.True(card == null);
        Assert.True(Slot(2).isEnabled);
        Assert.StartsWith("3:59:", view.TimeText.text);

        Age(1.9);
        EngineHost.RunSeconds(1);
        int diamonds = LocalGameData.CurrencyData.Diamond;
        Kit.Click(Kit.Get<UIButton>(controller, "btnRenew"));
        // After 1.9 hours of a restock the diamond price is 8, lower than the 15 of a fresh
        // caravan.
        Assert.Equal("8", Kit.Get<UILabel>(Singleton<Modals>.Instance.currentPopupModal, "diamondCostText").text);
        Answer();
        Assert.Equal(diamonds - 8, LocalGameData.CurrencyData.Diamond);
        Assert.StartsWith("3:59:", view.TimeText.text);
        // The diamond restock saves a refresh time locally that lies within a minute of now.
        Assert.True(DateTime.UtcNow - LocalSaveData.LocalData.CaravanTime < TimeSpan.FromMinutes(1));
    }

    [Fact]
    public void LeavingGoesToTheMainScreen()
    {
        Open();
        // A hero shown and put back by the panel's close button, then one back leaves.
        Kit.Click(Slot(0));
        EngineHost.RunSeconds(1);
        Kit.Click(view.BtnClose);
        EngineHost.RunSeconds(1);
        // Escape acts as back and leaves once no hero is shown.
        EngineHost.KeysDown.Add(KeyCode.Escape);
        Assert.True(EngineHost.RunUntil(() => Kit.Find<MainScreenViewController>() != null, 30));
        Assert.Null(Kit.Find<CaravanView>());
    }

    [Fact]
    public void TutorialOpensTheChestAndHiresLocally()
    {
        Open(tutorial: true);
        // Snapshot of the backend data, so the test can show that the tutorial hire stores nothing
        // there.
        var stored = GSBackend.PlayerData.JSON;
        int part = LocalSaveData.TutorialData.TutorialPart;
        GameObject hand = Singleton<TutorialManager>.Instance.controller.HandPanel;
        Assert.True(hand.activeSelf);
        UIButton back = Button("btnBack");
        // During the tutorial, back is disabled and the hand guides the player.
        Assert.False(back.isEnabled);
        Assert.Equal("hero7", Kit.Get<UISprite>(Slot(0).GetComponentInChildren<HeroCardVisual>(), "heroSprite").spriteName);

        Kit.Click(Slot(2));
        EngineHost.RunSeconds(3);
        Assert.False(Slot(2).isEnabled);

        Kit.Click(Slot(0));
        EngineHost.RunSeconds(1);
        Kit.Click(view.BtnHire);
        Answer();
        Assert.False(hand.activeSelf);
        Assert.False(Slot(0).isEnabled);
        // Hiring the tutorial hero moves the tutorial forward one part and hides the hand.
        Assert.Equal(part + 1, LocalSaveData.TutorialData.TutorialPart);
        Assert.Equal(stored, GSBackend.PlayerData.JSON);
        // The step gives the top bar back.
        Kit.Click(back);
        Assert.True(EngineHost.RunUntil(() => Kit.Find<MainScreenViewController>() != null, 30));
    }
}
