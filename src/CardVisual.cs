/*
 * Shows a CardModel on a card: its mana cost, its art, frame and weapon sprites chosen by rarity
 * and attack type, and a particle for legendary cards. The info button opens a card description
 * modal. Clicking the card itself raises OnShowInfoButton so a listener can show this card's info
 * button.
 */
using Game.Backend;
using System;
using UnityEngine;

/*! \class CardVisual
 *  \brief Visuals for the class CardModel.
 */
public class CardVisual : MonoBehaviour {
	public Action<GameObject, bool> OnShowInfoButton;

	[SerializeField] public UILabel manaLabel;
	[SerializeField] private UISprite frameSprite;
	[SerializeField] private UISprite weaponSprite;
	[SerializeField] private UISprite cardSprite;
	[SerializeField] private GameObject particleLegendary;
	[SerializeField] private UIButton btnInfo;

	private CardModel card;
	private string mRank;
	private UIWidget myWidget;
	private GameObject mParticle;

	public CardModel Card
	{
		get{ return card; }
	}

	public UISprite CardSprite
	{
		get { return cardSprite; }
	}

	public GameObject InfoIcon
	{
		get { return btnInfo.gameObject;}
	}

	private void Awake()
	{		
		myWidget = gameObject.GetComponent<UIWidget>();
	}

	private void Start()
	{
		EventDelegate.Set (btnInfo.onClick, () => {
			ShowDescription();
		});

		AnchorToParent ();
	}

	public void AnchorToParent()
	{
		// Relative anchors keep the card inside its parent with a small margin on each side.
		myWidget.SetAnchor (myWidget.transform.parent.gameObject, 0.05f, 0.074f, 0.95f, 0.925f); 
	}
		
	private void OnClick()
	{
		// NGUI sends OnClick when the card is clicked; false asks the listener to show this card's
		// button rather than hide it.
		OnShowInfoButton (btnInfo.gameObject, false);
	}

	private void ShowDescription()
	{
		Modals.ShowCardDescription (card.cardName, card.cardDescription, 
			cardSprite.spriteName, frameSprite.spriteName, manaLabel.text, weaponSprite.spriteName);
	}

	/// <summary>
	/// Sets the visuals.
	/// </summary>
	/// <param name="_card">Card.</param>
	public void SetVisuals(CardModel _card)
	{
		card = _card;
		manaLabel.text = card.apCost.ToString ();

		// Sprite names are built from these parts. For example, a Rare RANGED card gets
		// "frame_rare" and "arrow_rare", and a NONE attack gives "_rare". An unknown rarity leaves
		// the rarity part empty.
		var rarity = string.Empty;
		var weapon = string.Empty;

		switch (card.rarity) {
		case Rarity.Common:
			rarity = "common";
			break;
		case Rarity.Rare:
			rarity = "rare";
			break;
		case Rarity.UltraRare:
			rarity = "ultra";
			break;
		case Rarity.Legendary:
			rarity = "legendary";
			break;
		default:
			Debug.Log ("There's something wrong! Rarity not found!");
			break;
		}

		// Runs after card is assigned because it reads card.rarity.
		CheckCardParticles ();

		switch (card.attackType) {
		case CardModel.CardAttackType.MELEE:
			weapon = "melee";
			break;
		case CardModel.CardAttackType.RANGED:
			weapon = "arrow";
			break;
		case CardModel.CardAttackType.SPECIAL:
			weapon = "staff";
			break;
		case CardModel.CardAttackType.NONE:
			weapon = string.Empty;
			break;
		default:
			Debug.Log ("There's something wrong! CardAttackType not found!");
			break;
		}

		cardSprite.spriteName = card.SpriteName;
		frameSprite.spriteName = "frame_" + rarity;
		weaponSprite.spriteName = weapon + "_" + rarity;
	}

	private void CheckCardParticles()
	{
		// The legendary particle is created once and reused on later calls; setting a card of any
		// other rarity destroys it.
		if (card.rarity == Rarity.Legendary) {
			if (mParticle == null) {
				mParticle = NGUITools.AddChild (gameObject, particleLegendary);
			} else {
				mParticle.SetActive (true);
			}
		} else if (mParticle) {
			Destroy (mParticle);
		}
	}
}
