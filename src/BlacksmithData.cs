/*
 * Keeps blacksmith progress in one storage file: two rank unlock flags and five forge records,
 * each forge reading and writing its own index-suffixed keys in that file.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Backend.DataModels;

public class BlacksmithData
{
    private const string fileName = "BlacksmithData.bytes";

    private BoolPersistentData unlockRank20 = new BoolPersistentData(fileName, "unlockRank20");
    private BoolPersistentData unlockRank40 = new BoolPersistentData(fileName, "unlockRank40");

    private List<ForgeData> forgeList = new List<ForgeData>();

    public BlacksmithData()
    {
        for(int i = 0; i < 5; i++)
        {
            ForgeData fd = new ForgeData(fileName, i);
            forgeList.Add(fd);
        }

        // Every construction stores forge 0 as unlocked, so the first forge is open even on first
        // run.
        forgeList[0].IsUnlocked = true;
    }

    public bool UnlockRank20
    { 
        get { return unlockRank20.PersistentData; }
        set { unlockRank20.PersistentData = value; }
    }
    
    public bool UnlockRank40
    {
        get { return unlockRank40.PersistentData; }
        set { unlockRank40.PersistentData = value; }
    }
    
    public List<ForgeData> ForgeList
    {
        get { return forgeList; }
        set { forgeList = value; }
    }
}
