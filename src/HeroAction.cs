/*
 * Declares a component whose Start and Update are empty.
 */
using UnityEngine;

public class HeroAction : MonoBehaviour
{
    void Start ()
    {
    }

    void Update ()
    {
    }
}
