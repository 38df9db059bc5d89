// Stand-in for NGUI's UIPanel (a group of widgets with an alpha, a depth and a clip region), UIRoot (the UI's virtual
// screen size) and UIAnchor (keeps an object on a side of its container's widgets, or of the screen, every frame while
// enabled).
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] private float mAlpha = 1f;
    [SerializeField] private int mDepth;

    // Clip region: centre (x, y) and size (z, w); a zero size is no clipping, and the panel's view is the screen.
    public Vector4 baseClipRegion;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public float width => baseClipRegion.z > 0f ? baseClipRegion.z : Screen.width;
    public float height => baseClipRegion.w > 0f ? baseClipRegion.w : Screen.height;

    // Nothing is drawn and no widget has layout anchors, so there is nothing to update or rebuild.
    public void UpdateAnchors() { }
    public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
    // The UI is laid out for this height; the width follows the screen's aspect.
    public int manualHeight = 720;

    public int activeHeight => manualHeight;
    public int ActiveWidth => Mathf.RoundToInt(manualHeight * (float)Screen.width / Screen.height);
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public GameObject container;
    public Side side = Side.Center;
    public Vector2 relativeOffset;
    public Vector2 pixelOffset;

    protected Transform mTrans;

    protected virtual void Awake() { mTrans = transform; }

    public void Update() => UpdateObject();

    // Moves the object (x and y, in its parent's space) to the chosen side of the container's widgets; without a
    // container, of a screen-sized area centred on the parent.
    public virtual void UpdateObject()
    {
        if (mTrans == null) return;
        Transform space = mTrans.parent;
        Bounds area = new Bounds(Vector3.zero, new Vector3(Screen.width, Screen.height, 0f));
        if (container != null && !NGUIMath.WidgetBounds(space, container.transform, false, true, out area))
            area = new Bounds(space != null ? space.InverseTransformPoint(container.transform.position) : container.transform.position, Vector3.zero);
        int s = (int)side;
        float fx = s == 0 || s == 1 || s == 2 ? 0f : s == 4 || s == 5 || s == 6 ? 1f : 0.5f;
        float fy = s == 0 || s == 6 || s == 7 ? 0f : s == 2 || s == 3 || s == 4 ? 1f : 0.5f;
        Vector3 min = area.min, size = area.size;
        float x = min.x + (fx + relativeOffset.x) * size.x + pixelOffset.x;
        float y = min.y + (fy + relativeOffset.y) * size.y + pixelOffset.y;
        mTrans.localPosition = new Vector3(x, y, mTrans.localPosition.z);
    }
}
