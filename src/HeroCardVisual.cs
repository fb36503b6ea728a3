/*
 * Fills a hero card's NGUI sprites from a HeroStats record and shows its price. SetVisuals maps
 * faction, rarity and attack type to sprite names. For a hero the player doesn't own, it greys the
 * card and shows the rarity price through DiamondPrice. GoldPrice and DiamondPrice share one
 * stored value; each setter writes its label, activates its own price object and records it as
 * PriceGO, without hiding the other.
 */
using UnityEngine;

public class HeroCardVisual : MonoBehaviour
{
    /// <summary>
    /// Null until GoldPrice or DiamondPrice has been set once; after that it is the object of
    /// whichever setter ran last.
    /// </summary>
    public GameObject PriceGO { get { return currentPriceGo; } }
    /// <summary>
    /// Both price properties read and write the same mPrice, so reading GoldPrice after setting
    /// DiamondPrice returns the diamond price.
    /// </summary>
    public int GoldPrice 
    {
        get { return mPrice; }
        set 
        { 
            mPrice = value;
            goldPriceLabel.text = mPrice.ToString();
            goldPriceGo.SetActive(true);
            currentPriceGo = goldPriceGo;
        }
    }
	
	public int DiamondPrice
    {
        get { return mPrice; }
        set 
        { 
            mPrice = value;
            diamondPriceLabel.text = mPrice.ToString();
            diamondPriceGo.SetActive(true);
            currentPriceGo = diamondPriceGo;
        }
    }

    /// <summary>
    /// HeroDescriptionHandler copies this sprite's name to show the same attack icon, so SetVisuals
    /// must have run first.
    /// </summary>
    public UISprite AtkIcon { get { return atkIconSprite; } }

    [SerializeField]
    private GameObject goldPriceGo;
    [SerializeField]
    private UILabel goldPriceLabel;

    [SerializeField]
    private GameObject diamondPriceGo;
    [SerializeField]
    private UILabel diamondPriceLabel;

    [SerializeField]
    private UISprite factionSprite;
    [SerializeField]
    private UISprite heroSprite;
    [SerializeField]
    private UISprite frameSprite;
    [SerializeField]
    private UISprite atkIconSprite;

    
    private GameObject currentPriceGo;
    private int mPrice;

    public void AnchorToParent()
    {
        // Needs a UIWidget on this same object and a parent transform to anchor to.
        gameObject.GetComponent<UIWidget>().SetAnchor(transform.parent);
    }

    public void SetVisuals(HeroStats stats, bool _isOwned = true)
    {
        // These stay empty if a switch hits its default case, which yields names such as "frame_".
        string rarity = string.Empty;
        string attkStyle = string.Empty;
        int _price = 0;

        switch (stats.faction)
        {
            case Faction.BLUE:
                {
                    factionSprite.spriteName = "Azul";
                    break;
                }
				
            case Faction.GREEN:
                {
                    factionSprite.spriteName = "Verde";
                    break;
                }
				
            case Faction.NEUTRAL:
                {
                    factionSprite.spriteName = "Neutro";
                    break;
                }
				
            case Faction.PURPLE:
                {
                    factionSprite.spriteName = "Roxo";
                    break;
                }
				
            case Faction.RED:
                {
                    factionSprite.spriteName = "Vermelho";
                    break;
                }
				
            case Faction.YELLOW:
                {
                    factionSprite.spriteName = "Amarelo";
                    break;
                }
				
            default:
                {
                    Debug.Log("There's something wrong! Faction not found!");
                    break;
                }
        }
        
        switch (stats.rarity)
        {
            case Rarity.Common:
                {
                    rarity = "common";
                    _price = BatlURL.priceCommonHero;
                    break;
                }
            case Rarity.Rare:
                {
                    rarity = "rare";
                    _price = BatlURL.priceRareHero;
                    break;
                }
            case Rarity.UltraRare:
                {
                    rarity = "ultra";
                    _price = BatlURL.priceUltraRareHero;
                    break;
                }
            case Rarity.Legendary:
                {
                    rarity = "legendary";
                    _price = BatlURL.priceLegendaryHero;
                    break;
                }
            default:
                {
                    Debug.Log("There's something wrong! Rarity not found!");
                    break;
                }
        }

        switch (stats.attackType)
        {
            case HeroAttackType.MELEE:
                {
                    attkStyle = "melee";
                    break;
                }
            // Both ranged kinds share the arrow icon.
            case HeroAttackType.RANGED:
            case HeroAttackType.ONLY_RANGED:
                {
                    attkStyle = "arrow";
                    break;
                }
            case HeroAttackType.SPECIAL:
                {
                    attkStyle = "staff";
                    break;
                }
            case HeroAttackType.NONE:
                {
                    attkStyle = string.Empty;
                    break;
                }
            default:
                {
                    Debug.Log("There's something wrong! HeroAttackType not found!");
                    break;
                }
        }
        
        // Example: a RANGED Rare hero with heroID 12 gets "frame_rare", "arrow_rare" and "hero12";
        // attack type NONE gives an icon name starting with "_".
        frameSprite.spriteName = "frame_" + rarity;
        atkIconSprite.spriteName = attkStyle + "_" + rarity;
        heroSprite.spriteName = "hero" + stats.heroID;

        if (!_isOwned)
        {
            // GetComponentsInChildren includes sprites on this object too, so every sprite of the
            // card is tinted gray.
            foreach (var item in gameObject.GetComponentsInChildren<UISprite>())
            {
                item.color = Color.gray;
            }
            // Owned cards leave both price objects untouched; only unowned ones show the rarity's
            // diamond price.
            DiamondPrice = _price;
        }
    }
}
