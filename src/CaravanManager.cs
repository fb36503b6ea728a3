using UnityEngine;

/// <summary>
/// Holds the caravan's model, view and controller.
/// </summary>
public class CaravanManager : MonoBehaviour {

	public CaravanModel model;
	public CaravanView view;
	public CaravanController controller;
}
