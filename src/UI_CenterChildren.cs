/*
 * Keeps a group of widgets centered on this transform, in the editor as well as at runtime.
 * Recenter measures the combined bounds of all widgets below and shifts each direct child by the
 * offset between the bounds center and this transform's position on the chosen axes. It runs at
 * Start, every frame when everyFrame is set, and once when repositionNow is ticked, which also
 * clears the flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UI_CenterChildren : MonoBehaviour {

    public enum Direction {
        None,
        Horizontal,
        Vertical,
        Both
    }

    public bool repositionNow = false;
    public Direction direction = Direction.Both;
    public bool everyFrame = true;

    // Use this for initialization
    void Start() {
        Recenter();
    }

    // Update is called once per frame
    void Update() {
        if (everyFrame) {
            Recenter();
        }

        if (repositionNow) {
            repositionNow = false;
            Recenter();
        }
    }

    void Recenter() {
        if (direction != Direction.None) {
            Vector3 bounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform).center;

            if (direction == Direction.Horizontal || direction == Direction.Both) {
                // With this transform at x = 0 and the bounds centered at x = 3, each child moves
                // by -3 in world space.
                float xTranslation = transform.position.x - bounds.x;
                foreach (Transform child in transform) {
                    child.Translate(xTranslation, 0, 0, Space.World);
                }
            }

            if (direction == Direction.Vertical || direction == Direction.Both) {
                float yTranslation = transform.position.y - bounds.y;
                foreach (Transform child in transform) {
                    child.Translate(0, yTranslation, 0, Space.World);
                }
            }
        }
    }
}
