/*
 * Runs a simple state machine whose states are sibling behaviour components, looked up by type
 * name and keyed by state name. Start builds the map from the two index-parallel lists, disables
 * every mapped behaviour, then enters initialState. ChangeState and RevertState disable the
 * outgoing behaviour, enable the incoming one and hand it this AI as its Owner through the AIState
 * interface. One previous state is kept, so a revert goes back a single step.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI : MonoBehaviour {

	public List<string> stateNames;
	public string initialState;
	public List<string> behaviourNames;

	private Dictionary<string, MonoBehaviour> stateToBehaviourMap;

	private MonoBehaviour previousState;
	private MonoBehaviour currentState;

	// Use this for initialization
	void Start () {
		stateToBehaviourMap = new Dictionary<string,MonoBehaviour>();
		// On a length mismatch the map stays empty and no state is entered.
		if (stateNames.Count != behaviourNames.Count) {
			Debug.LogError("AI: The behaviour map is wrong! Check state names and behaviours!");
		} else {
			// A repeated state name makes Dictionary.Add throw. A type name with no matching
			// component maps to null; those entries are kept and skipped when enabling or
			// disabling.
			for (int i = 0; i < stateNames.Count; i++) 
				stateToBehaviourMap.Add(stateNames[i], GetComponent(behaviourNames[i]) as MonoBehaviour);
			if (!stateToBehaviourMap.ContainsKey(initialState)) {
				Debug.LogError("AI: The initial state was not found among the states");
			} else {
				// All states are disabled first, so after ChangeState the initial one is the one
				// left enabled.
				InitAI();
				ChangeState(initialState);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Disables all states.
	/// </summary>
	private void InitAI() {
		foreach (MonoBehaviour aState in stateToBehaviourMap.Values)
			if (aState != null)
				aState.enabled = false;
	}

	/// <summary>
	/// Changes the current state to the one specified
	/// </summary>
	public void ChangeState(string newState) {
		// Passing the current state's name makes it its own previous state, so a later RevertState
		// changes nothing visible.
		previousState = currentState;
		if (currentState != null) 
			currentState.enabled = false;
		currentState = stateToBehaviourMap[newState];
		if (currentState != null) {
			(currentState as AIState).Owner = this;
			currentState.enabled = true;
		}
	}
	/// <summary>
	/// Reverts the state back to the previous state.
	/// </summary>
	public void RevertState() {
		// Current and previous are swapped. After A then B, one revert gives current A and
		// previous B, and a second revert returns to B.
		if (previousState != null) {
			MonoBehaviour tempState = currentState;
			if (currentState != null)
				currentState.enabled = false;
				
			currentState = previousState;
			previousState = tempState;
			
			if (currentState != null) {
				currentState.enabled = true;
				(currentState as AIState).Owner = this;
			}
		}
	}
}
