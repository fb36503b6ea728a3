/*
 * Holds an inspector-set version number and opens BatlURL.gameURL.
 */
using UnityEngine;

public class GameVersion : MonoBehaviour
{
    [SerializeField]
    private int version;

    public int Version { get { return version; } }

    public void GoToStore()
    {
        Application.OpenURL(BatlURL.gameURL);
    }

}
