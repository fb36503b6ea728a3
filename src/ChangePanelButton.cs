/*
 * Switches panels through PanelManager, closing panelToClose or, by default, this button's parent,
 * and reports the result through PanelChanged.
 */
using System;
using UnityEngine;

public class ChangePanelButton : MonoBehaviour {
    public GameObject panelToOpen;
    public GameObject panelToClose;

    public bool addToBackStack = true;

    public event Action<bool> PanelChanged;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    private void OnClick() {
        // The fallback is stored, so later clicks reuse the parent.
        if (panelToClose == null) {
            panelToClose = transform.parent.gameObject;
        }

        // Open returns false when the panel name is not registered, and then nothing is closed.
        bool openSuccessful = ZalteLio.PanelManager.Open(panelToOpen.name, panelToClose, addToBackStack);

        if (PanelChanged != null) {
            PanelChanged(openSuccessful);
        }
    }
}
