/*
 * Persists one float under a tag of a shared save file, loading it on each get and saving it on
 * each set.
 */
using UnityEngine;

public class FloatPersistentData : GenericPersistentData<float>
{
	public override float PersistentData
	{
		get
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the tagName before using the data");
				return -1f;
			}
			// An unsaved read gives -1, the same value as a stored -1, so -1 serves as the unset
			// marker.
			if (!ES2.Exists(savePath, es2Settings))
			{
				return -1f;
			}
			return ES2.Load<float>(savePath, es2Settings);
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

	public FloatPersistentData(string fileName, string tagName)
		: base(fileName, tagName)
	{
	}
}
