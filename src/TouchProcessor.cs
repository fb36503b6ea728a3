/*
 * Base for handlers that TouchController creates by type and calls once per finger.
 */
using UnityEngine;

public abstract class TouchProcessor
{
    public abstract bool ProcessTouch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase);
}
