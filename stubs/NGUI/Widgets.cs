// Stand-in for NGUI's rectangles: UIRect (anchors), UIWidget, UILabel, UISprite and UIPanel keep their state.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public enum AnchorUpdate
    {
        OnEnable,
        OnUpdate,
        OnStart,
    }

    [System.Serializable]
    public class AnchorPoint
    {
        public int absolute;
        internal float relative;
        internal Transform target;

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = (int)System.Math.Floor(absolute + 0.5f);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();
    /// <summary>
    /// This setting is stored but never read: anchors are applied only when SetAnchor or
    /// UpdateAnchors is called, while NGUI re-applies them each frame under OnUpdate.
    /// </summary>
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    public abstract float alpha { get; set; }

    public void SetAnchor(Transform t)
    {
        SetAnchor(t != null ? t.gameObject : null, 0f, 0f, 1f, 1f);
    }

    public void SetAnchor(GameObject go, float left, float bottom, float right, float top)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
        leftAnchor.Set(left, 0f);
        bottomAnchor.Set(bottom, 0f);
        rightAnchor.Set(right, 0f);
        topAnchor.Set(top, 0f);
        UpdateAnchors();
    }

    // Sizes the rectangle from its anchors against the target widget's size (no layout of position).
    public void UpdateAnchors()
    {
        UIWidget self = this as UIWidget;
        UIWidget target = leftAnchor.target != null ? leftAnchor.target.GetComponent<UIWidget>() : null;
        if (self == null || target == null)
        {
            return;
        }
        float w = (rightAnchor.relative - leftAnchor.relative) * target.width + rightAnchor.absolute - leftAnchor.absolute;
        float h = (topAnchor.relative - bottomAnchor.relative) * target.height + topAnchor.absolute - bottomAnchor.absolute;
        self.SetDimensions((int)System.Math.Round(w), (int)System.Math.Round(h));
    }
}

public class UIWidget : UIRect
{
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;
    [SerializeField] Color mColor = Color.white;

    public int width
    {
        get { return mWidth; }
    }

    public int height
    {
        get { return mHeight; }
    }

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public void SetDimensions(int w, int h)
    {
        mWidth = w;
        mHeight = h;
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    public string text
    {
        get { return mText; }
        // A null is stored as null here; NGUI's UILabel keeps an empty string instead.
        set { mText = value; }
    }
}

public class UIBasicSprite : UIWidget
{
    [SerializeField] float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] Vector2 mClipOffset;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    public float height
    {
        get { return GetViewSize().y; }
    }

    // No clipping region is kept, so the view is the screen, as NGUI reports for an unclipped panel.
    public Vector2 GetViewSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }
}
