/*
 * Holds a scene name, set through the Inspector, and has no behaviour of its own.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour
{
	public string sceneToLoad;
}
