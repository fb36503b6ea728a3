/*
 * Persists a List<int> under one tag of a save file, loading it on each get and saving the full
 * list on each set.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntListPersistentData : GenericPersistentData<List<int>>
{
	public override List<int> PersistentData
	{
		get
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the tagName before using the data");
				return null;
			}
			// Returns null when nothing is saved; LocalData.NewCardsID then saves an empty list in
			// its place.
			if (!ES2.Exists(savePath, es2Settings))
			{
				return null;
			}
			return ES2.LoadList<int>(savePath, es2Settings);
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

	public IntListPersistentData(string fileName, string tagName)
		: base(fileName, tagName)
	{
	}
}
