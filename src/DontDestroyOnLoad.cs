using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    /// <summary>
    /// Chooses whether the object is kept across scene loads from Awake or from Start; either way
    /// it is marked once.
    /// </summary>
    public bool useAwake = true;
    public DontDestroyOnLoad()
    {
    }

    // Awake is called when the script instance is being loaded
    private void Awake()
    {
        if (this.useAwake)
        {
            Object.DontDestroyOnLoad(this.gameObject);
        }
    }

    // Start is called just before any of the update methods is called the first time
    private void Start()
    {
        if (!this.useAwake)
        {
            Object.DontDestroyOnLoad(this.gameObject);
        }
    }
}
