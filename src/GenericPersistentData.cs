/*
 * Base for typed wrappers that bind one value to a tag within a file under
 * Application.persistentDataPath. Subclasses implement the get and set against the path and
 * settings built here.
 */
using UnityEngine;

public abstract class GenericPersistentData<T>
{
	protected string fileName = string.Empty;

	protected string tagName = string.Empty;

	protected string savePath = string.Empty;

	protected ES2Settings es2Settings;

	public abstract T PersistentData { get; set; }

	protected GenericPersistentData(string fileName, string tagName)
	{
		this.fileName = fileName;
		this.tagName = tagName;
		savePath = Application.persistentDataPath + "/" + this.fileName;
		es2Settings = new ES2Settings(savePath);
		es2Settings.tag = this.tagName;
	}
}
