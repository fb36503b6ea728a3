using UnityEngine;

/// <summary>
/// The store popup. While it is open, a lost Photon connection does not move the player away
/// (ConnectionWatcher).
/// </summary>
public class StoreModal : MonoBehaviour
{
}
