/*
 * Enables or disables a button's whole child hierarchy and recolors nested widgets. The enable and
 * disable walks add a UIButton that copies the parent's colors to any child lacking one, so the
 * state change can reach it, then recurse into that child. includeSelf only decides whether the
 * starting button itself is changed; descendants are always changed.
 */
using UnityEngine;

public static class NGUIExtensions {

    /// <summary>
    /// Will take all Buttons' children and enable them.
    /// </summary>
    public static void EnableButtonRecursive(this UIButton button, bool includeSelf = true) {
        if (includeSelf) {
            button.isEnabled = true;
        }

        foreach (Transform t in button.transform) {
            UIButton uiButton = t.gameObject.GetComponent<UIButton>();
            if (uiButton == null) {
                // Buttons added here stay on the child after the call, and later walks reuse them.
                uiButton = AddUIButtonCopy(t.gameObject, button);
            }

            uiButton.isEnabled = true;
            EnableButtonRecursive(uiButton, true);
        }
    }

    /// <summary>
    /// Will take all Buttons' children and disable them.
    /// </summary>
    public static void DisableButtonRecursive(this UIButton button, bool includeSelf = true) {
        if (includeSelf) {
            button.isEnabled = false;
        }

        foreach (Transform t in button.transform) {
            UIButton uiButton = t.gameObject.GetComponent<UIButton>();
            if (uiButton == null) {
                uiButton = AddUIButtonCopy(t.gameObject, button);
            }

            uiButton.isEnabled = false;
            DisableButtonRecursive(uiButton, true);
        }
    }

    /// <summary>
    /// Only the four color settings are copied; other UIButton fields keep their defaults.
    /// </summary>
    public static UIButton AddUIButtonCopy(GameObject go, UIButton copyFrom) {
        UIButton button = go.AddComponent<UIButton>();

        button.disabledColor = copyFrom.disabledColor;
        button.defaultColor = copyFrom.defaultColor;
        button.pressed = copyFrom.pressed;
        button.hover = copyFrom.hover;

        return button;
    }

    /// <summary>
    /// Recolors descendants only, not the widget itself. The walk stops at any child without a
    /// UIWidget, so widgets beneath a plain Transform are skipped.
    /// </summary>
    public static void UpdateColorRecursive(this UIWidget widget, Color newColor) {
        foreach (Transform t in widget.transform) {
            UIWidget childWidget = t.gameObject.GetComponent<UIWidget>();
            if (childWidget) {
                // Black widgets keep their color, but their children are still visited.
                if (childWidget.color != Color.black) {
                    childWidget.color = newColor;
                }
                UpdateColorRecursive(childWidget, newColor);
            }
        }
    }
}
