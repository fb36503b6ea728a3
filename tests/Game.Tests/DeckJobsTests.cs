/*
 * Drives the deck editor end to end. Each test sets up a player past the tutorial and writes owned
 * cards and six decks into the backend copy. It mirrors that into the local deck data and opens
 * the editor through the main screen's button. Helpers then read slots, grid cards and labels
 * through the controller and view that ToDeckScreen stores. Card edits change only the local deck
 * data. The backend copy changes when a rename is submitted or the editor is left with a complete
 * deck, so comparing the two tells whether anything was sent.
 */
using System.Collections.Generic;
using System.Linq;
using com.zaltelio.standards;
using GameSparks;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class DeckJobsTests
{
    readonly string folder = GameStart.PastTutorial();
    /// <summary>
    /// Set by ToDeckScreen; every helper below reads through these two, so they hold the editor
    /// only after Open or ToDeckScreen has run.
    /// </summary>
    DeckScreenController controller;
    DeckScreenView view;

    public DeckJobsTests()
    {
        // xUnit builds a fresh instance for every test, so this reset runs before each one.
        EngineHost.Reset();
    }

    // Owned cards by allCards index: 0-5 card 1, then 6-14 cards 2..10.
    static readonly int[] Owned = { 1, 1, 1, 1, 1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
    /// <summary>
    /// Deck 1 as allCards indices: index 0 (card 1) and 6..13 (cards 2..9), with -1 leaving the
    /// last slot empty. The slots therefore read 1..9 then 0, and the grid keeps the five other
    /// copies of card 1 (indices 1-5) and card 10 (index 14).
    /// </summary>
    static readonly int[] NineCards = { 0, 6, 7, 8, 9, 10, 11, 12, 13, -1 };
    /// <summary>
    /// Deck 2 is full: indices 0 and 1 put card 1 in two slots, so its grid shows 6 - 2 = 4 copies
    /// of card 1.
    /// </summary>
    static readonly int[] FullDeck = { 0, 1, 6, 7, 8, 9, 10, 11, 12, 13 };

    /// <summary>
    /// A player out of the tutorial on the main screen, the backend holding these cards and decks (the
    /// local copy read from it as every deck reply does), then the deck editor through its button.
    /// </summary>
    void Open(int selectedDeck)
    {
        GameStart.ToMainScreen(folder);
        IDictionary<string, object> deck = GSBackend.PlayerData.GetGSData("deck").BaseData;
        // Picks the deck and tab the editor opens on; SavesOnlyACompleteDeckThenLeaves reads it
        // back with GetDouble after saving.
        deck["selectedDeck"] = (double)selectedDeck;
        deck["allCards"] = Owned.Select(id => (object)new Dictionary<string, object> { ["cardID"] = (double)id }).ToList();
        // Decks 3 to 6 are all -1, that is empty; only the first two carry cards, and they are
        // named Deck 1 to Deck 6.
        deck["decks"] = Enumerable.Range(0, 6).Select(i => (object)new Dictionary<string, object>
        {
            ["name"] = "Deck " + (i + 1),
            ["cardData"] = (i == 0 ? NineCards : i == 1 ? FullDeck : Enumerable.Repeat(-1, 10)).Select(x => (object)(double)x).ToList()
        }).ToList();
        // Rebuilds the local deck data from the edited backend copy, so the editor, which the
        // tests check against LocalGameData, opens on these decks.
        LocalGameData.DeckData.FromGSData("deck", GSBackend.PlayerData);
        // Marks card 10 as new: the grid shows its NewText, and opening the editor empties this
        // list.
        LocalSaveData.LocalData.NewCardsID = new List<int> { 10 };
        ToDeckScreen();
    }

    void ToDeckScreen()
    {
        // First matching button in the scene. The wait allows up to 5 s for the scene switch, and
        // the extra 0.2 s lets the new screen run before controller and view are looked up.
        Kit.Click(Object.FindObjectsOfType<UIButton>().First(b => b.name == "BtnDeckScreen"));
        Assert.True(EngineHost.RunUntil(() => Kit.Find<DeckScreenController>() != null, 5));
        EngineHost.RunSeconds(0.2f);
        controller = Kit.Find<DeckScreenController>();
        view = Kit.Find<DeckScreenView>();
    }

    string Label(string field) => Kit.Get<UILabel>(view, field).text;

    /// <summary>
    /// One entry per slot: the card ID of the DeckCard parented under it, or 0 for an empty slot,
    /// so deck 1 reads 1..9 then 0.
    /// </summary>
    int[] SlotIDs() => controller.Slots.Select(s => s.childCount == 0 ? 0 : s.GetChild(0).GetComponent<DeckCard>().CardID).ToArray();

    /// <summary>
    /// The grid holds one DeckCard per distinct card, its amount label counting the unused copies;
    /// First throws if the card isn't in the grid.
    /// </summary>
    DeckCard Grid(int id) => view.CardsGrid.GetComponentsInChildren<DeckCard>().First(c => c.CardID == id);

    string Amount(DeckCard card) => Kit.Get<UILabel>(card, "amountLabel").text;

    UIButton Button(string name) => Object.FindObjectsOfType<UIButton>().First(b => b.name == name);

    /// <summary>
    /// Deck i as the backend copy holds it; tests compare it with LocalGameData to tell whether an
    /// edit has been sent.
    /// </summary>
    GSData BackendDeck(int i) => GSBackend.PlayerData.GetGSData("deck").GetGSDataList("decks")[i];

    /// <summary>
    /// Tab i shows deck i; the tabs are read from the controller's private field.
    /// </summary>
    UIToggle Tab(int i) => Kit.Get<UIToggle[]>(controller, "tabs")[i];

    [Fact]
    public void OpensOnTheSelectedDeck()
    {
        Open(0);

        // Nine filled slots give 9/10, and the grid's 5 of card 1 are the six owned copies less
        // the one in slot 0.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 0 }, SlotIDs());
        Assert.Equal(4, controller.AllDeckCards.Count(c => c.CardID == 1));
        Assert.Equal(13, controller.AllDeckCards.Count);
        Assert.Equal(new[] { 1, 10 }, view.CardsGrid.GetComponentsInChildren<DeckCard>().Select(c => c.CardID).OrderBy(x => x));
        Assert.Equal("5", Amount(Grid(1)));
        Assert.Equal("1", Amount(Grid(10)));
        Assert.True(Grid(10).NewText.activeSelf);
        Assert.Empty(LocalSaveData.LocalData.NewCardsID);
        Assert.Equal("Deck 1", Label("deckName"));
        Assert.Equal("9/10", Label("cardsAmount"));
        Assert.Equal("2.5", Label("manaCost"));
        Assert.True(Tab(0).value);
    }

    [Fact]
    public void TabSwitchesTheDeck()
    {
        Open(0);
        Kit.Click(Tab(1));

        // Deck 2 puts card 1 in the first two slots and leaves 4 of the 6 copies in the grid.
        Assert.Equal(new[] { 1, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, SlotIDs());
        Assert.Equal("4", Amount(Grid(1)));
        Assert.Equal("Deck 2", Label("deckName"));
        Assert.Equal("10/10", Label("cardsAmount"));
        Assert.Equal("2.6", Label("manaCost"));
        // The tabs are one group: a tap on the earlier deck's tab switches back, a tap on the tab that is on leaves it on.
        Kit.Click(Tab(0));
        Kit.Click(Tab(0));
        Assert.Equal(new[] { true, false }, new[] { Tab(0).value, Tab(1).value });
        Assert.Equal("Deck 1", Label("deckName"));
    }

    [Fact]
    public void CardGoesIntoTheFreeSlot()
    {
        Open(0);
        // Scrolled to the end first, so the check below can show that placing a card doesn't move
        // the scroll view.
        view.SView.Scroll(1f);
        float scrolled = view.SView.transform.localPosition.y;
        DeckCard card = Grid(10);
        // Card 10 fills the only empty slot, index 9; 14 is its allCards index, stored in the
        // local deck while the backend keeps -1.
        Kit.Click(card);

        Assert.Equal(10, SlotIDs()[9]);
        Assert.Same(controller.Slots[9], card.transform.parent);
        Assert.False(card.NewText.activeSelf);
        Assert.Equal(14, LocalGameData.DeckData.Decks[0].cardsIndex[9]);
        Assert.Equal("10/10", Label("cardsAmount"));
        Assert.Equal("2.6", Label("manaCost"));
        Assert.Equal(scrolled, view.SView.transform.localPosition.y);
        // Nothing is sent before the editor is left.
        Assert.Equal(-1, BackendDeck(0).GetIntList("cardData")[9]);
    }

    [Fact]
    public void FullDeckReplacesTheTappedSlotOrCancels()
    {
        Open(1);
        // With every slot taken, the tap only selects card 10. The slots become tappable with
        // their animators on and their cards' colliders off. The card shows in SelectedGrid and
        // the card panel hides.
        Kit.Click(Grid(10));
        UIButton slot2 = controller.Slots[2].GetComponent<UIButton>();
        Assert.True(slot2.isEnabled);
        Assert.True(controller.Slots[2].GetComponentInChildren<Animator>().enabled);
        Assert.False(controller.Slots[2].GetComponentInChildren<BoxCollider>().enabled);
        Assert.Equal(new[] { 10 }, view.SelectedGrid.GetComponentsInChildren<DeckCard>().Select(c => c.CardID));
        Assert.False(Kit.Get<GameObject>(view, "cardsPanel").activeSelf);

        // Slot 2 holds card 2 (allCards index 6): card 10 takes its place, card 2 returns to the
        // grid with one copy, and the selection ends.
        Kit.Click(slot2);
        Assert.Equal(new[] { 1, 1, 10, 3, 4, 5, 6, 7, 8, 9 }, SlotIDs());
        Assert.Equal(14, LocalGameData.DeckData.Decks[1].cardsIndex[2]);
        Assert.Equal("1", Amount(Grid(2)));
        Assert.False(slot2.isEnabled);
        Assert.True(Kit.Get<GameObject>(view, "cardsPanel").activeSelf);

        // Card 1 into a slot that holds card 1 does nothing; the tap outside, or a tab switch, cancels.
        Kit.Click(Grid(1));
        Assert.Equal(2, controller.SelectedCards.Count);
        Kit.Click(controller.Slots[0].GetComponent<UIButton>());
        Assert.Equal(2, controller.SelectedCards.Count);
        Kit.Click(Button("Outside"));
        Assert.Empty(controller.SelectedCards);
        Kit.Click(Grid(1));
        Kit.Click(Tab(0));
        Assert.Empty(controller.SelectedCards);
        Assert.False(slot2.isEnabled);
        // Only the slot 2 swap survives: index 6 became 14, and the other nine entries are
        // FullDeck's.
        Assert.Equal(new[] { 0, 1, 14, 7, 8, 9, 10, 11, 12, 13 }, LocalGameData.DeckData.Decks[1].cardsIndex);
    }

    [Fact]
    public void RenameSendsTheNameAndKeepsCardEdits()
    {
        Open(0);
        Kit.Click(Grid(10)); // an unsaved edit the rename's reply leaves alone
        UIInput input = view.DeckNameInput;
        // The edit button selects the name input, filled with the current name.
        Kit.Click(Kit.Get<UIButton>(controller, "editBtn"));
        Assert.True(input.isSelected);
        Assert.Equal("Deck 1", input.value);

        // An empty name is refused: the input stays selected and the label keeps the old name.
        input.value = "";
        input.SendMessage("Submit");
        Assert.True(input.isSelected);
        input.value = "Fire";
        input.SendMessage("Submit");
        Assert.Equal("Fire", Label("deckName"));
        Assert.False(input.isSelected);
        // The rename is sent at once. After its reply both copies carry the new name, while slot
        // 9's unsaved card 10 is still in the local deck.
        EngineHost.RunSeconds(0.2f);
        Assert.Equal("Fire", BackendDeck(0).GetString("name"));
        Assert.Equal("Fire", LocalGameData.DeckData.Decks[0].name);
        Assert.Equal(14, LocalGameData.DeckData.Decks[0].cardsIndex[9]);
    }

    [Fact]
    public void CardDescriptionPopup()
    {
        Open(1);
        // Selecting card 1 in deck 2 fills SelectedGrid with its CardVisual copies; after one Step
        // their colliders are on and they can be tapped.
        Kit.Click(Grid(1));
        EngineHost.Step();
        CardVisual[] copies = view.SelectedGrid.GetComponentsInChildren<CardVisual>();
        Assert.True(copies[0].GetComponent<BoxCollider>().enabled);
        // Tapping one copy and then another moves the info icon to the one tapped last.
        Kit.Click(copies[0]);
        Kit.Click(copies[1]);
        Assert.False(copies[0].InfoIcon.activeSelf);
        Assert.True(copies[1].InfoIcon.activeSelf);

        Kit.Click(copies[1].InfoIcon.GetComponent<UIButton>());
        ShowCardDescription popup = Modals.Instance.CardDescriptionPopup.GetComponent<ShowCardDescription>();
        Assert.True(popup.gameObject.activeInHierarchy);
        Assert.Equal("Quick Strike", Kit.Get<UILabel>(popup, "cardName").text);
        Assert.Equal(Localization.Get("card1_desc"), Kit.Get<UILabel>(popup, "cardDescription").text);
        Assert.Equal("1", Kit.Get<UILabel>(popup, "mana").text);
        Assert.Equal("card1", Kit.Get<UISprite>(popup, "cardSprite").spriteName);
        Assert.Equal("frame_common", Kit.Get<UISprite>(popup, "frameSprite").spriteName);
        Assert.Equal("melee_common", Kit.Get<UISprite>(popup, "weaponSprite").spriteName);

        // Escape held for one Step closes the popup and clears the modal flag.
        EngineHost.KeysDown.Add(KeyCode.Escape);
        EngineHost.Step();
        Assert.False(popup.gameObject.activeSelf);
        Assert.False(Modals.Instance.isPopupOpen);
    }

    [Fact]
    public void ANewPlayersDeckIsCompleteAndSavedAsItIs()
    {
        // In the tutorial: the card description closes by its button, and the top bar's back leaves.
        GameStart.ToMainScreen(GameStart.NewFolder());
        ToDeckScreen();
        CardVisual copy = controller.Slots[0].GetComponentInChildren<CardVisual>();
        Kit.Click(copy);
        Kit.Click(copy.InfoIcon.GetComponent<UIButton>());
        // In the tutorial, Escape leaves the popup open; only its BtnClose shuts it.
        EngineHost.KeysDown.Add(KeyCode.Escape);
        EngineHost.Step();
        Assert.True(Modals.Instance.CardDescriptionPopup.activeSelf);
        Kit.Click(Modals.Instance.CardDescriptionPopup.transform.Find("BtnClose"));
        Assert.False(Modals.Instance.CardDescriptionPopup.activeSelf);
        Kit.Click(Button("btnBack"));
        Assert.True(EngineHost.RunUntil(() => Kit.Find<MainScreenViewController>() != null, 30));
        EngineHost.RunSeconds(0.5f);
        // The starter deck is saved as it stood, its ten slots holding allCards indices 0..9.
        Assert.Equal(Enumerable.Range(0, 10), BackendDeck(0).GetIntList("cardData"));
    }

    [Fact]
    public void SavesOnlyACompleteDeckThenLeaves()
    {
        Open(1);
        // Deck 1 has an empty slot, so back only shows the CompleteDeck popup, and the editor is
        // still there half a second later.
        Kit.Click(Tab(0));
        Kit.Click(Button("btnBack"));
        Assert.Contains(Localization.Get("CompleteDeck"), Kit.Texts(Modals.Instance.currentPopupModal).First());
        EngineHost.RunSeconds(0.5f);
        Assert.NotNull(Kit.Find<DeckScreenController>());

        // Card 10 completes deck 1, so back now saves and returns to the main screen.
        Kit.Click(Grid(10));
        Kit.Click(Button("btnBack"));
        Assert.True(EngineHost.RunUntil(() => Kit.Find<MainScreenViewController>() != null, 10));
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("MainScreen", SceneLoader.levelLoaderScene);
        // The tab last shown becomes selectedDeck 0. Deck 1 is saved with index 14 in its last
        // slot, and deck 2, untouched, stays FullDeck.
        Assert.Equal(0.0, GSBackend.PlayerData.GetGSData("deck").GetDouble("selectedDeck"));
        Assert.Equal(new[] { 0, 6, 7, 8, 9, 10, 11, 12, 13, 14 }, BackendDeck(0).GetIntList("cardData"));
        Assert.Equal(FullDeck, BackendDeck(1).GetIntList("cardData"));
        Assert.Equal(14, LocalGameData.DeckData.CurrentDeck.cardsIndex[9]);

        // Opened from the arena, the editor goes back there.
        Singleton<SceneHandler>.Instance.CanReturnToArena = true;
        ToDeckScreen();
        Kit.Click(Button("btnBack"));
        // Leaving towards the arena also clears CanReturnToArena, so the next exit goes to the
        // main screen.
        Assert.Equal("Gameplay", SceneLoader.levelLoaderScene);
        Assert.False(Singleton<SceneHandler>.Instance.CanReturnToArena);
    }
}
