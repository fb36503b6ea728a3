/*
 * Finds the scene's GameSparksConnection at Start, then starts the main screen view through the
 * manager. On disable it clears that connection's OnFacebookConnected callback.
 */
using UnityEngine;

public class MainScreenModel : MainScreenElement
{
	private GameSparksConnection gameSparksConnection;

	public GameSparksConnection GameSparksConnection => gameSparksConnection;

	private void OnDisable()
	{
		if (gameSparksConnection != null)
		{
			gameSparksConnection.OnFacebookConnected = null;
		}
	}

	private void Start()
	{
		gameSparksConnection = Object.FindObjectOfType<GameSparksConnection>();
		manager.mainViewController.StartMainScreen();
	}
}
