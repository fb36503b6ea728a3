using UnityEngine;

public class FollowerBehaviour : MonoBehaviour {

	public Transform follow;
	public float xDeadRadius;
	public float yDeadRadius;

	// The saved y and z distances from the start of the game.
	private float yDistance;
	private float zDistance;

	// Use this for initialization
	void Start () {
		// The offsets are captured once. z keeps this exact offset, and y uses its offset as the
		// centre of the dead zone.
		zDistance = follow.position.z - transform.position.z;
		yDistance = transform.position.y - follow.position.y;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Runs in LateUpdate so it follows the position the target reached this frame.
		Vector3 newPos = transform.position;
		
		// x moves only when the target leaves the dead zone, and the target ends up on its edge.
		// With radius 2, follower at 0 and target at 5, the follower moves to x 3.
		if(follow.position.x > transform.position.x + xDeadRadius ) {
			newPos.x = follow.position.x - xDeadRadius;
		}
		if(follow.position.x < transform.position.x - xDeadRadius ) {
			newPos.x = follow.position.x + xDeadRadius;
		}
		
		if(follow.position.y + yDistance > transform.position.y + yDeadRadius ) {
			newPos.y = follow.position.y - yDeadRadius + yDistance;
		}
		if(follow.position.y < transform.position.y - yDistance - yDeadRadius ) {
			newPos.y = follow.position.y + yDeadRadius + yDistance;
		}
		
		// Follows on the z axis
		newPos.z = follow.position.z - zDistance;
		
		// Sets the position.
		transform.position = newPos;
	}
}
