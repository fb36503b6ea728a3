using UnityEngine;

/// <summary>
/// Empty behaviour with only Unity's default hooks.
/// </summary>
public class SkillsHandler : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
