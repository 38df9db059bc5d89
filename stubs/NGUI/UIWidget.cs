// Stand-in for NGUI's UIRect and UIWidget: a 2D element with a size, a pivot, a colour (with its alpha) and a depth.
// Nothing is drawn; the corners follow from the size, the pivot and the transform.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject => gameObject;
    public Transform cachedTransform => transform;
    public abstract float alpha { get; set; }

    protected virtual void Awake() { }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }
    public int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }
    public Vector2 localSize => new Vector2(mWidth, mHeight);

    // A new pivot keeps the widget where it is on screen: the transform moves by the shift of the corners.
    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value) return;
            Vector3 before = Corners(true)[0];
            mPivot = value;
            Vector3 shift = before - Corners(true)[0];
            transform.position += new Vector3(shift.x, shift.y, 0f);
        }
    }

    // Where the pivot sits in the rectangle: (0, 0) bottom-left, (1, 1) top-right.
    public Vector2 pivotOffset
    {
        get
        {
            int i = (int)mPivot;
            return new Vector2(i % 3 * 0.5f, 1f - i / 3 * 0.5f);
        }
    }

    public void SetDimensions(int w, int h) { width = w; height = h; }

    // Whole-unit position and a unit scale (keeping the sign of each axis).
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition, s = transform.localScale;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
        transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), s.z);
    }

    // Bottom-left, top-left, top-right, bottom-right; local or world.
    internal Vector3[] Corners(bool world)
    {
        Vector2 o = pivotOffset;
        float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
        var c = new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        if (world) for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
        return c;
    }
}
