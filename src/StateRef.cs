using UnityEngine;

/// <summary>
/// AI assigns Owner each time it switches to this state.
/// </summary>
public class StateRef : MonoBehaviour, AIState {

	private AI owner;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {

	}

	void OnDisable() {

	}

	/// <summary>
	/// Sets/gets the owner of this state.
	/// </summary>
	public AI Owner {
		set { owner = value; }
		get {return owner; }
	}
}
