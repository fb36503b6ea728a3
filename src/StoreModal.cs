using System;
using UnityEngine;

/// <summary>
/// The store popup: gold packs bought with diamonds, diamond packs bought with real money, and one
/// promo bundle at a time, drawn again once the last one has expired.
/// </summary>
public class StoreModal : MonoBehaviour
{
    [Serializable]
    public class Pack
    {
        public StorePack pack;
        public int goldReward;
        public int diamondReward;
        public int cost;
        public string productID;
    }

    [SerializeField] GameObject alertIcon;
    [SerializeField] Pack[] goldPacks;
    [SerializeField] Pack[] diamondPacks;
    [SerializeField] Pack[] promoPacks;
    [SerializeField] float promoHours = 24;

    public GameObject AlertIcon { get { return alertIcon; } }

    void Awake()
    {
        for (int i = 0; i < goldPacks.Length; i++)
        {
            goldPacks[i].pack.SetPackInfos(0, i, Currency.Diamond, goldPacks[i].goldReward, 0, goldPacks[i].cost, goldPacks[i].productID);
        }
        for (int i = 0; i < diamondPacks.Length; i++)
        {
            diamondPacks[i].pack.SetPackInfos(1, i, Currency.Money, 0, diamondPacks[i].diamondReward, 0, diamondPacks[i].productID);
        }
    }

    /// <summary>
    /// Draws a new promo bundle when the last one has expired and lights the alerts for it; shows
    /// the current bundle while it has not been bought.
    /// </summary>
    public void PopulatePromoPacks()
    {
        if (promoPacks.Length > 0 && LocalSaveData.LocalData.ComboGeneratedTime.AddHours(promoHours) <= DateTime.UtcNow)
        {
            LocalSaveData.LocalData.ComboPack = UnityEngine.Random.Range(0, promoPacks.Length);
            LocalSaveData.LocalData.ComboGeneratedTime = DateTime.UtcNow;
            LocalSaveData.LocalData.IsComboPackAvailable = true;
            LocalSaveData.LocalData.CanShowPromoAlert = true;
        }

        for (int i = 0; i < promoPacks.Length; i++)
        {
            // A bought bundle's pack has been destroyed.
            if (promoPacks[i].pack == null)
            {
                continue;
            }
            bool show = LocalSaveData.LocalData.IsComboPackAvailable && i == LocalSaveData.LocalData.ComboPack;
            promoPacks[i].pack.gameObject.SetActive(show);
            if (show)
            {
                promoPacks[i].pack.SetPackInfos(2, i, Currency.Money, promoPacks[i].goldReward, promoPacks[i].diamondReward, 0, promoPacks[i].productID);
            }
        }

        alertIcon.SetActive(LocalSaveData.LocalData.CanShowPromoAlert);
        HeadingUI heading = FindObjectOfType<HeadingUI>();
        if (heading != null)
        {
            heading.AlertIcon.SetActive(LocalSaveData.LocalData.CanShowPromoAlert);
        }
    }
}
