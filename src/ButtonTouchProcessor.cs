/*
 * Turns raw touches into button messages: each touch is raycast from the main camera against the
 * Button layer, and a dictionary remembers which object each finger pressed. Began sends
 * OnTouchEnter to the pressed object, Moved and Stationary forward OnTouchMoved to it, Ended sends
 * OnTap to the button under the finger and OnTouchExit to the pressed one, and Canceled sends only
 * OnTouchExit.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonTouchProcessor : TouchProcessor {

    public const string layerName = "Button";
    private Dictionary<int, GameObject> touches = new Dictionary<int, GameObject>();

    public override bool ProcessTouch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase) {

        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        // The layer index is shifted into a one-bit mask, so the raycasts below see only colliders
        // on the Button layer.
        int layerMask = 1 << LayerMask.NameToLayer(layerName);

        switch (phase) {
            case TouchPhase.Began:
                if (Physics.Raycast(ray, out hit, float.MaxValue, layerMask)) {

                    GameObject touchedObject = hit.collider.gameObject;

                    TouchEnter(fingerId, touchedObject, position);
                }

                break;
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                if (Physics.Raycast(ray, out hit, float.MaxValue, layerMask)) {
                    if (touches.ContainsKey(fingerId)) {
                        // The message goes to the object pressed at Began, not the one now hit;
                        // the raycast only requires that the finger is still over some button.
                        touches[fingerId].SendMessage("OnTouchMoved", position, SendMessageOptions.DontRequireReceiver);
                    }
                }
                break;
            case TouchPhase.Ended:
                if (touches.ContainsKey(fingerId)) {
                    if (Physics.Raycast(ray, out hit, float.MaxValue, layerMask)) {
                        // The tap goes to the button under the finger at release, which may differ
                        // from the pressed one; releasing off every button sends no tap.
                        hit.collider.gameObject.SendMessage("OnTap", position, SendMessageOptions.DontRequireReceiver);
                    }

                    touches[fingerId].SendMessage("OnTouchExit", position, SendMessageOptions.DontRequireReceiver);
                    touches.Remove(fingerId);
                }
                break;
            case TouchPhase.Canceled:
                // A canceled touch taps nothing, but the button it pressed is still released.
                if (touches.ContainsKey(fingerId)) {
                    touches[fingerId].SendMessage("OnTouchExit", position, SendMessageOptions.DontRequireReceiver);
                    touches.Remove(fingerId);
                }
                break;
        }

        // Always false, so the touch is never reported as consumed.
        return false;
    }

    void TouchEnter(int fingerId, GameObject touchedObject, Vector2 position) {
        // A finger that is already mapped is repointed without a second OnTouchEnter.
        if (touches.ContainsKey(fingerId)) {
            touches[fingerId] = touchedObject;
        } else {
            touches.Add(fingerId, touchedObject);
            touches[fingerId].SendMessage("OnTouchEnter", position, SendMessageOptions.DontRequireReceiver);
        }
    }
}
