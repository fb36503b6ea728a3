/*
 * Sets the application's target frame rate from framerate, 60 by default, once at Start.
 */
using UnityEngine;

public class FramerateLock : MonoBehaviour
{
    public int framerate = 60;
    
    void Start ()
	{
	    Application.targetFrameRate = framerate;
	}
}
