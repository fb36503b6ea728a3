/*
 * Drives the hero info popup. ShowDescription copies a HeroStats record and a card's attack icon
 * into NGUI labels, and when buying is allowed it prices the hero in diamonds by rarity. The buy
 * button opens a payment confirmation; on acceptance an ADD_HERO event goes to GameSparks. A
 * successful reply refreshes local hero, caravan and currency data before OnConfirmPurchase and
 * Close run. heroID, heroFaction and purchasePrice are set by SetPurchaseInfo and read later by
 * the purchase callbacks, so a purchase only carries valid data after a ShowDescription call with
 * buying enabled.
 */
using UnityEngine;
using System.Text;
using System.Linq;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using Game.Backend.DataModels;
using System;
using com.zaltelio.standards;

public class HeroDescriptionHandler : MonoBehaviour
{
    /// <summary>
    /// Invoked with the bought hero's faction after a successful purchase, before the popup closes.
    /// </summary>
    public Action<Faction> OnConfirmPurchase;
    /// <summary>
    /// When set, Close calls it instead of hiding panelHeroInfo itself.
    /// </summary>
    public Action onClose;
    [SerializeField]
    private bool canShowHire;
    [SerializeField]
    private GameObject panelHeroInfo;
    [SerializeField]
    private UILabel heroName;
    [SerializeField]
    private UISprite atkIcon;
    [SerializeField]
    private UILabel atkStyle;
    [SerializeField]
    private UILabel hp;
    [SerializeField]
    private UILabel block;
    [SerializeField]
    private GameObject hitIcon;
    [SerializeField]
    private GameObject healIcon;
    [SerializeField]
    private UILabel hitTitle;
    [SerializeField]
    private UILabel hit;
    [SerializeField]
    private UILabel[] resistenceTitles;
    [SerializeField]
    private UILabel[] resistenceValues;
    [SerializeField]
    private UILabel speed;
    [SerializeField]
    private UILabel critical;
    [SerializeField]
    private UILabel skill;
    [SerializeField]
    private UILabel heroDesc;
    [SerializeField]
    private UILabel price;
    [SerializeField]
    private GameObject priceGoldIcon;
    [SerializeField]
    private GameObject priceDiamondIcon;
    [SerializeField]
    private GameObject hireButton;
    [SerializeField]
    private UIButton buyButton;

    private Faction heroFaction;
    private int heroID;
    private int purchasePrice;

    void Start()
    {
        hireButton.SetActive(canShowHire);
        // EventDelegate.Set replaces any existing onClick handlers with the buy handler, so the
        // button does nothing until Start has run.
        EventDelegate.Set(buyButton.onClick, () => OnClickedBuy());
    }

    void Update()
    {
        // Escape closes the popup except while the tutorial is active.
        if (Input.GetKeyDown(KeyCode.Escape) && LocalSaveData.TutorialData.IsTutorialActive == false)
            Close();
    }

    public void Close()
    {
        // The Modals popup flag is cleared even when onClose takes over hiding the panel;
        // ShowDescription raises it again.
        Singleton<Modals>.Instance.isPopupOpen = false;

        if (onClose != null)
        {
            onClose();
            return;
        }

        panelHeroInfo.SetActive(false);
    }

    public void ShowDescription(HeroStats _stats, HeroCardVisual _cardVisual, bool _canShowBuy = false)
    {
        Singleton<Modals>.Instance.isPopupOpen = true;

        heroName.text = _stats.heroName;
        atkIcon.spriteName = _cardVisual.AtkIcon.spriteName;
        hp.text = _stats.HP.ToString();
        block.text = _stats.blockChance.ToString() + "% " + LocalizationManager.GetKeys(LangKeys.Chance);
        // An attack delay of 999 or more is shown as "-" instead of a number.
        speed.text = (_stats.attackDelay < 999f) ? _stats.attackDelay.ToString() : "-";
        critical.text = _stats.criticalChance.ToString() + " / " + _stats.criticalMultiplier + "%";
        skill.text = _stats.skill;
        heroDesc.text = _stats.description;
        // Base price shown here; SetPurchaseInfo overwrites it with the rarity price when buying
        // is allowed.
        price.text = _stats.price.ToString();

        SetHitType(_stats);
        SetResistences(_stats);
        SetAttackStyle(_stats);

        // Gold icon for display only, diamond icon plus buy button when buying is allowed.
        priceGoldIcon.SetActive(!_canShowBuy);
        priceDiamondIcon.SetActive(_canShowBuy);
        buyButton.gameObject.SetActive(_canShowBuy);
        
        if(_canShowBuy)
        {
            SetPurchaseInfo(_stats);
        }
    }

    private void SetHitType(HeroStats _stats)
    {
        string _title = string.Empty;
        string _modifier = string.Empty;
        // The first attack order must exist: it alone decides the title, icon and modifier text.
        HeroAttack.AttackOrder[] attackOrders = _stats.HeroAttack.attackOrder;

        if (attackOrders[0].type == AttackType.DAMAGE)
        {
            _title = LocalizationManager.GetKeys(LangKeys.Hit);
            hitIcon.SetActive(true);
            healIcon.SetActive(false);

            // A damage modifier other than NORMAL is appended in parentheses, localized by its
            // enum name; heal titles never get one.
            if(attackOrders[0].modifier != Modifier.NORMAL)
            {
                _modifier = "(" + Localization.Get(attackOrders[0].modifier.ToString(), true) + ")";
            }
        }
        else
        {
            hitIcon.SetActive(false);
            healIcon.SetActive(true);
            _title = LocalizationManager.GetKeys(LangKeys.Heal);
        }

        hitTitle.text = _title + " " + _modifier;

        StringBuilder hitValues = new StringBuilder();

        for (int i = 0; i < attackOrders.Length; i++)
        {
            if (i > 0)
                hitValues.Append("/");

            HeroAttack.AttackOrder attackOrder = attackOrders[i];

            // Example: attackValue 10, valueMultiplier 1.5 and valueModifier 2 give floor(17) =
            // 17; two orders yielding 17 and 10 display as "17/10".
            int attack = Mathf.FloorToInt((_stats.attackValue) * attackOrder.valueMultiplier + attackOrder.valueModifier);

            hitValues.Append(attack.ToString());
        }

        hit.text = hitValues.ToString();
        
    }

    private void SetResistences(HeroStats _stats)
    {
        Resistence[] resistences = _stats.resistences;
        string percentText = string.Empty;

        // Always fills three rows, so resistenceTitles and resistenceValues need at least three
        // entries; rows past the end of resistences show "-", with the first row still titled
        // Resistence.
        for (int i = 0; i < 3; i++)
        {
            if (i > resistences.Length - 1)
            {
                if (i == 0)
                {
                    resistenceTitles[i].text = LocalizationManager.GetKeys(LangKeys.Resistence);
                }
                else
                {
                    resistenceTitles[i].text = "-";
                }

                resistenceValues[i].text = "-";
                continue;
            }

            // Example: reduction 0.75 gives 25, shown as "25% " under Resistence; 1.5 gives -50,
            // shown as "50% " under Weakness; exactly 1 gives 0, titled Immune with no percentage.
            int percent = Mathf.FloorToInt((1f - resistences[i].reduction) * 100f);

            if (percent > 0)
            {
                percentText = percent + "% ";
                resistenceTitles[i].text = LocalizationManager.GetKeys(LangKeys.Resistence);
            }
            else if (percent < 0)
            {
                percentText = Mathf.Abs(percent) + "% ";
                resistenceTitles[i].text = LocalizationManager.GetKeys(LangKeys.Weakness);
            }
            else
            {
                percentText = string.Empty;
                resistenceTitles[i].text = LocalizationManager.GetKeys(LangKeys.Immune);
            }

            // The attack modifier name is localized by its enum name and follows the percentage.
            resistenceValues[i].text = percentText + Localization.Get(resistences[i].attackModifier.ToString(), true);
        }
    }

    private void SetAttackStyle(HeroStats _stats)
    {
        switch (_stats.attackType)
        {
            case HeroAttackType.MELEE:
                {
                    atkStyle.text = LocalizationManager.GetKeys(LangKeys.Melee);
                    break;
                }
            case HeroAttackType.RANGED:
            case HeroAttackType.ONLY_RANGED:
                {
                    atkStyle.text = LocalizationManager.GetKeys(LangKeys.Ranged);
                    break;
                }
            case HeroAttackType.SPECIAL:
                {
                    atkStyle.text = LocalizationManager.GetKeys(LangKeys.Special);
                    break;
                }
            case HeroAttackType.NONE:
                {
                    atkStyle.text = string.Empty;
                    break;
                }
            default:
                {
                    Debug.Log("There's something wrong! HeroAttackType not found!");
                    break;
                }
        }
    }

    /// <summary>
    /// Runs only when buying is allowed; a rarity outside these four cases leaves purchasePrice at
    /// its previous value.
    /// </summary>
    private void SetPurchaseInfo(HeroStats _stats)
    {
        //set purchase price
        switch (_stats.rarity)
        {
            case Rarity.Common:
                {
                    purchasePrice = BatlURL.priceCommonHero;
                    break;
                }
            case Rarity.Rare:
                {
                    purchasePrice = BatlURL.priceRareHero;
                    break;
                }
            case Rarity.UltraRare:
                {
                    purchasePrice = BatlURL.priceUltraRareHero;
                    break;
                }
            case Rarity.Legendary:
                {
                    purchasePrice = BatlURL.priceLegendaryHero;
                    break;
                }
        }
        
        // Stored for PurchaseConfirm and OnConfirmPurchase, which run later from callbacks.
        heroID = _stats.heroID;
        heroFaction = _stats.faction;

        // Assumes the buy button has a UILabel child; it and the price label both show the diamond
        // price.
        buyButton.GetComponentInChildren<UILabel>().text = purchasePrice.ToString();
        price.text = purchasePrice.ToString();
    }

    private void OnClickedBuy()
    {
        // PurchaseConfirm runs only if the player accepts the diamond payment dialog.
        Modals.ShowPaymentConfirmation(purchasePrice, Currency.Diamond, PurchaseConfirm, LangKeys.ConfirmPayment, LangKeys.Yes, LangKeys.No);
    }

    private void PurchaseConfirm()
    {
        // The purchase is decided by the backend event; local data changes only in the success
        // branch.
        new LogEventRequest().SetEventKey("ADD_HERO").SetEventAttribute("heroId", heroID).Send((x) =>
        {
            if (!x.HasErrors)
            {
                LocalGameData.HeroData.FromGSData("heroes", x.ScriptData);
                LocalGameData.CaravanData.FromGSData("caravan", x.ScriptData);
                // Diamonds are deducted locally with the price cached when the popup opened.
                LocalGameData.CurrencyData.RemoveDiamond(purchasePrice);

                // Submits the number of distinct owned heroes as the score.
                com.zaltelio.standards.GamePlatform.SubmitScore("LEADERBOARD_ID_PLACEHOLDER", LocalGameData.HeroData.AllHeroes.Distinct().Count());

                if (OnConfirmPurchase != null)
                    OnConfirmPurchase(heroFaction);

                Close();
            }
            else
            {
                // On error nothing changes and the popup stays open.
                Debug.Log("Hero not found in database");
            }
        });
    }
}
