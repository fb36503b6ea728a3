// The "Blacksmith" scene and its forge, break item and card prefabs, holding the objects and fields the
// blacksmith's scripts read.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Blacksmith
{
    public static void Register()
    {
        EngineHost.RegisterPrefab("Blacksmith/Forge", () =>
        {
            ForgeObj forge = Kit.Add<ForgeObj>("Forge");
            forge.gameObject.AddComponent<UIWidget>();
            Kit.Set(forge, "unlockPrices", new[] { 0, 500, 50, 0, 0 });
            return forge.gameObject;
        });
        EngineHost.RegisterPrefab("Blacksmith/BreakItem", () =>
        {
            UIButton item = Kit.Add<UIButton>("BreakItem");
            Kit.Go("Sprite", item).AddComponent<UISprite>();
            new[] { "Name", "Amount", "Broken" }.ToList().ForEach(l => Kit.Label(l, item));
            return item.gameObject;
        });
        EngineHost.RegisterPrefab("Blacksmith/Card", () =>
        {
            CardVisual card = Kit.Add<CardVisual>("Card");
            card.gameObject.AddComponent<UIWidget>();
            return card.gameObject;
        });
        EngineHost.RegisterScene("Blacksmith", Build);
    }

    /// <summary>
    /// The manager, the model with the booster prices, the view with five forges' locks, alerts,
    /// animations and time labels, the controller with the five forge buttons, and the top bar.
    /// </summary>
    static void Build()
    {
        UIRoot root = Scenes.Root();
        BlacksmithManager manager = Kit.Go("BlacksmithManager").AddComponent<BlacksmithManager>();
        manager.model = Kit.Add<BlacksmithModel>("Model");
        manager.model.BoostersPrice = new[] { 0, 100, 10 };
        // What the tutorial shows in place of the backend's forges: forge 0 open, and its booster's cards.
        manager.model.ForgeList = Enumerable.Range(0, 5).Select(i => new Game.Backend.DataModels.BlacksmithData.ForgeData(false, -1, System.DateTime.MinValue, i == 0)).ToArray();
        manager.model.cardsList = new List<int> { 3, 5, 8 };
        BlacksmithView v = Kit.Go("View", root).AddComponent<BlacksmithView>();
        manager.view = v;
        UIPanel sv = Kit.Go("ForgeSV", v).AddComponent<UIPanel>();
        sv.gameObject.AddComponent<SVResizeItems>();
        Kit.Set(v, "forgeGrid", Kit.Go("ForgeGrid", sv).AddComponent<UIGrid>());
        Kit.Set(v, "forgePrefab", Resources.Load("Blacksmith/Forge"));
        Kit.Set(v, "breakItemPrefab", Resources.Load("Blacksmith/BreakItem"));
        Kit.Set(v, "cardPrefab", Resources.Load("Blacksmith/Card"));
        GameObject panelBooster = Kit.Go("panelBoosterType", v);
        Kit.Set(v, "panelBoosterType", panelBooster);
        Kit.Set(v, "boosterTypes", Enumerable.Range(0, 3).Select(i => { UIButton b = Kit.Add<UIButton>("Booster" + i, panelBooster.transform); Kit.Label("Price", b); return b.gameObject; }).ToArray());
        foreach (string field in new[] { "smithLocks", "smithAlerts", "forgeAnims" })
        {
            Kit.Set(v, field, Enumerable.Range(0, 5).Select(i => Kit.Go(field + i, v)).ToArray());
        }
        Kit.Set(v, "smithTimeLabels", Enumerable.Range(0, 5).Select(i => Kit.Label("Time" + i, v)).ToArray());
        Kit.Set(v, "coins", Enumerable.Range(0, 3).Select(i => Kit.Go("Coin" + i, v).transform).ToArray());
        Kit.Wire(v);
        // Saved hidden: the panels, and each forge's alert, animation and time label until its forge shows them.
        foreach (string panel in new[] { "panelBoosterType", "panelUpgrade", "panelCollect", "unlockEffect" })
        {
            Kit.Get<GameObject>(v, panel).SetActive(false);
        }
        for (int i = 0; i < 5; i++)
        {
            v.SmithAlerts[i].SetActive(false);
            v.ForgeAnims[i].SetActive(false);
            v.SmithTimeLabels[i].gameObject.SetActive(false);
        }
        manager.controller = Kit.Go("Controller", root).AddComponent<BlacksmithController>();
        Kit.Set(manager.controller, "smithBtns", Enumerable.Range(0, 5).Select(i => { UIButton b = Kit.Add<UIButton>("Smith" + i, v); Kit.Go("Highlight", b); return b; }).ToArray());
        Kit.Wire(manager.controller);
        Scenes.Heading(root, manager.controller, "OnClickedExit");
    }
}
