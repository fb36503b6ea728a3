using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adds an event at the end of each listed clip that calls the method of the paired name when the
/// clip finishes.
/// </summary>
public class AnimationControl : MonoBehaviour {

	/// <summary>
	/// Lists of animations and ending events. The index in the lists must be the same.
	/// </summary>
	public List<string> animationNames;
	public List<string> endEventNames;

	private Animation _animation;
	/// <summary>
	/// Looked up on first use and cached.
	/// </summary>
	private Animation animation {
		get {
			if (_animation == null)
				_animation = GetComponent<Animation>();
			return _animation;
		}
	}

	// Use this for initialization
	void Start () {
		// If endEventNames is shorter than animationNames, this throws
		// ArgumentOutOfRangeException.
		for (int i = 0; i < animationNames.Count; i++) {
			AddEndingAnimationEvent(animationNames[i], endEventNames[i]);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Stops the currently playng animation
	/// </summary>
	private void StopAnimation() {
		animation.Stop();
	}

	/// <summary>
	/// Fades the animation indicated by the passed animation name
	/// </summary>
	/// <param name="animName">Animation name.</param>
	private void CrossFadeAnimation(string animName) {
		animation.CrossFade(animName);
	}

	/// <summary>
	/// Adds an animation event at the end of the specified animation
	/// </summary>
	/// <param name="animationName">Animation name.</param>
	/// <param name="function">Function.</param>
	private void AddEndingAnimationEvent(string animationName, string function) {
		
		// Skips if there is no such animation
		if (animation[animationName] == null)
			return;
		
		// The clip is shared by every object that plays it, so the event is added to it only once.
		if (System.Array.Exists(animation[animationName].clip.events, e => e.functionName == function))
			return;

		AnimationEvent evt = new AnimationEvent();
		evt.functionName = function;
		// The event time is the state's length in seconds, so it fires as the clip ends.
		evt.time = animation[animationName].length ;
		// The event goes on the clip itself, so it applies wherever that clip plays.
		animation[animationName].clip.AddEvent(evt);
	}
}
