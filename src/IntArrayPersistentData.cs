/*
 * Persists an int array under one tag of a save file. Each get loads it with ES2.LoadArray and
 * each set saves the whole array.
 */
using UnityEngine;

public class IntArrayPersistentData : GenericPersistentData<int[]>
{
	public override int[] PersistentData
	{
		get
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the tagName before using the data");
				return null;
			}
			// LocalData.ForgeNotificationIDs checks for this null to seed its default array.
			if (!ES2.Exists(savePath, es2Settings))
			{
				return null;
			}
			return ES2.LoadArray<int>(savePath, es2Settings);
		}
		set
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the tagName before using the data");
			}
			else
			{
				ES2.Save(value, savePath, es2Settings);
			}
		}
	}

	public IntArrayPersistentData(string fileName, string tagName)
		: base(fileName, tagName)
	{
	}
}
