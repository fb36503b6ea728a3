using UnityEngine;

/// <summary>
/// Empty behaviour with only Unity's default hooks.
/// </summary>
public class GameplayEnums : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
