/*
 * Unity component holding the blacksmith model, view and controller references.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlacksmithManager : MonoBehaviour {

	public BlacksmithModel model;
	public BlacksmithView view;
	public BlacksmithController controller;
}
