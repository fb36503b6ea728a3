/*
 * Groups six game-state values kept in GeneralData.bytes, each under its own tag. Every property
 * forwards to its wrapper, so each read loads from the save and each write saves at once.
 */
using System;

public class GeneralData
{
	/// <summary>
	/// Every wrapper below shares this file. The tag strings, not the field names, key each stored
	/// value, so changing a tag leaves earlier saves unread and the wrapper's default comes back.
	/// </summary>
	private const string fileName = "GeneralData.bytes";

	private BoolPersistentData firstPlay = new BoolPersistentData(fileName, "FirstPlay");

	private DateTimePersistentData videoRewardTime = new DateTimePersistentData(fileName, "videoRewardTime");

	private DateTimePersistentData comboGeneratedTime = new DateTimePersistentData(fileName, "comboTime");

	private BoolPersistentData isComboPackAvailable = new BoolPersistentData(fileName, "isComboPackAvailable");

	private IntPersistentData comboPack = new IntPersistentData(fileName, "comboPack");

	private IntPersistentData matchesWon = new IntPersistentData(fileName, "matchesWon");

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

	/// <summary>
	/// Reads -1 when nothing is saved under comboPack.
	/// </summary>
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
