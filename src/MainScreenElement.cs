/*
 * Base component whose manager property searches the scene with FindObjectOfType on every access.
 */
using UnityEngine;

public class MainScreenElement : MonoBehaviour
{
	public MainScreenManager manager => Object.FindObjectOfType<MainScreenManager>();
}
