// The Resources prefabs the menus load: heroes, cards and the popups Modals opens.
using UnityEngine;

public static class GamePrefabs
{
    // Ids of the heroes and cards in the backend's catalogue (hero 999 is the caravan's chest).
    public static readonly int[] HeroIDs = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 999 };
    public const int CardCount = 10;
    // The mana cost each card prefab is saved with (the catalogue's defaultApCost).
    static readonly int[] CardCosts = { 1, 2, 2, 2, 3, 3, 3, 4, 5, 1 };

    public static void Register()
    {
        foreach (int id in HeroIDs)
        {
            int heroID = id;
            EngineHost.RegisterPrefab("Heroes/Hero" + heroID, () => Hero(heroID));
        }
        for (int id = 1; id <= CardCount; id++)
        {
            int cardID = id;
            EngineHost.RegisterPrefab("Cards/Card" + cardID, () => Card(cardID));
        }
        foreach (string popup in new[] { "ShowWarningPopup", "ShowNoMoneyPopup", "ShowPaymentConfirmation", "ShowCoinVideoPopup",
            "ShowQuestionPopup", "ShowWatchVideo", "ShowTutorialPopup" })
        {
            string name = popup;
            EngineHost.RegisterPrefab("PopupModals/" + name, () => Kit.Add<PopupModal>(name).gameObject);
        }
        EngineHost.RegisterPrefab("PopupModals/ShowCardDescription", () => Kit.Add<ShowCardDescription>("ShowCardDescription").gameObject);
        EngineHost.RegisterPrefab("PopupModals/Store/ShowStorePopup", Store);
    }

    // The store's packs: gold for diamonds, diamonds for money (product ids of the billing
    // stand-in) and the promo bundles.
    static GameObject Store()
    {
        StoreModal store = Kit.Add<StoreModal>("ShowStorePopup");
        Kit.Set(store, "goldPacks", new[] { Pack(store, "Gold0", 1000, 0, 10, ""), Pack(store, "Gold1", 6000, 0, 50, "") });
        Kit.Set(store, "diamondPacks", new[] { Pack(store, "Diamond0", 0, 50, 0, "diamonds_50"), Pack(store, "Diamond1", 0, 300, 0, "diamonds_300") });
        StoreModal.Pack[] promos = { Pack(store, "Promo0", 2000, 40, 0, "promo_0"), Pack(store, "Promo1", 5000, 100, 0, "promo_1") };
        foreach (StoreModal.Pack promo in promos)
        {
            promo.pack.gameObject.SetActive(false);
        }
        Kit.Set(store, "promoPacks", promos);
        Kit.Wire(store.gameObject.AddComponent<PopupModal>());
        return store.gameObject;
    }

    static StoreModal.Pack Pack(StoreModal store, string name, int gold, int diamond, int cost, string productID)
    {
        StorePack pack = Kit.Add<StorePack>(name, store);
        pack.gameObject.AddComponent<UIButton>();
        foreach (string sprites in new[] { "bgSpriteNames", "goldPackSpriteNames", "diamondPackSpriteNames", "promoPackSpriteNames" })
        {
            Kit.Set(pack, sprites, new[] { sprites + "0", sprites + "1", sprites + "2" });
        }
        return new StoreModal.Pack { pack = pack, goldReward = gold, diamondReward = diamond, cost = cost, productID = productID };
    }

    static GameObject Hero(int heroID)
    {
        HeroStats stats = Kit.Add<HeroStats>("Hero" + heroID);
        stats.heroID = heroID;
        HeroAttack attack = stats.gameObject.AddComponent<HeroAttack>();
        // Every hero hits at least once: one plain damage order at its attack value.
        attack.attackOrder = new[] { new HeroAttack.AttackOrder() };
        Kit.Wire(attack);
        Kit.Go("Body", stats).AddComponent<Animator>();
        Kit.Add<HeroSpriteAppearence>("Appearence", stats).sprite = new Sprite();
        return stats.gameObject;
    }

    static GameObject Card(int cardID)
    {
        CardModel card = Kit.Add<CardModel>("Card" + cardID);
        Kit.Set(card, "cardID", cardID);
        Kit.Set(card, "m_apCost", CardCosts[cardID - 1]);
        return card.gameObject;
    }
}
