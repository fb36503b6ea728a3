/*
 * Persists a List<string> under one tag of a save file. Each get loads it with ES2.LoadList and
 * each set saves the whole list.
 */
using System.Collections.Generic;
using UnityEngine;

public class StringListPersistentData : GenericPersistentData<List<string>>
{
	public override List<string> PersistentData
	{
		get
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the tagName before using the data");
				return null;
			}
			// An unsaved tag yields null, not an empty list, so callers must check for it.
			if (!ES2.Exists(savePath, es2Settings))
			{
				return null;
			}
			return ES2.LoadList<string>(savePath, es2Settings);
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

	public StringListPersistentData(string fileName, string tagName)
		: base(fileName, tagName)
	{
	}
}
