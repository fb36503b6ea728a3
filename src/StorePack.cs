/*
 * Drives one store tile. SetPackInfos fills sprites, labels and rewards for a gold pack (group 0),
 * a diamond pack (group 1) or a promo pack (group 2), then sets CurrencyType to pick the diamond
 * or money price display. A click either asks for a diamond payment confirmation and then swaps
 * diamonds for gold locally, or starts an in-app purchase whose result goes to the game backend,
 * which returns the currencies to credit.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class StorePack : MonoBehaviour
{
	[SerializeField] private UISprite bgSprite;
	[SerializeField] private UISprite packSprite;
	[SerializeField] private UILabel packRewardLabel;
	[SerializeField] private UILabel packGoldRewardLabel;
	[SerializeField] private UILabel diamondCostLabel;
	[SerializeField] private UILabel realMoneyCostLabel;
	[SerializeField] private GameObject diamondGo;
	[SerializeField] private GameObject moneyGo;
	[SerializeField] private string[] bgSpriteNames;
	[SerializeField] private string[] goldPackSpriteNames;
	[SerializeField] private string[] diamondPackSpriteNames;
	[SerializeField] private string[] promoPackSpriteNames;

	private string productID;
	private int cost;
	private int packGoldReward;
	private int packDiamondReward;
	private bool isPromo;

	private Currency currencyType;

	/// <summary>
	/// The money branch runs only when isPromo is false, so a promo pack's object visibility stays
	/// as SetPackInfos left it.
	/// </summary>
	public Currency CurrencyType 
	{
		get 
		{
			return currencyType;
		}
		set 
		{
			currencyType = value;

			if(currencyType == Currency.Diamond)
			{
				diamondGo.SetActive(true);
				diamondCostLabel.gameObject.SetActive(true);
				moneyGo.SetActive(false);
			}
			else if(!isPromo)
			{
				diamondGo.SetActive(false);
				diamondCostLabel.gameObject.SetActive(false);
				moneyGo.SetActive(true);
			}
		}
	}

	void Start()
	{
		var button = gameObject.GetComponent<UIButton>();
		EventDelegate.Set(button.onClick, () => { this.OnClickedPack(); });
	}

	/// <summary>
	/// _packGroupIndex and _packIndex index the sprite-name arrays and must be in range. Only group
	/// 0 stores cost; the other groups keep cost at 0 and read their price from the purchase
	/// manager by _productID.
	/// </summary>
	public void SetPackInfos(int _packGroupIndex, int _packIndex, Currency _currency, int _goldReward, int _diamondReward, int _cost, string _productID)
	{
		bgSprite.spriteName = bgSpriteNames[_packGroupIndex];

		if(_packGroupIndex == 0)
		{
			packSprite.spriteName = goldPackSpriteNames[_packIndex];
			packGoldReward = _goldReward;
			packRewardLabel.text = _goldReward.ToString();
			cost = _cost;
			diamondCostLabel.text = _cost.ToString();
		}
		else if(_packGroupIndex == 1)
		{
			packSprite.spriteName = diamondPackSpriteNames[_packIndex];
			packDiamondReward = _diamondReward;
			packRewardLabel.text = _diamondReward.ToString();
			realMoneyCostLabel.text = UM_InAppPurchaseManager.GetProductById(_productID).LocalizedPrice;
		}
		else if(_packGroupIndex == 2)
		{
			diamondGo.SetActive(true);
			diamondCostLabel.gameObject.SetActive(true);

			packSprite.spriteName = promoPackSpriteNames[_packIndex];
			packGoldReward = _goldReward;
			packDiamondReward = _diamondReward;
			packRewardLabel.text = _diamondReward.ToString();
			realMoneyCostLabel.text = UM_InAppPurchaseManager.GetProductById(_productID).LocalizedPrice;

			if(packGoldRewardLabel != null)
			{
				packGoldRewardLabel.text = packGoldReward.ToString();
			}

			isPromo = true;
		}

		// isPromo is set above, before CurrencyType is assigned here, because the setter reads it.
		productID = _productID;
		CurrencyType = _currency;
	}

	private void OnClickedPack()
	{
		if(currencyType == Currency.Diamond)
		{
			Modals.ShowPaymentConfirmation(cost, Currency.Diamond, GoldPurchase, LangKeys.ConfirmPayment, LangKeys.Yes, LangKeys.No);
		}
		else if(currencyType == Currency.Money)
		{
			// The handler is subscribed per click and removes itself when the purchase finishes.
			UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
			UM_InAppPurchaseManager.Client.Purchase(productID);
		}
	}

	private void GoldPurchase()
	{
		LocalGameData.CurrencyData.AddGold(packGoldReward);
		LocalGameData.CurrencyData.RemoveDiamond(cost);
	}

	void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) 
	{
		UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
		
		// Only Google Play purchase info is forwarded. The signed receipt goes to the backend, and
		// only the currencies it returns in CurrenciesAdded are credited, not packGoldReward or
		// packDiamondReward.
		if(result.isSuccess)
		{
			//Purchase Success, we need to reward payers here:
			new GooglePlayBuyGoodsRequest()
				.SetSignature(result.Google_PurchaseInfo.Signature)
				.SetSignedData(result.Google_PurchaseInfo.OriginalJson)
				.Send(delegate (BuyVirtualGoodResponse response) 
				{
					if(!response.HasErrors)
					{
						if(response.CurrenciesAdded.ContainsKey("gold"))
						{
							LocalGameData.CurrencyData.AddGold(response.CurrenciesAdded.GetInt("gold").Value);
						}
						if(response.CurrenciesAdded.ContainsKey("diamond"))
						{
							LocalGameData.CurrencyData.AddDiamond(response.CurrenciesAdded.GetInt("diamond").Value);
						}
						LocalGameData.CurrencyData.Refresh();
						Debug.Log("Product " + result.product.id + " purchase Success");
					}
					else
					{
						Debug.Log(response.JSONString);
					}
				});

			// This runs right after the request is sent, without waiting for its response. Destroy
			// takes effect at the end of the frame, so the flag line still runs.
			if(isPromo)
			{
				Destroy(gameObject);
				LocalSaveData.LocalData.IsComboPackAvailable = false;
			}
		}
		else
		{
			Debug.Log("Product " + result.product.id + " purchase Failed");
		}
	}
}
