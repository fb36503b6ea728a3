/*
 * Turns touch taps, mouse clicks, the virtual joystick and WASD keys into calls on the required
 * PlayerMovement through IMovement. Taps and clicks raycast into the scene and call MoveTo on the
 * hit point, while the joystick and keys call Move with a direction. canInput, toggled by the
 * Teleporting message, blocks all of it.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerMovement))]
public class PlayerInput : MonoBehaviour
{
	[SerializeField]
	private VirtualJoystick joystick;

	private IMovement movement;

	private bool canInput = true;	

	void Start ()
	{
		movement = GetComponent<PlayerMovement>();
	}
	
	void Update ()
	{
		if(canInput) {
			if(Input.touchCount > 0) {
				if(Input.GetTouch(0).phase == TouchPhase.Began) {
					RaycastHit hit;
					Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
					if(Physics.Raycast(ray, out hit))
					if(hit.collider != null) {
						movement.MoveTo(hit.point);
					}
				}
			}

			// Move clears any pending MoveTo, so a held joystick overrides a tap in the same
			// frame.
			if (joystick.inputDir.magnitude != 0) {
				movement.Move(joystick.inputDir);
			}

			if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D))
			{
				Vector3 dir = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
				movement.Move(dir);
			}

			if (Input.GetMouseButtonDown(0))
			{
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray, out hit))
				{
					if(hit.collider != null) {
						movement.MoveTo(hit.point);
					}
				}
			}
		}
	}

	void Teleporting(bool inputAllowed)
	{
		canInput = inputAllowed;
	}
}
