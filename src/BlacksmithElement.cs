/*
 * Unity component that finds the scene's BlacksmithManager again on every read.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlacksmithElement : MonoBehaviour {

	public BlacksmithManager manager { get { return FindObjectOfType<BlacksmithManager> (); } }

}
