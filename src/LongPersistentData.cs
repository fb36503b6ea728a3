/*
 * Persists one long under a tag of a shared save file, loading it on each get and saving it on
 * each set.
 */
using UnityEngine;

public class LongPersistentData : GenericPersistentData<long>
{
	public override long PersistentData
	{
		get
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the tagName before using the data");
				return -1L;
			}
			// -1 is returned both for an unsaved tag and for a stored -1, so it acts as the unset
			// marker.
			if (!ES2.Exists(savePath, es2Settings))
			{
				return -1L;
			}
			return ES2.Load<long>(savePath, es2Settings);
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

	public LongPersistentData(string fileName, string tagName)
		: base(fileName, tagName)
	{
	}
}
