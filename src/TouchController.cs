/*
 * Collects touch input each frame after all Update calls and passes each finger, one at a time, to
 * the registered TouchProcessor objects in the order their PriorityList keeps. On platforms other
 * than iOS and Android the mouse acts as one finger. Holding LeftControl adds a second finger,
 * mirrored around the point where Control was pressed, which OnGUI draws on screen. Processors are
 * registered by Type, created once per type with Activator and found again through mapProcessors.
 * A processor can call Block to stop the later processors for the current finger; the flag is
 * cleared after each finger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TouchController : MonoBehaviour
{
    const string defaultName = "TouchController";
    static TouchController _instance = null;

    /// <summary>
    /// Only an instance created here loads the finger texture from Resources; one found in the
    /// scene keeps its own fingerRepresentation.
    /// </summary>
    static TouchController instance
    {
        get
        {
            if (_instance == null)
            {
                // Try and find an existing singleton TouchController component attached to a GameObject in the scene
                _instance = GameObject.FindObjectOfType(typeof(TouchController)) as TouchController;
                if (_instance == null)
                {
                    // Failing that, create an empty game object and attach one to it
                    GameObject singleton = new GameObject();
                    singleton.name = defaultName;
                    _instance = singleton.AddComponent<TouchController>();
                    _instance.fingerRepresentation = Resources.Load("Touch/Textures/Circle", typeof(Texture2D)) as Texture2D;
                }
            }
            return _instance;
        }
    }

    #region MOUSE_SIMULATION_VARIABLES
    Vector2 mouseDeltaPosition;
    Vector2 mousePosition;
    TouchPhase mousePhase;

    Vector2 secondFingerPosition;
    Vector2 multiTouchPositionStart;
    bool multiTouchInput;
    #endregion

    #region OTHER_FIELDS
    /// <summary>
    /// Last known screen position for each fingerId, used to work out deltas on device; an entry is
    /// dropped when its finger ends or is cancelled.
    /// </summary>
    Dictionary<int, Vector2> positions = new Dictionary<int, Vector2>();
    PriorityList<TouchProcessor> touchProcessors = new PriorityList<TouchProcessor>();
    Dictionary<Type, TouchProcessor> mapProcessors = new Dictionary<Type, TouchProcessor>();
 
    Texture2D fingerRepresentation;

    bool processBlocked;
    bool ignoreTouchsUntilNextFrame;

    bool allowMultitouch = true;

    /// <summary>
    /// The mouse reports as finger -1 and the simulated second finger as -2.
    /// </summary>
    int mouseID = -1;
    #endregion

    #region UNITY_METHODS
    // Use this for initialization
    void Start ()
    {
        Input.multiTouchEnabled = true;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Detect if paused and ignore next frame
        if (Time.timeScale <= 0.0f)
            ignoreTouchsUntilNextFrame = true;


        // A skipped frame also leaves mousePosition unchanged, so the next mouse delta spans both
        // frames; during a pause every frame is skipped.
        if (ignoreTouchsUntilNextFrame)
        {
            ignoreTouchsUntilNextFrame = false;
            return;
        }


        Vector2 position;
        Vector2 delta;
        TouchPhase phase;
        int fingerId;

        if (Application.platform != RuntimePlatform.IPhonePlayer && 
            Application.platform != RuntimePlatform.Android) {
            // check the mouse position against last frame to get a "delta" on position
            // this is used instead of Input.GetTouch(0).deltaPosition which is sometimes very "choppy" when dragging the mouse
            //  it would seem the cause is that GetTouch(0).phase == TouchPhase.Stationary will come back when the mouse is being
            //  dragged instead of TouchPhase.Moved which is the correct value in this case
            mouseDeltaPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - mousePosition;
            mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            multiTouchInput = Input.GetKey(KeyCode.LeftControl);
            if (Input.GetKeyDown(KeyCode.LeftControl)) multiTouchPositionStart = mousePosition;
            // Mirrors the mouse around the Control-press point: a start of (100,100) and a mouse
            // at (130,90) put the second finger at (70,110).
            secondFingerPosition = multiTouchPositionStart - (mousePosition - multiTouchPositionStart);

            fingerId = mouseID;

            if (Input.GetMouseButtonDown(0))
            {
                mousePhase = TouchPhase.Began;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                mousePhase = TouchPhase.Ended;
            }
            else if (Input.GetMouseButton(0))
            {
                if (mouseDeltaPosition == Vector2.zero)
                    mousePhase = TouchPhase.Stationary;
                else
                    mousePhase = TouchPhase.Moved;
            }
            else
            {
                // With no button held the phase is Canceled, so processors still get a call every
                // frame.
                mousePhase = TouchPhase.Canceled;
            }

            position = mousePosition;
            delta = mouseDeltaPosition;
            phase = mousePhase;

            // Each processor gets both fingers before the block check, so Block only stops later
            // processors; the second finger reuses the first finger's delta and phase.
            for (int i = 0; i < touchProcessors.Count; i++)
            {
                touchProcessors[i].ProcessTouch(fingerId, position, delta, phase);
                if (multiTouchInput)
                {
                    touchProcessors[i].ProcessTouch(fingerId - 1, secondFingerPosition, delta, phase);
                }
                if (processBlocked)
                    break;
            }

            processBlocked = false;
        }
        else
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);

                fingerId = touch.fingerId;
                phase = touch.phase;
                position = touch.position;

                // A finger seen for the first time gets a zero delta. Example: a finger last at
                // (200,300) and now at (210,295) gives a delta of (10,-5).
                if (positions.ContainsKey(fingerId))
                {
                    delta = touch.position - positions[fingerId];
                }
                else
                {
                    delta = Vector2.zero;
                    positions.Add(fingerId, delta);
                }

                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                {
                    positions[fingerId] = position;
                }
                else
                {
                    positions.Remove(fingerId);
                }

                for (int k = 0; k < touchProcessors.Count; k++)
                {
                    touchProcessors[k].ProcessTouch(fingerId, position, delta, phase);
                    if (processBlocked)
                        break;
                }

                processBlocked = false;

                // With multitouch off only the first touch in Input's list is handled, and the
                // positions of other fingers are not tracked.
                if (!allowMultitouch)
                    break;
            }
        }
    }

    void OnGUI()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {

            // OnGUI can run several times a frame, so this warning repeats for as long as the
            // texture is missing.
            if (fingerRepresentation == null)
            {
                Debug.LogWarning("There's no image to use for multitouch representation");
                return;
            }
            if (Input.GetKey(KeyCode.LeftControl))
            {
                // Circles are centred on each finger; y is flipped because GUI coordinates start
                // at the top.
                GUI.DrawTexture(new Rect(mousePosition.x - fingerRepresentation.width / 2, Screen.height - mousePosition.y - fingerRepresentation.height / 2, fingerRepresentation.width, fingerRepresentation.height), fingerRepresentation);
                GUI.DrawTexture(new Rect(secondFingerPosition.x - fingerRepresentation.width / 2, Screen.height - secondFingerPosition.y - fingerRepresentation.height / 2, fingerRepresentation.width, fingerRepresentation.height), fingerRepresentation);
            }
        }
    }
    #endregion


    #region PUBLIC_METHODS

    /// <summary>
    /// A type already registered is ignored, and one that does not derive from TouchProcessor is
    /// logged and skipped. Activator.CreateInstance needs the type to have a public parameterless
    /// constructor.
    /// </summary>
    public static void AddTouchProcessor(int priority, Type type)
    {
        if (HasTouchProcessor(type)) return;

        if (!type.IsSubclassOf(typeof(TouchProcessor)))
        {
            Debug.Log("TouchController::Error registering processor: " + type.Name + " is not a Subclass of TouchProcessor");
            return;
        }

        instance.mapProcessors.Add(type, (TouchProcessor)Activator.CreateInstance(type));
        instance.touchProcessors.Add(priority, instance.mapProcessors[type]);
    }

    public static void AddTouchProcessor(Type type)
    {
        // The default priority is int.MaxValue / 2, that is 1073741823.
        AddTouchProcessor(int.MaxValue / 2, type);
    }

    public static bool HasTouchProcessor(Type type)
    {
        return instance.mapProcessors.ContainsKey(type);
    }

    public static void RemoveTouchProcessor(Type type)
    {
        if (!HasTouchProcessor(type)) return;

        // The map lookup has to happen before its entry is removed, because it supplies the
        // instance to take out of the list.
        instance.touchProcessors.Remove(instance.mapProcessors[type]);
        instance.mapProcessors.Remove(type);
    }

    /// <summary>
    /// Only affects the finger now being dispatched, since LateUpdate clears the flag after each
    /// finger.
    /// </summary>
    public static void Block()
    {
        instance.processBlocked = true;
    }

    public static void IgnoreTouchsUntilNextFrame()
    {
        instance.ignoreTouchsUntilNextFrame = true;
    }
    #endregion


    #region PROPERTIES
    public static bool AllowMultiTouch
    {
        get
        {
            return instance.allowMultitouch;
        }
        set
        {
            instance.allowMultitouch = value;
        }
    }
    #endregion
}
