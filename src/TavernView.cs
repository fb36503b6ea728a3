using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tavern's screen: the hero grid with one faction card per faction, the drag feedback, and
/// the hero and faction popups. It joins the cards and slots to the controller.
/// </summary>
public class TavernView : TavernElement
{
    [SerializeField] private GameObject heroCardPrefab;
    [SerializeField] private GameObject factionCardPrefab;
    [SerializeField] private UIGrid grid;

    [SerializeField] private UISprite heroFeedback;
    [SerializeField] private GameObject highlightedSurface;

    [Header("DESCRIPTIONS")]
    [SerializeField] private GameObject panelInfo;
    [SerializeField] private HeroDescriptionHandler heroDescription;
    [SerializeField] private HeroCardVisual infoCardVisual;
    [SerializeField] private FactionDescriptionHandler factionDescription;

    private List<FactionCard> factionCards = new List<FactionCard>();

    public Transform GridTransform { get { return grid.transform; } }
    public IEnumerable<FactionCard> FactionCards { get { return factionCards; } }
    public GameObject PanelInfo { get { return panelInfo; } }
    public GameObject HeroFeedback { get { return heroFeedback.gameObject; } }

    void Start()
    {
        // Slots filled during this visit show their hero too, not only the saved team.
        foreach (var surface in manager.controller.Surfaces) {
            surface.OnShowDescription = OnShowDescription;
        }

        // A bought hero joins the grid, which is built again on its faction's tab.
        heroDescription.OnConfirmPurchase = OnConfirmPurchase;
    }

    /// <summary>
    /// One card per faction heads the grid; tapping it opens that faction's description.
    /// </summary>
    public void CreateFactionsCard()
    {
        for (int i = 0; i < 6; i++) {
            Faction faction = (Faction)i;
            var go = NGUITools.AddChild(grid.gameObject, factionCardPrefab);
            var card = go.GetComponent<FactionCard>();
            card.Faction = faction;
            EventDelegate.Set(go.GetComponent<UIButton>().onClick, () => factionDescription.ShowDescription(faction));
            factionCards.Add(card);
        }
    }

    /// <summary>
    /// Owned heroes are given by player hero index (heroID -1), heroes for sale by hero id. Only
    /// owned heroes can be dragged to the team; the others show their diamond price and the buy
    /// button.
    /// </summary>
    public void CreateCard(int playerHeroIndex, int heroID, bool isOwned)
    {
        var go = NGUITools.AddChild(grid.gameObject, heroCardPrefab);
        var card = go.GetComponent<DragDropHeroCard>();
        card.PlayerHeroIndex = playerHeroIndex;
        card.HeroID = heroID;
        card.CanShowBuy = !isOwned;
        card.OnShowDescription = OnShowDescription;
        card.OnDragged = manager.controller.OnCardDragged;
        // A disabled drag item ignores drags but still takes taps for the details.
        card.enabled = isOwned;

        go.GetComponent<HeroCardVisual>().SetVisuals(card.HeroStats, isOwned);
        manager.model.HeroesList.Add(go);
    }

    public void ResizeItems()
    {
        grid.Reposition();
    }

    public void UpdateFactionGrid()
    {
        manager.controller.FactionGrid.Reposition();
    }

    public void CardSelectedFeedback(bool _isSelected, DragDropHeroCard _card)
    {
        _card.transform.localScale = _isSelected ? new Vector3(1.1f, 1.1f, 1f) : Vector3.one;

        // A card let go anywhere but a slot goes back to its place in the grid.
        if (!_isSelected) {
            grid.Reposition();
        }
    }

    public void ShowHeroFeedback(bool _isActive, Vector3 _position, int heroID = -1)
    {
        heroFeedback.gameObject.SetActive(_isActive);

        if (_isActive) {
            heroFeedback.transform.position = _position;
            heroFeedback.spriteName = "hero" + heroID;
        }
    }

    public void ShowHighlightedSurface(Transform _surface, bool _hide)
    {
        highlightedSurface.SetActive(!_hide && _surface != null);

        if (highlightedSurface.activeSelf) {
            highlightedSurface.transform.position = _surface.position;
        }
    }

    public void OnShowDescription(HeroStats _stats, bool _canShowBuy)
    {
        panelInfo.SetActive(true);
        infoCardVisual.SetVisuals(_stats);
        heroDescription.ShowDescription(_stats, infoCardVisual, _canShowBuy);
    }

    /// <summary>
    /// The bought hero's card, shown on the current tab, becomes an owned card. ADD_HERO appends the
    /// hero to the player's list, so its index is the last one.
    /// </summary>
    private void OnConfirmPurchase(Faction _faction)
    {
        int index = LocalGameData.HeroData.AllHeroes.Length - 1;
        int heroID = LocalGameData.HeroData.AllHeroes[index].HeroID;

        foreach (var go in manager.model.HeroesList.ToArray()) {
            var card = go.GetComponent<DragDropHeroCard>();
            if (card.PlayerHeroIndex == -1 && card.HeroID == heroID) {
                manager.model.HeroesList.Remove(go);
                NGUITools.Destroy(go);
            }
        }

        CreateCard(index, -1, isOwned: true);
        ResizeItems();
    }
}

/// <summary>
/// The card of one faction in the tavern grid, shown on that faction's tab.
/// </summary>
public class FactionCard : MonoBehaviour
{
    public Faction Faction;
}
