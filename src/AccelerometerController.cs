/*
 * Reads tilt input once per frame, after all Update calls, and passes one direction vector to each
 * registered IAccelerometerProcesor in the order they were added. On iOS, Android, BlackBerry 10
 * and Windows Phone 8, the device acceleration is remapped to the current screen orientation. On
 * other platforms the keyboard Horizontal and Vertical axes are used instead, scaled by two. A
 * lazily created singleton holds the processor list and two flags: processBlocked stops the loop
 * and ignoreAccelUntilNextFrame skips a frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AccelerometerController : MonoBehaviour {

    const string defaultName = "AccelerometerController";
    static AccelerometerController _instance = null;

    /// <summary>
    /// Returns the scene's existing component if one exists, or else a new GameObject carrying one;
    /// the result is cached, so the search runs only while _instance is null.
    /// </summary>
    static AccelerometerController instance
    {
        get
        {
            if (_instance == null)
            {
                // Try and find an existing singleton AccelerometerController component attached to a GameObject in the scene
                _instance = GameObject.FindObjectOfType(typeof(AccelerometerController)) as AccelerometerController;
                if (_instance == null)
                {
                    // Failing that, create an empty game object and attach one to it
                    GameObject singleton = new GameObject();
                    singleton.name = defaultName;
                    _instance = singleton.AddComponent<AccelerometerController>();
                }
            }
            return _instance;
        }
    }

    #region FIELDS
    /// <summary>
    /// Set by Block and cleared only by UnBlock or by adding or removing a processor; LateUpdate
    /// never resets it, so a block lasts across frames.
    /// </summary>
    bool processBlocked;
    bool ignoreAccelUntilNextFrame;

    List<IAccelerometerProcesor> processors = new List<IAccelerometerProcesor>();

    #endregion

    #region UNITY_METHODS
    // Use this for initialization
    void Start () {
        Input.multiTouchEnabled = true;
        
    }

    /// <summary>
    /// While Time.timeScale is zero or below, each frame sets the skip flag and then consumes it,
    /// so no processor is called during a pause; IgnoreAccelUntilNextFrame skips exactly one frame.
    /// </summary>
    void LateUpdate () {
        // Detect if paused and ignore next frame
        if (Time.timeScale <= 0.0f)
            ignoreAccelUntilNextFrame = true;

        if (ignoreAccelUntilNextFrame)
        {
            ignoreAccelUntilNextFrame = false;
            return;
        }
        Vector3 dir = Vector3.zero;

        if (Application.platform != RuntimePlatform.IPhonePlayer &&
            Application.platform != RuntimePlatform.Android &&
            Application.platform != RuntimePlatform.BB10Player &&
            Application.platform != RuntimePlatform.WP8Player
            )
        {
            // z stays 0 here; a Horizontal axis of 0.5 gives dir.x = 1.0.
            dir = new Vector3(Input.GetAxis("Horizontal") * 2.0f, Input.GetAxis("Vertical") * 2.0f);
        }
        else
        {
            // remap the device acceleration axis to game acceleration axis
            dir = Vector3.zero;
            switch (Screen.orientation)
            {
                // Example: acceleration (0.2, -0.5, -0.8) becomes (0.5, 0.2, -0.8).
                case ScreenOrientation.LandscapeLeft:
                    dir.x = -Input.acceleration.y;
                    dir.y = Input.acceleration.x;
                    dir.z = Input.acceleration.z;
                    break;
                case ScreenOrientation.LandscapeRight:
                    dir.x = Input.acceleration.y;
                    dir.y = -Input.acceleration.x;
                    dir.z = Input.acceleration.z;
                    break;
                case ScreenOrientation.PortraitUpsideDown:
                    dir.x = -Input.acceleration.x;
                    dir.y = -Input.acceleration.y;
                    dir.z = Input.acceleration.z;
                    break;
                case ScreenOrientation.Portrait:
                    dir = Input.acceleration;
                    break;

                // Any other orientation uses the raw values, as Portrait does.
                default:
                    dir = Input.acceleration;
                    break;
            }
        }

        foreach (IAccelerometerProcesor processor in processors)
        {
            // The flag is checked before each call, so a processor that calls Block stops every
            // later one in the list.
            if (processBlocked)
                break;
            processor.Accelerate(dir);
        }
    }
    #endregion


    #region PUBLIC_METHODS
    /// <summary>
    /// Adding a processor that is already listed does nothing. Because UnBlock runs afterwards,
    /// processBlocked is false once this returns, even if Block had been called before.
    /// </summary>
    public static void AddAccelerometerProcessor(IAccelerometerProcesor processor)
    {
        if (instance.processors.Contains(processor)) return;

        Block();

        instance.processors.Add(processor);

        UnBlock();
    }

    public static void RemoveAccelerometerProcessor(IAccelerometerProcesor processor)
    {
        if (!instance.processors.Contains(processor)) return;

        Block();

        instance.processors.Remove(processor);

        UnBlock();
    }
    
    public static void Block()
    {
        instance.processBlocked = true;
    }

    public static void UnBlock()
    {
        instance.processBlocked = false;
    }

    public static void IgnoreAccelUntilNextFrame()
    {
        instance.ignoreAccelUntilNextFrame = true;
    }
    #endregion
}
