using com.zaltelio.standards;
using UnityEngine;

/// <summary>
/// The caravan's part of the first-play tutorial. While the tutorial is active the caravan offers
/// these local slots instead of the backend's (StartController skips the backend's), and the hand
/// points at them; each close or hire then steps the tutorial on.
/// </summary>
public class TutorialCaravanHandler : CaravanElement {

	[SerializeField]
	private int[] heroIDs = { 7, 8, 999 };

	private void Start()
	{
		if (!LocalSaveData.TutorialData.IsTutorialActive) {
			return;
		}

		var cachedHeroes = CachedResources.GetCachedHeroes ();
		for (var i = 0; i < heroIDs.Length; i++) {
			manager.model.LocalHeroesStats [i] = cachedHeroes [heroIDs [i]];
			manager.model.IsSlotsActive [i] = true;
		}

		manager.view.CreateHeroesCard ();
		manager.view.CheckHiredHeroes ();
		Singleton<TutorialManager>.Instance.controller.HandPanel.SetActive (true);
	}
}
