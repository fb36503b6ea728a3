/*
 * Holds Inspector references to the main screen model and view controller for other components.
 */
using UnityEngine;

public class MainScreenManager : MonoBehaviour
{
	public MainScreenModel model;

	public MainScreenViewController mainViewController;
}
