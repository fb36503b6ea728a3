using System;
using UnityEngine;

/// <summary>
/// One team slot of the tavern. It sits on a collider tagged "Surface" so TavernController finds it
/// under the finger, and shows the hero of one player hero index in its HeroVisual.
/// </summary>
public class DragDropHeroSurface : MonoBehaviour
{
    public Action<HeroStats, bool> OnShowDescription;

    [SerializeField] private HeroCardVisual heroVisual;

    private bool isFull;
    private int playerHeroIndex = -1;

    /// <summary>
    /// Emptying the slot hides its hero and forgets the index, so an empty slot saves as -1.
    /// </summary>
    public bool IsFull {
        get => isFull;
        set {
            isFull = value;
            if (!isFull) {
                playerHeroIndex = -1;
                heroVisual.gameObject.SetActive(false);
            }
        }
    }
    public int PlayerHeroIndex { get => playerHeroIndex; }
    public int HeroID { get => isFull ? LocalGameData.HeroData.AllHeroes[playerHeroIndex].HeroID : -1; }
    public HeroStats HeroStats { get => isFull ? LocalGameData.HeroData.AllHeroes[playerHeroIndex].HeroStats : null; }
    /// <summary>
    /// Kept while the slot is empty (hidden), so a moved hero can take its place.
    /// </summary>
    public GameObject HeroVisual { get => heroVisual.gameObject; }

    public void CreateHeroVisual(int _playerHeroIndex)
    {
        playerHeroIndex = _playerHeroIndex;
        isFull = true;

        heroVisual.gameObject.SetActive(true);
        heroVisual.SetVisuals(HeroStats);
    }

    /// <summary>
    /// Exchanges heroes with another slot. The visuals were already moved to each other's place,
    /// so they change owner and parent with the data.
    /// </summary>
    public void Swap(DragDropHeroSurface _other)
    {
        int index = playerHeroIndex;
        bool full = isFull;
        HeroCardVisual visual = heroVisual;

        playerHeroIndex = _other.playerHeroIndex;
        isFull = _other.isFull;
        heroVisual = _other.heroVisual;

        _other.playerHeroIndex = index;
        _other.isFull = full;
        _other.heroVisual = visual;

        heroVisual.transform.SetParent(transform, true);
        _other.heroVisual.transform.SetParent(_other.transform, true);
    }

    void OnClick()
    {
        if (isFull && OnShowDescription != null) {
            OnShowDescription(HeroStats, false);
        }
    }
}
