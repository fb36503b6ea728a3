/*
 * Builds and updates the caravan UI. Each of three slots gets a hero or chest card and is greyed
 * out once bought. A card can be lifted out of the grid into the purchase panel and later
 * returned, and hire particles or a coin flight to the coin icon play on purchase. Slot data is
 * read from the model during the tutorial and from CaravanData otherwise. The controller drives
 * every call, and OpenPurchaseInfo must run before ReturnHeroToGrid because both use the heroCard
 * field.
 */
using Game.Backend;
using com.zaltelio.standards;
using UnityEngine;

/*! \class CaravanView
 *  \brief Class responssible to handle the UI of the caravan screen.
 */
public class CaravanView : CaravanElement {

	[SerializeField] private GameObject heroCardPrefab;
	[SerializeField] private GameObject chestPrefab;
	[SerializeField] private UIButton[] heroesSlot;
	[SerializeField] private UIScrollView sView;
	[SerializeField] private UIGrid grid;
	[SerializeField] private UILabel timeText;

	[SerializeField] private Transform[] coins;
	[SerializeField] private Transform coinIcon;
	[SerializeField] private GameObject blockHelper;
	[SerializeField] private GameObject[] hireParticles;

	[Header("HERO INFOS")]
	[SerializeField] private HeroDescriptionHandler heroDescription;
	[SerializeField] private GameObject panelHire;
	[SerializeField] private GameObject hireBox;
	[SerializeField] private GameObject heroContainer;
	[SerializeField] private UIButton btnHire;
	[SerializeField] private UIButton btnClose;

	/// <summary>
	/// Card currently lifted into the purchase panel; set by OpenPurchaseInfo and moved back by
	/// ReturnHeroToGrid.
	/// </summary>
	private Transform heroCard;
	/// <summary>
	/// Spawned card or chest for each slot, kept so a rebuild can destroy the old object before
	/// adding the new one.
	/// </summary>
	private GameObject[] cardsGOs = new GameObject[3];

	public UIButton[] HeroesSlot
	{
		get { return heroesSlot; }
	}

	public UILabel TimeText 
	{
		get { return timeText; }
	}

	public UIButton BtnHire
	{
		get { return btnHire; }
	}

	public UIButton BtnClose
	{
		get { return btnClose; }
	}

	#region basic
	private void OnDisable()
	{
		// Stops coroutines run on this component, including ReturnHeroToGrid and CoinsAnim, which
		// the controller starts through manager.view.StartCoroutine.
		StopAllCoroutines ();
	}

	private void Start()
	{
		hireBox.SetActive (false);

		EventDelegate.Set (btnHire.onClick, () => {
			manager.controller.OnClickHire();
		});

		// Closing the description goes through the controller, which honours its canClose delay.
		heroDescription.onClose = manager.controller.OnClickClose;
	}


	/// <summary>
	/// Instantiate the hero piece in each caravan slot.
	/// </summary>
	public void CreateHeroesCard()
	{
		var heroID = 0;
		HeroStats heroStats = null;

		// Loops over exactly three slots, so heroesSlot and the slot data must each hold at least
		// three entries.
		for (var i = 0; i < 3; i++) {

			if (cardsGOs[i] != null) {
				Destroy (cardsGOs [i]);
			}

			if (LocalSaveData.TutorialData.IsTutorialActive) {
				heroID = manager.model.LocalHeroesStats[i].heroID;
				heroStats = manager.model.LocalHeroesStats [i];
			} else {
				heroID = LocalGameData.CaravanData.caravanSlots [i].HeroID;
				heroStats = LocalGameData.CaravanData.caravanSlots [i].HeroStats;
			}

			// A chest gets only the prefab; a hero card is filled with its stats and gold price
			// and anchored into the slot.
			if (heroID == manager.controller.ChestID) {
				var go = NGUITools.AddChild (heroesSlot [i].gameObject, chestPrefab);
				cardsGOs [i] = go;
			} else {
				var go = NGUITools.AddChild (heroesSlot [i].gameObject, heroCardPrefab);
				var heroCardVisual = go.GetComponent<HeroCardVisual> ();
				heroCardVisual.SetVisuals (heroStats, true);				
				heroCardVisual.GoldPrice = heroStats.price;
				heroCardVisual.AnchorToParent ();
				cardsGOs [i] = go;
			}
		}
	}
	#endregion

	#region purchase_hero
	public void OpenPurchaseInfo(Transform t, int selectedHero, HeroCardVisual cardVisual = null)
	{
		heroCard = t;
		panelHire.gameObject.SetActive (true);
		btnClose.gameObject.SetActive (true);

		// The card is reparented into the container, then tweened over 0.2 s to the container's
		// origin and widened to the container's width, while the grid closes the gap it left.
		heroCard.SetParent (heroContainer.transform);
		hireBox.SetActive (true);		

		foreach (Transform childTransform in grid.GetChildList())  {			
			childTransform.localPosition = new Vector3 (childTransform.position.x - 5f, 0, 0);
		}	

		grid.Reposition ();
		TweenPosition.Begin (heroCard.gameObject, 0.2f, Vector3.zero).method = UITweener.Method.EaseOut;
		TweenWidth.Begin (heroCard.GetComponent<UIWidget> (), 0.2f, heroContainer.GetComponent<UIWidget> ().width);    

		HeroStats selectedHeroStats = null;

		if (LocalSaveData.TutorialData.IsTutorialActive) {
			selectedHeroStats = manager.model.LocalHeroesStats [selectedHero];
		} else {
			selectedHeroStats = LocalGameData.CaravanData.caravanSlots [selectedHero].HeroStats;
		}

		// The description uses the same data source as the slot that was clicked.
		heroDescription.ShowDescription (selectedHeroStats, cardVisual, false); 
	}

	public System.Collections.IEnumerator ReturnHeroToGrid(bool _canEnable = true)
	{
		// Reverses OpenPurchaseInfo: the card goes back to the grid with price and icon shown and
		// tweens to the scroll view's item width.
		hireBox.SetActive (false);
		btnClose.gameObject.SetActive (false);
		heroCard.SetParent (grid.transform);

		heroCard.GetComponentInChildren<HeroCardVisual>().PriceGO.SetActive (true);
		heroCard.GetComponentInChildren<HeroCardVisual>().AtkIcon.gameObject.SetActive (true);

		TweenWidth.Begin (heroCard.GetComponent<UIWidget> (), 0.2f, sView.GetComponent<SVResizeItems> ().NewWidth);  
		grid.Reposition ();
		grid.repositionNow = true;

		// After 0.3 s the 0.2 s tweens are done. The card is re-enabled only when _canEnable is
		// true, and hires pass false.
		yield return new WaitForSeconds (0.3f);
		if (_canEnable) {
			heroCard.GetComponent<UIButton> ().isEnabled = true;
		}
		yield return new WaitForSeconds (0.1f);		
		// The panel is hidden last, and during the tutorial the next tutorial step begins once the
		// card is back.
		panelHire.gameObject.SetActive (false);

		if (LocalSaveData.TutorialData.IsTutorialActive) {
			Singleton<TutorialManager>.Instance.controller.Step();
		}
	}
		
	public void CheckHiredHeroes()
	{
		var isSlotActive = false;

		for(var i = 0; i < 3; i++) {

			if (LocalSaveData.TutorialData.IsTutorialActive) {
				isSlotActive = manager.model.IsSlotsActive [i];
			} else {
				isSlotActive = LocalGameData.CaravanData.caravanSlots [i].isActive;
			}

			// A slot that is inactive because it was bought or claimed is disabled and greyed, and
			// a chest gets its open sprite. An active slot is re-enabled with white sprites and
			// full label alpha.
			if (!isSlotActive) {
				heroesSlot[i].isEnabled = false;
				if (!LocalSaveData.TutorialData.IsTutorialActive) {
					if (LocalGameData.CaravanData.caravanSlots [i].HeroID == manager.controller.ChestID) {
						heroesSlot [i].transform.GetChild (0).GetComponentInChildren<UISprite> ().spriteName = "baus2";
					}
				}
				ChangeSlotColors (i, Color.grey, 0.5f);
			} 
			else {
				heroesSlot[i].isEnabled = true;
				ChangeSlotColors (i, Color.white, 1);
			}
		}			

	}

	private void ChangeSlotColors(int _i, Color _color, float _alpha)
	{
		foreach (var sprite in heroesSlot[_i].GetComponentsInChildren<UISprite>()) {

			// Sprites named "generic_box" keep their colour when a slot is greyed.
			if (!sprite.spriteName.Equals("generic_box")) {
				sprite.color = _color;
			}
		}

		foreach (var label in heroesSlot[_i].GetComponentsInChildren<UILabel>()) {
			label.alpha = _alpha;
		}
	}
		

	/// <summary>
	/// Shows effects according to the hero Rarity/index.
	/// </summary>
	/// <returns>The hire effects.</returns>
	/// <param name="_heroStats">Heroes stats.</param>
	/// <param name="_curClicked">Current clicked.</param>
	public System.Collections.IEnumerator ShowHireEffects(HeroStats _heroStats, int _curClicked)
	{
		// Waits 0.6 s so the card's return to the grid has mostly played before the effect
		// appears.
		yield return new WaitForSeconds (0.6f);

		var particleIndex = 0;
		var particlePos = heroesSlot [_curClicked].transform.position;
		particlePos.z = -1;

		// The particle is chosen by rarity: Common 0, Rare 1, UltraRare 2, Legendary 3; any other
		// rarity keeps index 0.
		if (_heroStats.rarity == Rarity.Common) {
			particleIndex = 0;
		} else if(_heroStats.rarity == Rarity.Rare) {
			particleIndex = 1;
		} else if (_heroStats.rarity == Rarity.UltraRare) {
			particleIndex = 2;
		} else if (_heroStats.rarity == Rarity.Legendary) {
			particleIndex = 3;
		}

		// Placed at the slot with z set to -1 and rotated -90 degrees about X; the object is
		// destroyed after 2 s.
		var particle = Instantiate (hireParticles [particleIndex], particlePos, 
			Quaternion.Euler(new Vector3(-90f, 0f, 0f)));
		
		Destroy (particle, 2);
	}

	/// <summary>
	/// Coins anim.
	/// </summary>
	/// <returns>The anim.</returns>
	/// <param name="_curClicked">Current clicked.</param>
	public System.Collections.IEnumerator CoinsAnim(int _curClicked)
	{
		var x = 0f;
		var y = 0f;
		var newScale = 0.1f;
		var prePos = Vector3.zero;
		var slot = heroesSlot [_curClicked].transform;
		// Shows the open chest sprite, disables the slot and activates blockHelper until the
		// animation ends. coins must hold at least ten entries.
		slot.GetChild (0).GetComponentInChildren<UISprite> ().spriteName = "baus2";
		heroesSlot [_curClicked].isEnabled = false;
		blockHelper.SetActive (true);
		// First phase: each coin starts at the slot and drifts up to 0.2 units on each axis over 2
		// s.
		for (var i = 0; i < 10; i++) {
			coins [i].gameObject.SetActive (true);
			coins [i].position = slot.position;

			x = Random.Range (-0.2f, 0.2f); 
			y = Random.Range (-0.2f, 0.2f); 

			prePos = coins [i].position + new Vector3 (x, y, 0);
			iTween.MoveTo (coins [i].gameObject, iTween.Hash ("position", prePos,
				"time", 2.0f,
				"easetype", "easeOutCirc"
			));
		}

		// After 0.5 s, the coins fly one by one to coinIcon, 0.1 s apart.
		yield return new WaitForSeconds (0.5f);
		var j = 0;
		while (j < 10) {
			iTween.MoveTo (coins [j].gameObject, iTween.Hash ("position", coinIcon.position,
				"time", 0.75f,
				"easetype", "easeInBack"
			));

			j++;

			if (j % 1 == 0) { 
				// newScale alternates between 0 and 0.1, so the slot pulses between scale 1.1 and
				// 1.0 with each coin.
				newScale = 0.1f - newScale;			
				TweenScale.Begin (slot.gameObject, 0.09f, new Vector3 (1.1f - newScale, 1.1f - newScale, 1.1f - newScale)); 
			}

			yield return new WaitForSeconds (0.1f);
		}

		yield return new WaitForSeconds (0.25f);

		// After the last coin plus 0.25 s, every coin is hidden, the slots are re-evaluated and
		// input is unblocked.
		for (var i = 0; i < coins.Length; i++) {
			coins [i].gameObject.SetActive (false);
		}

		CheckHiredHeroes ();
		blockHelper.SetActive (false);
	}

	#endregion
}
