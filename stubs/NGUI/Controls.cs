// Stand-in for NGUI's controls: buttons, toggles, inputs, progress bars, grids, tables, scroll views,
// drag-and-drop, UIRoot and UICamera's statics. Input reaches them as NGUI's messages sent by name
// (OnClick, Submit, OnDragStart/OnDrag/OnDragEnd).
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
    /// <summary>
    /// These colors are only stored; nothing is tinted on hover, press or disable here, unlike
    /// NGUI, where UIButtonColor tweens the widget's color.
    /// </summary>
    public Color pressed = Color.grey;
    public Color hover = Color.white;
    public Color disabledColor = Color.grey;
    [SerializeField] Color mDefaultColor = Color.white;

    public Color defaultColor
    {
        get { return mDefaultColor; }
        set { mDefaultColor = value; }
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] bool mIsEnabled = true;

    /// <summary>
    /// Here the enabled state is a stored flag, whereas NGUI's isEnabled reads and sets the
    /// button's collider.
    /// </summary>
    public bool isEnabled
    {
        get { return enabled && mIsEnabled; }
        set { mIsEnabled = value; }
    }

    void OnClick()
    {
        if (!isEnabled)
        {
            return;
        }
        UIButton previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = previous;
        }
    }
}

public class UIToggle : UIWidgetContainer
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    // Toggles sharing a group number other than 0 are one set of tabs: one on turns the others off,
    // and the one that is on is not turned off through value.
    public int group;
    [SerializeField] bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (group == 0 || value)
            {
                Set(value, true);
            }
        }
    }

    public void Set(bool state, bool notify)
    {
        if (mValue == state)
        {
            return;
        }
        if (group != 0 && state)
        {
            foreach (UIToggle other in FindObjectsOfType<UIToggle>())
            {
                if (other != this && other.group == group)
                {
                    other.Set(false, true);
                }
            }
        }
        mValue = state;
        if (notify)
        {
            EventDelegate.Execute(onChange);
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !mValue;
        }
    }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    [SerializeField] string mValue = "";
    bool mSelected;

    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? "";
            if (label != null)
            {
                label.text = mValue;
            }
        }
    }

    /// <summary>
    /// Setting this only changes the flag; NGUI's setter also makes the input UICamera's selected
    /// object or clears that selection.
    /// </summary>
    public bool isSelected
    {
        get { return mSelected; }
        set { mSelected = value; }
    }

    // NGUI's Submit, reached as a message: the host types into value, then sends "Submit".
    void Submit()
    {
        if (gameObject.activeInHierarchy)
        {
            EventDelegate.Execute(onSubmit);
        }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    [SerializeField] float mValue;

    /// <summary>
    /// The notify argument is ignored and nothing is drawn; NGUI's Set runs onChange when notify is
    /// true.
    /// </summary>
    public void Set(float value, bool notify)
    {
        mValue = value < 0f ? 0f : (value > 1f ? 1f : value);
    }
}

public class UIGrid : UIWidgetContainer
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    bool mReposition;

    public bool repositionNow
    {
        set { mReposition = value; }
    }

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    // Places the active children in one row, cellWidth apart, in their order under the grid.
    public void Reposition()
    {
        mReposition = false;
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            list[i].localPosition = new Vector3(i * cellWidth, 0f, list[i].localPosition.z);
        }
    }

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (mReposition)
        {
            Reposition();
        }
    }
}

public class UITable : UIWidgetContainer
{
    // Stacks the active children downwards, each one its widget's height below the previous.
    public void Reposition()
    {
        float y = 0f;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            t.localPosition = new Vector3(0f, -y, t.localPosition.z);
            UIWidget w = t.GetComponent<UIWidget>();
            y += w != null ? w.height : 0f;
        }
    }

    void Start()
    {
        Reposition();
    }
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public OnDragNotification onDragStarted;
    const float PixelsPerScroll = 250f;
    Vector3 mStartPosition;
    bool mStarted;
    bool mDragging;

    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    void Awake()
    {
        Remember();
    }

    void Remember()
    {
        if (!mStarted)
        {
            mStarted = true;
            mStartPosition = transform.localPosition;
        }
    }

    // Moves the content and shifts the panel's clip offset the other way, as NGUI's MoveRelative does.
    void MoveRelative(Vector3 relative)
    {
        Remember();
        transform.localPosition = transform.localPosition + relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            p.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
        }
    }

    /// <summary>
    /// The content moves at once by a fixed step per unit of delta, with none of NGUI's momentum
    /// and no restriction to the content bounds.
    /// </summary>
    public void Scroll(float delta)
    {
        MoveRelative(new Vector3(0f, -delta * PixelsPerScroll, 0f));
    }

    /// <summary>
    /// Returns to the position first seen at Awake, whereas NGUI's ResetPosition aligns the content
    /// with the view's edge from the content bounds.
    /// </summary>
    public void ResetPosition()
    {
        Remember();
        MoveRelative(mStartPosition - transform.localPosition);
    }

    internal void Drag(Vector2 delta)
    {
        if (!mDragging)
        {
            mDragging = true;
            if (onDragStarted != null)
            {
                onDragStarted();
            }
        }
        MoveRelative(new Vector3(0f, delta.y, 0f));
    }

    internal void Release()
    {
        mDragging = false;
    }

    void OnDrag(Vector2 delta)
    {
        Drag(delta);
    }

    void OnDragEnd()
    {
        Release();
    }
}

public class UIDragScrollView : MonoBehaviour
{
    void OnDrag(Vector2 delta)
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        if (sv != null)
        {
            sv.Drag(delta);
        }
    }

    void OnDragEnd()
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        if (sv != null)
        {
            sv.Release();
        }
    }
}

public class UIDragDropItem : MonoBehaviour
{
    bool mDragging;

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDragDropStart()
    {
        mDragging = true;
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        mDragging = false;
    }

    void OnDragStart()
    {
        if (enabled && !mDragging)
        {
            OnDragDropStart();
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (mDragging)
        {
            transform.localPosition = transform.localPosition + new Vector3(delta.x, delta.y, 0f);
        }
    }

    // Released over whatever the host has set as UICamera.hoveredObject.
    void OnDragEnd()
    {
        if (mDragging)
        {
            OnDragDropRelease(UICamera.hoveredObject);
        }
    }
}

public class UIRoot : MonoBehaviour
{
    static readonly List<UIRoot> mList = new List<UIRoot>();

    public static List<UIRoot> list
    {
        get
        {
            mList.RemoveAll(r => r == null);
            return mList;
        }
    }

    void OnEnable()
    {
        if (!mList.Contains(this))
        {
            mList.Add(this);
        }
    }

    void OnDisable()
    {
        mList.Remove(this);
    }
}

public class UICamera : MonoBehaviour
{
    public static GameObject hoveredObject;
    public static RaycastHit lastHit;
    public static Vector3 lastWorldPosition;
}
