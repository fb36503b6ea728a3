// Stands in for Stan's Assets Ultimate Mobile billing (UM_InAppPurchaseManager, UM_PurchaseResult):
// each product the game sells has the store's price, but there is no store here, so every purchase
// finishes unpaid on the next frame, unless a test has called
// UM_InAppPurchaseManager.Client.TestPayNextPurchase() first.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_InAppProduct
{
    public string id;
    public string LocalizedPrice = string.Empty;
}

public class GooglePurchaseTemplate
{
    public string Signature = string.Empty;
    public string OriginalJson = string.Empty;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
    public GooglePurchaseTemplate Google_PurchaseInfo = new GooglePurchaseTemplate();
}

public class UM_InAppPurchaseManager : SA.Common.Pattern.Singleton<UM_InAppPurchaseManager>
{
    public event Action<UM_PurchaseResult> OnPurchaseFinished;

    private bool payNext;
    private int orders;

    public static UM_InAppPurchaseManager Client
    {
        get { return Instance; }
    }

    // The price the store lists for each product the game sells.
    private static readonly Dictionary<string, string> prices = new Dictionary<string, string>
    {
        ["diamonds_50"] = "$0.99", ["diamonds_300"] = "$4.99", ["promo_0"] = "$1.99", ["promo_1"] = "$4.99"
    };

    public static UM_InAppProduct GetProductById(string productId)
    {
        string price;
        return new UM_InAppProduct { id = productId, LocalizedPrice = prices.TryGetValue(productId, out price) ? price : string.Empty };
    }

    // Nothing to connect to: the billing stand-in is always ready.
    public void Connect()
    {
        Debug.Log("UM_InAppPurchaseManager.Connect");
    }

    // Test-only: the next purchase finishes paid.
    public void TestPayNextPurchase()
    {
        payNext = true;
    }

    public void Purchase(string productId)
    {
        UM_PurchaseResult result = new UM_PurchaseResult { isSuccess = payNext, product = GetProductById(productId) };
        if (payNext)
        {
            orders++;
            result.Google_PurchaseInfo.OriginalJson = "{\"orderId\":\"local." + orders + "\",\"productId\":\"" + productId + "\",\"purchaseState\":0}";
            result.Google_PurchaseInfo.Signature = "unsigned";
        }
        payNext = false;
        EngineHost.NextFrame(() =>
        {
            if (OnPurchaseFinished != null)
            {
                OnPurchaseFinished(result);
            }
        });
    }
}
