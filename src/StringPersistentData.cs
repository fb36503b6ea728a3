/*
 * Persists one string under a tag of a shared save file, loading it on each get and saving it on
 * each set.
 */
using UnityEngine;

public class StringPersistentData : GenericPersistentData<string>
{
	public override string PersistentData
	{
		get
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the tagName before using the data");
				return string.Empty;
			}
			// An unsaved read gives string.Empty, the same as a saved empty string;
			// PersonalData.PlayerName relies on that to apply its default.
			if (!ES2.Exists(savePath, es2Settings))
			{
				return string.Empty;
			}
			return ES2.Load<string>(savePath, es2Settings);
		}
		set
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the keyName before using the data");
			}
			else
			{
				ES2.Save(value, savePath, es2Settings);
			}
		}
	}

	public StringPersistentData(string fileName, string tagName)
		: base(fileName, tagName)
	{
	}
}
