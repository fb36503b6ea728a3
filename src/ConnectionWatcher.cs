/*
 * Sends the player back to the Loading scene when the Photon connection is lost. This is checked
 * once at Start for a connection already down, and again through Photon's OnDisconnectedFromPhoton
 * message, which is skipped while a StoreModal is present and active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ConnectionWatcher : Photon.MonoBehaviour
{
    void Start()
    {
        if (!PhotonNetwork.connected)
        {
            Debug.Log("ConnectionWatcher.Start(): Photon not connected");

            switch (PhotonNetwork.connectionState)
            {
                case ConnectionState.Disconnecting:
                case ConnectionState.Disconnected:
                    {
                        Debug.Log("ConnectionWatcher.Start(): Disconnected from photon!");
                        ChangeScene();
                    }
                    break;
                // Other states, such as a connection still in progress, are only logged.
                default:
                    Debug.Log(string.Format("ConnectionWatcher.Start(): State is {0}, nothing to be done.", PhotonNetwork.connectionState));
                    break;
            }
        }
    }

    void OnDisconnectedFromPhoton()
    {
        StoreModal _storeModal = FindObjectOfType<StoreModal>();
        // A missing modal or an inactive one lets the scene change go ahead.
        if (_storeModal == null || !_storeModal.gameObject.activeSelf)
        {
            Debug.Log("ConnectionWatcher.OnDisconnectedFromPhoton()");
            ChangeScene();
        }
    }

    void OnLeftLobby()
    {

    }

    /// <summary>
    /// On a first play the TutorialManager object is destroyed and Loading is loaded through
    /// SceneManager directly. Otherwise SceneLoader is used, and the intro is allowed to show
    /// again.
    /// </summary>
    void ChangeScene()
    {
        if (LocalGameData.GeneralData.FirstPlay)
        {
            // destroi tutoria, volta para o loading
            TutorialManager _tm = FindObjectOfType<TutorialManager>();
            if (_tm != null)
            {
                Destroy(_tm.gameObject);
            }
            SceneManager.LoadScene("Loading");
        }
        else
        {
            SceneLoader.Load("Loading");
            MainScreenViewController.canShowIntro = true;
        }
    }
}
