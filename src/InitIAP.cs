using com.zaltelio.standards;
using UnityEngine;

/// <summary>
/// Readies the Ultimate Mobile in-app purchase client once, so StorePack can read product prices
/// and start purchases.
/// </summary>
public class InitIAP : Singleton<InitIAP>
{
    private UM_InAppPurchaseManager client;

    /// <summary>
    /// Called on every main screen enable; only the first call creates the client.
    /// </summary>
    public void Init()
    {
        if (client == null)
        {
            client = UM_InAppPurchaseManager.Client;
        }
    }
}
