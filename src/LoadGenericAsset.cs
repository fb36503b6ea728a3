/*
 * Loads one asset at a time from a path or URL, using a lazily created singleton that runs a WWW
 * download as a coroutine. Callers start a load with LoadAsset, poll AssetLoaded until it is true,
 * then read the result from Asset. On an error the message is logged and AssetLoaded stays false.
 */
using System.Collections;

using UnityEngine;
// Loads a specific text, audioclip, or movietexture asset when called from another class
public class LoadGenericAsset : MonoBehaviour
{
    private bool assetLoaded;
    private WWW asset;
    private static LoadGenericAsset _instance = null;
    /// <summary>
    /// Looks for an existing component in the scene and creates a GameObject named LoadGenericAsset
    /// to host one only if none is found, so the static members work without scene setup.
    /// </summary>
    private static LoadGenericAsset instance
    {
        get
        {
            if (LoadGenericAsset._instance == null)
            {
                LoadGenericAsset._instance = (LoadGenericAsset)Object.FindObjectOfType(typeof(LoadGenericAsset));
                if (LoadGenericAsset._instance == null)
                {
                    GameObject gameObject = new GameObject();
                    gameObject.name = "LoadGenericAsset";
                    LoadGenericAsset._instance = gameObject.AddComponent<LoadGenericAsset>();
                }
            }
            return LoadGenericAsset._instance;
        }
    }
    public static bool AssetLoaded
    {
        get
        {
            return LoadGenericAsset.instance.assetLoaded;
        }
    }
    public static WWW Asset
    {
        get
        {
            return LoadGenericAsset.instance.asset;
        }
    }

    public LoadGenericAsset()
    {
    }

    // "path" is the path to the asset to load
    public static void LoadAsset(string path)
    {
        // Cleared before the coroutine starts, so a poller never mistakes the previous load's
        // success for this one's.
        LoadGenericAsset.instance.assetLoaded = false;
        LoadGenericAsset.instance.StartCoroutine(LoadGenericAsset.instance.LoadAssetAsync(path));
    }

    private IEnumerator LoadAssetAsync(string path)
    {
        // Asset is replaced as soon as loading begins, so it can be read while still downloading;
        // AssetLoaded is the signal to wait for.
        this.asset = new WWW(path);
        // Yielding the WWW suspends the coroutine until the download finishes or fails.
        yield return this.asset;
        if (!string.IsNullOrEmpty(this.asset.error))
        {
            Debug.Log("LoadGenericAsset: " + this.asset.error);
            this.assetLoaded = false;
            yield break;
        }
        Debug.Log("LoadGenericAsset: Load asset sucess");
        this.assetLoaded = true;
    }
}
