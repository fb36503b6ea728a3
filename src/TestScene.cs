/*
 * Button handlers, each of which loads one named scene: Blacksmith, Caravan, Tavern or Gameplay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestScene : MonoBehaviour
{
	public void GoBlacksmith()
	{
		SceneManager.LoadScene("Blacksmith");
	}

	public void GoCaravan()
	{
		SceneManager.LoadScene("Caravan");
	}
	
	public void GoTavern()
	{
		SceneManager.LoadScene("Tavern");
	}

	public void GoGameplay()
	{
		SceneManager.LoadScene("Gameplay");		
	}
}
