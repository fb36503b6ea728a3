using com.zaltelio.standards;
using UnityEngine;

/// <summary>
/// Connects the Ultimate Mobile in-app purchase client once, so StorePack can read product prices
/// and start purchases.
/// </summary>
public class InitIAP : Singleton<InitIAP>
{
    private bool isInitialized;

    /// <summary>
    /// Called on every main screen enable; only the first call connects.
    /// </summary>
    public void Init()
    {
        if (isInitialized)
        {
            return;
        }
        isInitialized = true;
        UM_InAppPurchaseManager.Client.Connect();
    }
}
