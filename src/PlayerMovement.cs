/*
 * Moves the player either directly along a direction through the CharacterController, or toward a
 * clicked point in steps each Update until it is within 0.5 units. Move cancels a pending point by
 * zeroing distanceToTarget.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : MonoBehaviour, IMovement {

	[SerializeField]
	private float speed;

	private CharacterController controller;

	private Vector3 moveVector;

	private float distanceToTarget;
	void Start ()
	{
		controller = GetComponent<CharacterController>();
	}
	
	void Update ()
	{
		if(distanceToTarget > 0.5f) {
			// The check uses the distance taken before the last step, so movement stops one frame
			// after coming within 0.5.
			distanceToTarget = Vector3.Distance(moveVector, transform.position);

			transform.position = Vector3.MoveTowards(transform.position, moveVector, speed * Time.deltaTime);
		}
	}

	public void Move(Vector3 pos)
	{
		distanceToTarget = 0;
		moveVector = pos;
		// The direction is scaled by speed here and by deltaTime at the controller call.
		moveVector *= speed;

		if(moveVector != Vector3.zero) {
			transform.rotation = Quaternion.LookRotation(moveVector);
		}
		
		controller.Move(moveVector * Time.deltaTime);
	}

	public void MoveTo(Vector3 pos)
	{
		// The target is flattened to ground height 0.
		pos.y = 0;
		moveVector = pos;

		distanceToTarget = Vector3.Distance(pos, transform.position);		
		
		transform.LookAt(pos);
	}


}
