// The "DeckScreen" scene and its card prefabs, holding the objects and fields the deck editor's scripts read.
using UnityEngine;

public static class DeckScreen
{
    /// <summary>
    /// Registers both card prefabs before the scene, because Build loads them by these same names
    /// through Resources.Load; renaming one here means renaming it there too.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterPrefab("DeckScreen/DeckCard", DeckCardPrefab);
        EngineHost.RegisterPrefab("DeckScreen/CardVisual", CardVisualPrefab);
        EngineHost.RegisterScene("DeckScreen", Build);
    }

    /// <summary>
    /// A 150 by 200 clickable widget with an Animator, and a child amountObj holding amountLabel.
    /// NewText is never set here, so it is read only after Kit.Wire(deckCard) and then hidden.
    /// </summary>
    static GameObject DeckCardPrefab()
    {
        GameObject card = Kit.Go("DeckCard");
        card.AddComponent<UIWidget>().SetDimensions(150, 200);
        card.AddComponent<UIButton>();
        card.AddComponent<Animator>();
        DeckCard deckCard = card.AddComponent<DeckCard>();
        GameObject amount = Kit.Go("amountObj", card.transform);
        Kit.Set(deckCard, "amountObj", amount);
        Kit.Set(deckCard, "amountLabel", Kit.Label("amountLabel", amount.transform));
        Kit.Wire(deckCard);
        deckCard.NewText.SetActive(false);
        return card;
    }

    /// <summary>
    /// The BoxCollider is added already disabled, and InfoIcon is hidden after Kit.Wire, so a fresh
    /// visual shows no info icon.
    /// </summary>
    static GameObject CardVisualPrefab()
    {
        GameObject visual = Kit.Go("CardVisual");
        visual.AddComponent<UIWidget>();
        visual.AddComponent<BoxCollider>().enabled = false;
        CardVisual cardVisual = visual.AddComponent<CardVisual>();
        Kit.Wire(cardVisual);
        cardVisual.InfoIcon.SetActive(false);
        return visual;
    }

    static void Build()
    {
        UIRoot root = Scenes.Root();
        DeckScreenManager manager = Kit.Go("DeckScreenManager").AddComponent<DeckScreenManager>();
        manager.model = Kit.Go("Model").AddComponent<DeckScreenModel>();

        manager.view = Kit.Go("View", root).AddComponent<DeckScreenView>();
        // Both prefabs come from the names registered in Register, and both are set before
        // Kit.Wire(manager.view).
        Kit.Set(manager.view, "cardPrefab", Resources.Load("DeckScreen/DeckCard"));
        Kit.Set(manager.view, "cardVisual", Resources.Load("DeckScreen/CardVisual"));
        Kit.Wire(manager.view);
        UILabel deckName = Kit.Get<UILabel>(manager.view, "deckName");
        // The UIInput uses the deckName label as its own text label, so the deck name is edited in
        // place.
        deckName.gameObject.AddComponent<UIInput>().label = deckName;
        manager.view.SView.gameObject.AddComponent<UIPanel>();
        Kit.Go("Table", manager.view.SView).AddComponent<UITable>();

        manager.controller = Kit.Go("Controller", root).AddComponent<DeckScreenController>();
        GameObject slots = Kit.Go("Slots", root);
        // Ten slots, Slot0 to Slot9, each 100 by 130. They enter controller.Slots in that order,
        // so index i is Slot i.
        for (int i = 0; i < 10; i++)
        {
            GameObject slot = Kit.Go("Slot" + i, slots.transform);
            slot.AddComponent<UIWidget>().SetDimensions(100, 130);
            slot.AddComponent<UIButton>();
            manager.controller.Slots.Add(slot.transform);
        }
        // The deck tabs: one toggle group.
        UIToggle[] tabs = new UIToggle[6];
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i] = Kit.Go("Tab" + i, root).AddComponent<UIToggle>();
            tabs[i].group = 1;
        }
        Kit.Set(manager.controller, "tabs", tabs);
        Kit.Wire(manager.controller);

        // The scene's own bindings: the top bar's back button and the tap outside the cards.
        Scenes.Heading(root, manager.controller, "ExitCheck");
        EventDelegate.Set(Kit.Add<UIButton>("Outside", root).onClick, new EventDelegate(manager.controller, "OnClickedOutside"));
    }
}
