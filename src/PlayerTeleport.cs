/*
 * Moves the player onto a new ground tile. It blocks repeat teleports, broadcasts
 * Teleporting(false), spawns the next tile offset 4.5 units for direction 0 to 3 and destroys the
 * old tile. The coroutine slides the new tile to the origin over 0.5 s, then re-enables teleports
 * and broadcasts Teleporting(true).
 */
using UnityEngine;
using System.Collections;

public class PlayerTeleport : MonoBehaviour
{
	[SerializeField]
	private GameObject ground;

	private bool canTeleport = true;

	public void Teleport(int dir, GameObject currentGround)
	{
		if(canTeleport) {
			canTeleport = false;
			
			BroadcastMessage("Teleporting", false);
		
			switch(dir) {
				case 0:
					StartCoroutine(CreateGround(new Vector3(0, 0, 4.5f)));
					break;
				case 1:
					StartCoroutine(CreateGround(new Vector3(4.5f, 0, 0)));
					break;
				case 2:
					StartCoroutine(CreateGround(new Vector3(0, 0, -4.5f)));
					break;
				case 3:
					StartCoroutine(CreateGround(new Vector3(-4.5f, 0, 0)));
					break;
				default:
					break;
			}
		
			// StartCoroutine has already run CreateGround up to its first yield, so the player is
			// parented to the new tile before the old one goes.
			Destroy(currentGround);
		}
	}

	IEnumerator CreateGround(Vector3 pos) {
		GameObject go = Instantiate(ground, pos, Quaternion.identity);
		this.transform.SetParent(go.transform);

		// The player starts 30% of the offset back from the new tile's centre: for (0,0,4.5) that
		// is local (0,0,-1.35).
		this.transform.localPosition = Vector3.zero - (pos * .3f);

		iTween.MoveTo(go, iTween.Hash("position", Vector3.zero, "time", 0.5f, "easeType", "easeInQuad"));

		yield return new WaitForSeconds(0.5f);
		
		canTeleport = true;			
			
		BroadcastMessage("Teleporting", true);
	}
}
