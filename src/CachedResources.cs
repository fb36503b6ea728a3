using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero prefabs (Resources/Heroes/Hero{id}) and card prefabs (Resources/Cards/Card{id}),
/// loaded once and looked up by ID. GameSparksConnection refreshes each entry's stats from the
/// backend after sign-in.
/// </summary>
public static class CachedResources
{
    private static Dictionary<int, HeroStats> cachedHeroes;
    private static Dictionary<int, CardModel> cachedCards;

    public static Dictionary<int, HeroStats> GetCachedHeroes()
    {
        if (!IsLoaded(cachedHeroes))
        {
            cachedHeroes = new Dictionary<int, HeroStats>();
            foreach (GameObject prefab in Resources.LoadAll<GameObject>("Heroes"))
            {
                HeroStats stats = prefab.GetComponent<HeroStats>();
                if (stats != null)
                {
                    cachedHeroes[stats.heroID] = stats;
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
            foreach (GameObject prefab in Resources.LoadAll<GameObject>("Cards"))
            {
                CardModel card = prefab.GetComponent<CardModel>();
                if (card != null)
                {
                    cachedCards[card.CardID] = card;
                }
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
