/*
 * Persists one DateTime under a tag of a shared save file, loading it on every get and saving it
 * on every set.
 */
using System;
using UnityEngine;

public class DateTimePersistentData : GenericPersistentData<DateTime>
{
	public override DateTime PersistentData
	{
		get
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(tagName))
			{
				Debug.LogError("You should call the constructor and specify the tagName before using the data");
				return DateTime.MinValue;
			}
			// DateTime.MinValue marks a value that was never saved, so any real saved time
			// compares later than an unset one.
			if (!ES2.Exists(savePath, es2Settings))
			{
				return DateTime.MinValue;
			}
			return ES2.Load<DateTime>(savePath, es2Settings);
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

	public DateTimePersistentData(string fileName, string tagName)
		: base(fileName, tagName)
	{
	}
}
