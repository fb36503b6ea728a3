/*
 * Scene changes pass through the "Loading" scene. Load stores the requested target in the static
 * field, redirecting "Loading" itself to "MainScreen". It then switches to the loading scene
 * unless that scene is already active.
 */
using UnityEngine;
using com.zaltelio.standards;
using UnityEngine.SceneManagement;

public class SceneLoader  : Singleton<SceneLoader> {

    public static string levelLoaderScene;

    public static void Load(string sceneName)
    {
        if (sceneName == "Loading") {
            sceneName = "MainScreen";
        }

        levelLoaderScene = sceneName;
        Singleton<SceneLoader>.Instance.LoadLevel();
    }

    void LoadLevel()
    {
        if (SceneManager.GetActiveScene() != SceneManager.GetSceneByName("Loading"))
            SceneManager.LoadScene("Loading");
    }
}
