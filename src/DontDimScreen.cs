using UnityEngine;

public class DontDimScreen : MonoBehaviour {

    // Use this for initialization
    void Start() {
        // Keeps the screen awake for the rest of the session; nothing here restores the timeout.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
