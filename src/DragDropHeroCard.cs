/*
 * A draggable hero card that raises OnDragged when a drag starts and OnShowDescription, with its
 * stats and buy flag, when clicked. Its hero comes from a set ID or from an index into the
 * player's owned heroes, and HeroStats resolves that ID against the cached hero table.
 */
using UnityEngine;
using System;
using Game.Backend.DataModels;

public class DragDropHeroCard : UIDragDropItem
{
    private bool canShowBuy;

    public System.Action<DragDropHeroCard> OnDragged;
    public Action<HeroStats, bool> OnShowDescription;

    private int heroID = -1;
    private int playerHeroIndex = -1;

    public bool CanShowBuy { set => canShowBuy = value; }
    public int PlayerHeroIndex { get => playerHeroIndex; set => playerHeroIndex = value; }
    public int HeroID {
        get {
            // The ID is looked up once from the owned-hero list while still -1, so PlayerHeroIndex
            // must be set before the first read on a card built without an ID.
            if (heroID == -1) {
                heroID = LocalGameData.HeroData.AllHeroes[playerHeroIndex].HeroID;
            }
            return heroID;
        }
        set {
            heroID = value;
        }
    }
    public HeroStats HeroStats { get => HeroID == -1? null : CachedResources.GetCachedHeroes()[HeroID]; }

    void Start()
    {
         
    }

    protected override void OnDragDropStart()
    {
        if (OnDragged != null)
            OnDragged(this);

        base.OnDragDropStart();
    }

    void OnClick() {
        ShowDescription();
    }

    private void ShowDescription() {
        if (OnShowDescription != null) {
            OnShowDescription(HeroStats, canShowBuy);
        }
    }
}
