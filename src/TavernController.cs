/*
 * Runs the tavern team editor, which has six team surfaces, a card grid filtered by faction tabs,
 * and faction bonus icons. Start wires the buttons and fills the team from saved indexes. It then
 * waits one frame before building the faction cards and the card grid. Touches in Update drive
 * drag-and-drop: pressing a filled surface picks up its hero, a card drag selects that card, and
 * release resolves a swap, placement or return to the grid. Every team change reruns
 * CalculateFaction, and ExitCheck saves only a complete team.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;
using System;
using com.zaltelio.standards;


public class TavernController : TavernElement
{
    [SerializeField] private DragDropHeroSurface[] surfaces;
    [SerializeField] private UIToggle[] tabs;
    [SerializeField] private UIPanel[] surfacesPanel;
    [SerializeField] private UIGrid factionGrid;
    [SerializeField] private GameObject[] factionIcons;

    /// <summary>
    /// These hold the source of the current gesture. OnInputDown picks up a surface only while no
    /// card is selected, and ResetReferences clears both after every release.
    /// </summary>
    DragDropHeroSurface curSurface;
    DragDropHeroCard curSelectedCard;

    Faction faction;

    public DragDropHeroSurface[] Surfaces { get => surfaces; }
    public UIGrid FactionGrid { get => factionGrid; }
    public GameObject[] FactionIcons { get => factionIcons; }

    IEnumerator Start()
    {
        for (int i = 0; i < factionIcons.Length; i++) {
            // Each icon's delegate receives its own index, so icon i selects faction i;
            // OnClickFaction relies on factionIcons being ordered by Faction value.
            var id = i;
            var btn = factionIcons[i].GetComponent<UIButton>();

            EventDelegate eventDelegate;
            eventDelegate = new EventDelegate(this, "OnClickFaction");
            eventDelegate.parameters[0].value = id;
            EventDelegate.Set(btn.onClick, eventDelegate);
        }

        for (int i = 0; i < tabs.Length; i++) {
            var tabIndex = i;
            var btn = tabs[tabIndex].GetComponent<UIButton>();

            EventDelegate eventDelegate;
            eventDelegate = new EventDelegate(this, "SetChangedTab");
            // In the same way, tab i filters the grid to faction i.
            eventDelegate.parameters[0].value = tabIndex;
            EventDelegate.Set(btn.onClick, eventDelegate);
            
        }

        PopulateHeroesTeam();

        // The faction cards and hero grid are built only after this frame ends, once the team
        // surfaces are already filled.
        yield return new WaitForEndOfFrame();

        manager.view.CreateFactionsCard();
        PopulateHeroesList();

        if (LocalSaveData.TutorialData.IsTutorialActive)
            SetChangedTab(Faction.YELLOW);

    }

    private void PopulateHeroesTeam()
    {
        int[] teamIndex = LocalGameData.HeroData.SelectedIndexes;

        for (int i=0; i<6; i++) {
            if (teamIndex[i] != -1) {
                surfaces[i].CreateHeroVisual(teamIndex[i]);
                surfaces[i].OnShowDescription = manager.view.OnShowDescription;
            }
        }

        CalculateFaction();
        // A saved faction below YELLOW in enum order counts as none chosen and is not reapplied.
        if (LocalGameData.HeroData.ChosenFaction >= Faction.YELLOW) {
            OnClickFaction(LocalGameData.HeroData.ChosenFaction);
        }
    }

    public void PopulateHeroesList(Faction _faction = Faction.YELLOW)
    {
        // Unowned heroes appear as buy cards only outside the tutorial, while owned heroes that
        // are off the team are always added.
        if (!LocalSaveData.TutorialData.IsTutorialActive) {
            foreach (int id in manager.model.NotOwnedHeroes) {
                manager.view.CreateCard(-1, id, isOwned: false);
            }
        }

        foreach (int index in LocalGameData.HeroData.NotSelectedIndexes) {
            manager.view.CreateCard(index, -1, isOwned: true);
        }

        ToggleTabs(_faction);
    }

    private void ToggleTabs(Faction _tabIndex) {
        DragDropHeroCard[] heroCards = manager.view.GridTransform.GetComponentsInChildren<DragDropHeroCard>(includeInactive: true);
        // Marks each faction that has at least one card in the grid, hidden cards included.
        var factions = new bool[6];

        for (int i = 0; i < heroCards.Length; i++) {
            factions[(int)heroCards[i].HeroStats.faction] = true;
        }

        var firstTab = -1;
        for (int i = 0; i < 6; i++) {
            if (factions[i] && firstTab == -1) {
                firstTab = i;
            }
        }

        // If the requested faction has cards, its tab is selected. Otherwise that tab is unset and
        // the lowest-numbered faction with cards is shown instead; for example, placing the last
        // RED card on the team switches to the first populated faction. With no cards at all,
        // nothing is refiltered.
        if (factions[(int)_tabIndex]) {
            tabs[(int)_tabIndex].Set(true, true);
            SetChangedTab(_tabIndex);
        }
        else {
            tabs[(int)_tabIndex].Set(false, true);
            if (firstTab != -1) {
                tabs[firstTab].Set(true, true);
                SetChangedTab((Faction)firstTab);
            }
        }
    }

    private void SetChangedTab(Faction tab) {
        for (int i = 0; i < manager.model.HeroesList.Count; i++) {
            var card = manager.model.HeroesList[i].GetComponent<DragDropHeroCard>();
            // Only cards of the chosen faction stay active, and any selected card is dropped.
            card.gameObject.SetActive(card.HeroStats.faction == tab ? true : false);
        }

        foreach (var card in manager.view.FactionCards) {
            card.gameObject.SetActive(card.Faction == tab ? true : false);
        }

        manager.view.ResizeItems();
        curSelectedCard = null;
    }

    public void OnCardDragged(DragDropHeroCard senderCard)
    {
        if (!manager.view.PanelInfo.activeSelf) {
            manager.view.CardSelectedFeedback(true, senderCard);
            curSelectedCard = senderCard;
        }
    }

    //--------- UI ---------
    void Update() {
        // Only the first touch is read, and any phase other than Began or Ended, such as Moved or
        // Stationary, counts as holding.
        if (!manager.view.PanelInfo.activeSelf && Input.touchCount > 0) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                OnInputDown();
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                OnInputUp();
            }
            else {
                OnHolding();
            }
        }
    }

    private void OnInputDown()
    {
        RaycastHit hit = UICamera.lastHit;

        if (hit.collider != null) {
            DragDropHeroSurface surface = hit.collider.GetComponent<DragDropHeroSurface>();

            // A pick-up starts only from a filled surface with no card selected, and shows a
            // floating hero image at that surface.
            if (surface && surface.IsFull && curSelectedCard == null) {
                curSurface = surface;
                manager.view.ShowHeroFeedback(true, surface.transform.position, surface.HeroID);
            }
        }
    }

    private void OnInputUp()
    {
        manager.view.ShowHeroFeedback(false, Vector3.zero);
        manager.view.ShowHighlightedSurface(null, true);
        RaycastHit hit = UICamera.lastHit;

        if (hit.collider != null) {
            DragDropHeroSurface surface = hit.collider.GetComponent<DragDropHeroSurface>();

            // A hero dropped on a full surface swaps with the hero there. Dropped on an empty
            // surface, it moves there and the slot data is swapped. Dropped on a collider that is
            // not a surface, it returns to the grid, and dropping it back on its own surface does
            // nothing.
            if (curSurface) {
                if (surface) {
                    if(surface != curSurface) {
                        if (surface.IsFull) {
                            TweenPosition.Begin(curSurface.HeroVisual, 0.25f, surface.transform.position, true);
                            TweenPosition.Begin(surface.HeroVisual, 0.25f, curSurface.transform.position, true);
                            SwapSurfaceRefs(surface, curSurface);
                        }
                        else {
                            TweenPosition.Begin(curSurface.HeroVisual, 0.25f, surface.transform.position, true);
                            surface.HeroVisual.transform.position = curSurface.HeroVisual.transform.position;
                            SwapSurfaceRefs(surface, curSurface);
                        }
                    }
                }
                else {
                    ReturnCardToGrid(curSurface);
                }
            }
            else if (curSelectedCard) {
                if (surface) {
                    // ReturnCardToGrid reaches SetChangedTab, which clears curSelectedCard, so the
                    // card is copied first.
                    DragDropHeroCard senderCard = curSelectedCard;

                    // Evicting clears IsFull, which lets PlaceHeroOnTeam fill the surface.
                    if (surface.IsFull)
                        ReturnCardToGrid(surface);

                    PlaceHeroOnTeam(senderCard, surface);
                    curSelectedCard = null;
                }
                else {
                    manager.view.CardSelectedFeedback(false, curSelectedCard);
                }
            }
        }

        ResetReferences();
    }

    private void OnHolding()
    {
        RaycastHit hit = UICamera.lastHit;

        if (hit.collider != null) {
            if (manager.view.HeroFeedback.activeSelf) {
                manager.view.HeroFeedback.transform.position = UICamera.lastWorldPosition;
            }

            // Surfaces are recognised here by the "Surface" tag, and a highlight appears only
            // during a pick-up or card selection.
            if (hit.collider.tag.Equals("Surface")) {
                if (curSurface || curSelectedCard) {
                    manager.view.ShowHighlightedSurface(hit.collider.transform, false);
                }
            }
            else {
                manager.view.ShowHighlightedSurface(null, true);
            }
        }
    }

    public void ResetReferences()
    {
        manager.view.ShowHeroFeedback(false, Vector3.zero);
        manager.view.ShowHighlightedSurface(null, true);

        if (curSelectedCard)
            manager.view.CardSelectedFeedback(false, curSelectedCard);

        curSurface = null;
        curSelectedCard = null;
    }

    private void PlaceHeroOnTeam(DragDropHeroCard _senderCard, DragDropHeroSurface _newSurface)
    {
        // On an empty surface, the hero is built there and its card is removed from the model list
        // and destroyed. Its faction is read first so the tabs can refresh on it, and the faction
        // bonus is recomputed in every case.
        if (!_newSurface.IsFull) {
            Faction heroFaction = _senderCard.HeroStats.faction;

            _newSurface.CreateHeroVisual(_senderCard.PlayerHeroIndex);

            manager.model.HeroesList.Remove(_senderCard.gameObject);
            NGUITools.Destroy(_senderCard.gameObject);

            ToggleTabs(heroFaction);
        }

        CalculateFaction();
    }

    private void ReturnCardToGrid(DragDropHeroSurface _surface)
    {
        // The hero gets a fresh owned card by player index; the surface is only marked empty. All
        // faction icons go off because the team is no longer full.
        manager.view.CreateCard(playerHeroIndex: _surface.PlayerHeroIndex, heroID: -1, isOwned: true);
        ToggleTabs(_surface.HeroStats.faction);

        _surface.IsFull = false;
        foreach (var icon in factionIcons) {
            icon.SetActive(false);
        }
    }

    private void SwapSurfaceRefs(DragDropHeroSurface _curSurface, DragDropHeroSurface _oldSurface)
    {
        _curSurface.Swap(_oldSurface);

        foreach (var panel in surfacesPanel) {
            panel.gameObject.SetActive(false);
            panel.gameObject.SetActive(true);
        }
    }

    private bool CheckIfTeamIsFull() {
        int teamCount = 0;

        for (int i = 0; i < 6; i++) {
            if (surfaces[i].IsFull) {
                teamCount++;
            }
        }

        if (teamCount == 6)
            return true;

        return false;
    }

    private void CalculateFaction(){
        foreach (GameObject icon in factionIcons) {
            icon.SetActive(false);
        }

        // Works only for a full team, grouping the six heroes by faction with the largest group
        // first. A group of 4 or more lights its faction, and two factions (3+3) light both.
        // Otherwise a top group of 3 lights that faction, and 2+1+1+1+1 lights the top faction. A
        // 2+2+1+1 split lights two factions and 2+2+2 lights three, while six different factions
        // light icon 5. Groups of equal size keep the order in which their faction first appears.
        if (CheckIfTeamIsFull()) {
            List<DragDropHeroSurface> surfaces = manager.controller.Surfaces.ToList();
            var grouped = surfaces.GroupBy(i => i.HeroStats.faction, i => i).OrderByDescending(i => i.Count());

            if (grouped.ElementAt(0).Count() >= 4) {
                factionIcons[(int)grouped.ElementAt(0).Key].SetActive(true);
            }
            else if (grouped.Count() == 2) {
                factionIcons[(int)grouped.ElementAt(0).Key].SetActive(true);
                factionIcons[(int)grouped.ElementAt(1).Key].SetActive(true);
            }
            else if (grouped.Count() >= 3) {
                if (grouped.ElementAt(0).Count() >= 3) {
                    factionIcons[(int)grouped.ElementAt(0).Key].SetActive(true);
                }
                else if (grouped.ElementAt(0).Count() == 2) {
                    if (grouped.ElementAt(1).Count() < 2) {
                        factionIcons[(int)grouped.ElementAt(0).Key].SetActive(true);
                    }
                    else if (grouped.ElementAt(1).Count() == 2) {
                        factionIcons[(int)grouped.ElementAt(0).Key].SetActive(true);
                        factionIcons[(int)grouped.ElementAt(1).Key].SetActive(true);

                        if (grouped.ElementAt(2).Count() == 2) {
                            factionIcons[(int)grouped.ElementAt(2).Key].SetActive(true);
                        }
                    }
                }
                else {
                    factionIcons[5].SetActive(true);
                }
            }

            manager.view.UpdateFactionGrid();
            // The chosen faction is read from the number on the grid's first child, so a full-team
            // recalculation replaces an earlier click.
            faction = (Faction)factionGrid.GetChild(0).GetComponent<IntParamHelper>().num;
        }
    }

    private void OnClickFaction(Faction _faction)
    {
        faction = _faction;
        // Moving the icon to first sibling puts it in the same grid slot that CalculateFaction
        // reads the faction from.
        factionIcons[(int)_faction].transform.SetAsFirstSibling();

        manager.view.UpdateFactionGrid();
    }

    private void SaveData()
    {
        manager.model.SaveHeroesData(faction);

        // A pending return to the arena is consumed once and goes to "Gameplay"; otherwise the
        // game goes to "MainScreen".
        if (Singleton<SceneHandler>.Instance.CanReturnToArena) {
            Singleton<SceneHandler>.Instance.CanReturnToArena = false;
            SceneLoader.Load("Gameplay");
        }
        else {
            SceneLoader.Load("MainScreen");
        }
    }

    public void ExitCheck()
    {
        var savedIndexes = LocalGameData.HeroData.SelectedIndexes;

        // Checks the edited team. If any slot is empty, a warning is shown instead of saving.
        if (CheckIfTeamIsFull()) {
            bool hasChanged = false;

            // The team has changed if any slot's player hero index differs from the saved one; an
            // unchanged team saves without asking.
            for (int i = 0; i < 6; i++) {
                if (manager.controller.Surfaces[i].PlayerHeroIndex != savedIndexes[i]) {
                    hasChanged = true;
                    break;
                }
            }

            if (hasChanged) {
                Modals.ShowQuestionPopup(SaveData, negativeCallback: null, LangKeys.QuestionSaveTeam, LangKeys.Yes, LangKeys.No);
            }
            else {
                SaveData();
            }
        }
        else {
            Modals.ShowWarning(confirmCallback: null, LangKeys.CompleteTeam, LangKeys.Ok);
        }
    }
}
