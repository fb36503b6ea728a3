using UnityEngine;

public class AnimationSpeed : MonoBehaviour {

	// A default speed of 1 for all animations on this game object.
	public float speed = 1.0f;

	// Use this for initialization
	void Start () {
		// Applied only at start. Later changes to speed have no effect.
		foreach(AnimationState anim in GetComponent<Animation>()) {
			anim.speed = speed;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
