/*
 * Drives slider objects from touches. Each touch is raycast from the main camera against the
 * Slider layer, and a dictionary maps each finger to the slider it is dragging. The finger's
 * screen delta is converted into a world-space translation at the depth of the slider's collider.
 * That translation is sent as Scroll while the finger moves over a slider, and as Release when the
 * finger lifts, moves onto another slider or leaves every slider. A finger is tracked only once it
 * has moved.
 */
using UnityEngine;
using System.Collections.Generic;

public class SliderProcessor : TouchProcessor {

    public const string layerName = "Slider";
    private Dictionary<int, GameObject> touches = new Dictionary<int, GameObject>();

    public override bool ProcessTouch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase) {

        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        int layerMask = 1 << LayerMask.NameToLayer(layerName);

        // When the finger is over no slider, any slider it was dragging gets Release with a
        // translation computed against that slider's own collider, and the finger is forgotten.
        if (!Physics.Raycast(ray, out hit, float.MaxValue, layerMask)) {
            if (touches.ContainsKey(fingerId)) {
                GameObject touchedObject = touches[fingerId];

                // Calculate a Vector2 representing the translation this finger made
                Bounds bounds = touchedObject.GetComponent<Collider>().bounds;
                // The depth given to ScreenToWorldPoint is the z gap between the camera and the
                // collider's nearest face. With the camera at z = -10 and the face at z = 0 it is
                // 10, so both screen points are projected onto that plane.
                float z = bounds.min.z - Camera.main.transform.position.z;
                Vector3 beginWorld = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
                Vector3 endWorld = Camera.main.ScreenToWorldPoint(new Vector3(position.x + deltaPosition.x, position.y + deltaPosition.y, z));
                // The difference of the two projected points is the world distance the finger
                // covered this frame; the cast drops z.
                Vector2 translation = (Vector2)(endWorld - beginWorld);
                
                touchedObject.SendMessage("Release", translation, SendMessageOptions.DontRequireReceiver);

                touches.Remove(fingerId);
            }

            return false;
        }

        GameObject hitObject = hit.collider.gameObject;

        // Calculate a Vector2 representing the translation this finger made
        Bounds hitBounds = hitObject.GetComponent<Collider>().bounds;
        float hitZ = hitBounds.min.z - Camera.main.transform.position.z;
        Vector3 hitBeginWorld = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, hitZ));
        Vector3 hitEndWorld = Camera.main.ScreenToWorldPoint(new Vector3(position.x + deltaPosition.x, position.y + deltaPosition.y, hitZ));
        Vector2 hitTranslation = (Vector2)(hitEndWorld - hitBeginWorld);

        switch (phase) {
            case TouchPhase.Began:
            // Began and Stationary register nothing, so a touch that lifts without ever moving
            // sends no message.
            case TouchPhase.Stationary:
                // do nothing
                break;
            case TouchPhase.Moved:
                // add this finger's id mapped to the touchedObject
                if (touches.ContainsKey(fingerId)) {
                    // Moving onto a different slider releases the old one and hands the finger
                    // over; the release uses the translation measured against the new slider's
                    // collider.
                    if (touches[fingerId] != hitObject) {
                        // the object this finger is hovering on is a different element than 
                        // what it was hovering on before, so release the old one and scroll the new one
                        touches[fingerId].SendMessage("Release", hitTranslation, SendMessageOptions.DontRequireReceiver);
                        touches[fingerId] = hitObject;
                    }
                } else {
                    touches.Add(fingerId, hitObject);
                }

                // Scroll is sent on every Moved frame, including the one that first registers the
                // finger.
                hitObject.SendMessage("Scroll", hitTranslation, SendMessageOptions.DontRequireReceiver);
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                // remove the finger id
                if (touches.ContainsKey(fingerId)) {
                    // Release goes to the slider under the finger now, and only if the finger was
                    // being tracked.
                    hitObject.SendMessage("Release", hitTranslation, SendMessageOptions.DontRequireReceiver);
                    touches.Remove(fingerId);
                }
                break;
        }

        return false;
    }
}
