/*
 * Keeps device-local settings and UI state in LocalSave.bytes, one tag per value: access and
 * battery flags, notifications, shadows, language, volumes, reward, combo and caravan times,
 * recent card IDs and forge notification slots. Each property delegates to a typed wrapper, so
 * every get reloads from the save and every set writes at once. LocalSaveData exposes one shared
 * LocalData and one shared TutorialData.
 */
using System;
using System.Collections.Generic;

public class LocalData
{
	/// <summary>
	/// All wrappers below share this file and the tag strings are the keys. Changing a tag makes
	/// the value saved earlier unreachable, and its default is returned instead.
	/// </summary>
	private const string fileName = "LocalSave.bytes";

	private BoolPersistentData hasFirstAccess = new BoolPersistentData(fileName, "isFirstAccess");

	private BoolPersistentData canSaveBattery = new BoolPersistentData(fileName, "Battery");

	private BoolPersistentData canNotify = new BoolPersistentData(fileName, "Notification");

	private BoolPersistentData canShowShadows = new BoolPersistentData(fileName, "canShowShadows");

	private StringPersistentData chosenLanguage = new StringPersistentData(fileName, "Language");

	/// <summary>
	/// Unsaved volumes read as -1, so a negative volume means none has been stored yet.
	/// </summary>
	private FloatPersistentData sfxVolume = new FloatPersistentData(fileName, "SfxVolume");

	private FloatPersistentData musicVolume = new FloatPersistentData(fileName, "MusicVolume");

	private BoolPersistentData canShowFeedback = new BoolPersistentData(fileName, "canShowFeedback");

	private DateTimePersistentData videoRewardTime = new DateTimePersistentData(fileName, "videoRewardTime");

	private DateTimePersistentData comboGeneratedTime = new DateTimePersistentData(fileName, "comboGeneratedTime");

	private BoolPersistentData isComboPackAvailable = new BoolPersistentData(fileName, "isComboPackAvailable");

	private IntPersistentData comboPack = new IntPersistentData(fileName, "comboPack");

	private BoolPersistentData canShowPromoAlert = new BoolPersistentData(fileName, "canShowPromoAlert");

	private DateTimePersistentData caravanTime = new DateTimePersistentData(fileName, "caravanTime");

	private IntListPersistentData newCardsID = new IntListPersistentData(fileName, "recentCardsID");

	private IntArrayPersistentData forgeNotificationIDs = new IntArrayPersistentData(fileName, "forgeNotificationIDs");

	/// <summary>
	/// Empties the saved recent-card list while keeping its tag present. Nothing is written when
	/// the list is unsaved or already empty.
	/// </summary>
	public void ClearNewCards()
	{
		// Each PersistentData access loads again, so this condition can load the list twice before
		// it is fetched for clearing.
		if (newCardsID.PersistentData != null && newCardsID.PersistentData.Count > 0)
		{
			List<int> persistentData = newCardsID.PersistentData;
			persistentData.Clear();
			// The cleared list is saved back through the setter, which leaves an empty list under
			// the tag rather than removing it.
			newCardsID.PersistentData = persistentData;
		}
	}

	/// <summary>
	/// Reads false until it is first set, because BoolPersistentData treats unsaved as false.
	/// </summary>
	public bool HasFirstAccess
	{
		get
		{
			return hasFirstAccess.PersistentData;
		}
		set
		{
			hasFirstAccess.PersistentData = value;
		}
	}

	public bool CanSaveBattery
	{
		get
		{
			return canSaveBattery.PersistentData;
		}
		set
		{
			canSaveBattery.PersistentData = value;
		}
	}

	public bool CanNotify
	{
		get
		{
			return canNotify.PersistentData;
		}
		set
		{
			canNotify.PersistentData = value;
		}
	}

	public bool CanShowShadows
	{
		get
		{
			return canShowShadows.PersistentData;
		}
		set
		{
			canShowShadows.PersistentData = value;
		}
	}

	public string ChosenLanguage
	{
		get
		{
			return chosenLanguage.PersistentData;
		}
		set
		{
			chosenLanguage.PersistentData = value;
		}
	}

	public float SfxVolume
	{
		get
		{
			return sfxVolume.PersistentData;
		}
		set
		{
			sfxVolume.PersistentData = value;
		}
	}

	public float MusicVolume
	{
		get
		{
			return musicVolume.PersistentData;
		}
		set
		{
			musicVolume.PersistentData = value;
		}
	}

	public bool CanShowFeedback
	{
		get
		{
			return canShowFeedback.PersistentData;
		}
		set
		{
			canShowFeedback.PersistentData = value;
		}
	}

	public DateTime VideoRewardTime
	{
		get
		{
			return videoRewardTime.PersistentData;
		}
		set
		{
			videoRewardTime.PersistentData = value;
		}
	}

	public bool CanShowPromoAlert
	{
		get
		{
			return canShowPromoAlert.PersistentData;
		}
		set
		{
			canShowPromoAlert.PersistentData = value;
		}
	}

	public DateTime CaravanTime
	{
		get
		{
			return caravanTime.PersistentData;
		}
		set
		{
			caravanTime.PersistentData = value;
		}
	}

	public List<int> NewCardsID
	{
		get
		{
			// On a fresh save the first access writes an empty list, so later reads find a saved
			// list.
			if (newCardsID.PersistentData == null)
			{
				newCardsID.PersistentData = new List<int>();
			}
			return newCardsID.PersistentData;
		}
		set
		{
			newCardsID.PersistentData = value;
		}
	}

	public int[] ForgeNotificationIDs
	{
		get
		{
			if (forgeNotificationIDs.PersistentData == null)
			{
				// Seeds five slots with -1 and saves them, so a fresh save returns an array of
				// length 5; a value assigned later may have any length.
				forgeNotificationIDs.PersistentData = new int[5]
				{
					-1,
					-1,
					-1,
					-1,
					-1
				};
			}
			return forgeNotificationIDs.PersistentData;
		}
		set
		{
			forgeNotificationIDs.PersistentData = value;
		}
	}

	public DateTime ComboGeneratedTime
	{
		get
		{
			return comboGeneratedTime.PersistentData;
		}
		set
		{
			comboGeneratedTime.PersistentData = value;
		}
	}

	public bool IsComboPackAvailable
	{
		get
		{
			return isComboPackAvailable.PersistentData;
		}
		set
		{
			isComboPackAvailable.PersistentData = value;
		}
	}

	public int ComboPack
	{
		get
		{
			return comboPack.PersistentData;
		}
		set
		{
			comboPack.PersistentData = value;
		}
	}
}

/// <summary>
/// Static access point holding single LocalData and TutorialData instances, created by static
/// initializers and shared across the game.
/// </summary>
public static class LocalSaveData
{
	public static LocalData LocalData = new LocalData();

	public static TutorialData TutorialData = new TutorialData();
}
