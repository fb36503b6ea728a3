using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalteLio {
    /// <summary>
    /// Opens registered panels by GameObject name and keeps a stack of names for Return. Static
    /// calls go to the scene's instance, which is created on demand.
    /// </summary>
    public class PanelManager : MonoBehaviour {

        public bool autoRegisterPanels = false;
        public UIPanel[] panelsToRegister;

        public bool autoStartPanel = false;
        public string startPanel;

        private GameObject currentPanel = null;
        private string previousPanel;

        /// <summary>
        /// Keyed by GameObject name, so each registered panel needs a unique name.
        /// </summary>
        private Dictionary<string, GameObject> panels = new Dictionary<string, GameObject>();

        // Use a Stack since we know we always want to return LIFO
        private Stack<string> backStack = new Stack<string>();

        #region PUBLIC STATIC INTERFACE

        /// <summary>
        /// Registers a panel with the PanelManager
        /// </summary>
        /// <param name="panel"></param>
        public static void Register(GameObject panel) {
            Instance.RegisterPanel(panel);
        }

        /// <summary>
        /// Opens the panel with the specified name.
        /// </summary>
        /// <param name="panelName"></param>
        /// <param name="panelToClose">Panel to close when this one is open (optional)</param>
        /// <param name="includeInBackStack">If true, it will be included in the "Return()" functionality</param>
        public static bool Open(string panelName, GameObject panelToClose = null, bool includeInBackStack = true) {
            return Instance.OpenPanel(panelName, panelToClose, includeInBackStack);
        }

        /// <summary>
        /// Opens the previous panel opened. Meant to be used by the back/return button on the android/mobile device.
        /// </summary>
        public static bool Return() {
            return Instance.ReturnToPreviousPanel();
        }

        /// <summary>
        /// Allows you to set the back stack's return panel. Useful if you've hard-coded a
        /// GameObject.SetActive() instead of using OpenPanel()
        /// </summary>
        /// <param name="panelName"></param>
        public static void SetReturn(string panelName) {
            Instance.PushReturnPanel(panelName);
        }

        #endregion

        #region PUBLIC INSTANCE INTERFACE

        public void RegisterPanel(GameObject panel) {
            // Checks by object, not by name. Re-registering the same object is skipped, while a
            // different object with a name already used makes Add throw ArgumentException.
            if (!panels.ContainsValue(panel)) {
                panels.Add(panel.name, panel);
            }

            // Whichever active panel registers last becomes currentPanel.
            if (panel.activeInHierarchy) {
                currentPanel = panel;
            }
        }

        public bool OpenPanel(string panelName, GameObject panelToClose = null, bool includeInBackStack = true) {
            if (panels.ContainsKey(panelName)) {
                if (panelToClose != null) {
                    // Only the passed panel is closed; currentPanel is not hidden unless it is the
                    // one passed.
                    panelToClose.SetActive(false);

                    if (includeInBackStack) {
                        // The name of the closed panel is pushed, so Return reopens what this call
                        // hid.
                        PushReturnPanel(panelToClose.name);
                    }
                }

                // An unknown name returns false without closing or pushing anything.
                currentPanel = panels[panelName];
                currentPanel.SetActive(true);
                return true;
            }

            return false;
        }

        public void PushReturnPanel(string panelName) {
            backStack.Push(panelName);
        }

        public bool ReturnToPreviousPanel() {
            if (backStack.Count > 0) {
                // Closes currentPanel and reopens the popped name without pushing, so repeated
                // Returns walk down the stack. A popped name that is not registered is still
                // discarded.
                if (OpenPanel(backStack.Pop(), currentPanel, false)) {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region PRIVATE SINGLETON MEMBERS / FUNCTIONS

        private static PanelManager _instance = null;

        private static PanelManager Instance {
            get {
                if (_instance == null) {
                    // Uses the first PanelManager found; if none exists, a new one is created with
                    // no panels registered.
                    _instance = FindObjectOfType<PanelManager>();
                    if (_instance == null) {
                        GameObject managerObject = new GameObject();
                        managerObject.name = "PanelManager";
                        _instance = managerObject.AddComponent<PanelManager>();
                    }
                }
                return _instance;
            }
        }

        #endregion

        void Awake() {
            if (autoRegisterPanels) {
                // FindObjectsOfType returns only active objects, so panels hidden at Awake are not
                // registered.
                foreach (UIPanel panel in FindObjectsOfType(typeof(UIPanel))) {
                    RegisterPanel(panel.gameObject);
                }
            } else {
                foreach (UIPanel panel in panelsToRegister) {
                    RegisterPanel(panel.gameObject);
                }
            }

            if (autoStartPanel && !String.IsNullOrEmpty(startPanel)) {
                // Nothing is closed here, so other panels that are already active stay visible.
                OpenPanel(startPanel, null, true);
            }
        }
    }
}
