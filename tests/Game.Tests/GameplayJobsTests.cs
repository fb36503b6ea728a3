/*
 * Plays the arena scene on the fake engine host: matchmaking against the computer, the pre-match
 * introduction, the clock, hero deaths and row refills, results and rewards, hero swaps, targeting
 * and the card hand. Arena loads the scene and keeps the matchmaker, table, match state machine
 * and result panel. StartMatch adds the Fight click and waits for the StartMatch state. Tests
 * drive time with EngineHost.RunSeconds and RunUntil, whose second argument is the limit in
 * seconds, and check rewards in the backend copy through Backend.
 */
using System.Collections.Generic;
using System.Linq;
using GameSparks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameplayJobsTests
{
    /// <summary>
    /// Set by Arena and replaced on each call, so a test that starts several matches reads the
    /// current arena's objects.
    /// </summary>
    SimpleMatchMaker matchMaker;
    TableController table;
    MatchFSM fsm;
    VictoryShowdown result;

    public GameplayJobsTests()
    {
        EngineHost.Reset();
    }

    /// <summary>
    /// Six slots per side by index: 0-2 the front row, 3-5 the back row, with slot i+3 behind slot
    /// i.
    /// </summary>
    static Slot[] Mine => TargetManager.GetAllies();
    static Slot[] Theirs => TargetManager.GetEnemies();
    /// <summary>
    /// .Value throws if the key is missing, so a test fails there rather than comparing with null.
    /// </summary>
    static int Backend(string data, string key) => GSBackend.PlayerData.GetGSData(data).GetInt(key).Value;
    /// <summary>
    /// Body text of the matchmaker's popup, which shows the search messages and then the found
    /// message.
    /// </summary>
    static string Popup() => Kit.Get<UILabel>(Kit.Find<SimpleMatchMaker>().popup, "bodyText").text;

    void Arena()
    {
        matchMaker = GameplayScene.ToArena();
        table = Kit.Find<TableController>();
        fsm = Kit.Find<MatchFSM>();
        result = Kit.Find<VictoryShowdown>();
    }

    // Fight, then the computer joins after 12 s and the pre-match count runs out.
    void StartMatch()
    {
        // The 40 s limit covers the search, the computer's 12 s wait and the pre-match; the extra
        // second lets the fight begin.
        Arena();
        Kit.Click(matchMaker.fightButton);
        Assert.True(EngineHost.RunUntil(() => fsm.state == FSMState.StartMatch, 40));
        EngineHost.RunSeconds(1);
    }

    static void Kill(params Slot[] slots)
    {
        foreach (Slot slot in slots)
        {
            slot.heroController.DamageHp(10000, false, false);
            slot.heroController.DamageHp(10000, false, false);
        }
    }

    /// <summary>
    /// True once any of the three result panels is up.
    /// </summary>
    bool Shown() => result.victory.activeSelf || result.defeat.activeSelf || result.draw.activeSelf;

    [Fact]
    public void AWholeMatchAgainstTheComputerFromTheFightButtonToTheResult()
    {
        Arena();
        // Gold is read before the fight so the reward can be checked as a difference.
        int gold = Backend("balance", "gold");
        Kit.Click(matchMaker.fightButton);
        // 200 s leaves room for the search, the pre-match, the 90 s clock and the overtime.
        Assert.True(EngineHost.RunUntil(Shown, 200));
        // The clock ran out with more of the idle player's heroes standing (they fight on their own,
        // the ranged-only one from the back row too): a victory, reported and paid.
        Assert.True(result.victory.activeSelf);
        EngineHost.RunSeconds(3);
        Assert.Equal(1, Backend("ranking", "stars"));
        // A win raises gold by 60 in all (20 + 40), in the backend and in the local currency data
        // alike.
        Assert.Equal(gold + 20 + 40, Backend("balance", "gold"));
        Assert.Equal(gold + 20 + 40, LocalGameData.CurrencyData.Gold);
    }

    [Fact]
    public void EnteringTheArenaJoinsTheRankedLobbyAndEnablesFight()
    {
        Arena();
        Assert.True(PhotonNetwork.connected);
        Assert.Equal("rankedLobby", PhotonNetwork.lobby.Name);
        Assert.True(matchMaker.fightButton.isEnabled);
        Assert.True(matchMaker.matchmakingPanel.activeSelf);
        // A new player's faction is red, shown on the matchmaking panel.
        Assert.Equal("faction_red", Kit.Get<UISprite>(matchMaker, "factionIcon").spriteName);
    }

    [Fact]
    public void TheSearchCreatesARoomAndTheComputerJoinsAfterTwelveSeconds()
    {
        Arena();
        Kit.Click(matchMaker.fightButton);
        Assert.Equal(Localization.Get("match_connect"), Popup());
        // Three tries in each of the three rank bands, then a room of the player's own.
        Assert.True(EngineHost.RunUntil(() => PhotonNetwork.room != null, 10));
        EngineHost.Step();
        Assert.Equal(9, EngineHost.Log.Count(l => l.StartsWith("Trying to find: C0 BETWEEN")));
        // The room created carries the player's ranking in property C0, the one the search lines
        // filter on.
        Assert.Equal(LocalGameData.RankingData.Ranking, PhotonNetwork.room.CustomProperties["C0"]);
        Assert.Equal(LocalGameData.PersonalData.PlayerName, table.T1Player.playerName);
        Assert.Contains(Popup(), Enumerable.Range(1, 8).Select(i => Localization.Get("matchmaking_" + i)));
        Assert.True(Kit.Get<UIButton>(matchMaker.popup, "posBtn").isEnabled);
        // For the first 10 s the room stays open with no second player; within the next 3 s the
        // computer takes the seat and the room closes.
        EngineHost.RunSeconds(10);
        Assert.Null(table.T2Player);
        Assert.True(PhotonNetwork.room.IsOpen);
        Assert.True(EngineHost.RunUntil(() => table.T2Player != null, 3));
        Assert.False(PhotonNetwork.room.IsOpen);
        Assert.Equal("Easy Bot", table.T2Player.playerName);
        Assert.False(table.T2Player.IsHuman);
        // Rank 10 to 30 meets the medium computer, above 30 the hard one.
        foreach (var rank in new[] { (stars: 40, bot: "Medium Bot"), (stars: 200, bot: "Hard Bot") })
        {
            // Stars is set by reflection. 40 falls in the medium band and 200 in the hard one, and
            // StartIA spawns a computer player whose IAModel holds the bot's name.
            typeof(Game.Backend.DataModels.RankingData).GetProperty("Stars").SetValue(LocalGameData.RankingData, rank.stars);
            matchMaker.StartIA();
            Assert.Contains(Object.FindObjectsOfType<IAModel>(), m => m.playerName[0] == rank.bot);
        }
    }

    [Fact]
    public void CancellingTheSearchLeavesTheRoomAndNoComputerJoins()
    {
        Arena();
        Kit.Click(matchMaker.fightButton);
        Assert.True(EngineHost.RunUntil(() => PhotonNetwork.room != null && table.T1Player != null, 10));
        // The popup's posBtn cancels: popup and seat clear at once, and Fight stays disabled until
        // the room is left.
        Kit.Click(Kit.Get<UIButton>(matchMaker.popup, "posBtn"));
        Assert.False(matchMaker.popup.gameObject.activeSelf);
        Assert.False(matchMaker.fightButton.isEnabled);
        Assert.Null(table.T1Player);
        // 20 s is past the 12 s computer timer. No room, player object or computer controller is
        // left, and Fight comes back.
        EngineHost.RunSeconds(20);
        Assert.Null(PhotonNetwork.room);
        Assert.Empty(Object.FindObjectsOfType<GuildPlayer>());
        Assert.Null(Kit.Find<IAController>());
        Assert.True(matchMaker.fightButton.isEnabled);
    }

    [Fact]
    public void TheArenaOpensTheDeckAndTheTavernWithAWayBack()
    {
        foreach (var edit in new[] { (button: "btnEditCard", scene: "DeckScreen"), (button: "btnEditTeam", scene: "Tavern") })
        {
            // The arena is reloaded for each button, since the click leaves the scene.
            Arena();
            Kit.Click(Kit.Get<UIButton>(Kit.Find<MatchMakingHandler>(), edit.button));
            EngineHost.Step();
            // After one Step the target scene is active and CanReturnToArena is set; the deck
            // editor's back button reads it.
            Assert.Equal(edit.scene, SceneManager.GetActiveScene().name);
            Assert.True(com.zaltelio.standards.Singleton<SceneHandler>.Instance.CanReturnToArena);
        }
    }

    [Fact]
    public void ThePlayersAreIntroducedTheTeamsSeatedAndTheCountdownStartsTheFight()
    {
        Arena();
        Kit.Click(matchMaker.fightButton);
        // The 20 s limit covers the computer's 12 s wait.
        Assert.True(EngineHost.RunUntil(() => fsm.state == FSMState.Prematch, 20));
        EngineHost.RunSeconds(0.5f);
        Assert.True(matchMaker.board.activeSelf);
        Assert.Equal(Localization.Get("matchmaking_found"), Popup());
        // Both teams of six: the player's from the saved team, the computer's from its model.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Mine.Select(s => s.heroModel.heroID));
        Assert.Equal(new[] { 7, 8, 9, 10, 11, 12 }, Theirs.Select(s => s.heroModel.heroID));
        Assert.All(Mine.Concat(Theirs), s => Assert.NotNull(s.spriteImage.sprite));
        // Sprites are set, but hero appearances stay hidden until the fight starts.
        Assert.All(Mine.Concat(Theirs), s => Assert.False(s.heroModel.heroApperance.activeSelf));
        Assert.Equal("Master Player", table.T1Player.name);
        // 1.5 s later the pre-match panel names both players and shows the computer's blue
        // faction.
        EngineHost.RunSeconds(1.5f);
        PreMatchPanel preMatch = Kit.Find<PreMatchPanel>();
        Assert.True(preMatch.container.activeSelf);
        Assert.Equal(LocalGameData.PersonalData.PlayerName, preMatch.bottomPlayerName.text);
        Assert.Equal("Easy Bot", preMatch.topPlayerName.text);
        Assert.Equal("faction_blue", preMatch.topPlayerIcon.spriteName);
        // About six seconds after the pre-match the heroes appear and the opponent is named.
        Assert.True(EngineHost.RunUntil(() => fsm.state == FSMState.StartMatch, 6));
        EngineHost.RunSeconds(2);
        Assert.All(Mine.Concat(Theirs), s => Assert.True(s.heroModel.heroApperance.activeSelf));
        Assert.False(preMatch.container.activeSelf);
        Assert.False(matchMaker.matchmakingPanel.activeSelf);
        Assert.Equal("Easy Bot", Kit.Get<UILabel>(matchMaker, "playerName").text);
        Assert.True(Kit.Get<GameObject[]>(matchMaker, "rankings")[0].activeSelf);
    }

    [Fact]
    public void ALostOrFailedConnectionLeavesTheArena()
    {
        Arena();
        // A disconnect sends the player to the Loading scene, bound for MainScreen.
        EngineHost.SendMessageToAll("OnDisconnectedFromPhoton");
        EngineHost.Step();
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.Equal("MainScreen", SceneLoader.levelLoaderScene);
        // A failed connection shows the cause; its button goes to the main screen.
        Arena();
        EngineHost.SendMessageToAll("OnFailedToConnectToPhoton", default(DisconnectCause));
        Kit.Click(Kit.Get<UIButton>(matchMaker.popup, "posBtn"));
        EngineHost.Step();
        Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);
        // An arena opened offline starts connecting from SimpleMatchMaker.Update and is left.
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene("Gameplay");
        EngineHost.Step();
        Assert.Equal(ConnectionState.Connecting, PhotonNetwork.connectionState);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheClockRunsNinetySecondsThenOvertimeThenTimesOut()
    {
        StartMatch();
        // Thirty seconds into the 90 s clock the label reads 01:00. After the remaining minute the
        // Fast state brings the overtime title. About 30 s later the clock reaches 00:00, the
        // timeout label shows and the match ends.
        EngineHost.RunSeconds(30);
        Assert.Equal("01:00", fsm.timerLabel.text);
        Assert.Equal(Localization.Get("Time"), fsm.timeTitleLabel.text);
        Assert.True(EngineHost.RunUntil(() => fsm.state == FSMState.Fast, 65));
        EngineHost.RunSeconds(1);
        Assert.Equal(Localization.Get("overtime"), fsm.timeTitleLabel.text);
        Assert.True(EngineHost.RunUntil(() => result.timeoutLabel.activeSelf, 31));
        Assert.Equal("00:00", fsm.timerLabel.text);
        Assert.Equal(FSMState.EndMatch, fsm.state);
        Assert.True(EngineHost.RunUntil(Shown, 3));
    }

    [Fact]
    public void TheFrontRowRefillsAndTheLastTwoHeroesDuel()
    {
        StartMatch();
        // Slot 4 is behind slot 1, so killing slot 1's hero pulls this back hero forward within 5
        // s.
        HeroModel back = Mine[4].heroModel;
        Kill(Mine[1]);
        Assert.True(EngineHost.RunUntil(() => Mine[1].heroModel == back, 5));
        // These kills leave each side one living hero, in slot 5, which brings the Duel state;
        // both heroes then move up to slot 1.
        Kill(Mine[0], Mine[1], Mine[2], Mine[3], Theirs[0], Theirs[1], Theirs[2], Theirs[3], Theirs[4]);
        Assert.True(EngineHost.RunUntil(() => fsm.state == FSMState.Duel, 10));
        Assert.True(EngineHost.RunUntil(() => !Mine[1].heroModel.isDead && !Theirs[1].heroModel.isDead, 5));
        EngineHost.RunSeconds(2);
        Assert.Equal(Localization.Get("Duel"), fsm.timeTitleLabel.text);
        Assert.False(Shown());
    }

    [Fact]
    public void AWipedOutTeamEndsTheMatchAndTheResultPaysOut()
    {
        StartMatch();
        // Signed in to Google Play, as the main screen's sign-in button does.
        com.zaltelio.standards.GamePlatform.Init("GAME_SERVICES_APP_ID");
        int gold = Backend("balance", "gold");
        // Killing all six of theirs is a win: one star, rewardsWin 2, and 60 gold in the backend
        // while the label shows the win's 20.
        Kill(Theirs);
        Assert.True(EngineHost.RunUntil(() => result.victory.activeSelf, 10));
        EngineHost.RunSeconds(3);
        Assert.Equal(1, Backend("ranking", "stars"));
        Assert.Equal(2, Backend("general", "rewardsWin"));
        Assert.Equal(gold + 20 + 40, Backend("balance", "gold"));
        Assert.Equal("20", Kit.Get<UILabel[]>(result, "labelsCoin")[0].text);
        Assert.True(GooglePlayManager.Instance.IsAchievementUnlocked("ACHIEVEMENT_ID_LITTLE_DOMINATOR"));
        Assert.Equal(1, GooglePlayManager.Instance.GetLeaderBoard("LEADERBOARD_ID_GREAT_DOMINATORS").PlayerScore.LongScore);
        // A rewarded video pays the gold again.
        Kit.Click(Kit.Get<GameObject[]>(result, "adButtons")[0].GetComponent<UIButton>());
        EngineHost.RunSeconds(3);
        // The video pays 20 more: gold + 80 in the backend and 40 on the label.
        Assert.Equal(gold + 80, Backend("balance", "gold"));
        Assert.Equal("40", Kit.Get<UILabel[]>(result, "labelsCoin")[0].text);
        // Closing the result queues again in a fresh arena.
        Kit.Click(result.transform.Find("BtnCloseMatch").GetComponent<UIButton>());
        // Closing loads a new arena, with a different SimpleMatchMaker and no room until Fight is
        // pressed.
        Assert.True(EngineHost.RunUntil(() => Kit.Find<SimpleMatchMaker>() != matchMaker && Kit.Find<SimpleMatchMaker>() != null, 3));
        Assert.Null(PhotonNetwork.room);
    }

    [Fact]
    public void ALostOrDrawnMatchPaysTenAndFirstPlayIsNotReported()
    {
        StartMatch();
        int gold = Backend("balance", "gold");
        Kill(Mine);
        Assert.True(EngineHost.RunUntil(() => result.defeat.activeSelf, 10));
        EngineHost.RunSeconds(3);
        // A defeat pays 10 and leaves rewardsWin at 1.
        Assert.Equal(gold + 10, Backend("balance", "gold"));
        Assert.Equal(1, Backend("general", "rewardsWin"));
        // Both teams down together is a draw, shown as one.
        StartMatch();
        Kill(Mine.Concat(Theirs).ToArray());
        Assert.True(EngineHost.RunUntil(Shown, 10));
        Assert.True(result.draw.activeSelf);
        Assert.False(result.defeat.activeSelf);
        // A first-play victory is paid but leaves the stars alone.
        StartMatch();
        // Set after StartMatch, so this result counts as a first play: the win is paid (rewardsWin
        // 2) but matchesWon in the ranking stays 0.
        LocalGameData.GeneralData.FirstPlay = true;
        Kill(Theirs);
        Assert.True(EngineHost.RunUntil(() => result.victory.activeSelf, 10));
        EngineHost.RunSeconds(3);
        Assert.Equal(0, Backend("ranking", "matchesWon"));
        Assert.Equal(2, Backend("general", "rewardsWin"));
    }

    [Fact]
    public void TheChosenFactionsSkillCardGivesTwoAPOnceWhenTheFightStarts()
    {
        Arena();
        Kit.Click(matchMaker.fightButton);
        Assert.True(EngineHost.RunUntil(() => fsm.state == FSMState.Prematch, 20));
        // The new player's faction is red.
        Assert.StartsWith("SkillCard1", Kit.Find<FactionSkillController>().cardSlot.GetChild(0).name);
        // When the fight starts, the card's two AP show on the label. A second later the slot is
        // empty and the controller has left onStartMatch, so the card can't fire again in this
        // match.
        Assert.True(EngineHost.RunUntil(() => fsm.state == FSMState.StartMatch, 20));
        Assert.Equal("2", Kit.Get<UILabel>(ActionPointsHandler.instance, "apLabel").text);
        EngineHost.RunSeconds(1);
        Assert.Equal(0, Kit.Find<FactionSkillController>().cardSlot.childCount);
        Assert.DoesNotContain(fsm.onStartMatch.GetInvocationList(), d => d.Target is FactionSkillController);
    }

    [Fact]
    public void TheOpponentLeavingWinsTheMatch()
    {
        StartMatch();
        // The leave ends the match at once with a warning, which gives way to the victory panel
        // within 3 s.
        EngineHost.SendMessageToAll("OnPhotonPlayerDisconnected", (PhotonPlayer)null);
        Assert.True(result.opponentLeftWarning.activeSelf);
        Assert.Equal(FSMState.EndMatch, fsm.state);
        Assert.True(EngineHost.RunUntil(() => result.victory.activeSelf, 3));
        Assert.False(result.opponentLeftWarning.activeSelf);
    }

    // NGUI sends the press and the release to the slot the drag started on, the hover to the other.
    static void Drag(Slot from, Slot to)
    {
        from.Press();
        to.MouseOver();
        from.Release();
    }

    [Fact]
    public void DraggingSwapsAdjacentOwnHeroesForAnActionPoint()
    {
        StartMatch();
        ActionPointsHandler ap = ActionPointsHandler.instance;
        // The gain modifier is zeroed before the count is taken, since the checks below expect
        // exactly one point spent.
        EngineHost.RunUntil(() => ap.actionPoints >= 5, 20);
        ap.apGainFrequencyModifier = 0;
        HeroModel front = Mine[0].heroModel, back = Mine[3].heroModel;
        int points = ap.currentAPValue;
        // Slot 3 is behind slot 0, so they are adjacent: the heroes swap within 3 s for one AP.
        Drag(Mine[0], Mine[3]);
        Assert.True(EngineHost.RunUntil(() => Mine[0].heroModel == back && Mine[3].heroModel == front, 3));
        Assert.Equal(points - 1, ap.currentAPValue);
        // Not adjacent, frozen, in a duel, or too little AP: no swap and no AP spent.
        HeroModel left = Mine[0].heroModel;
        // Slot 2 is two places along the front row from slot 0, so it is not adjacent.
        Drag(Mine[0], Mine[2]);
        Mine[1].heroModel.isFrozen = true;
        Drag(Mine[0], Mine[1]);
        Mine[1].heroModel.isFrozen = false;
        // (A duelling hero's own loop moves it to the centre, so the flag is held for the drag only.)
        Mine[0].heroController.isDuel = true;
        Drag(Mine[0], Mine[1]);
        Mine[0].heroController.isDuel = false;
        EngineHost.RunSeconds(1);
        Assert.Equal(points - 1, ap.currentAPValue);
        // AddAP(-10) takes the points below what a swap needs, so the last drag leaves slot 0's
        // hero in place.
        ap.AddAP(-10);
        Drag(Mine[0], Mine[1]);
        EngineHost.RunSeconds(1);
        Assert.Same(left, Mine[0].heroModel);
    }

    [Fact]
    public void TargetsArePickedAsEachTargetTypeSays()
    {
        StartMatch();
        // With second argument true the query yields the opponent's slots, around the given slot
        // index.
        List<Slot> Targets(TargetType type, int slot = 0) => TargetManager.GetTargets(type, true, slot);
        Assert.Equal(new[] { Theirs[1] }, Targets(TargetType.FRONT, 1));
        // BACK of slot 1 is slot 4, the one behind it; FRONTROW and BACKROW are slots 0-2 and 3-5.
        Assert.Equal(new[] { Theirs[4] }, Targets(TargetType.BACK, 1));
        Assert.Equal(Theirs.Take(3), Targets(TargetType.FRONTROW));
        Assert.Equal(Theirs.Skip(3), Targets(TargetType.BACKROW));
        Assert.Equal(6, Targets(TargetType.ALL_TEAM).Count);
        Assert.Equal(12, Targets(TargetType.ALL).Count);
        Assert.Contains(Targets(TargetType.RANDOM_FRONTROW).Single(), Theirs.Take(3));
        // With the two extra false arguments, the same FRONT query returns the player's own slot
        // 1.
        Assert.Equal(new[] { Mine[1] }, TargetManager.GetTargets(TargetType.FRONT, true, 1, false, false));
        // A dead hero (moved back by the front-row refill) is left out on request.
        Kill(Theirs[0]);
        // Three seconds let the refill move the dead hero from slot 0 to slot 3; the fourth
        // argument true then drops it from BACKROW.
        EngineHost.RunSeconds(3);
        Assert.DoesNotContain(Theirs[3], TargetManager.GetTargets(TargetType.BACKROW, true, 0, true));
        Assert.Contains(Theirs[3], Targets(TargetType.BACKROW));
    }

    /// <summary>
    /// The private handCards array; by Unity's null check an entry is null once its slot is empty
    /// or its card is destroyed.
    /// </summary>
    static GameObject[] Hand(DeckManager deck) => Kit.Get<GameObject[]>(deck, "handCards");

    [Fact]
    public void ACardUsedWithNoAPLeftWhileTheFreeDrawWaitsForASlotIsReplacedAtOnceAndLeavesTheAPListeners()
    {
        StartMatch();
        DeckManager deck = Kit.Find<DeckManager>();
        ActionPointsHandler ap = ActionPointsHandler.instance;
        ap.apGainFrequencyModifier = 0;
        // Card 1 (it hits the enemy front) into the first slot as DRAW_CHOOSE deals it, made free.
        deck.DiscardCard(true, Hand(deck)[0].GetComponent<CardModel>().CardID);
        EngineHost.Step();
        deck.AddCardToDeck(1);
        deck.DrawNextCard(1, false, null, true);
        deck.ChangeCardAPCost(10, 1);
        // The ten-second free draw finds the hand full and waits for a slot.
        Assert.True(EngineHost.RunUntil(() => Kit.Get<bool>(deck, "autoDrawCall"), 10));
        ap.AddAP(-10);
        // With AP pushed below zero, the drag onto the enemy front slot still plays the free card.
        // One Step later every hand slot is filled again, and a second later the used card is
        // destroyed.
        GameObject card = Hand(deck)[0];
        card.SendMessage("OnDragStart");
        UICamera.hoveredObject = Theirs[0].gameObject;
        card.SendMessage("OnDragEnd");
        EngineHost.Step();
        Assert.All(Hand(deck), c => Assert.True(c != null));
        EngineHost.RunSeconds(1);
        Assert.True(card == null);
        // The discarded and the used card no longer get the AP changes.
        Assert.All(ap.OnAPGained.GetInvocationList(), d => Assert.True((Object)d.Target != null));
    }

    [Fact]
    public void RandomDiscardsAndCostChangesFindNothingOnceTheDeckAndTheHandAreEmpty()
    {
        StartMatch();
        DeckManager deck = Kit.Find<DeckManager>();
        // The DISCARD effect takes every copy of a random deck card from the deck and the hand.
        while (Kit.Get<List<GameObject>>(deck, "deckCards").Count > 0)
            deck.DiscardCard();
        // After the loop the deck list is empty, and one Step leaves every hand entry null.
        EngineHost.Step();
        Assert.All(Hand(deck), c => Assert.True(c == null));
        // These calls find nothing to take or change; the test passes as long as they return
        // without throwing.
        deck.DiscardCard();
        deck.DiscardCard(true);
        deck.ChangeCardAPCost(1);
    }
}
