using UnityEngine;

public class ReturnPanelButton : MonoBehaviour {

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    private void OnClick() {
        // Does nothing when the back stack is empty.
        ZalteLio.PanelManager.Return();
    }
}
