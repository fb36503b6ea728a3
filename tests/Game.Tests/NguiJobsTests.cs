/*
 * Tests the NGUI helpers on scenes built in code: PanelManager with its change and return buttons,
 * and the buttons that show or hide objects. Panel makes a GameObject with a UIPanel in the given
 * active state, and Button makes a child with a UIButton. Clicks are sent as the OnClick message
 * to the button object, so each assert reads the result with no time passing.
 */
using UnityEngine;
using Xunit;

public class NguiJobsTests
{
    public NguiJobsTests()
    {
        EngineHost.Reset();
    }

    static GameObject Panel(string name, bool active)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<UIPanel>();
        go.SetActive(active);
        return go;
    }

    static GameObject Button(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.AddComponent<UIButton>();
        return go;
    }

    [Fact]
    public void PanelManagerOpensPanelsByNameAndReturnsAlongTheBackStack()
    {
        GameObject main = null, shop = null, deck = null, toShop = null, toDeck = null, back = null;
        // The setup runs on LoadScene; the Step that follows lets the components start, so the
        // manager has registered its panels before the first click.
        EngineHost.RegisterScene("Panels", () =>
        {
            main = Panel("Main", true);
            shop = Panel("Shop", false);
            deck = Panel("Deck", false);
            ZalteLio.PanelManager manager = new GameObject("PanelManager").AddComponent<ZalteLio.PanelManager>();
            manager.panelsToRegister = new[] { main.GetComponent<UIPanel>(), shop.GetComponent<UIPanel>(), deck.GetComponent<UIPanel>() };
            toShop = Button(main, "ShopButton");
            toShop.AddComponent<ChangePanelButton>().panelToOpen = shop;
            toDeck = Button(shop, "DeckButton");
            toDeck.AddComponent<ChangePanelButton>().panelToOpen = deck;
            back = Button(deck, "BackButton");
            back.AddComponent<ReturnPanelButton>();
        });
        EngineHost.LoadScene("Panels");
        EngineHost.Step();

        toShop.SendMessage("OnClick");
        Assert.True(shop.activeSelf);
        Assert.False(main.activeSelf);
        toDeck.SendMessage("OnClick");
        Assert.True(deck.activeSelf);
        Assert.False(shop.activeSelf);

        // ReturnPanelButton goes back one level; Return goes back once more, and at Main, with
        // nothing left, it returns false.
        back.SendMessage("OnClick");
        Assert.True(shop.activeSelf);
        Assert.False(deck.activeSelf);
        Assert.True(ZalteLio.PanelManager.Return());
        Assert.True(main.activeSelf);
        Assert.False(shop.activeSelf);
        Assert.False(ZalteLio.PanelManager.Return());
    }

    [Fact]
    public void ButtonsShowAndHideWhatTheyPointAt()
    {
        GameObject popup = null, hint = null, toggle = null, closeButton = null, openButton = null;
        EngineHost.RegisterScene("Roots", () =>
        {
            popup = new GameObject("Popup");
            SetActiveRoot root = popup.AddComponent<SetActiveRoot>();
            hint = new GameObject("Hint");
            hint.SetActive(false);
            toggle = Button(new GameObject("Menu"), "Toggle");
            ActivateDeactivateGOButton swap = toggle.AddComponent<ActivateDeactivateGOButton>();
            swap.deactivate = new[] { popup };
            swap.activate = new[] { hint };
            // The scene wires SetActiveRoot's public methods to buttons through EventDelegates.
            closeButton = Button(new GameObject("Bar"), "Close");
            EventDelegate.Set(closeButton.GetComponent<UIButton>().onClick, new EventDelegate(root, "DisableRoot"));
            openButton = Button(new GameObject("Bar2"), "Open");
            EventDelegate.Set(openButton.GetComponent<UIButton>().onClick, new EventDelegate(root, "EnableRoot"));
        });
        EngineHost.LoadScene("Roots");
        EngineHost.Step();

        closeButton.SendMessage("OnClick");
        Assert.False(popup.activeSelf);
        // A disabled UIButton drops the click, so EnableRoot is not called.
        openButton.GetComponent<UIButton>().isEnabled = false;
        openButton.SendMessage("OnClick");
        Assert.False(popup.activeSelf);
        openButton.GetComponent<UIButton>().isEnabled = true;
        openButton.SendMessage("OnClick");
        Assert.True(popup.activeSelf);

        // One click hides everything in deactivate and shows everything in activate.
        toggle.SendMessage("OnClick");
        Assert.False(popup.activeSelf);
        Assert.True(hint.activeSelf);
    }
}
