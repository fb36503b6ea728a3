using com.zaltelio.standards;

/// <summary>
/// Holds the first-play tutorial across scene loads. ConnectionWatcher destroys its object to
/// restart the tutorial from the Loading scene.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
    private TutorialController mController;

    public TutorialController controller
    {
        get
        {
            if (mController == null)
            {
                mController = GetComponent<TutorialController>();
                if (mController == null)
                {
                    mController = gameObject.AddComponent<TutorialController>();
                }
            }
            return mController;
        }
    }
}
