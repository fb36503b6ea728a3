/*
 * Sizes the items of a scroll view grid to fit its panel. Along the constrained axis the view is
 * split into columns or rows, and the other side comes from the aspect ratio or from the full view
 * size. Resize runs once in Start and can be called again after the view changes.
 */
using UnityEngine;

public class SVResizeItems : MonoBehaviour 
{
	private enum Constrain { Width, Height }

	[SerializeField] private Constrain constrain = 0;
	[SerializeField] [Tooltip("Leave 0 to set to Scroll View size")]
	private float aspect = 0;
	[SerializeField] private float heightGap = 0;

	[Header("Only for Constrain Width")]
	[Tooltip("Number of columns of the Grid")]
	[SerializeField] private int columns = 1;

	[Header("Only for Constrain Height")]
	[Tooltip("Number of rows of the Grid")]
	[SerializeField] private float rows = 1;

	[Tooltip("Leave 0 for unlimited")]
	[SerializeField] private float maxWidth = 0;
	[Tooltip("Leave 0 for unlimited")]
	[SerializeField] private float maxHeight = 0;

	private int newWidth;
	private int newHeight;

	private UIPanel svPanel;
	private UIGrid svGrid;
	
	private Vector2 svPanelSize;
	
	public int NewWidth
	{
		get 
		{
			return newWidth;
		}
	}
	
	public int NewHeight
	{
		get
		{
			return newHeight;
		}
	}
	
	void Awake()
	{
		svPanel = GetComponent<UIPanel>();
		svGrid = GetComponentInChildren<UIGrid>();
	}
	
	void Start()
	{
		Resize();
	}
	
	/// <summary>
	/// Example in Width mode: a 600x300 view with 3 columns gives cells 200 wide, and aspect 2 then
	/// gives height 100 and cellHeight 100 + heightGap. The grid cell size is set before the
	/// maxWidth or maxHeight clamp, so a clamped item keeps the unclamped cell spacing.
	/// </summary>
	public void Resize()
	{
		svPanelSize = svPanel.GetViewSize();
		
		if(constrain == Constrain.Width)
		{
			newWidth = Mathf.RoundToInt(svPanelSize.x / columns);
			svGrid.cellWidth = newWidth;
			
			if(aspect > 0)
			{
				if(maxWidth > 0 && newWidth > maxWidth)
				{
					newWidth = Mathf.RoundToInt(maxWidth);
				}
				
				newHeight = Mathf.RoundToInt(newWidth / aspect);
			}
			else
			{
				newHeight = Mathf.RoundToInt(svPanelSize.y);
			}
			
			svGrid.cellHeight = newHeight + heightGap;
		}
		else if(constrain == Constrain.Height)
		{
			newHeight = Mathf.RoundToInt(svPanelSize.y / rows);
			svGrid.cellHeight = newHeight;
			
			if(aspect > 0)
			{
				if(maxHeight > 0 && newHeight > maxHeight)
				{
					newHeight = Mathf.RoundToInt(maxHeight);
				}
				
				newWidth = Mathf.RoundToInt(newHeight * aspect);
			}
			else
			{
				newWidth = Mathf.RoundToInt(svPanelSize.x); 
			}
			
			svGrid.cellWidth = newWidth;
		}
		
		// Every grid child must carry a UIWidget, or GetComponent returns null and this throws.
		foreach(Transform child in svGrid.GetChildList())
		{
			child.GetComponent<UIWidget>().SetDimensions(newWidth, newHeight);
		}
	}
}
