// Stand-in for NGUI's UIScrollView (keeps how far its content is dragged, in sync with its scroll bars) and UIProgressBar
// (keeps a value from 0 to 1 and shows it as the fill of its foreground sprite). No touch drags reach them here.
using System;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    [SerializeField] private UIProgressBar mHorizontal;
    [SerializeField] private UIProgressBar mVertical;

    public Vector3 currentMomentum;

    public bool isDragging => false;
    public UIPanel panel => GetComponent<UIPanel>();

    // How far the content is dragged: (0, 0) shows its top-left, (1, 1) its bottom-right.
    public Vector2 dragAmount { get; private set; }

    // The content's box in the scroll view's space.
    public Bounds bounds => NGUIMath.CalculateRelativeWidgetBounds(transform, transform, false, true);

    // A scroll bar the scene leaves unset is made beside the scroll view, as the prefab would have it.
    public UIProgressBar horizontalScrollBar
    {
        get { return mHorizontal != null ? mHorizontal : (horizontalScrollBar = Bar("HorizontalScrollBar")); }
        set { mHorizontal = value; Link(value, v => dragAmount = new Vector2(v, dragAmount.y)); }
    }

    public UIProgressBar verticalScrollBar
    {
        get { return mVertical != null ? mVertical : (verticalScrollBar = Bar("VerticalScrollBar")); }
        set { mVertical = value; Link(value, v => dragAmount = new Vector2(dragAmount.x, v)); }
    }

    private void Awake()
    {
        Link(mHorizontal, v => dragAmount = new Vector2(v, dragAmount.y));
        Link(mVertical, v => dragAmount = new Vector2(dragAmount.x, v));
    }

    private static void Link(UIProgressBar bar, Action<float> onChange)
    {
        if (bar != null) bar.changed = onChange;
    }

    private UIProgressBar Bar(string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(transform.parent != null ? transform.parent : transform, false);
        UIProgressBar bar = go.AddComponent<UIProgressBar>();
        bar.Set(0f, false);
        return bar;
    }

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        dragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
        if (!updateScrollbars) return;
        if (mHorizontal != null) mHorizontal.Set(dragAmount.x, false);
        if (mVertical != null) mVertical.Set(dragAmount.y, false);
    }

    public void ResetPosition()
    {
        currentMomentum = Vector3.zero;
        SetDragAmount(0f, 0f, true);
    }
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] private float mValue = 1f;
    [SerializeField] private UIWidget mForeground;

    internal Action<float> changed;

    public float value { get { return mValue; } set { Set(value); } }

    // A foreground the scene leaves unset is made as a child sprite, as the prefab would have it.
    public UIWidget foregroundWidget
    {
        get
        {
            if (mForeground == null)
            {
                var go = new GameObject("Foreground");
                go.transform.SetParent(transform, false);
                mForeground = go.AddComponent<UISprite>();
                Show();
            }
            return mForeground;
        }
        set { mForeground = value; Show(); }
    }

    public void Set(float value, bool notify = true)
    {
        float v = Mathf.Clamp01(value);
        if (v == mValue) return;
        mValue = v;
        if (notify) changed?.Invoke(v);
        Show();
    }

    public void Start() => Show();

    private void Show()
    {
        if (mForeground is UIBasicSprite sprite) sprite.fillAmount = mValue;
    }
}
