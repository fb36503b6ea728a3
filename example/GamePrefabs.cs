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
    }

    static GameObject Hero(int heroID)
    {
        HeroStats stats = Kit.Add<HeroStats>("Hero" + heroID);
        stats.heroID = heroID;
        // Every hero strikes at least once: a plain damage order, as a saved hero prefab holds.
        stats.gameObject.AddComponent<HeroAttack>().attackOrder = new[] { new HeroAttack.AttackOrder() };
        Kit.Wire(stats.GetComponent<HeroAttack>());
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
