using UnityEngine;

public class ClearPlayerPrefs : MonoBehaviour
{
    public ClearPlayerPrefs()
    {
    }

    // "Clear" option in the context menu for the current component
    [ContextMenu("Clear")]
    public void Clear()
    {
        // Deletes every PlayerPrefs key of the app; run from the component's context menu.
        PlayerPrefs.DeleteAll();
    }
}
