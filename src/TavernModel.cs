/*
 * Holds the tavern's card objects, lists the heroes the player does not own, and writes the team
 * back. SaveHeroesData takes the six surfaces' player hero indexes in slot order, plus the
 * faction. It reports the faction to analytics only when it differs from the stored one, then
 * updates the stored hero data.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Backend.DataModels;
using UnityEngine;
using com.zaltelio.standards;

public class TavernModel : TavernElement
{
    List<GameObject> mHeroesList = new List<GameObject>();
    public List<GameObject> HeroesList {
        get => mHeroesList;
        set => mHeroesList = value;
    }

    public IEnumerable<int> NotOwnedHeroes {
        get {
            // A hero counts as unowned when it is in the cached table, not blocked and absent from
            // the player's heroes. The sequence is lazy and is recomputed on each enumeration.
            var heroesID = LocalGameData.HeroData.AllHeroes.Select(x => x.HeroID).ToArray();

            foreach (var hero in CachedResources.GetCachedHeroes()) {
                if (!hero.Value.isBlocked && !heroesID.Contains(hero.Key)){
                    yield return hero.Key;
                }
            }
        }
    }

    void Start()
    {
        
    }

    public void SaveHeroesData(Faction _faction)
    {
        Hero[] tempHeroes = new Hero[6];

        for (int i = 0; i < 6; i++) {
            Hero hero = new Hero();
            hero.HeroID = manager.controller.Surfaces[i].HeroID;
            tempHeroes[i] = hero;
        }

        int[] selectedHeroesIds = manager.controller.Surfaces.Select(x => x.PlayerHeroIndex).ToArray();

        print("backend faction: " + LocalGameData.HeroData.ChosenFaction);
        if (LocalGameData.HeroData.ChosenFaction != _faction) {
            print("new faction: " + _faction);
            Singleton<AnalyticsController>.Instance.TrackSelectFaction(_faction);
        }
        
        LocalGameData.HeroData.Update(selectedHeroesIds, _faction);
    }
}
