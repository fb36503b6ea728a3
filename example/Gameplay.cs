// The Gameplay scene (the arena: matchmaking, the board of twelve slots, the match clock, the hand,
// the faction skill, the emojis and the result) as the battle's scripts find it, and the prefabs it
// loads: the players, the hero view, the computer opponents, the faction skill cards and the items.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Gameplay
{
    /// <summary>
    /// Computer takes six ids starting here, so changing this value shifts all six heroes the
    /// computer opponents load.
    /// </summary>
    public const int AIFirstHero = 7;

    public static void Register()
    {
        EngineHost.RegisterScene("Gameplay", Build);
        EngineHost.RegisterPrefab("GuildPlayer", () =>
        {
            GuildPlayer player = Kit.Add<GuildPlayer>("GuildPlayer");
            player.gameObject.AddComponent<PhotonView>();
            return player.gameObject;
        });
        EngineHost.RegisterPrefab("HeroView", HeroViewPrefab);
        foreach (string level in new[] { "Easy", "Medium", "Hard", "Tutorial" })
        {
            // name is declared inside the loop, so each of the four lambdas keeps its own pair,
            // for example IA_Player_Hard with level Hard.
            string name = "IA_Player_" + level;
            EngineHost.RegisterPrefab(name, () => Computer(name, level));
        }
        for (int faction = 0; faction < 6; faction++)
        {
            // Copies the loop counter. The lambdas run later, and a lambda that captured faction
            // itself would see its final value 6 for every card.
            int skill = faction;
            EngineHost.RegisterPrefab("Skills/Card" + skill, () => SkillCard(skill));
        }
        // The equipment card's item, and the item the hard computer puts on each of its heroes.
        EngineHost.RegisterPrefab("Equipments/Axe", () => Item("Axe", 1, EquipmentEffectTrigger.INSTANT, EquipmentBreakType.ATTACK, 3,
            Stat(AdaptableStats.ATTACK, 6), Stat(AdaptableStats.CRITICAL_CHANCE, 10)));
        EngineHost.RegisterPrefab("Equipments/Shield", () => Item("Shield", 2, EquipmentEffectTrigger.DAMAGE_TAKEN, EquipmentBreakType.DAMAGE_TAKEN, 5,
            Stat(AdaptableStats.ARMOR, 1), Stat(AdaptableStats.BLOCK_CHANCE, 10)));
    }

    /// <summary>
    /// Builds an Equipment prefab from its settings. condition is left as an empty array and sprite
    /// as a blank Sprite, so neither is null.
    /// </summary>
    static GameObject Item(string name, int id, EquipmentEffectTrigger trigger, EquipmentBreakType wear, float durability, params Equipment.StatsChanges[] stats)
    {
        Equipment item = Kit.Go(name).AddComponent<Equipment>();
        item.equipmentID = id;
        item.equipmentTrigger = trigger;
        item.breakCondition = wear;
        item.itemDurability = durability;
        item.statsChanges = stats;
        item.condition = new GameObject[0];
        item.sprite = new Sprite();
        return item.gameObject;
    }

    /// <summary>
    /// One StatsChanges entry whose int goes to valueModifier: Stat(AdaptableStats.ARMOR, 1) gives
    /// stat ARMOR with valueModifier 1.
    /// </summary>
    static Equipment.StatsChanges Stat(AdaptableStats stat, int add) => new Equipment.StatsChanges { stat = stat, valueModifier = add };

    /// <summary>
    /// Model, controller and view sit on one object, and the controller and the view get the same
    /// HeroModel instance. resistences starts empty and swapSFX has one clip.
    /// </summary>
    static GameObject HeroViewPrefab()
    {
        GameObject go = Kit.Go("HeroView");
        go.AddComponent<PhotonView>();
        HeroModel model = go.AddComponent<HeroModel>();
        model.resistences = new Resistence[0];
        HeroController controller = go.AddComponent<HeroController>();
        HeroView view = go.AddComponent<HeroView>();
        controller.heroModel = view.heroModel = model;
        controller.heroView = view;
        Kit.Wire(view);
        view.swapSFX = new[] { new AudioClip() };
        // Saved hidden: HeroView.Start shows it when the Shadows setting is on.
        view.heroShadowTransform.gameObject.SetActive(false);
        return go;
    }

    /// <summary>
    /// A computer opponent: the blue heroes 7-12 and a deck of the catalogue's cards; the hard one
    /// also arms its heroes.
    /// </summary>
    static GameObject Computer(string name, string level)
    {
        GameObject go = Kit.Go(name);
        IAController ai = go.AddComponent<IAController>();
        ai.minDelay = 0.5f;
        ai.maxDelay = 1f;
        ai.cards = new List<CardViewController>();
        // The other levels get an empty array rather than null. The path is the one registered in
        // Register.
        ai.equipmentModifier = level == "Hard" ? new[] { Resources.Load<Equipment>("Equipments/Shield") } : new Equipment[0];
        IAModel model = go.AddComponent<IAModel>();
        GameObject hand = Kit.Go("Hand", model);
        hand.AddComponent<UIWidget>();
        // One array drives both the hand and the deck: the four ids give CardSlot1, CardSlot2,
        // CardSlot4 and CardSlot10, and Cards/Card1, Card2, Card4 and Card10, so slots and cards
        // stay equal in count.
        int[] deck = { 1, 2, 4, 10 };
        model.cardSlots = deck.Select(id => Kit.Go("CardSlot" + id, hand.transform).transform).ToArray();
        model.configuration = new[] { new IAModel.IATeam { faction = Faction.BLUE,
            heroListID = Enumerable.Range(AIFirstHero, 6).ToArray(),
            deck = deck.Select(id => Resources.Load<GameObject>("Cards/Card" + id)).ToArray() } };
        // playerName and configuration hold one entry each, matching the single blue team.
        model.playerName = new[] { level + " Bot" };
        model.heroTeam = new List<Hero>();
        return go;
    }

    /// <summary>
    /// A faction's skill card: a card face in the skill slot that gives 2 AP once the fight starts.
    /// </summary>
    static GameObject SkillCard(int faction)
    {
        GameObject go = Kit.Go("SkillCard" + faction);
        CardModel card = go.AddComponent<CardModel>();
        Kit.Set(card, "spriteName", "skill" + faction);
        Kit.Set(card, "cardVisual", GamePrefabs.CardVisualPrefab());
        Kit.Wire(card);
        go.AddComponent<CardViewController>().model = card;
        go.AddComponent<UIWidget>();
        ActionDeck points = GamePrefabs.Action<ActionDeck>(go.AddComponent<ActionHandler>(), 0);
        points.type = ActionDeck.DeckActionType.CHANGE_AP_VALUE;
        points.value = 2;
        return go;
    }

    /// <summary>
    /// Adds a fresh child object under parent, carrying a T, and returns that T.
    /// </summary>
    static T Add<T>(string name, Component parent) where T : Component => Kit.Go(name, parent).AddComponent<T>();

    /// <summary>
    /// Builds a child object that is already inactive, used for the feedback objects, panels, ranks
    /// and coins that start hidden.
    /// </summary>
    static GameObject Hidden(string name, Component parent)
    {
        GameObject go = Kit.Go(name, parent);
        go.SetActive(false);
        return go;
    }

    static void Build()
    {
        UIRoot root = Scenes.Root();
        // The match state machine sits at the scene's top level, not under root, with its own
        // PhotonView.
        MatchFSM fsm = Kit.Add<MatchFSM>("MatchFSM");
        fsm.gameObject.AddComponent<PhotonView>();

        // The board: t1 holds the player's team, t2 the opponent's; slots 0-2 are the front row.
        Component board = Hidden("Board", root).transform;
        TargetManager targets = Add<TargetManager>("TargetManager", root);
        targets.t1 = Enumerable.Range(0, 6).Select(i => NewSlot(board, 1, i)).ToArray();
        targets.t2 = Enumerable.Range(0, 6).Select(i => NewSlot(board, 2, i)).ToArray();
        // Each slot faces the opponent's slot in the same column. i % 3 maps slot 4 to column 1,
        // so t1[4].frontSlot is t2[1], the same as t1[1].frontSlot. Slots 0-2 get backSlot i + 3
        // (t1[0] gets t1[3]); slots 3-5 get null.
        for (int i = 0; i < 6; i++)
        {
            targets.t1[i].frontSlot = targets.t2[i % 3];
            targets.t2[i].frontSlot = targets.t1[i % 3];
            targets.t1[i].backSlot = i < 3 ? targets.t1[i + 3] : null;
            targets.t2[i].backSlot = i < 3 ? targets.t2[i + 3] : null;
        }
        SwapManager swap = Add<SwapManager>("SwapManager", root);
        // The swap manager shares the same two arrays, so both managers see the same Slot objects.
        swap.t1 = targets.t1;
        swap.t2 = targets.t2;
        // The floating numbers: a pool of texts and one colour per EffectType.
        BattleTextHandler texts = Kit.Add<BattleTextHandler>("BattleTexts", root);
        texts.textColors = new[] { Color.white, Color.green, new Color(1, 0.5f, 0), new Color(0, 1, 1), Color.red, new Color(0.6f, 0.4f, 1),
            new Color(0.5f, 1, 0.5f), Color.gray, Color.blue, new Color(1, 0, 1), Color.yellow, Color.black };
        GameObject damageText = Kit.Add<DamageTextFeedback>("DamageText", texts).gameObject;
        // The text object is a child of the handler and is deactivated before it is stored as
        // damageTextPrefab. damagePoolAmount sets how many copies the pool holds.
        damageText.SetActive(false);
        Kit.Set(texts, "damageTextPrefab", damageText);
        Kit.Set(texts, "damagePoolAmount", 10);

        // The matchmaking screen.
        SimpleMatchMaker matchMaker = Add<SimpleMatchMaker>("MatchMaker", root);
        TableController table = Add<TableController>("TableController", root);
        // One TableController fills both tableController and controller.
        matchMaker.tableController = matchMaker.controller = table;
        matchMaker.board = board.gameObject;
        matchMaker.popup = Kit.Add<PopupModal>("MatchmakingPopup", root);
        matchMaker.popup.gameObject.SetActive(false);
        matchMaker.matchmakingPanel = Add<UIPanel>("MatchmakingPanel", root).gameObject;
        matchMaker.fightButton = Add<UIButton>("BtnFight", matchMaker.matchmakingPanel.transform);
        EventDelegate.Set(matchMaker.fightButton.onClick, new EventDelegate(matchMaker, "JoinRoom"));
        // Four hidden objects, Rank0 to Rank3, each get a RankLabel child. The label's parent is
        // taken back, so rankings holds the hidden Rank objects, not the labels.
        Kit.Set(matchMaker, "rankings", Enumerable.Range(0, 4).Select(i => Kit.Label("RankLabel", Hidden("Rank" + i, root).transform).transform.parent.gameObject).ToArray());
        Kit.Wire(matchMaker);
        // Three ranges that widen from -2..2 to -5..5 to -10..10.
        Kit.Add<RankedMatchMaking>("RankedMatchMaking", root).rankRanges = new[] { new Vector2(-2, 2), new Vector2(-5, 5), new Vector2(-10, 10) };
        Kit.Add<MatchMakingHandler>("MatchMakingHandler", matchMaker.matchmakingPanel.transform);
        Kit.Go("ConnectionWatcher").AddComponent<ConnectionWatcher>();

        // The table and its result screen.
        VictoryShowdown result = Add<VictoryShowdown>("VictoryShowdown", root);
        result.matchmaking = matchMaker;
        result.duelLabel = Kit.Label("DuelLabel", result).gameObject;
        result.timeoutLabel = Kit.Label("TimeoutLabel", result).gameObject;
        Kit.Set(result, "coins", Enumerable.Range(0, 10).Select(i => Hidden("Coin" + i, result).transform).ToArray());
        Kit.Set(result, "labelsCoin", new[] { Kit.Label("CoinsLabel", result) });
        UIButton watchAd = Add<UIButton>("BtnWatchAd", result);
        EventDelegate.Set(watchAd.onClick, new EventDelegate(result, "WatchAd"));
        Kit.Set(result, "adButtons", new[] { watchAd.gameObject });
        EventDelegate.Set(Add<UIButton>("BtnCloseMatch", result).onClick, new EventDelegate(result, "CloseMatch"));
        // Runs before Kit.Wire(result). Each panel keeps the object already in its field or gets a
        // new hidden one, and every one is then deactivated, so duelLabel and timeoutLabel, built
        // visible above, also start hidden.
        foreach (string panel in new[] { "victory", "defeat", "draw", "opponentLeftWarning", "duelLabel", "timeoutLabel" })
        {
            GameObject go = Kit.Get<GameObject>(result, panel) ?? Hidden(panel, result);
            go.SetActive(false);
            Kit.Set(result, panel, go);
        }
        table.victoryShowdown = result;
        table.dollyAnimator = Add<Animator>("Dolly", root);
        table.scenarios = new[] { Kit.Go("Scenario", root) };
        PreMatchPanel preMatch = Add<PreMatchPanel>("PreMatch", root);
        preMatch.tableController = table;
        preMatch.matchFSM = fsm;
        preMatch.container = Hidden("Container", preMatch);
        preMatch.prematchPanel = Add<UIPanel>("Panel", preMatch.container.transform).gameObject;
        preMatch.factionSpriteNames = new[] { "faction_yellow", "faction_red", "faction_green", "faction_purple", "faction_blue", "faction_neutral" };
        Kit.Wire(preMatch);
        // The result screen gets the same hidden container that the pre-match panel uses.
        result.prematch = preMatch.container;
        Kit.Wire(result);

        // Action points and the hand.
        ActionPointsHandler ap = Kit.Add<ActionPointsHandler>("ActionPoints", root);
        // Both rates are set before Kit.Wire; fastModeFreq is twice actionPointsFreq.
        Kit.Set(ap, "actionPointsFreq", 0.005f);
        Kit.Set(ap, "fastModeFreq", 0.01f);
        DeckManager deck = Add<DeckManager>("DeckManager", root);
        deck.gameObject.AddComponent<PhotonView>();
        deck.apHandler = ap;
        // Borrows the CardVisual of the Cards/Card1 prefab, which must already load when the scene
        // is built. The same object goes into both cardVisual and cardHistory.
        GameObject cardVisual = Resources.Load<CardModel>("Cards/Card1").CardVisual.gameObject;
        Kit.Set(deck, "cardVisual", cardVisual);
        Kit.Set(deck, "cardHistory", cardVisual);
        // History, Scroll and Grid are nested in that order under root, and only the inner UIGrid
        // is kept.
        Kit.Set(deck, "historyGrid", Add<UIGrid>("Grid", Kit.Go("Scroll", Kit.Go("History", root).transform).transform));
        // Five hand slots, CardSlot0 to CardSlot4, each a button with a widget and each a child of
        // the DeckManager.
        Kit.Set(deck, "cardsSlots", Enumerable.Range(0, 5).Select(i =>
        {
            UIButton slot = Add<UIButton>("CardSlot" + i, deck);
            slot.gameObject.AddComponent<UIWidget>();
            return slot.gameObject;
        }).ToArray());
        Kit.Wire(deck);

        // The chosen faction's skill card, in its slot beside the hand.
        FactionSkillController skill = Add<FactionSkillController>("FactionSkill", root);
        // Index i loads Skills/Card i, the six prefabs registered in Register, so the array is
        // indexed by faction number 0 to 5.
        skill.factionSkillCard = Enumerable.Range(0, 6).Select(i => Resources.Load<GameObject>("Skills/Card" + i)).ToArray();
        skill.cardSlot = Add<UIWidget>("SkillSlot", skill).transform;

        // The emoji box, its open button and the two bubbles.
        EmojiHandler emojis = Add<EmojiHandler>("Emojis", root);
        emojis.gameObject.AddComponent<PhotonView>();
        UIWidget box = Add<UIWidget>("emojiBox", emojis);
        Kit.Set(emojis, "emojiBox", box.gameObject);
        // Four buttons and four sprite names, equal in count.
        Kit.Set(emojis, "btnEmojis", Enumerable.Range(0, 4).Select(i => Add<UIButton>("Emoji" + i, box)).ToArray());
        Kit.Set(emojis, "emojiSpriteNames", new[] { "emoji_laugh", "emoji_angry", "emoji_sad", "emoji_cool" });
        Kit.Wire(emojis);
        // Runs after Kit.Wire(emojis). Only emojiBox is set above, and Kit.Get's result is used
        // with no null check for all three names.
        foreach (string hidden in new[] { "emojiBox", "playerEmoji", "opponentEmoji" })
        {
            Kit.Get<GameObject>(emojis, hidden).SetActive(false);
        }
        EventDelegate.Set(Add<UIButton>("BtnEmojis", root).onClick, new EventDelegate(emojis, "ShowEmojiBox"));
    }

    /// <summary>
    /// Swipe neighbours for a slot id on two rows of three (0 1 2 over 3 4 5). Slot 4 reaches 1
    /// above it and 3 and 5 beside it, with no diagonals.
    /// </summary>
    static readonly int[][] Neighbours = { new[] { 1, 3 }, new[] { 0, 2, 4 }, new[] { 1, 5 }, new[] { 0, 4 }, new[] { 1, 3, 5 }, new[] { 2, 4 } };

    /// <summary>
    /// One board slot with its bars, feedback objects and the silhouette image.
    /// </summary>
    static Slot NewSlot(Component board, int team, int id)
    {
        // Names look like Slot1_4 for team 1, id 4. possibleSwipeID takes the shared Neighbours
        // row, so both teams' slots with the same id share one array.
        Slot slot = Add<Slot>("Slot" + team + "_" + id, board);
        slot.teamID = team;
        slot.SlotID = id;
        slot.isMine = team == 1;
        slot.mouseOverEffect = Hidden("MouseOver", slot);
        slot.swapFeedback = Hidden("SwapFeedback", slot);
        slot.cardFeedback = Hidden("CardFeedback", slot);
        slot.negativeCardFeedback = Hidden("NegativeCardFeedback", slot);
        slot.explosionEffect = Hidden("Explosion", slot);
        // The attack bar is a parent object, AttackBar, with the Fill image under it; the life bar
        // is a single image.
        slot.attackUI = new[] { Add<Image>("Fill", Kit.Go("AttackBar", slot).transform) };
        slot.lifeUI = new[] { Add<Image>("LifeBar", slot) };
        slot.equipment = Add<Image>("Equipment", slot);
        slot.equipmentAnimator = slot.equipment.gameObject.AddComponent<Animator>();
        slot.equipmentVisual = Add<Image>("EquipmentVisual", slot);
        slot.spriteImage = Add<Image>("Silhouette", slot);
        slot.possibleSwipeID = Neighbours[id];
        return slot;
    }
}
