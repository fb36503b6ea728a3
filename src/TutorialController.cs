using System.Collections;
using com.zaltelio.standards;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The tutorial's progress, kept in LocalSaveData.TutorialData: the screens take their tutorial
/// branches while IsTutorialActive is set, and the battle deals in part 4. The Gameplay scene opened
/// during the tutorial plays the tutorial battle against the tutorial computer, and the tutorial is
/// over when that battle ends.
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
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Runs before the scene's Start calls, so the matchmaker keeps the tutorial's room instead of
    /// leaving it.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The tavern's, the deck editor's and the blacksmith's tutorials have no step, so their top
        // bar is given back at once; the caravan's comes back with its step.
        if (LocalSaveData.TutorialData.IsTutorialActive && (scene.name == "Tavern" || scene.name == "DeckScreen" || scene.name == "Blacksmith"))
        {
            ActivateHeading();
        }
        SimpleMatchMaker matchMaker = FindObjectOfType<SimpleMatchMaker>();
        if (scene.name != "Gameplay" || !LocalSaveData.TutorialData.IsTutorialActive || matchMaker == null)
        {
            return;
        }
        matchMaker.isTutorialMatch = true;
        // The tutorial battle is part 4, whether or not the caravan's steps came first.
        LocalSaveData.TutorialData.TutorialPart = 4;
        FindObjectOfType<MatchFSM>().onEndMatch += EndTutorial;
        StartCoroutine(StartTutorialBattle(matchMaker));
    }

    /// <summary>
    /// Waits for the scene's Start calls, which hook the match events, and for the tutorial's room,
    /// then seats the player against IA_Player_Tutorial.
    /// </summary>
    IEnumerator StartTutorialBattle(SimpleMatchMaker matchMaker)
    {
        do
        {
            yield return null;
        }
        while (PhotonNetwork.room == null);
        if (matchMaker != null)
        {
            matchMaker.StartTutorialIA();
        }
    }

    void EndTutorial()
    {
        FindObjectOfType<MatchFSM>().onEndMatch -= EndTutorial;
        LocalSaveData.TutorialData.IsTutorialActive = false;
        Singleton<AnalyticsController>.Instance.TrackTutorial();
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
        ActivateHeading();
    }

    /// <summary>
    /// Gives back the top bar's buttons, which HeadingUI greys while the tutorial runs.
    /// </summary>
    void ActivateHeading()
    {
        HeadingUI heading = FindObjectOfType<HeadingUI>();
        if (heading != null)
        {
            heading.ActivateButtons();
        }
    }
}
