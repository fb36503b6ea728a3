/*
 * Stores caravan state in one file: the hero list, slot values, two timestamps and a first-renew
 * flag. The two list getters fall back to fixed defaults when nothing is stored, while the other
 * properties pass stored values straight through.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CaravanData
{
    private const string fileName = "CaravanData.bytes";

    private HeroListPersistentData caravanHeroes = new HeroListPersistentData(fileName, "CaravanHeroes");
    private IntListPersistentData caravanSlots = new IntListPersistentData(fileName, "caravanSlotList");
    private DateTimePersistentData caravanTime = new DateTimePersistentData(fileName, "CaravanTime");
    private DateTimePersistentData videoCooldown = new DateTimePersistentData(fileName, "videoCooldown");
    private BoolPersistentData firstRenew = new BoolPersistentData(fileName, "firstRenew");
    
    public CaravanData()
    {

    }
    
    public List<Hero> CaravanHeroes
    {
        get
        {
            // With nothing stored, this returns three null hero entries, one per caravan position;
            // the list is not saved, so changes to it are lost unless it is assigned back through
            // the setter.
            if (caravanHeroes.PersistentData == null)
            {
                List<Hero> h = new List<Hero>();
                h.Add(null);
                h.Add(null);
                h.Add(null);
                return h;
            }
            else
            {
                return caravanHeroes.PersistentData;
            }
        }
        set { caravanHeroes.PersistentData = value; }
    }
    
    public List<int> CaravanSlots
    {
        get
        {
            // The default is three slots each holding 1, built anew on each read until a list is
            // assigned.
            if (caravanSlots.PersistentData == null)
            {
                List<int> l = new List<int>();
                for(int i = 0; i < 3; i++)
                    l.Add(1);
                return l;
            }
            else
            {
                return caravanSlots.PersistentData;
            }
        }
        set { caravanSlots.PersistentData = value; }
    }

    public DateTime CaravanTime
    {
        get { return caravanTime.PersistentData; }
        set { caravanTime.PersistentData = value; }
    }
    public DateTime VideoCooldown
    {
        get { return videoCooldown.PersistentData; }
        set { videoCooldown.PersistentData = value; }
    }
    public bool FirstRenew
    {
        get { return firstRenew.PersistentData; }
        set { firstRenew.PersistentData = value; }
    }
}
