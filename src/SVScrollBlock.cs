/*
 * Limits upward scrolling of a view to the height by which its content overflows the panel,
 * measured one frame after start-up.
 */
using UnityEngine;
using System.Collections;

public class SVScrollBlock : MonoBehaviour 
{
	[SerializeField] private UIWidget container;

	private UIPanel sViewPanel;
	private UITable table;
	private float threshold;
	
	public float Threshold
	{
		get
		{
			return threshold;
		}
	}
	
	void Start()
	{
		sViewPanel = gameObject.GetComponent<UIPanel>();
		table = gameObject.GetComponentInChildren<UITable>();
		
		StartCoroutine(InitSetup());
	}
	
	IEnumerator InitSetup()
	{
		// Waiting to the end of the frame lets layout settle before the table is repositioned and
		// measured; until then threshold stays 0.
		yield return new WaitForEndOfFrame();
		
		table.transform.localPosition = Vector3.zero;
		table.Reposition();
		threshold = container.height - sViewPanel.height;
	}

	/// <summary>
	/// Clamps only the y step: with threshold 400, y 380 and diff.y 50, the returned y is 20.
	/// </summary>
	public Vector3 CheckThreshold(Vector3 _diff)
	{
		Vector3 newDiff = _diff;
		
		if(transform.localPosition.y + _diff.y > threshold)
		{
			newDiff.y = threshold - transform.localPosition.y;
		}
		
		return newDiff;
	}
}
