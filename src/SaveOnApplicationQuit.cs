/*
 * Unity component whose OnApplicationQuit handler runs when the application quits.
 */
using UnityEngine;

public class SaveOnApplicationQuit : MonoBehaviour {

	private void OnApplicationQuit () {
	}
}
