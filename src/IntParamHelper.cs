/*
 * Component carrying one public integer, num, set in the inspector.
 */
using UnityEngine;

public class IntParamHelper : MonoBehaviour 
{
	public int num;
}
