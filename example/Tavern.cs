// The "Tavern" scene and its card prefabs, holding the objects and fields the team editor's scripts read.
using System.Linq;
using UnityEngine;

public static class Tavern
{
    public static void Register()
    {
        EngineHost.RegisterPrefab("Tavern/HeroCard", () =>
        {
            HeroCardVisual card = Kit.Add<HeroCardVisual>("HeroCard");
            card.gameObject.AddComponent<DragDropHeroCard>();
            return card.gameObject;
        });
        EngineHost.RegisterPrefab("Tavern/FactionCard", () => Kit.Add<UIButton>("FactionCard").gameObject.AddComponent<FactionCard>().gameObject);
        EngineHost.RegisterScene("Tavern", Build);
    }

    /// <summary>
    /// Six slots on colliders, six tabs (one toggle group) and bonus icons, the hero grid (a collider
    /// too), the two description popups and the top bar.
    /// </summary>
    static void Build()
    {
        UIRoot root = Scenes.Root();
        TavernManager manager = Kit.Go("TavernManager").AddComponent<TavernManager>();
        manager.model = Kit.Add<TavernModel>("Model");
        manager.controller = Kit.Go("Controller", root).AddComponent<TavernController>();
        // The top bar comes before the popups: while one is open, the back key only closes it.
        Scenes.Heading(root, manager.controller, "ExitCheck");
        manager.view = Kit.Go("View", root).AddComponent<TavernView>();
        var surfaces = new DragDropHeroSurface[6];
        var tabs = new UIToggle[6];
        var icons = new GameObject[6];
        // factionGrid becomes the parent of the six faction icons built in the loop.
        UIGrid factionGrid = Kit.Add<UIGrid>("FactionGrid", root);
        // Six of each, sharing index i: Surface i, Tab i and FactionIcon i. The surfaces sit 10
        // apart on x (0 to 50), each with a BoxCollider and the tag Surface.
        for (int i = 0; i < 6; i++)
        {
            surfaces[i] = Kit.Add<DragDropHeroSurface>("Surface" + i, root);
            surfaces[i].transform.position = new Vector3(i * 10, 0, 0);
            surfaces[i].gameObject.AddComponent<BoxCollider>();
            surfaces[i].tag = "Surface";
            tabs[i] = Kit.Add<UIToggle>("Tab" + i, root);
            tabs[i].group = 2;
            tabs[i].gameObject.AddComponent<UIButton>();
            icons[i] = Kit.Add<UIButton>("FactionIcon" + i, factionGrid).gameObject;
            // Each icon carries its own index, so FactionIcon3 gets num 3.
            icons[i].AddComponent<IntParamHelper>().num = i;
        }
        Kit.Set(manager.controller, "surfaces", surfaces);
        Kit.Set(manager.controller, "tabs", tabs);
        Kit.Set(manager.controller, "factionGrid", factionGrid);
        Kit.Set(manager.controller, "factionIcons", icons);
        // All four arrays and the grid are set before Kit.Wire(manager.controller).
        Kit.Wire(manager.controller);

        UIGrid grid = Kit.Add<UIGrid>("Grid", root);
        // The grid sits 1000 units below the surfaces and has its own collider.
        grid.transform.position = new Vector3(0, -1000, 0);
        grid.gameObject.AddComponent<BoxCollider>();
        Kit.Set(manager.view, "grid", grid);
        // Both prefabs are loaded by the names registered in Register.
        Kit.Set(manager.view, "heroCardPrefab", Resources.Load<GameObject>("Tavern/HeroCard"));
        Kit.Set(manager.view, "factionCardPrefab", Resources.Load<GameObject>("Tavern/FactionCard"));
        HeroDescriptionHandler info = Kit.Go("PanelInfo", root).AddComponent<HeroDescriptionHandler>();
        // panelHeroInfo points at the handler's own GameObject, PanelInfo.
        Kit.Set(info, "panelHeroInfo", info.gameObject);
        // Three titles and three values: ResTitle0-2 and ResValue0-2.
        Kit.Set(info, "resistenceTitles", Enumerable.Range(0, 3).Select(i => Kit.Label("ResTitle" + i, info)).ToArray());
        Kit.Set(info, "resistenceValues", Enumerable.Range(0, 3).Select(i => Kit.Label("ResValue" + i, info)).ToArray());
        Kit.Wire(info);
        // buyButton is not set in this file, so it is read only after Kit.Wire(info), and BuyPrice
        // becomes its child.
        Kit.Label("BuyPrice", Kit.Get<UIButton>(info, "buyButton"));
        EventDelegate.Set(Kit.Add<UIButton>("BtnClose", info).onClick, new EventDelegate(info, "Close"));
        // Both description popups get their close buttons first and are then deactivated, so the
        // scene opens with neither shown.
        info.gameObject.SetActive(false);
        Kit.Set(manager.view, "panelInfo", info.gameObject);
        Kit.Set(manager.view, "heroDescription", info);
        FactionDescriptionHandler faction = Kit.Add<FactionDescriptionHandler>("FactionInfo", root);
        EventDelegate.Set(Kit.Add<UIButton>("BtnClose", faction).onClick, new EventDelegate(faction, "Close"));
        faction.gameObject.SetActive(false);
        Kit.Set(manager.view, "factionDescription", faction);
        // Runs last, after grid, both prefabs, panelInfo and the two descriptions are set on the
        // view.
        Kit.Wire(manager.view);
    }
}
