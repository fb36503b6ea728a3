/*
 * Once, in Awake, pulls a widget's anchors in equally from both sides so that its width or height
 * does not exceed limit.
 */
using UnityEngine;

public class WidgetLimitResize : MonoBehaviour 
{
	private enum Constrain { Width, Height }

	[SerializeField] private Constrain constrain;
	[SerializeField] private float limit;

	private UIWidget thisWidget;

	void Awake()
	{
		thisWidget = GetComponent<UIWidget>();
		
		if(constrain == Constrain.Width)
		{
			if(thisWidget.width > limit)
			{
				// Example: width 800 and limit 600 give diff 100, moving the left anchor in by 100
				// and the right by -100 to leave 600.
				float diff = (thisWidget.width - limit) * 0.5f;
				thisWidget.leftAnchor.absolute = (int)diff;
				thisWidget.rightAnchor.absolute = (int)(-diff);
			}
		}
		else if(constrain == Constrain.Height)
		{
			if(thisWidget.height > limit)
			{
				float diff = (thisWidget.height - limit) * 0.5f;

				thisWidget.bottomAnchor.Set(0, thisWidget.bottomAnchor.absolute + diff);
				thisWidget.topAnchor.Set(1, thisWidget.topAnchor.absolute - diff);
			}
		}
	}
}
