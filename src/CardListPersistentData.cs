/*
 * Stores a list of CardData under one tag of a save file. Each get calls ES2.LoadList anew and
 * each set saves the whole list through ES2.Save.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardListPersistentData : GenericPersistentData<List<CardData>>
{
	public override List<CardData> PersistentData
	{
		get
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the tagName before using the data");
				return null;
			}
			// An unsaved tag yields null rather than an empty list, so callers must check for null
			// before using the result.
			if (!ES2.Exists(savePath, es2Settings))
			{
				return null;
			}
			return ES2.LoadList<CardData>(savePath, es2Settings);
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

	public CardListPersistentData(string fileName, string tagName)
		: base(fileName, tagName)
	{
	}
}
