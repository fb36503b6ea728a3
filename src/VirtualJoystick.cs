/*
 * Turns pointer drags on a UI image into inputDir, an XZ vector of length at most 1, and moves the
 * first child image as the knob. A press acts as a drag, and a release zeroes both the vector and
 * the knob.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    private Image jsContainer;
    private Image joystick;

    [HideInInspector]
    public Vector3 inputDir;

    void Start () {
        jsContainer = GetComponent<Image>();
        joystick = transform.GetChild(0).GetComponent<Image>();
    }

    public void OnDrag(PointerEventData ped) {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(jsContainer.rectTransform, ped.position, ped.pressEventCamera, out pos);

        // The local point is divided by the container size, then mapped to -1..1 by pivot. With
        // pivot 0, a local x of 0..width gives 0..1, and 2x-1 turns that into -1..1; with pivot 1
        // the range is -1..0, and 2x+1 is used.
        pos.x = pos.x / jsContainer.rectTransform.sizeDelta.x;
        pos.y = pos.y / jsContainer.rectTransform.sizeDelta.y;

        float x = jsContainer.rectTransform.pivot.x == 1 ? pos.x * 2 + 1 : pos.x * 2 - 1;
        float y = jsContainer.rectTransform.pivot.y == 1 ? pos.y * 2 + 1 : pos.y * 2 - 1;

        inputDir = new Vector3(x, 0, y);
        inputDir = inputDir.magnitude > 1 ? inputDir.normalized : inputDir;

        // The knob travels up to a third of the container size from its anchor.
        joystick.rectTransform.anchoredPosition =
            new Vector3(inputDir.x * (jsContainer.rectTransform.sizeDelta.x / 3), inputDir.z * jsContainer.rectTransform.sizeDelta.y / 3);
    }

    public void OnPointerDown(PointerEventData ped) {
        OnDrag(ped);
    }

    public void OnPointerUp(PointerEventData ped) {
        inputDir = Vector3.zero;
        joystick.rectTransform.anchoredPosition = Vector3.zero;
    }
}
