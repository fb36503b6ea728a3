using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// UI of the forge screen: the five forges with their locks, alerts, animations and time labels,
/// the booster panel, the break-cards panel and the panel of collected cards.
/// </summary>
public class BlacksmithView : BlacksmithElement
{
    [SerializeField] private GameObject[] boosterTypes;
    [SerializeField] private UIGrid forgeGrid;
    [SerializeField] private GameObject forgePrefab;
    [SerializeField] private GameObject[] smithLocks;
    [SerializeField] private GameObject[] smithAlerts;
    [SerializeField] private GameObject[] forgeAnims;
    [SerializeField] private UILabel[] smithTimeLabels;
    [SerializeField] private GameObject unlockEffect;

    [Header("PANELS")]
    [SerializeField] private GameObject panelBoosterType;
    [SerializeField] private GameObject panelUpgrade;
    [SerializeField] private UIGrid breakGrid;
    [SerializeField] private GameObject breakItemPrefab;
    [SerializeField] private Transform[] coins;
    [SerializeField] private Transform coinIcon;
    [SerializeField] private GameObject panelCollect;
    [SerializeField] private UIGrid collectGrid;
    [SerializeField] private GameObject cardPrefab;

    public GameObject[] BoosterTypes { get { return boosterTypes; } }
    public UIGrid ForgeGrid { get { return forgeGrid; } }
    public GameObject ForgePrefab { get { return forgePrefab; } }
    public GameObject[] SmithLocks { get { return smithLocks; } }
    public GameObject[] SmithAlerts { get { return smithAlerts; } }
    public GameObject[] ForgeAnims { get { return forgeAnims; } }
    public UILabel[] SmithTimeLabels { get { return smithTimeLabels; } }
    public GameObject PanelUpgrade { get { return panelUpgrade; } }
    public GameObject PanelBoosterType { get { return panelBoosterType; } }

    /// <summary>
    /// Shows each booster's price on its card in the booster panel.
    /// </summary>
    public void InitCards()
    {
        for (int i = 0; i < boosterTypes.Length; i++)
        {
            boosterTypes[i].GetComponentInChildren<UILabel>(true).text = manager.model.BoostersPrice[i].ToString();
        }
    }

    /// <summary>
    /// Rebuilds the break-cards list: one item per card the player owns, with its copies and its
    /// broken count against the next reward. Tapping an item breaks every copy of that card.
    /// </summary>
    public void UpdateCardInfos()
    {
        ClearGrid(breakGrid);
        foreach (IGrouping<int, CardData> owned in LocalGameData.DeckData.TotalCardsList.GroupBy(c => c.CardID).OrderBy(g => g.Key))
        {
            int cardID = owned.Key;
            GameObject item = NGUITools.AddChild(breakGrid.gameObject, breakItemPrefab);
            CardModel card = CachedResources.GetCachedCards()[cardID];
            int broken = LocalGameData.DeckData.BrokenAmounts.Where(b => b.cardID == cardID).Sum(b => b.nBroken);
            var next = LocalGameData.MetaData.BreakCardsMetadata.FirstOrDefault(t => t.AmountNeeded > broken);

            UILabel[] labels = item.GetComponentsInChildren<UILabel>(true);
            labels[0].text = card.cardName;
            labels[1].text = "x" + owned.Count();
            labels[2].text = broken + "/" + next.AmountNeeded;
            item.GetComponentInChildren<UISprite>(true).spriteName = card.SpriteName;
            EventDelegate.Set(item.GetComponent<UIButton>().onClick, () => { manager.controller.OnClickedUpgrade(cardID, item.transform); });
        }
        breakGrid.Reposition();
    }

    public void OpenCollectPanel(List<int> _cards)
    {
        panelCollect.SetActive(true);
        ClearGrid(collectGrid);
        foreach (int id in _cards)
        {
            GameObject card = NGUITools.AddChild(collectGrid.gameObject, cardPrefab);
            card.GetComponent<CardVisual>().SetVisuals(CachedResources.GetCachedCards()[id]);
        }
        collectGrid.Reposition();
    }

    public void CloseCollectPanel()
    {
        ClearGrid(collectGrid);
        panelCollect.SetActive(false);
    }

    void ClearGrid(UIGrid _grid)
    {
        foreach (Transform child in _grid.GetChildList())
        {
            NGUITools.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// The unlock effect plays over the forge's button.
    /// </summary>
    public IEnumerator UnlockAnim(Vector3 _pos)
    {
        unlockEffect.transform.position = _pos;
        unlockEffect.SetActive(true);
        yield return new WaitForSeconds(1f);
        unlockEffect.SetActive(false);
    }

    /// <summary>
    /// Coins fly from the broken card's item to the coin icon. The item is rebuilt right after the
    /// reply, so its position is read once.
    /// </summary>
    public IEnumerator CoinsAnim(Transform _t)
    {
        Vector3 from = _t.position;
        foreach (Transform coin in coins)
        {
            coin.gameObject.SetActive(true);
            coin.position = from;
            iTween.MoveTo(coin.gameObject, iTween.Hash("position", coinIcon.position, "time", 0.75f, "easetype", "easeInBack"));
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.75f);
        foreach (Transform coin in coins)
        {
            coin.gameObject.SetActive(false);
        }
    }
}
