// The computer opponent, emojis and battle texts, and the tutorial's battle,
// on the Gameplay scene.
using System.Collections.Generic;
using System.Linq;
using com.zaltelio.standards;
using GameSparks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AiTutorialJobsTests
{
    /// <summary>
    /// Join sets both of these. Tutorial tests set fsm themselves and never call Join, so ai stays
    /// null in them and must not be used there.
    /// </summary>
    MatchFSM fsm;
    IAController ai;

    public AiTutorialJobsTests()
    {
        // xUnit creates a new instance for every test, so this reset runs before each one and no
        // engine state carries over between tests.
        EngineHost.Reset();
    }

    /// <summary>
    /// These re-read the slots on every access, so after a swap or a death they show the current
    /// occupants. Index i+3 is the back-row slot behind front slot i, which the retreat test (slot
    /// 1 with slot 4) relies on.
    /// </summary>
    static Slot[] Mine => TargetManager.GetAllies();
    static Slot[] Theirs => TargetManager.GetEnemies();
    /// <summary>
    /// Kit.Find runs on every read, so Table is null until the arena's TableController exists, and
    /// callers must wait for it before reading T2Player.
    /// </summary>
    static TableController Table => Kit.Find<TableController>();
    static string Scene => SceneManager.GetActiveScene().name;

    // Fight; the computer joins after 12 s.
    void Join()
    {
        // T2Player is set once the computer takes the second seat. The 20 s limit leaves room over
        // its 12 s join, and ai is looked up only after the seat is filled.
        Kit.Click(GameplayScene.ToArena().fightButton);
        fsm = Kit.Find<MatchFSM>();
        Assert.True(EngineHost.RunUntil(() => Table.T2Player != null, 20));
        ai = Kit.Find<IAController>();
    }

    void StartMatch()
    {
        Join();
        // Waits past the join until the match state machine reaches StartMatch; from then on the
        // heroes are in their slots and tests can act on them.
        Assert.True(EngineHost.RunUntil(() => fsm.state == FSMState.StartMatch, 20));
    }

    /// <summary>
    /// A started match whose computer gains no points, with its outer front heroes given the HP so
    /// that they are not retreated; returns the computer's heroes by slot.
    /// </summary>
    HeroModel[] StartMatchWithOuterFrontHp(int hp)
    {
        StartMatch();
        // The player's points no longer change over time, and the computer gains a point only when
        // they change. With its own APValue also at 0, it cannot pay for cards, so only its hero
        // moves can be seen.
        ActionPointsHandler.instance.apGainFrequencyModifier = 0;
        ai.APValue = 0;
        // Captured before any move, so at[i] is the hero that started in slot i. Later asserts
        // compare the slots with these starting heroes.
        HeroModel[] at = Theirs.Select(s => s.heroModel).ToArray();
        // Only the outer front heroes (0 and 2) get this HP. The middle one (1) keeps its own HP,
        // which is how the retreat test leaves only that hero under the threshold.
        Kit.Set(at[0], "m_hp", hp);
        Kit.Set(at[2], "m_hp", hp);
        return at;
    }

    static void Kill(params Slot[] slots)
    {
        foreach (Slot slot in slots)
        {
            // Two heavy hits per slot, because damage first only knocks a hero out. The second hit
            // takes its body HP and kills it.
            slot.heroController.DamageHp(10000, false, false);
            slot.heroController.DamageHp(10000, false, false);
        }
    }

    [Fact]
    public void TheComputerTakesTheSecondSeatWithANameAndItsConfigurationsFactionAndTeam()
    {
        Join();
        GuildPlayer bot = Table.T2Player;
        IAModel model = ai.GetComponent<IAModel>();
        IAModel.IATeam team = model.configuration[model.randomConfiguration];
        // The bot must be the very GuildPlayer the controller holds, and its name must be one of
        // the model's listed names.
        Assert.Same(ai.guildPlayer, bot);
        Assert.False(bot.IsHuman);
        Assert.Equal(2, bot.PhotonID);
        Assert.Equal("IA Player", bot.UserID);
        Assert.Contains(bot.playerName, model.playerName);
        Assert.Equal(team.faction, bot.faction);
        Assert.Equal(LocalGameData.RankingData.Ranking, bot.rankingValue);
        Assert.True(Table.IAOpponent);
        Assert.False(PhotonNetwork.room.IsOpen);
        Assert.Equal(10000, ai.transform.position.x);
        Assert.True(EngineHost.RunUntil(() => fsm.state == FSMState.StartMatch, 20));
        // Heroes are compared as sorted IDs, so slot order does not matter. This holds only if the
        // configuration lists heroListID in ascending order, and it is checked after StartMatch
        // because the heroes are placed by then.
        Assert.Equal(team.heroListID, Theirs.Select(s => s.heroModel.heroID).OrderBy(id => id));
    }

    [Fact]
    public void AtTheStartTheHardComputerPutsItsItemOnEachOfItsHeroes()
    {
        // Above rank 30 the hard computer joins; its Shield adds 10% block chance.
        SimpleMatchMaker matchMaker = GameplayScene.ToArena();
        // Stars is written through reflection on the RankingData type, and before the fight button
        // is clicked, to put the player above the hard computer's rank.
        typeof(Game.Backend.DataModels.RankingData).GetProperty("Stars").SetValue(LocalGameData.RankingData, 200);
        Kit.Click(matchMaker.fightButton);
        fsm = Kit.Find<MatchFSM>();
        Assert.True(EngineHost.RunUntil(() => fsm.state == FSMState.StartMatch, 40));
        // The extra half second lets the items go on after the start before they are checked.
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("Hard Bot", Table.T2Player.playerName);
        // Instantiated items carry Unity's "(Clone)" suffix, which is stripped before comparing
        // names. Single also fails the check if a hero holds more than one item.
        Assert.All(Theirs, s => Assert.Equal("Shield", s.heroModel.equipments.Single().name.Replace("(Clone)", "")));
        // Block chance must be the cached hero's base plus 10 from the Shield; for example, a base
        // of 5 gives 15.
        Assert.All(Theirs, s => Assert.Equal(CachedResources.GetCachedHeroes()[s.heroModel.heroID].blockChance + 10, s.heroModel.blockChance));
        Assert.All(Mine, s => Assert.Empty(s.heroModel.equipments));
    }

    [Fact]
    public void TheComputerGainsAPointWheneverThePlayersPointsChangeUpToEleven()
    {
        StartMatch();
        ActionPointsHandler ap = ActionPointsHandler.instance;
        // Waiting for 3 AP keeps the later -2 from hitting zero: 3 + 1 - 2 still leaves at least
        // 2, so that change really happens.
        Assert.True(EngineHost.RunUntil(() => ap.currentAPValue >= 3, 10));
        int points = ai.APValue;
        ap.AddAP(1);
        // Trace: from p points, +1 gives p+1, and the -2 change gives p+2. The computer gains one
        // point per change, whatever its sign.
        Assert.Equal(points + 1, ai.APValue);
        // The player spending counts too: the computer follows the player's changes, not time.
        ap.AddAP(-2);
        Assert.Equal(points + 2, ai.APValue);
        // From 10, two changes would give 12, but the count stops at 11.
        ai.APValue = 10;
        ap.AddAP(1);
        ap.AddAP(1);
        Assert.Equal(11, ai.APValue);
    }

    [Fact]
    public void TheComputerDealsItsDeckAndPlaysACardItCanPayFor()
    {
        StartMatch();
        ActionPointsHandler.instance.apGainFrequencyModifier = 0;
        UIGrid history = Kit.Get<UIGrid>(Kit.Find<DeckManager>(), "historyGrid");
        IAModel model = ai.GetComponent<IAModel>();
        // 12 is over the 11 the computer reaches on its own, so it has points to pay with. The
        // history grid gains a child when a card is played, and afterwards APValue must be back
        // within 0 to 11.
        ai.APValue = 12;
        Assert.True(EngineHost.RunUntil(() => history.transform.childCount > 0, 20));
        Assert.InRange(ai.APValue, 0, 11);
        // The configured deck, dealt once under the hand, as the computer's cards.
        Assert.Equal(model.configuration[model.randomConfiguration].deck.Select(c => c.GetComponent<CardModel>().CardID), ai.cards.Select(c => c.model.CardID));
        Assert.All(ai.cards, c => Assert.False(c.model.isHuman));
        // Cards are parented under the parent of the first card slot.
        Assert.Equal(model.cardSlots[0].parent, ai.cards[0].transform.parent);
    }

    [Fact]
    public void TheComputerRetreatsAWeakFrontHeroAndSwapsAwayOneUnderACondition()
    {
        // Only the middle front hero is under the retreat threshold (500 to 999 HP).
        HeroModel[] at = StartMatchWithOuterFrontHp(1000);
        Assert.True(EngineHost.RunUntil(() => Theirs[1].heroModel == at[4] && Theirs[4].heroModel == at[1], 10));
        Assert.Same(at[0], Theirs[0].heroModel);
        // Finds which of the four condition prefabs carries the STUN type ID by loading each from
        // Resources. First throws if none does, which fails the test.
        string stun = new[] { "Burn", "Poison", "Freeze", "Stun" }.First(n => Resources.Load<GameObject>("Conditions/" + n).GetComponent<Condition>().conditionTypeID == (int)ConditionType.STUN);
        at[5].slot.heroController.InsertCondition(stun);
        // at[5] starts in the back-right slot. Under the condition the computer moves it, and it
        // must end in slot 2 in front of it or in slot 4 beside it.
        Assert.True(EngineHost.RunUntil(() => at[5].SlotID != 5, 10));
        Assert.Contains(at[5].SlotID, new[] { 2, 4 });
    }

    [Fact]
    public void TheComputerMovesAHeroFromTheNextColumnInFrontOfAPlayersHeroThatFacesNoOne()
    {
        // The player's first column and the computer's second are down; no front hero retreats.
        HeroModel[] at = StartMatchWithOuterFrontHp(2000);
        // This empties the player's column 0 (slots 0 and 3) and the computer's column 1 (slots 1
        // and 4). The player's middle column then faces an empty column, and at[0] must move into
        // slot 1.
        Kill(Mine[0], Mine[3], Theirs[1], Theirs[4]);
        Assert.True(EngineHost.RunUntil(() => Theirs[1].heroModel == at[0], 10));
        // Three more seconds check that the moved hero stays in slot 1 and is not moved back.
        EngineHost.RunSeconds(3);
        Assert.Same(at[0], Theirs[1].heroModel);
    }

    [Fact]
    public void TheComputerStopsWhenTheMatchEnds()
    {
        StartMatch();
        // Killing every computer hero ends the match; the controller must reach GAME_ENDED within
        // 5 s.
        Kill(Theirs);
        Assert.True(EngineHost.RunUntil(() => ai.state == IAState.GAME_ENDED, 5));
        // After the end, 12 points and 5 s of play must neither spend points nor add to the
        // history, so the controller stays idle once GAME_ENDED.
        ai.APValue = 12;
        int played = Kit.Get<UIGrid>(Kit.Find<DeckManager>(), "historyGrid").transform.childCount;
        EngineHost.RunSeconds(5);
        Assert.Equal(IAState.GAME_ENDED, ai.state);
        Assert.Equal(12, ai.APValue);
        Assert.Equal(played, Kit.Get<UIGrid>(Kit.Find<DeckManager>(), "historyGrid").transform.childCount);
    }

    // The battle's emoji box, once the match has started.
    EmojiHandler Emojis()
    {
        StartMatch();
        return Kit.Find<EmojiHandler>();
    }

    [Fact]
    public void TheEmojiBoxOpensAndClosesOnItsButtonAndClosesItselfAfterThreeSeconds()
    {
        EmojiHandler emojis = Emojis();
        UIWidget box = Kit.Get<GameObject>(emojis, "emojiBox").GetComponent<UIWidget>();
        UIButton open = GameObject.Find("BtnEmojis").GetComponent<UIButton>();
        // Timeline: open and shown at 0.5 s; press again and closed; open again, still shown at 2
        // s and closed by 3.5 s. So it closes itself between those times, about 3 s after opening.
        Kit.Click(open);
        EngineHost.RunSeconds(0.5f);
        Assert.True(box.gameObject.activeSelf);
        Assert.Equal(1f, box.alpha);
        Kit.Click(open);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(0f, box.alpha);
        Kit.Click(open);
        EngineHost.RunSeconds(2);
        Assert.Equal(1f, box.alpha);
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(0f, box.alpha);
        // Once it closed itself, one press opens it again.
        Kit.Click(open);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(1f, box.alpha);
    }

    [Fact]
    public void APickedEmojiShowsOnTheOwnSideAndTheOpponentsRpcShowsItOnTheirs()
    {
        EmojiHandler emojis = Emojis();
        GameObject mine = Kit.Get<GameObject>(emojis, "playerEmoji"), theirs = Kit.Get<GameObject>(emojis, "opponentEmoji");
        Kit.Click(GameObject.Find("BtnEmojis").GetComponent<UIButton>());
        // Button 1 is the angry emoji. Picking it shows the player's own bubble at full scale and
        // closes the box.
        Kit.Click(Kit.Get<UIButton[]>(emojis, "btnEmojis")[1]);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("emoji_angry", Kit.Get<UISprite>(emojis, "spritePlayerEmoji").spriteName);
        Assert.Equal(Vector3.one, mine.transform.localScale);
        Assert.Equal(0f, Kit.Get<GameObject>(emojis, "emojiBox").GetComponent<UIWidget>().alpha);
        // One press opens the box again after a pick.
        Kit.Click(GameObject.Find("BtnEmojis").GetComponent<UIButton>());
        EngineHost.RunSeconds(0.3f);
        Assert.Equal(1f, Kit.Get<GameObject>(emojis, "emojiBox").GetComponent<UIWidget>().alpha);
        // Sent to Others only: this client's opponent bubble stays down until the other client's RPC.
        Assert.False(theirs.activeSelf);
        // Sent to All so that this client also runs the RPC the opponent's client would send.
        // Index 0 shows the laugh sprite.
        emojis.photonView.RPC("RpcShowEmojiToOpponent", PhotonTargets.All, 0);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("emoji_laugh", Kit.Get<UISprite>(emojis, "spriteOpponentEmoji").spriteName);
        Assert.Equal(Vector3.one, theirs.transform.localScale);
        // By now both bubbles have shrunk back to zero scale.
        EngineHost.RunSeconds(2);
        Assert.Equal(Vector3.zero, mine.transform.localScale);
        Assert.Equal(Vector3.zero, theirs.transform.localScale);
    }

    [Fact]
    public void AHitFloatsItsNumberInItsColourOverTheHeroABlockSaysSoAndTheTextsGoBackToThePool()
    {
        StartMatch();
        BattleTextHandler texts = Kit.Find<BattleTextHandler>();
        // Critical hits are set to red so the critical number can be picked out by its colour.
        texts.textColors[(int)EffectType.CRITICAL] = Color.red;
        // The second DamageHp argument marks the hit critical and the third marks it blocked, as
        // the red 33 and the Block text below show.
        Theirs[0].heroController.DamageHp(33, true, false);
        Theirs[1].heroController.DamageHp(5, false, true);
        // One step is enough for the texts to be taken from the pool and shown.
        EngineHost.Step();
        DamageTextFeedback[] shown = texts.GetComponentsInChildren<DamageTextFeedback>().Where(t => t.gameObject.activeSelf).ToArray();
        DamageTextFeedback hit = shown.Single(t => t.TextUI.text == "33");
        Assert.Equal(Color.red, hit.TextUI.color);
        // The number must sit at the x of the hero that was hit.
        Assert.Equal(Theirs[0].transform.position.x, hit.transform.position.x);
        Assert.Contains(shown, t => t.TextUI.text == "(" + Localization.Get("Block") + ")");
        float y = hit.transform.localPosition.y;
        EngineHost.RunSeconds(0.6f);
        // The text rises during its life and is back in the pool, inactive, 1.6 s after the hit.
        Assert.True(hit.transform.localPosition.y > y);
        EngineHost.RunSeconds(1);
        Assert.False(hit.gameObject.activeSelf);
    }

    [Fact]
    public void AnEffectPlaysOverItsSlotShakesTheScreenMovesAndGoesAway()
    {
        StartMatch();
        // The stun shakes the screen; the arrow flies in from the shooter's side.
        Vector3 rest = PerlinShake.instance.transform.localPosition;
        // The third SendEffect argument picks the slot index; with 2 as the second argument, the
        // arrow lands under Theirs[1], on the computer's side.
        BattleEffectsHandler.SendEffect("Stun", 2, 0);
        BattleEffectsHandler.SendEffect("Arrow", 2, 1);
        VisualEffect arrow = Theirs[1].GetComponentInChildren<VisualEffect>();
        // The arrow starts 40 units below its slot and must reach the slot by 0.7 s. Its object
        // must be gone by 1.2 s, and the shake must end back at rest.
        Assert.Equal(new Vector3(0, -40, 0), arrow.transform.localPosition);
        EngineHost.RunSeconds(0.2f);
        Assert.NotEqual(rest, PerlinShake.instance.transform.localPosition);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(Vector3.zero, arrow.transform.localPosition);
        Assert.Equal(rest, PerlinShake.instance.transform.localPosition);
        EngineHost.RunSeconds(0.5f);
        Assert.Null(Theirs[1].GetComponentInChildren<VisualEffect>());
    }

    // A first play on the main screen (in the tutorial's room), then the arena button.
    static string ToTutorialBattle(out Room room, bool relaunch = false)
    {
        // A new save folder means a first play, so the tutorial is active and the arena button
        // leads to the tutorial battle.
        string folder = GameStart.NewFolder();
        GameStart.ToMainScreen(folder);
        // With relaunch, the same folder is loaded a second time before the tutorial battle, to
        // check that the tutorial survives a restart.
        if (relaunch)
        {
            GameStart.ToMainScreen(folder);
        }
        // Captured before the arena button so callers can check that the tutorial battle keeps the
        // same room.
        room = PhotonNetwork.room;
        Kit.Click(GameObject.Find("BtnGameplay").GetComponent<UIButton>());
        // && short-circuits, so Table is dereferenced only once a TableController exists; in the
        // other order, reading T2Player would throw on null.
        Assert.True(EngineHost.RunUntil(() => Kit.Find<TableController>() != null && Table.T2Player != null, 10));
        return folder;
    }

    [Fact]
    public void InTheTutorialTheArenaPlaysTheTutorialComputerWithTheTutorialCardsReportsNoResultAndEndsTheTutorial()
    {
        string folder = ToTutorialBattle(out Room room);
        Assert.Same(room, PhotonNetwork.room);
        Assert.True(Kit.Find<SimpleMatchMaker>().isTutorialMatch);
        Assert.Equal(GameMode.TRAINING, Table.gameMode);
        Assert.Equal("Tutorial Bot", Table.T2Player.playerName);
        Assert.Equal(LocalGameData.PersonalData.PlayerName, Table.T1Player.playerName);
        DeckManager deck = Kit.Find<DeckManager>();
        EngineHost.RunSeconds(0.5f);
        // The tutorial deck must be cards 1 to 6, compared sorted, and the hand must show only the
        // tutorial arena's initial cards.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Kit.Get<List<GameObject>>(deck, "deckCards").Select(c => c.GetComponent<CardModel>().CardID).OrderBy(id => id));
        Assert.All(Kit.Get<GameObject[]>(deck, "cardsSlots"), s => Assert.Contains(s.GetComponentInChildren<CardModel>().CardID, Singleton<TutorialManager>.Instance.controller.tutorialArena.initialCards));
        fsm = Kit.Find<MatchFSM>();
        Assert.True(EngineHost.RunUntil(() => fsm.state == FSMState.StartMatch, 20));
        Kill(Theirs);
        Assert.True(EngineHost.RunUntil(() => Kit.Find<VictoryShowdown>().victory.activeSelf, 10));
        EngineHost.RunSeconds(3);
        // A tutorial win must count no ranked win but still give one win reward.
        Assert.Equal(0, GSBackend.PlayerData.GetGSData("ranking").GetInt("matchesWon"));
        Assert.Equal(1, GSBackend.PlayerData.GetGSData("general").GetInt("rewardsWin"));
        // The battle's end ends the tutorial; the next launch fights ranked with the player's deck.
        Assert.False(LocalSaveData.TutorialData.IsTutorialActive);
        // The completion event must be logged exactly once.
        Assert.Single(EngineHost.Log, l => l == "FirebaseAnalytics.LogEvent TUTORIAL_COMPLETED");
        // Relaunching from the same folder must leave the tutorial off, and the next fight must be
        // ranked and use the player's selected deck.
        GameStart.ToMainScreen(folder);
        Assert.False(LocalSaveData.TutorialData.IsTutorialActive);
        GameplayScene.Fight();
        Assert.Equal(GameMode.RANKED, Table.gameMode);
        Assert.Equal(LocalGameData.DeckData.DeckCards(LocalGameData.DeckData.SelectedDeck).Select(c => c.CardID).OrderBy(id => id),
            Kit.Get<List<GameObject>>(Kit.Find<DeckManager>(), "deckCards").Select(c => c.GetComponent<CardModel>().CardID).OrderBy(id => id));
    }

    [Fact]
    public void ALostConnectionInTheTutorialDropsTheTutorialAndGoesStraightToLoading()
    {
        ToTutorialBattle(out Room room);
        TutorialManager tutorial = Singleton<TutorialManager>.Instance;
        // Every object gets OnDisconnectedFromPhoton, as on a real lost connection, and one step
        // must be enough for the tutorial to be dropped.
        EngineHost.SendMessageToAll("OnDisconnectedFromPhoton");
        EngineHost.Step();
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // see, so the check is written with ==.
        Assert.True(tutorial == null);
        Assert.Equal("Loading", Scene);
        // The next Loading starts the tutorial again from its first part.
        Assert.True(EngineHost.RunUntil(() => Kit.Find<TutorialManager>() != null, 10));
        Assert.True(LocalSaveData.TutorialData.IsTutorialActive);
        Assert.Equal(0, LocalSaveData.TutorialData.TutorialPart);
    }

    [Fact]
    public void ARelaunchBeforeTheTutorialBattleKeepsTheTutorialAndItsBattleStillEndsIt()
    {
        ToTutorialBattle(out Room room, relaunch: true);
        Assert.True(Kit.Find<SimpleMatchMaker>().isTutorialMatch);
        fsm = Kit.Find<MatchFSM>();
        Assert.True(EngineHost.RunUntil(() => fsm.state == FSMState.StartMatch, 20));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Kit.Get<List<GameObject>>(Kit.Find<DeckManager>(), "deckCards").Select(c => c.GetComponent<CardModel>().CardID).OrderBy(id => id));
        Kill(Theirs);
        Assert.True(EngineHost.RunUntil(() => !LocalSaveData.TutorialData.IsTutorialActive, 10));
    }
}
