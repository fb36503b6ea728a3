/*
 * Destroys its own GameObject on enable when another instance already exists.
 */
using GameSparks.Core;
using UnityEngine;

public class KeepGamesparksAlive : MonoBehaviour {

	private void OnEnable () {
		if (FindObjectsOfType<KeepGamesparksAlive> ().Length > 1) {
			Destroy (gameObject);
		}
	}
}
