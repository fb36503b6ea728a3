using UnityEngine;

/// <summary>
/// The manager is looked up across the scene on every access, so it reads null once the scene is
/// gone.
/// </summary>
public class CaravanElement : MonoBehaviour {

	public CaravanManager manager { get { return FindObjectOfType<CaravanManager> (); } }

}
