/*
 * Runs the startup loading screen. Awake fills in first-run defaults and the language. Start polls
 * the Photon and GameSparks connections, which fill the first half of the bar, then loads the next
 * scene in the background with activation held. ActivateScene either stops on an outdated version,
 * waits for a tutorial room, or lets the scene activate.
 */
using UnityEngine;
using System;
using System.Collections;

public class LoadingScreen : MonoBehaviour 
{
    private GameSparksConnection gameSparksConnection;
    private AsyncOperation async;
    private ConnectAndJoinRandom photonConnection;

    [SerializeField]
    private GameVersion gameVersion;

    public string loadSceneName;
    [SerializeField] private bool isPhotonConnected; 
    [SerializeField] private bool isGamesparkConnected;
    public float asyncProgress;

    public UILabel progressLabel;
    public UILabel badConnectionLabel;
    public UIProgressBar progressBar;

    private float progress;

    void Awake() 
    {
        // Runs only while HasFirstAccess is unset; the flag is set first, then default volumes,
        // notifications and device settings are written.
        if (!LocalSaveData.LocalData.HasFirstAccess)
        {
            LocalSaveData.LocalData.HasFirstAccess = true;
            LocalSaveData.LocalData.MusicVolume = 1;
            LocalSaveData.LocalData.SfxVolume = 1;
            LocalSaveData.LocalData.CanNotify = true;
            CheckSystem();
        }
        if (string.IsNullOrEmpty(LocalSaveData.LocalData.ChosenLanguage))
        {
            SetupLanguage();
        }
        
    }

    void SetupLanguage()
    {
        string systemLanguage = Application.systemLanguage.ToString();
        // Portuguese and Spanish map to their own language names; every other system language
        // falls back to English, which is also saved as the chosen language.
        if (systemLanguage.Equals(SystemLanguage.Portuguese.ToString()))
            systemLanguage = "Portuguese-BR";
        else if (systemLanguage.Equals(SystemLanguage.Spanish.ToString()))
            systemLanguage = "Espanol-ES";
        else
            systemLanguage = "English";

        Localization.language = systemLanguage;

        LocalSaveData.LocalData.ChosenLanguage = systemLanguage;
    }

    void CheckSystem()
    {
        int number = 0;
        string operatingSystem = SystemInfo.operatingSystem;
        // Parses the last two characters of the OS description as a number; when parsing fails the
        // number stays 0 and the lower branch runs.
        bool isNumber = int.TryParse(operatingSystem.Substring(operatingSystem.Length - 2), out number);

        if (number >= 23)
        {
            LocalSaveData.LocalData.CanSaveBattery = false;
            LocalSaveData.LocalData.CanShowShadows = true;
        }
        else
        {
            LocalSaveData.LocalData.CanSaveBattery = false;
            LocalSaveData.LocalData.CanShowShadows = false;
        }

        // The frame rate follows the stored battery flag: 30 when it is set, otherwise 60.
        if (LocalSaveData.LocalData.CanSaveBattery)
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }
    }

    void Start()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        badConnectionLabel.gameObject.SetActive (false);
        gameSparksConnection = FindObjectOfType<GameSparksConnection>();
        StartCoroutine(LoadConnections());
    }

    IEnumerator LoadConnections()
    {
        // The warning label appears 15 seconds after polling starts, whatever progress has been
        // made by then.
        Invoke("ShowBadConnection", 15);
        while (true)
        {
            isPhotonConnected = PhotonNetwork.connected;
            isGamesparkConnected = global::GameSparks.Core.GS.Authenticated;

            // Each connection is worth 25, so the bar reaches 0.5 at most here; both connected
            // gives 50.
            progress = 0;
            if (isPhotonConnected)
                progress += 25;
            if (isGamesparkConnected)
                progress += 25;
            
            progress = Mathf.Floor(progress);
            progressBar.Set(progress / 100.0f, true);
            progressLabel.text = progress.ToString() + "%";

            // Also requires loaded data from GameSparksConnection, so polling goes on every 0.1
            // seconds while both are connected but the data is missing.
            if (progress >= 50 && isPhotonConnected && gameSparksConnection.IsDataLoaded())
            {
                StartCoroutine(LoadScene());
                yield break;
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    IEnumerator LoadScene()
    {
        // A tutorial controller is initialised only when no TutorialManager is found in the scene.
        if ((LocalGameData.GeneralData.FirstPlay || LocalSaveData.TutorialData.IsTutorialActive) && !FindObjectOfType<TutorialManager>())
        {
            Debug.LogWarning("FIRST PLAY - INIT TUTORIAL");
            com.zaltelio.standards.Singleton<TutorialManager>.Instance.controller.Init();
        }
        
        if (!string.IsNullOrEmpty(SceneLoader.levelLoaderScene))
            this.loadSceneName = SceneLoader.levelLoaderScene;
        else
            this.loadSceneName = "MainScreen";
		
		yield return new WaitForSeconds(0.1f);
    	async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(loadSceneName);
		async.allowSceneActivation = false;
		StartCoroutine(CheckAsyncProgress());
    }

    IEnumerator CheckAsyncProgress()
    {
        bool checkProgress = false;
        while (!checkProgress)
        {
            asyncProgress = async.progress;
            // Unity stops reporting load progress at 0.9 while activation is held, so the bar
            // reaches 50 + 0.9 × 55 = 99.5, floored to 99, which is exactly the exit threshold.
            progress = 50 + asyncProgress * 55;
            progress = Mathf.Floor(progress);
            progressBar.Set(progress / 100.0f, true);
            progressLabel.text = progress.ToString() + "%";

            // Leaving the loop also waits for GameSparks metadata; ActivateScene then reads the
            // metadata game version.
            if (progress >= 99 && gameSparksConnection.IsMetadataLoaded)
            {
                checkProgress = true;
            }
            yield return new WaitForSeconds(0.02f);
        }
        ActivateScene();
    }

    void ShowBadConnection()
    {
        this.badConnectionLabel.gameObject.SetActive (true);
    }
    
    public void ActivateScene()
    {
        // An outdated build shows a store warning, sets CanBlockClose on the popup and returns
        // without activating, so the scene stays held.
        if(gameVersion.Version < LocalGameData.MetaData.GameVersion)
        {
            Modals.ShowWarning(gameVersion.GoToStore, LangKeys.GameOutdated, LangKeys.Update);
            com.zaltelio.standards.Singleton<Modals>.Instance.currentPopupModal.CanBlockClose = true;
            return;
        }
        else
        {
            if (LocalGameData.GeneralData.FirstPlay || LocalSaveData.TutorialData.IsTutorialActive)
            {
                Debug.Log("TUTORIAL IS ACTIVE");
                // Tutorial runs need a Photon room; without one, a tutorial room is requested and
                // the progress check restarts, calling ActivateScene again until a room exists.
                if(PhotonNetwork.room != null)
                {
                    async.allowSceneActivation = true;
                    progressLabel.text = "100%";
                    Debug.Log("HAS ROOM - SHOULD ACTIVATE SCENE");
			    }
                else
                {
                    if (photonConnection == null)
                        photonConnection = FindObjectOfType<ConnectAndJoinRandom>();
                    photonConnection.CreateTutorialRoom();
                    StartCoroutine(CheckAsyncProgress());
				}
			}
			else
			{
                async.allowSceneActivation = true;
                progressLabel.text = "100%";
                Debug.Log("ACTIVATE SCENE");
			}
		}
	}
}
