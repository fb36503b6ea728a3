/*
 * Scales immediate-mode GUI drawing against fixed reference resolutions and handles the Escape
 * key. GUIHelper scales by screen height against a 960x640 layout. GUISizer fits a 1920x1080
 * layout inside the screen, keeping its aspect ratio and pushing the previous GUI.matrix onto a
 * stack. ReturnButton asks PanelManager to step back before quitting.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalteLio;


public class GUIHelper
{
	private static Vector2 referenceSize = new Vector2(960.0f, 640.0f);

	public static void MakeRelative()
	{
		// Example: a screen 1280 pixels tall gives s = 2, so one GUI unit covers two pixels.
		float s = Screen.height / referenceSize.y;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(s,s,1f));
	}

	public static Vector2 GetSize()
	{
		return referenceSize;
	}

	/// <summary>
	/// Gives the screen in reference units: 2560x1280 gives s = 2 and a 1280x640 rect.
	/// </summary>
	public static Rect GetFullscreenRect()
	{
		float s = Screen.height / referenceSize.y;
		return new Rect(0f, 0f, Screen.width / s, Screen.height / s);
	}

	/// <summary>
	/// Turns fractions of the layout into reference units: x = 0.5 becomes 480.
	/// </summary>
	public static Rect AbsRect(Rect relrect)
	{
		return new Rect(relrect.x * referenceSize.x,
						relrect.y * referenceSize.y,
						relrect.width * referenceSize.x,
						relrect.height * referenceSize.y );
	}
	
	/// <summary>
	/// Reads the renderer bounds before hiding the placeholder, then projects the box corners
	/// through Camera.main. Y is flipped because screen space starts at the bottom and GUI space at
	/// the top. The result is divided by the same scale MakeRelative uses. The object must carry a
	/// Renderer.
	/// </summary>
	public static Rect PlaceholderToRect(GameObject placeholder)
	{		
		Bounds bounds = placeholder.GetComponent<Renderer>().bounds;
		placeholder.SetActive(false);
		
		Vector3 rectMin = Camera.main.WorldToScreenPoint(bounds.min);
		Vector3 rectMax = Camera.main.WorldToScreenPoint(bounds.max);
		float x = rectMin.x;
		float y = rectMax.y;
		float width = rectMax.x - x;
		float height = y - rectMin.y;
		y = Screen.height - y;
		
		float s = Screen.height / referenceSize.y;
		x /= s;
		y /= s;
		width /= s;
		height /= s;
		
		return new Rect(x, y, width, height);
	}
}

public class GUISizer
{
    public static float REFERENCE_WIDTH = 1920;
    public static float REFERENCE_HEIGHT = 1080;

    static List<Matrix4x4> stack = new List<Matrix4x4>();

    /// <summary>
    /// Example: on 1920x1440 the aspect 1.33 is below 1.78, so ratio = 1 and offset.y = 180,
    /// centring the layout vertically. Multiplying onto the current GUI.matrix lets these calls
    /// nest.
    /// </summary>
    public static void BeginGUI()
    {
        stack.Add(GUI.matrix);

        Matrix4x4 svMat = new Matrix4x4();
        float screenRatio = (float)Screen.width / (float)Screen.height;
        float ratio = 1f;
        Vector3 offset = Vector3.zero;
		
        if (screenRatio < REFERENCE_WIDTH / REFERENCE_HEIGHT)
        {
            ratio = (float)Screen.width / REFERENCE_WIDTH;
            offset.y += (Screen.height - REFERENCE_HEIGHT * ratio) * 0.5f;
        }
        else
        {
            ratio = (float)Screen.height / REFERENCE_HEIGHT;
            offset.x += (Screen.width - REFERENCE_WIDTH * ratio) * 0.5f;
        }

        svMat.SetTRS(offset, Quaternion.identity, Vector3.one * ratio);
        GUI.matrix = GUI.matrix * svMat;
    }

    /// <summary>
    /// Uses the same scale as BeginGUI but no centring offset, so the layout stays pinned to the
    /// top-left corner.
    /// </summary>
    public static void BeginGUI_WithoutOffset()
    {
        stack.Add(GUI.matrix);

        Matrix4x4 svMat = new Matrix4x4();
        float screenRatio = (float)Screen.width / (float)Screen.height;
        float ratio = 1f;
        Vector3 offset = Vector3.zero;
		
        if (screenRatio < REFERENCE_WIDTH / REFERENCE_HEIGHT)
        {
            ratio = (float)Screen.width / REFERENCE_WIDTH;
        }
        else
        {
            ratio = (float)Screen.height / REFERENCE_HEIGHT;
        }

        svMat.SetTRS(offset, Quaternion.identity, Vector3.one * ratio);
        GUI.matrix = GUI.matrix * svMat;
    }

    /// <summary>
    /// Needs a matching Begin call; on an empty stack the index is -1 and the list access throws.
    /// </summary>
    public static void EndGUI()
    {
        GUI.matrix = stack[stack.Count - 1];
        stack.RemoveAt(stack.Count -1);
    }
}

public class ReturnButton : MonoBehaviour {
	
	public bool persistent = false;
	public bool usePanelManager = false;

	void Awake() {
		if(persistent) DontDestroyOnLoad(gameObject);
	}

	// Update is called once per frame
	void Update () {

		// Unity reports the Android back key as Escape too; the app quits when PanelManager.Return
		// returns false.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(usePanelManager) {
				if(!PanelManager.Return()) {
					Application.Quit();
				}
			} else {
				Application.Quit();
			}
		}
	}
}
