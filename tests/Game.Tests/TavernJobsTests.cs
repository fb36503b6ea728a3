using System.Linq;
using GameSparks.Api.Requests;
using UnityEngine;
using Xunit;

public class TavernJobsTests
{
    TavernController controller;
    TavernView view;

    public TavernJobsTests()
    {
        EngineHost.Reset();
    }

    /// <summary>
    /// The tavern's objects as the scene holds them: six slots on colliders, six tabs and bonus
    /// icons, the hero grid (a collider too) and the two description popups.
    /// </summary>
    static void TavernScene()
    {
        UIRoot root = Scenes.Root();
        TavernManager manager = Kit.Go("TavernManager").AddComponent<TavernManager>();
        manager.model = Kit.Add<TavernModel>("Model");
        manager.controller = Kit.Go("Controller", root).AddComponent<TavernController>();
        manager.view = Kit.Go("View", root).AddComponent<TavernView>();
        var surfaces = new DragDropHeroSurface[6];
        var tabs = new UIToggle[6];
        var icons = new GameObject[6];
        UIGrid factionGrid = Kit.Add<UIGrid>("FactionGrid", root);
        for (int i = 0; i < 6; i++)
        {
            surfaces[i] = Kit.Add<DragDropHeroSurface>("Surface" + i, root);
            surfaces[i].transform.position = new Vector3(i * 10, 0, 0);
            surfaces[i].gameObject.AddComponent<BoxCollider>();
            surfaces[i].tag = "Surface";
            tabs[i] = Kit.Add<UIToggle>("Tab" + i, root);
            tabs[i].gameObject.AddComponent<UIButton>();
            icons[i] = Kit.Add<UIButton>("FactionIcon" + i, factionGrid).gameObject;
            icons[i].AddComponent<IntParamHelper>().num = i;
        }
        Kit.Set(manager.controller, "surfaces", surfaces);
        Kit.Set(manager.controller, "tabs", tabs);
        Kit.Set(manager.controller, "factionGrid", factionGrid);
        Kit.Set(manager.controller, "factionIcons", icons);

        UIGrid grid = Kit.Add<UIGrid>("Grid", root);
        grid.transform.position = new Vector3(0, -1000, 0);
        grid.gameObject.AddComponent<BoxCollider>();
        Kit.Set(manager.view, "grid", grid);
        Kit.Set(manager.view, "heroCardPrefab", Resources.Load<GameObject>("Tavern/HeroCard"));
        Kit.Set(manager.view, "factionCardPrefab", Resources.Load<GameObject>("Tavern/FactionCard"));
        HeroDescriptionHandler info = Kit.Go("PanelInfo", root).AddComponent<HeroDescriptionHandler>();
        Kit.Set(info, "panelHeroInfo", info.gameObject);
        Kit.Set(info, "resistenceTitles", Enumerable.Range(0, 3).Select(i => Kit.Label("ResTitle" + i, info)).ToArray());
        Kit.Set(info, "resistenceValues", Enumerable.Range(0, 3).Select(i => Kit.Label("ResValue" + i, info)).ToArray());
        Kit.Wire(info);
        Kit.Label("BuyPrice", Kit.Get<UIButton>(info, "buyButton"));
        info.gameObject.SetActive(false);
        Kit.Set(manager.view, "panelInfo", info.gameObject);
        Kit.Set(manager.view, "heroDescription", info);
        FactionDescriptionHandler faction = Kit.Add<FactionDescriptionHandler>("FactionInfo", root);
        faction.gameObject.SetActive(false);
        Kit.Set(manager.view, "factionDescription", faction);
        Kit.Wire(manager.view);
    }

    /// <summary>
    /// A signed-in player past the tutorial, who also owns the given heroes, opens the tavern.
    /// </summary>
    void Open(params int[] boughtHeroes)
    {
        GameStart.ToMainScreen(GameStart.NewFolder());
        LocalSaveData.TutorialData.IsTutorialActive = false;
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
        EngineHost.RegisterPrefab("Tavern/HeroCard", () =>
        {
            HeroCardVisual card = Kit.Add<HeroCardVisual>("HeroCard");
            card.gameObject.AddComponent<DragDropHeroCard>();
            return card.gameObject;
        });
        EngineHost.RegisterPrefab("Tavern/FactionCard", () => Kit.Add<UIButton>("FactionCard").gameObject.AddComponent<FactionCard>().gameObject);
        EngineHost.RegisterScene("Tavern", TavernScene);
        EngineHost.LoadScene("Tavern");
        EngineHost.RunSeconds(0.2f);
        controller = Kit.Find<TavernController>();
        view = Kit.Find<TavernView>();
    }

    DragDropHeroSurface Slot(int i) => controller.Surfaces[i];

    DragDropHeroCard[] Shown() => view.GridTransform.GetComponentsInChildren<DragDropHeroCard>();

    DragDropHeroCard Card(int heroID) => Shown().First(c => c.HeroID == heroID);

    bool[] Lit() => controller.FactionIcons.Select(i => i.activeSelf).ToArray();

    /// <summary>
    /// One frame of the first touch, over the collider of the given object (or over nothing).
    /// </summary>
    static void Touch(TouchPhase phase, Component over)
    {
        RaycastHit hit = default(RaycastHit);
        if (over != null)
        {
            Physics.Raycast(new Ray(over.transform.position + new Vector3(0, 0, -100), Vector3.forward), out hit);
            UICamera.lastWorldPosition = over.transform.position;
        }
        UICamera.lastHit = hit;
        EngineHost.Touches.Add(new Touch { phase = phase });
        EngineHost.Step();
        EngineHost.Touches.Clear();
    }

    static void DragCard(DragDropHeroCard card, Component to)
    {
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
        EngineHost.RunSeconds(0.5f);
    }

    [Fact]
    public void T1_OpeningShowsTheTeamTheHeroesAndTheFactionBonus()
    {
        Open(7);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, controller.Surfaces.Select(s => s.HeroID));
        Assert.True(Slot(0).HeroVisual.activeSelf);
        // No yellow hero: the first faction with cards (blue) shows, the owned hero 7 among heroes for sale.
        Assert.Equal(new[] { 7, 8, 9, 10, 11, 12 }, Shown().Select(c => c.HeroID).OrderBy(id => id));
        Assert.Equal(6, Card(7).PlayerHeroIndex);
        Assert.Equal(-1, Card(8).PlayerHeroIndex);
        Assert.Equal("250", Kit.Get<UILabel>(Card(9).GetComponent<HeroCardVisual>(), "diamondPriceLabel").text);
        Assert.Equal(Faction.BLUE, view.FactionCards.Single(c => c.gameObject.activeSelf).Faction);
        // Six red heroes light only the red bonus.
        Assert.Equal(new[] { false, true, false, false, false, false }, Lit());
    }
}
