/*
 * On Start, outside the tutorial, turns on the caravan and blacksmith alert icons from saved game
 * and local data. During the tutorial both icons keep their scene state.
 */
using UnityEngine;

public class MainScreenAlertController : MonoBehaviour
{
	[SerializeField]
	private GameObject caravanAlertIcon;

	[SerializeField]
	private GameObject blacksmithAlertIcon;

	private void Start()
	{
		if (!LocalSaveData.TutorialData.IsTutorialActive)
		{
			if (LocalGameData.CaravanData.CaravanTime > LocalSaveData.LocalData.CaravanTime)
			{
				caravanAlertIcon.SetActive(value: true);
			}
			bool showBlacksmithAlert = false;
			foreach (Game.Backend.DataModels.BlacksmithData.ForgeData forge in LocalGameData.BlacksmithData.ForgeList)
			{
				// A single unlocked forge that is active or has BoosterType -1 is enough to show
				// the alert.
				if (forge.IsUnlocked && (forge.IsActive || forge.BoosterType == -1))
				{
					showBlacksmithAlert = true;
				}
			}
			blacksmithAlertIcon.SetActive(showBlacksmithAlert);
		}
	}
}
