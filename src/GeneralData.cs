using System;

/// <summary>
/// Groups a few saved values in GeneralData.bytes; every property reads or writes the file
/// directly, with no in-memory cache.
/// </summary>
public class GeneralData
{
	private const string fileName = "GeneralData.bytes";

	private BoolPersistentData firstPlay = new BoolPersistentData("GeneralData.bytes", "FirstPlay");

	/// <summary>
	/// Reads DateTime.MinValue until a time has been saved, so any comparison against now treats
	/// the timer as long expired.
	/// </summary>
	private DateTimePersistentData videoRewardTime = new DateTimePersistentData("GeneralData.bytes", "videoRewardTime");

	private DateTimePersistentData comboGeneratedTime = new DateTimePersistentData("GeneralData.bytes", "comboTime");

	private BoolPersistentData isComboPackAvailable = new BoolPersistentData("GeneralData.bytes", "isComboPackAvailable");

	/// <summary>
	/// Reads -1 until first saved, not 0; callers must not treat it as a valid pack index.
	/// </summary>
	private IntPersistentData comboPack = new IntPersistentData("GeneralData.bytes", "comboPack");

	/// <summary>
	/// Reads -1 on a fresh install, so adding to it before the first save starts from -1.
	/// </summary>
	private IntPersistentData matchesWon = new IntPersistentData("GeneralData.bytes", "matchesWon");

	public bool FirstPlay
	{
		get
		{
			return firstPlay.PersistentData;
		}
		set
		{
			firstPlay.PersistentData = value;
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

	public int MatchesWon
	{
		get
		{
			return matchesWon.PersistentData;
		}
		set
		{
			matchesWon.PersistentData = value;
		}
	}
}
