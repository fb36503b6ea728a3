// The Resources prefabs the menus and the battle load: heroes, cards, the popups Modals opens, and the
// conditions and effects the cards name.
using UnityEngine;

public static class GamePrefabs
{
    // Ids of the heroes and cards in the backend's catalogue (hero 999 is the caravan's chest).
    public static readonly int[] HeroIDs = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 999 };
    public const int CardCount = 16;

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
        foreach (string effect in new[] { "Slash", "Arrow", "Fire", "Poison", "Freeze", "Stun" })
        {
            string name = effect;
            EngineHost.RegisterPrefab("Effects/" + name, () => Effect(name));
        }
        EngineHost.RegisterPrefab("Conditions/Burn", () => Condition<Burn>("Burn", 1));
        EngineHost.RegisterPrefab("Conditions/Poison", () => Condition<Poison>("Poison", 2));
        EngineHost.RegisterPrefab("Conditions/Freeze", () => Condition<Freeze>("Freeze", 4));
        EngineHost.RegisterPrefab("Conditions/Stun", () => Condition<Stun>("Stun", (int)ConditionType.STUN));
        EngineHost.RegisterPrefab("PopupModals/ShowCardDescription", () =>
        {
            ShowCardDescription description = Kit.Add<ShowCardDescription>("ShowCardDescription");
            EventDelegate.Set(Kit.Add<UIButton>("BtnClose", description).onClick, new EventDelegate(description, "ClosePopup"));
            return description.gameObject;
        });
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
        // Every hero hits at least once: one plain damage order on the enemy's front row.
        attack.attackOrder = new[] { new HeroAttack.AttackOrder { type = AttackType.DAMAGE, teamType = TeamType.ENEMY, targetType = TargetType.FRONT } };
        Kit.Wire(attack);
        attack.attackVisual = attack.localAttackVisual = null;
        Kit.Go("Body", stats).AddComponent<Animator>();
        Kit.Add<HeroSpriteAppearence>("Appearence", stats).sprite = new Sprite();
        return stats.gameObject;
    }

    // The catalogue's cards: AP cost, how each is aimed, and the condition it leaves (Fire burns).
    static readonly int[] CardCosts = { 1, 2, 2, 2, 3, 3, 3, 4, 5, 1, 2, 2, 2, 3, 2, 1 };
    static readonly string[] CardConditions = { null, null, "Burn", "Poison", null, "Freeze", "Stun", null, "Burn", null };
    static readonly string[] CardEffects = { "Slash", "Arrow", "Fire", "Poison", "Arrow", "Freeze", "Stun", "Slash", "Fire", null };

    /// <summary>
    /// A hand card: its model, the drag-and-drop view, a damage action on the catalogue's target and,
    /// for the cards that leave one, a condition on the same target. Cards 11-16 act on the own team.
    /// </summary>
    static GameObject Card(int cardID)
    {
        GameObject go = Kit.Go("Card" + cardID);
        CardModel card = go.AddComponent<CardModel>();
        Kit.Set(card, "cardID", cardID);
        Kit.Set(card, "spriteName", "card" + cardID);
        Kit.Set(card, "m_apCost", CardCosts[cardID - 1]);
        Kit.Set(card, "cardVisual", CardVisualPrefab());
        bool instant = cardID == 3 || cardID == 5 || cardID == 7 || cardID == 9;
        card.cardType = instant ? CardType.INSTANT : CardType.TARGETABLE;
        // The card is dropped on any hero of its row; its actions take the hero it is dropped on.
        TargetType column = cardID == 2 || cardID == 5 || cardID == 8 || cardID == 15 ? TargetType.BACK : TargetType.FRONT;
        card.targetType = column == TargetType.BACK ? TargetType.BACKROW : TargetType.FRONTROW;
        card.teamTarget = cardID > 10 ? TeamType.ALLY : TeamType.ENEMY;
        card.negativeHighlight = cardID <= 10;
        Kit.Wire(card);
        if (cardID <= 10 && CardEffects[cardID - 1] != null)
        {
            card.visualEffects = new[] { Resources.Load<GameObject>("Effects/" + CardEffects[cardID - 1]) };
        }
        go.AddComponent<CardViewController>().model = card;
        go.AddComponent<UIWidget>();
        go.AddComponent<BoxCollider>();
        ActionHandler handler = go.AddComponent<ActionHandler>();
        if (cardID > 10)
        {
            OwnTeamCard(cardID, handler);
            return go;
        }
        ActionDamage damage = go.AddComponent<ActionDamage>();
        damage.attackOrder = new[] { new ActionDamage.AttackOrder { value = 10 * CardCosts[cardID - 1], type = AttackType.DAMAGE, teamType = TeamType.ENEMY, targetType = column } };
        damage.actionHandler = handler;
        damage.visualEffects = new GameObject[0];
        if (CardConditions[cardID - 1] != null)
        {
            ActionCondition condition = go.AddComponent<ActionCondition>();
            condition.order = 1;
            condition.targetType = column;
            condition.conditions = new[] { Resources.Load<GameObject>("Conditions/" + CardConditions[cardID - 1]) };
            condition.actionHandler = handler;
            condition.visualEffects = new GameObject[0];
        }
        return go;
    }

    /// <summary>
    /// One kind of action a card each: 11 heals the hero in front, 12 makes it attack at once, 13
    /// cleanses it, 14 equips it with the Axe, 15 moves a back-row hero to the front and 16 gives 3 AP
    /// and makes the hand 1 AP cheaper.
    /// </summary>
    static void OwnTeamCard(int cardID, ActionHandler handler)
    {
        switch (cardID)
        {
            case 11:
            case 12:
                ActionDamage heal = Action<ActionDamage>(handler, 0);
                heal.useHeroAttack = cardID == 12;
                heal.attackOrder = new[] { new ActionDamage.AttackOrder { value = 30, type = AttackType.HEAL, teamType = TeamType.ALLY, targetType = TargetType.FRONT } };
                break;
            case 13:
                ActionRemoveCondition cleanse = Action<ActionRemoveCondition>(handler, 0);
                cleanse.conditionsTypeIDs = new[] { 1, 2, 3, 4 };
                cleanse.teamTarget = TeamType.ALLY;
                break;
            case 14:
                ActionEquipment equip = Action<ActionEquipment>(handler, 0);
                equip.equipment = new[] { Resources.Load<GameObject>("Equipments/Axe") };
                equip.specialRequirement = new SpecialEquipmentRequirement[0];
                equip.teamTarget = TeamType.ALLY;
                break;
            case 15:
                ActionSlot move = Action<ActionSlot>(handler, 0);
                move.type = ActionSlotType.SWAP;
                move.direction = SwipeDirection.RIGHT;
                move.teamTarget = TeamType.ALLY;
                move.targetType = TargetType.BACK;
                break;
            case 16:
                ActionDeck points = Action<ActionDeck>(handler, 0);
                points.type = ActionDeck.DeckActionType.CHANGE_AP_VALUE;
                points.value = 3;
                ActionDeck cheaper = Action<ActionDeck>(handler, 1);
                cheaper.type = ActionDeck.DeckActionType.REDUCE_AP_COST_ALL;
                cheaper.value = 1;
                break;
        }
    }

    public static T Action<T>(ActionHandler handler, int order) where T : BaseAction
    {
        T action = handler.gameObject.AddComponent<T>();
        action.order = order;
        action.actionHandler = handler;
        action.visualEffects = new GameObject[0];
        return action;
    }

    /// <summary>
    /// The face every card shows in the hand and in the played-card history: its root sprite is the
    /// card's art.
    /// </summary>
    public static CardVisual CardVisualPrefab()
    {
        GameObject visual = Kit.Go("CardVisual");
        UISprite art = visual.AddComponent<UISprite>();
        visual.AddComponent<BoxCollider>();
        CardVisual cardVisual = visual.AddComponent<CardVisual>();
        Kit.Set(cardVisual, "cardSprite", art);
        Kit.Wire(cardVisual);
        return cardVisual;
    }

    static GameObject Condition<T>(string name, int typeID) where T : Condition
    {
        T condition = Kit.Go(name).AddComponent<T>();
        condition.conditionTypeID = typeID;
        Kit.Set(condition, "duration", 3);
        if (condition is Burn || condition is Poison)
        {
            Kit.Set(condition, "damage", 5);
        }
        return condition.gameObject;
    }

    /// <summary>
    /// An effect over a slot (by team ID): the arrow flies in from the shooter's side, the stun
    /// shakes the screen.
    /// </summary>
    static GameObject Effect(string name)
    {
        VisualEffect effect = Kit.Add<VisualEffect>(name);
        effect.isLocalStartPosition = true;
        effect.startPosition = new Vector3[3];
        if (name == "Arrow")
        {
            effect.startPosition = new[] { Vector3.zero, new Vector3(0, 40, 0), new Vector3(0, -40, 0) };
            effect.EndPosition = new Vector3[3];
            effect.isLocalEndPosition = effect.tweenToEnd = true;
            effect.tweenDuration = 0.3f;
        }
        if (name == "Stun")
        {
            effect.hasShakeScreen = true;
            effect.shakeDuration = 0.5f;
            effect.shakeSpeed = 10;
            effect.shakeMagnitude = 3;
        }
        return effect.gameObject;
    }
}
