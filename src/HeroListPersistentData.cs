/*
 * Persists a List<Hero> under one tag of a save file. Each get loads it with ES2.LoadList and each
 * set saves the whole list.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroListPersistentData : GenericPersistentData<List<Hero>>
{
	public override List<Hero> PersistentData
	{
		get
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the tagName before using the data");
				return null;
			}
			// An unsaved read gives null; the HeroData getters replace that with an empty list.
			if (!ES2.Exists(savePath, es2Settings))
			{
				return null;
			}
			return ES2.LoadList<Hero>(savePath, es2Settings);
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

	public HeroListPersistentData(string fileName, string tagName)
		: base(fileName, tagName)
	{
	}
}
