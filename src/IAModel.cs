/*
 * Chooses one of its configured teams at random in Awake and builds six Hero entries from that
 * team's hero IDs; IAController later reads the choice, the chosen deck and cardSlots.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Backend.DataModels;

public class IAModel : MonoBehaviour
{
    [System.Serializable]
    public class IATeam
    {
        public Faction faction;
        public int[] heroListID;
        public GameObject[] deck;
    }

    public List<Hero> heroTeam;
    
    public Transform[] cardSlots;
    
    public IATeam[] configuration;

    public string[] playerName;

    [HideInInspector]
    public int randomConfiguration;

    private void Awake()
    {
        randomConfiguration = Random.Range(0, configuration.Length);
        List<Hero> heroes = new List<Hero>();
        // Reads heroListID[0] to [5], so each configuration needs at least six IDs.
        for(int i = 0; i < 6; i++)
        {
            Hero h = new Hero();
            h.HeroID = configuration[randomConfiguration].heroListID[i];
            heroes.Add (h);
        }
        this.heroTeam = heroes;
    }
}
