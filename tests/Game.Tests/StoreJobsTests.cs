/*
 * Exercises the store popup opened from the top bar: its pack labels and promo alert, buying gold
 * with diamonds, and buying diamonds with real money through the in-app purchase client. Menu,
 * Press, Btn, Of, Bar and Popup come from MainScreenJobsTests through the static using. Pack reads
 * the pack component at an index of a named Pack array field on the store.
 */
using GameSparks;
using UnityEngine;
using Xunit;
using static MainScreenJobsTests;

public class StoreJobsTests
{
    public StoreJobsTests()
    {
        EngineHost.Reset();
    }

    static StoreModal Store => Modals.Instance.StorePopupGO.GetComponent<StoreModal>();

    /// <summary>
    /// The group is the name of a private StoreModal.Pack[] field, read through Of, and index
    /// counts from 0 within that group.
    /// </summary>
    static StorePack Pack(string group, int index) => Of<StoreModal.Pack[]>(Store, group)[index].pack;

    static void OpenStore()
    {
        // Menu reaches the main menu, and the store button on the heading bar then opens the
        // popup.
        Menu();
        Press(Btn(Kit.Find<HeadingUI>(), "btnStore"));
    }

    [Fact]
    public void TheStoreOpensWithItsPacksAndClearsThePromoAlert()
    {
        Menu();
        HeadingUI bar = Kit.Find<HeadingUI>();
        // Created hidden by the top bar, with a new promo bundle announced.
        Assert.False(Store.gameObject.activeSelf);
        Assert.True(bar.AlertIcon.activeSelf && Store.AlertIcon.activeSelf);

        Press(Btn(bar, "btnStore"));
        Assert.True(Store.gameObject.activeSelf && Modals.Instance.isPopupOpen);
        // Opening the store clears the saved promo flag and hides both alert icons together.
        Assert.False(LocalSaveData.LocalData.CanShowPromoAlert || bar.AlertIcon.activeSelf || Store.AlertIcon.activeSelf);
        Assert.Equal("1000", Of<UILabel>(Pack("goldPacks", 0), "packRewardLabel").text);
        Assert.Equal("10", Of<UILabel>(Pack("goldPacks", 0), "diamondCostLabel").text);
        Assert.Equal("300", Of<UILabel>(Pack("diamondPacks", 1), "packRewardLabel").text);
        Assert.True(Of<GameObject>(Pack("diamondPacks", 1), "moneyGo").activeSelf);
        Assert.Equal("$4.99", Of<UILabel>(Pack("diamondPacks", 1), "realMoneyCostLabel").text);
        // Only the promo pack at the saved ComboPack index is active, and 1 - promo picks the
        // other of the two packs, which stays hidden.
        int promo = LocalSaveData.LocalData.ComboPack;
        Assert.True(Pack("promoPacks", promo).gameObject.activeSelf && !Pack("promoPacks", 1 - promo).gameObject.activeSelf);
    }

    [Fact]
    public void AGoldPackIsBoughtWithDiamondsOrSendsToTheShop()
    {
        OpenStore();
        Press(Pack("goldPacks", 0));
        Assert.Equal(Localization.Get("ConfirmPayment"), Popup.GetBodyText());
        Press(Btn(Popup, "posBtn"));
        // The pack's 1000 gold is added and its 10-diamond cost taken, both read back from the top
        // bar.
        Assert.Equal("1540", Bar("gold"));
        Assert.Equal("10", Bar("diamond"));

        Press(Pack("goldPacks", 1));
        Press(Btn(Popup, "posBtn"));
        // With 10 diamonds left the second pack cannot be paid, so the NoDiamond popup opens and
        // the backend balance stays at 10.
        Assert.Equal(Localization.Get("NoDiamond"), Popup.GetBodyText());
        Assert.Equal(10, GSBackend.PlayerData.GetGSData("balance").GetInt("diamond"));
        // The store is hidden before the negative button is pressed, and the checks show that this
        // button closes the popup and brings the store back.
        Store.gameObject.SetActive(false);
        Press(Btn(Popup, "negBtn"));
        Assert.False(Popup.gameObject.activeSelf);
        Assert.True(Store.gameObject.activeSelf);
    }

    [Fact]
    public void DiamondsForMoneyAreCreditedOnlyWhenPaidAsThePackHolds()
    {
        OpenStore();
        Press(Pack("diamondPacks", 0));
        // Without a prepared payment the purchase fails and the bar keeps its 20 diamonds.
        Assert.Contains("Product diamonds_50 purchase Failed", EngineHost.Log);
        Assert.Equal("20", Bar("diamond"));

        // Both the purchase client and the backend are told to accept the next purchase, so the
        // 300-diamond pack is credited on screen and on the backend: 20 + 300 = 320.
        UM_InAppPurchaseManager.Client.TestPayNextPurchase();
        GSBackend.PayNextPurchase();
        Press(Pack("diamondPacks", 1));
        Assert.Contains("Product diamonds_300 purchase Success", EngineHost.Log);
        Assert.Equal("320", Bar("diamond"));
        Assert.Equal(320, GSBackend.PlayerData.GetGSData("balance").GetInt("diamond"));
    }
}
