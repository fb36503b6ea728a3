/*
 * Keeps ranking progress in RankingData.bytes, one tag per value. Some properties clamp values on
 * read or write, and a clamp saves again, so even a getter can change stored data.
 */
using System;
using System.Collections.Generic;

public class RankingData
{
	private const string fileName = "RankingData.bytes";

	private IntPersistentData stars = new IntPersistentData(fileName, "Stars");

	private IntPersistentData ranking = new IntPersistentData(fileName, "Ranking");

	private IntPersistentData winCheck = new IntPersistentData(fileName, "winCheck");

	private IntPersistentData rewardsWin = new IntPersistentData(fileName, "rewardsWin");

	private IntListPersistentData rewardsResources = new IntListPersistentData(fileName, "rewardsResources");

	private BoolPersistentData canShowFeedback = new BoolPersistentData(fileName, "canShowFeedback");

	private DateTimePersistentData rewardsTime = new DateTimePersistentData(fileName, "rewardsTime");

	public int Stars
	{
		get
		{
			return stars.PersistentData;
		}
		set
		{
			// Saves the value first, then reloads it, and anything below -1 is saved again as -1.
			// For example, setting -4 performs two saves and leaves -1, which reads the same as
			// unsaved.
			stars.PersistentData = value;
			if (stars.PersistentData < -1)
			{
				stars.PersistentData = -1;
			}
		}
	}

	public int Ranking
	{
		get
		{
			return ranking.PersistentData;
		}
		set
		{
			ranking.PersistentData = value;
		}
	}

	public int WinCheck
	{
		get
		{
			// An unsaved value reads as -1, so on a fresh save the first read stores 0 before
			// returning it.
			if (winCheck.PersistentData < 0)
			{
				winCheck.PersistentData = 0;
			}
			return winCheck.PersistentData;
		}
		set
		{
			winCheck.PersistentData = value;
			if (winCheck.PersistentData < 0)
			{
				winCheck.PersistentData = 0;
			}
		}
	}

	public int RewardsWin
	{
		get
		{
			if (rewardsWin.PersistentData < 0)
			{
				rewardsWin.PersistentData = 0;
			}
			return rewardsWin.PersistentData;
		}
		set
		{
			// Unlike WinCheck, this setter does not clamp; a negative value is corrected only on
			// the next read.
			rewardsWin.PersistentData = value;
		}
	}

	public List<int> RewardsResources
	{
		get
		{
			// Returns null when no list has been saved.
			return rewardsResources.PersistentData;
		}
		set
		{
			rewardsResources.PersistentData = value;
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

	public DateTime RewardsTime
	{
		get
		{
			return rewardsTime.PersistentData;
		}
		set
		{
			rewardsTime.PersistentData = value;
		}
	}
}
