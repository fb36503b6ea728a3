using UnityEngine;

/// <summary>
/// The tutorial's progress, kept in LocalSaveData.TutorialData: the screens take their tutorial
/// branches while IsTutorialActive is set, and the battle deals in part 4.
/// </summary>
public class TutorialController : MonoBehaviour
{
    [System.Serializable]
    public class TutorialArena
    {
        /// <summary> Card IDs of the tutorial battle's deck. </summary>
        public int[] initialCards = { 1, 2, 3, 4, 5, 6 };
    }

    public TutorialArena tutorialArena = new TutorialArena();

    /// <summary> The pointing hand the tutorial shows over the next button to press. </summary>
    public GameObject HandPanel;

    public int CurrentTutorialPart
    {
        get { return LocalSaveData.TutorialData.TutorialPart; }
    }

    void Awake()
    {
        if (HandPanel == null)
        {
            HandPanel = new GameObject("HandPanel");
            HandPanel.transform.parent = transform;
        }
    }

    /// <summary>
    /// Starts the tutorial from its first part.
    /// </summary>
    public void Init()
    {
        LocalSaveData.TutorialData.IsTutorialActive = true;
        LocalSaveData.TutorialData.TutorialPart = 0;
    }

    /// <summary>
    /// Moves on to the next part.
    /// </summary>
    public void Step()
    {
        LocalSaveData.TutorialData.TutorialPart = CurrentTutorialPart + 1;
    }
}
