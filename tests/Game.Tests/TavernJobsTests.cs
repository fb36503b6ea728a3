/*
 * Tests the tavern scene, where the player arranges a six-slot team by dragging hero cards between
 * the grid and the slots. The tests also cover faction tabs, hero and faction details, buying
 * heroes, and saving the team and faction bonus on leaving. Open signs in a player past the
 * tutorial, adds any extra heroes through backend events and clicks the tavern button, then keeps
 * the controller and view used by every helper. Touches are simulated one frame at a time: the UI
 * camera's last hit is set and a Touch is added to EngineHost before stepping.
 */
using System.Linq;
using GameSparks.Api.Requests;
using UnityEngine;
using Xunit;

public class TavernJobsTests
{
    /// <summary>
    /// Set by Open, so every test calls Open before any helper that reads these fields.
    /// </summary>
    TavernController controller;
    TavernView view;

    public TavernJobsTests()
    {
        EngineHost.Reset();
    }

    /// <summary>
    /// A signed-in player past the tutorial, who also owns the given heroes, opens the tavern.
    /// </summary>
    void Open(params int[] boughtHeroes)
    {
        GameStart.ToMainScreen(GameStart.PastTutorial());
        // Each ADD_HERO event waits for its reply and reloads the local hero list from the
        // returned script data, so the tavern sees the new heroes when it opens.
        foreach (int id in boughtHeroes)
        {
            bool done = false;
            new LogEventRequest().SetEventKey("ADD_HERO").SetEventAttribute("heroId", id).Send(r =>
            {
                LocalGameData.HeroData.FromGSData("heroes", r.ScriptData);
                done = true;
            });
            Assert.True(EngineHost.RunUntil(() => done));
        }
        Kit.Click(GameObject.Find("BtnTavern").GetComponent<UIButton>());
        // A fifth of a second of frames lets the tavern scene load before its controller and view
        // are looked up.
        EngineHost.RunSeconds(0.2f);
        controller = Kit.Find<TavernController>();
        view = Kit.Find<TavernView>();
    }

    DragDropHeroSurface Slot(int i) => controller.Surfaces[i];

    static void Back() => Kit.Click(Kit.Get<UIButton>(Kit.Find<HeadingUI>(), "btnBack"));

    /// <summary>
    /// Only active cards are returned, so heroes in the team or filtered out by a tab do not
    /// appear.
    /// </summary>
    DragDropHeroCard[] Shown() => view.GridTransform.GetComponentsInChildren<DragDropHeroCard>();

    DragDropHeroCard Card(int heroID) => Shown().First(c => c.HeroID == heroID);

    bool[] Lit() => controller.FactionIcons.Select(i => i.activeSelf).ToArray();

    /// <summary>
    /// One frame of the first touch, over the collider of the given object (or over nothing).
    /// </summary>
    static void Touch(TouchPhase phase, Component over)
    {
        // With no object the default hit is kept, which stands for a touch over nothing. Otherwise
        // a ray cast along +z from 100 units before the object finds its collider.
        RaycastHit hit = default(RaycastHit);
        if (over != null)
        {
            Physics.Raycast(new Ray(over.transform.position + new Vector3(0, 0, -100), Vector3.forward), out hit);
            UICamera.lastWorldPosition = over.transform.position;
        }
        UICamera.lastHit = hit;
        // The touch exists only for the one stepped frame and is cleared right after, so each call
        // is a single phase.
        EngineHost.Touches.Add(new Touch { phase = phase });
        EngineHost.Step();
        EngineHost.Touches.Clear();
    }

    static void DragCard(DragDropHeroCard card, Component to)
    {
        // A card drag starts with a began touch over nothing and an OnDragStart message sent to
        // the card, then moves and ends over the target.
        Touch(TouchPhase.Began, null);
        card.gameObject.SendMessage("OnDragStart");
        Touch(TouchPhase.Moved, to);
        Touch(TouchPhase.Ended, to);
    }

    static void DragSlot(DragDropHeroSurface from, Component to)
    {
        Touch(TouchPhase.Began, from);
        Touch(TouchPhase.Moved, to);
        Touch(TouchPhase.Ended, to);
        // Half a second of frames runs after the drop so the hero visuals reach their slots before
        // positions are checked.
        EngineHost.RunSeconds(0.5f);
    }

    [Fact]
    public void OpeningShowsTheTeamTheHeroesAndTheFactionBonus()
    {
        Open(7);
        // The default team holds heroes 1 to 6 in slots 0 to 5.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, controller.Surfaces.Select(s => s.HeroID));
        Assert.True(Slot(0).HeroVisual.activeSelf);
        // No yellow hero: the first faction with cards (blue) shows, the owned hero 7 among heroes for sale.
        Assert.Equal(new[] { 7, 8, 9, 10, 11, 12 }, Shown().Select(c => c.HeroID).OrderBy(id => id));
        // Hero 7 is the player's seventh hero, at index 6, while a hero for sale has index -1.
        Assert.Equal(6, Card(7).PlayerHeroIndex);
        Assert.Equal(-1, Card(8).PlayerHeroIndex);
        Assert.Equal("250", Kit.Get<UILabel>(Card(9).GetComponent<HeroCardVisual>(), "diamondPriceLabel").text);
        Assert.Equal(Faction.BLUE, view.FactionCards.Single(c => c.gameObject.activeSelf).Faction);
        // Six red heroes light only the red bonus.
        Assert.Equal(new[] { false, true, false, false, false, false }, Lit());
    }

    [Fact]
    public void TabsFilterTheHeroesByFaction()
    {
        Open();
        UIToggle[] tabs = Kit.Get<UIToggle[]>(controller, "tabs");
        Kit.Click(tabs[(int)Faction.RED]);
        Assert.Empty(Shown());
        Assert.Equal(Faction.RED, view.FactionCards.Single(c => c.gameObject.activeSelf).Faction);
        Kit.Click(tabs[(int)Faction.BLUE]);
        Assert.Equal(new[] { 7, 8, 9, 10, 11, 12 }, Shown().Select(c => c.HeroID).OrderBy(id => id));
        Assert.Equal(Faction.BLUE, view.FactionCards.Single(c => c.gameObject.activeSelf).Faction);
    }

    [Fact]
    public void DraggingAnOwnedHeroOntoASlotPutsItInTheTeam()
    {
        Open(7);
        DragCard(Card(7), Slot(0));
        Assert.Equal(7, Slot(0).HeroID);
        Assert.DoesNotContain(Shown(), c => c.HeroID == 7);
        // Hero 1 went back to the grid; five red heroes keep the red bonus.
        Assert.Contains(view.GridTransform.GetComponentsInChildren<DragDropHeroCard>(true), c => c.PlayerHeroIndex == 0);
        Assert.Equal(new[] { false, true, false, false, false, false }, Lit());
        // A hero for sale cannot join the team.
        DragCard(Card(8), Slot(1));
        Assert.Equal(2, Slot(1).HeroID);
        Assert.Contains(Shown(), c => c.HeroID == 8);
    }

    [Fact]
    public void DraggingATeamHeroSwapsOrMovesIt()
    {
        Open();
        DragSlot(Slot(0), Slot(1));
        // Dropping slot 0 onto slot 1 swaps the two heroes, and each visual ends at its own slot's
        // position.
        Assert.Equal(new[] { 2, 1 }, new[] { Slot(0).HeroID, Slot(1).HeroID });
        Assert.Equal(Slot(1).transform.position, Slot(1).HeroVisual.transform.position);
        Assert.Equal(Slot(0).transform.position, Slot(0).HeroVisual.transform.position);
        // Slot 5 is emptied first, so the next drag becomes a move: hero 2 goes to slot 5 and slot
        // 0 is left empty with its visual hidden.
        DragSlot(Slot(5), view.GridTransform);
        DragSlot(Slot(0), Slot(5));
        Assert.False(Slot(0).IsFull);
        Assert.False(Slot(0).HeroVisual.activeSelf);
        Assert.Equal(2, Slot(5).HeroID);
        Assert.Equal(Slot(5).transform.position, Slot(5).HeroVisual.transform.position);
    }

    [Fact]
    public void DroppingATeamHeroOffTheSlotsReturnsItToTheGrid()
    {
        Open();
        // A drop over nothing leaves hero 4 in slot 3. Only a drop on the grid empties the slot,
        // resetting its index to -1 and leaving hero 3 as the only grid card.
        DragSlot(Slot(3), null);
        Assert.Equal(4, Slot(3).HeroID);
        DragSlot(Slot(2), view.GridTransform);
        Assert.False(Slot(2).IsFull);
        Assert.Equal(-1, Slot(2).PlayerHeroIndex);
        Assert.Equal(3, Shown().Single().HeroID);
        // With a slot empty, no faction bonus is lit.
        Assert.All(Lit(), lit => Assert.False(lit));
    }

    [Fact]
    public void ChoosingALitBonusSavesThatFaction()
    {
        Open(7, 8, 9);
        DragCard(Card(7), Slot(3));
        DragCard(Card(8), Slot(4));
        DragCard(Card(9), Slot(5));
        // Three red and three blue heroes light two bonuses, and the red icon starts first in the
        // faction grid.
        Assert.Equal(new[] { false, true, false, false, true, false }, Lit());
        Assert.Same(controller.FactionIcons[(int)Faction.RED].transform, controller.FactionGrid.GetChild(0));
        // Clicking the blue icon moves it to the front of the grid, and leaving with confirmation
        // saves blue as the chosen faction.
        Kit.Click(controller.FactionIcons[(int)Faction.BLUE].transform);
        Assert.Same(controller.FactionIcons[(int)Faction.BLUE].transform, controller.FactionGrid.GetChild(0));
        Back();
        Kit.Click(Kit.Get<UIButton>(Popup("ShowQuestionPopup"), "posBtn"));
        Assert.True(EngineHost.RunUntil(() => LocalGameData.HeroData.ChosenFaction == Faction.BLUE));
        // The selected indexes are positions in the player's hero list: the kept red heroes at 0
        // to 2 and the bought heroes 7, 8 and 9 at 6 to 8.
        Assert.Equal(new[] { 0, 1, 2, 6, 7, 8 }, LocalGameData.HeroData.SelectedIndexes);
    }

    /// <summary>
    /// Popups are matched by name prefix among all PopupModal objects, and Single fails the test if
    /// none or several match.
    /// </summary>
    static PopupModal Popup(string name) => Object.FindObjectsOfType<PopupModal>().Single(p => p.name.StartsWith(name));

    [Fact]
    public void TappingAFactionCardDescribesItsBonus()
    {
        Open();
        Kit.Click(view.FactionCards.Single(c => c.gameObject.activeSelf));
        FactionDescriptionHandler info = Kit.Find<FactionDescriptionHandler>();
        Assert.Equal("Blue faction", Kit.Get<UILabel>(info, "title").text);
        Assert.Equal(Localization.Get("factionSkill_4"), Kit.Get<UILabel>(info, "body").text);
        EngineHost.KeysDown.Add(KeyCode.Escape);
        EngineHost.RunSeconds(0.5f);
        Assert.False(info.gameObject.activeSelf);
        Assert.NotNull(Kit.Find<TavernView>());
        Kit.Click(view.FactionCards.Single(c => c.gameObject.activeSelf));
        Kit.Click(info.transform.Find("BtnClose"));
        Assert.False(info.gameObject.activeSelf);
    }

    [Fact]
    public void TappingAHeroShowsItsDetails()
    {
        Open();
        HeroDescriptionHandler info = Kit.Get<HeroDescriptionHandler>(view, "heroDescription");
        // A fire resistance of 50% followed by an immunity (no percentage of its own).
        Card(11).HeroStats.resistences = new[] { new Resistence { attackModifier = Modifier.FIRE, reduction = 0.5f }, new Resistence { attackModifier = Modifier.POISON, reduction = 1f } };
        Kit.Click(Card(11));
        Assert.True(view.PanelInfo.activeSelf);
        Assert.Equal(new[] { "50% " + Localization.Get("FIRE", true), Localization.Get("POISON", true), "-" }, Kit.Get<UILabel[]>(info, "resistenceValues").Select(l => l.text));
        Assert.Equal("Blue Mage", Kit.Get<UILabel>(info, "heroName").text);
        Assert.Equal(Card(11).HeroStats.HP.ToString(), Kit.Get<UILabel>(info, "hp").text);
        Assert.Equal("Special", Kit.Get<UILabel>(info, "atkStyle").text);
        Assert.True(Kit.Get<UIButton>(info, "buyButton").gameObject.activeSelf);
        Assert.Equal("500", Kit.Get<UILabel>(info, "price").text);
        Kit.Click(info.transform.Find("BtnClose"));
        Assert.False(view.PanelInfo.activeSelf);
        Kit.Click(Slot(0));
        Assert.True(view.PanelInfo.activeSelf);
        // A team slot shows hero 1's details with its cached 160 HP and no buy button, since the
        // hero is owned.
        Assert.Equal("160", Kit.Get<UILabel>(info, "hp").text);
        Assert.False(Kit.Get<UIButton>(info, "buyButton").gameObject.activeSelf);
    }

    [Fact]
    public void BuyingAHeroWithDiamonds()
    {
        Open();
        UIButton buy = Kit.Get<UIButton>(Kit.Get<HeroDescriptionHandler>(view, "heroDescription"), "buyButton");
        Kit.Click(Card(7));
        // One frame passes after the card click before buy is pressed.
        EngineHost.Step();
        Kit.Click(buy);
        Kit.Click(Kit.Get<UIButton>(Popup("ShowPaymentConfirmation"), "posBtn"));
        Assert.True(Popup("ShowNoMoneyPopup").gameObject.activeSelf);
        Assert.Equal(Localization.Get("NoDiamond"), Kit.Get<UILabel>(Popup("ShowNoMoneyPopup"), "bodyText").text);
        Assert.Equal(6, LocalGameData.HeroData.AllHeroes.Length);

        // Adding 200 diamonds reaches 220, so the player had 20; the purchase then leaves 120,
        // locally and on the backend, and hero 7 lands at index 6.
        LocalGameData.CurrencyData.AddDiamond(200);
        Assert.True(EngineHost.RunUntil(() => LocalGameData.CurrencyData.Diamond == 220));
        Kit.Click(buy);
        Kit.Click(Kit.Get<UIButton>(Popup("ShowPaymentConfirmation"), "posBtn"));
        Assert.True(EngineHost.RunUntil(() => LocalGameData.CurrencyData.Diamond == 120));
        Assert.Equal(120, GameSparks.GSBackend.PlayerData.GetGSData("balance").GetInt("diamond"));
        Assert.Equal(7, LocalGameData.HeroData.AllHeroes[6].HeroID);
        Assert.False(view.PanelInfo.activeSelf);
        Assert.Equal(6, Card(7).PlayerHeroIndex);
    }

    [Fact]
    public void LeavingSavesAFullTeamOnly()
    {
        Open();
        // With slot 5 empty, leaving shows the CompleteTeam warning and nothing is saved.
        DragSlot(Slot(5), view.GridTransform);
        Back();
        Assert.Equal(Localization.Get("CompleteTeam"), Kit.Get<UILabel>(Popup("ShowWarningPopup"), "bodyText").text);
        Kit.Click(Kit.Get<UIButton>(Popup("ShowWarningPopup"), "posBtn"));

        // The removed hero returns to slot 5, and swapping slots 0 and 1 gives the order 1, 0, 2,
        // 3, 4, 5.
        DragCard(Shown().Single(), Slot(5));
        DragSlot(Slot(0), Slot(1));
        Back();
        Kit.Click(Kit.Get<UIButton>(Popup("ShowQuestionPopup"), "posBtn"));
        Assert.True(EngineHost.RunUntil(() => Kit.Find<MainScreenViewController>() != null));
        Assert.Equal(new[] { 1, 0, 2, 3, 4, 5 }, LocalGameData.HeroData.SelectedIndexes);
        // The backend keeps the same list, read back as doubles.
        Assert.Equal(new[] { 1.0, 0, 2, 3, 4, 5 }, GameSparks.GSBackend.PlayerData.GetGSData("heroes").GetDoubleList("selectedIndexes"));
    }
}
