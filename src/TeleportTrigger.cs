/*
 * When a collider tagged Player enters, asks its PlayerTeleport to teleport in dir and hands over
 * this trigger's parent as the old ground.
 */
using UnityEngine;

public class TeleportTrigger : MonoBehaviour
{
    /// <summary>
    /// Cast to 0 to 3, this order matches PlayerTeleport's +z, +x, -z and -x offsets.
    /// </summary>
    private enum Direction {
        Up,
        Right,
        Down,
        Left,
    }
    
    [SerializeField]
    private Direction dir;

    void OnTriggerEnter(Collider hit)
    {
        if(hit.tag.Equals("Player")) {
            hit.GetComponent<PlayerTeleport>().Teleport((int)dir, transform.parent.gameObject);
        }
    }
}
