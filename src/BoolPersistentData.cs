/*
 * Stores a single bool under the tag given to the constructor, inside the file the base class
 * resolves. Each get loads the value again and each set saves it.
 */
using UnityEngine;

public class BoolPersistentData : GenericPersistentData<bool>
{
	public override bool PersistentData
	{
		get
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the tagName before using the data");
				return false;
			}
			// Nothing saved yet also reads as false, so a caller cannot tell an unset value from a
			// stored false.
			if (!ES2.Exists(savePath, es2Settings))
			{
				return false;
			}
			return ES2.Load<bool>(savePath, es2Settings);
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

	public BoolPersistentData(string fileName, string tagName)
		: base(fileName, tagName)
	{
	}
}
