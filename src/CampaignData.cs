/*
 * Stores the campaign level and the count of collected chests as two integers in one file; both
 * properties pass values straight through with no default or range check.
 */
using UnityEngine;

public class CampaignData
{
    private const string fileName = "CampaignData.bytes";

    private IntPersistentData campaignLevel = new IntPersistentData(fileName, "CampaignLevel");
    private IntPersistentData chestsCollected = new IntPersistentData(fileName, "ChestsCollected");

    public CampaignData()
    {

    }

    public int CampaignLevel
    {
        get { return campaignLevel.PersistentData; }
        set { campaignLevel.PersistentData = value; }
    }
       
    public int ChestsCollected
    {
        get { return chestsCollected.PersistentData; }
        set { chestsCollected.PersistentData = value; }
    }
}
