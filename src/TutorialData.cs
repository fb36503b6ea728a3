/// <summary>
/// Keeps whether the tutorial is active and which part has been reached in TutorialData.bytes.
/// IsTutorialActive reads false until it is set.
/// </summary>
public class TutorialData
{
	private const string fileName = "TutorialData.bytes";

	private BoolPersistentData isTutorialActive = new BoolPersistentData(fileName, "isTutorialActive");

	private IntPersistentData tutorialPart = new IntPersistentData(fileName, "tutorialPart");

	public bool IsTutorialActive
	{
		get
		{
			return isTutorialActive.PersistentData;
		}
		set
		{
			isTutorialActive.PersistentData = value;
		}
	}

	public int TutorialPart
	{
		get
		{
			// An unsaved part reads -1, so the first read saves 0 and returns it.
			if (tutorialPart.PersistentData == -1)
			{
				tutorialPart.PersistentData = 0;
			}
			return tutorialPart.PersistentData;
		}
		set
		{
			tutorialPart.PersistentData = value;
		}
	}
}
