/*
 * Persists one int under a tag of a shared save file, loading it on each get and saving it on each
 * set.
 */
using UnityEngine;

public class IntPersistentData : GenericPersistentData<int>
{
	public override int PersistentData
	{
		get
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the tagName before using the data");
				return -1;
			}
			// -1 means unsaved, and the RankingData and TutorialData getters map it to 0.
			if (!ES2.Exists(savePath, es2Settings))
			{
				return -1;
			}
			return ES2.Load<int>(savePath, es2Settings);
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

	public IntPersistentData(string fileName, string tagName)
		: base(fileName, tagName)
	{
	}
}
