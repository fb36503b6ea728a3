// The "Caravan" scene and its hero card and chest prefabs, holding the objects and fields the caravan's
// scripts read.
using System.Linq;
using UnityEngine;

public static class Caravan
{
    public static void Register()
    {
        EngineHost.RegisterPrefab("Caravan/HeroCard", () => Kit.Add<HeroCardVisual>("HeroCard").gameObject.AddComponent<UIWidget>().gameObject);
        EngineHost.RegisterPrefab("Caravan/Chest", () => { UISprite chest = Kit.Go("Chest").AddComponent<UISprite>(); chest.spriteName = "baus1"; return chest.gameObject; });
        EngineHost.RegisterScene("Caravan", Build);
    }

    /// <summary>
    /// The manager with its model, view and controller, three slot buttons in a scroll view's grid,
    /// the top bar and the hero info panel.
    /// </summary>
    static void Build()
    {
        UIRoot root = Scenes.Root();
        CaravanManager manager = Kit.Go("CaravanManager").AddComponent<CaravanManager>();
        manager.model = Kit.Go("Model").AddComponent<CaravanModel>();
        manager.controller = Kit.Add<CaravanController>("Controller", root);
        Kit.Label("Price", Kit.Get<UIButton>(manager.controller, "btnRenew"));
        // The top bar comes before the hero info: while it is open, the back key only closes it.
        Scenes.Heading(root, manager.controller, "Exit");
        CaravanView view = manager.view = Kit.Go("View", root).AddComponent<CaravanView>();
        UIScrollView sView = Kit.Go("SView", view).AddComponent<UIScrollView>();
        sView.gameObject.AddComponent<UIPanel>();
        UIGrid grid = Kit.Go("Grid", sView).AddComponent<UIGrid>();
        sView.gameObject.AddComponent<SVResizeItems>();
        UIButton[] slots = new UIButton[3];
        for (int i = 0; i < 3; i++)
        {
            UISprite box = Kit.Go("Slot" + i, grid).AddComponent<UISprite>();
            box.spriteName = "generic_box";
            slots[i] = box.gameObject.AddComponent<UIButton>();
        }
        HeroDescriptionHandler info = Kit.Add<HeroDescriptionHandler>("HeroInfo", view);
        Kit.Set(info, "resistenceTitles", Enumerable.Range(0, 3).Select(i => Kit.Label("ResTitle" + i, info)).ToArray());
        Kit.Set(info, "resistenceValues", Enumerable.Range(0, 3).Select(i => Kit.Label("ResValue" + i, info)).ToArray());
        Kit.Set(view, "heroDescription", info);
        Kit.Set(view, "heroCardPrefab", Resources.Load("Caravan/HeroCard"));
        Kit.Set(view, "chestPrefab", Resources.Load("Caravan/Chest"));
        Kit.Set(view, "heroesSlot", slots);
        Kit.Set(view, "sView", sView);
        Kit.Set(view, "grid", grid);
        Kit.Set(view, "coins", Enumerable.Range(0, 10).Select(i => Kit.Go("Coin" + i, view).transform).ToArray());
        Kit.Set(view, "hireParticles", Enumerable.Range(0, 4).Select(i => Kit.Go("Particle" + i, view)).ToArray());
        Kit.Set(view, "heroContainer", Kit.Go("HeroContainer", view).AddComponent<UIWidget>().gameObject);
        Kit.Wire(view);
        EventDelegate.Set(view.BtnClose.onClick, info.Close);
    }
}
