using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero prefabs (Resources/Heroes/Hero{id}) and card prefabs (Resources/Cards/Card{id}),
/// loaded once and looked up by ID. GameSparksConnection refreshes each entry's stats from the
/// backend after sign-in.
/// </summary>
public static class CachedResources
{
    // Hero IDs go up to the caravan chest's 999; card IDs run 1..N without gaps (DeckManager indexes
    // its card pool by ID - 1).
    private const int MaxHeroID = 999;

    private static Dictionary<int, HeroStats> cachedHeroes;
    private static Dictionary<int, CardModel> cachedCards;

    public static Dictionary<int, HeroStats> GetCachedHeroes()
    {
        if (!IsLoaded(cachedHeroes))
        {
            cachedHeroes = new Dictionary<int, HeroStats>();
            for (int id = 0; id <= MaxHeroID; id++)
            {
                HeroStats stats = Resources.Load<HeroStats>("Heroes/Hero" + id);
                if (stats != null)
                {
                    cachedHeroes[id] = stats;
                }
            }
        }
        return cachedHeroes;
    }

    public static Dictionary<int, CardModel> GetCachedCards()
    {
        if (!IsLoaded(cachedCards))
        {
            cachedCards = new Dictionary<int, CardModel>();
            CardModel card;
            for (int id = 1; (card = Resources.Load<CardModel>("Cards/Card" + id)) != null; id++)
            {
                cachedCards[id] = card;
            }
        }
        return cachedCards;
    }

    /// <summary>
    /// A cache holding a destroyed prefab was loaded before the assets were unloaded, so it is
    /// loaded again.
    /// </summary>
    private static bool IsLoaded<T>(Dictionary<int, T> cache) where T : Object
    {
        if (cache == null || cache.Count == 0)
        {
            return false;
        }
        foreach (T item in cache.Values)
        {
            if (item == null)
            {
                return false;
            }
        }
        return true;
    }
}
