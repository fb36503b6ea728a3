/*
 * Declares an empty component with no fields or behavior.
 */
using UnityEngine;
using Game.Backend.DataModels;

public class TargetFinder : MonoBehaviour {

}
