using UnityEngine;

public class ActivateDeactivateGOButton : MonoBehaviour {
    public GameObject[] deactivate;
    public GameObject[] activate;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }

    public void OnClick() {
        // Deactivation runs first, so an object listed in both arrays ends up active.
        foreach (GameObject go in deactivate) {
            go.SetActive(false);
        }

        foreach (GameObject go in activate) {
            go.SetActive(true);
        }
    }
}
