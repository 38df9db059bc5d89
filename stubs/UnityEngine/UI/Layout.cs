// Stand-in for Unity UI's layout: LayoutGroup places its active children from its rect's top-left, as Unity's layout
// pass does (on enable, every late update and on LayoutRebuilder.ForceRebuildLayoutImmediate); Horizontal- and
// VerticalLayoutGroup in a row or a column with spacing (sharing the rect when they control the children's size),
// GridLayoutGroup in cells of one size, row by row, as many a row as fit.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : EventSystems.UIBehaviour
    {
        protected List<RectTransform> rectChildren = new List<RectTransform>();

        protected RectTransform rectTransform => transform as RectTransform;

        public virtual void CalculateLayoutInputHorizontal() =>
            rectChildren = transform.children.OfType<RectTransform>().Where(c => c.gameObject.activeSelf).ToList();

        public virtual void CalculateLayoutInputVertical() { }
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected virtual void OnEnable() => Rebuild();
        protected virtual void LateUpdate() => Rebuild();

        internal void Rebuild()
        {
            CalculateLayoutInputHorizontal();
            SetLayoutHorizontal();
            CalculateLayoutInputVertical();
            SetLayoutVertical();
        }

        // Puts a child's top-left corner at (x, y) below and right of the rect's top-left corner.
        protected void PlaceChild(RectTransform child, float x, float y)
        {
            Rect r = rectTransform.rect, c = child.rect;
            child.anchoredPosition = new Vector2(r.xMin + x - c.xMin, r.yMax - y - c.yMax);
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;
        [SerializeField] private bool m_ChildControlWidth = true;
        [SerializeField] private bool m_ChildControlHeight = true;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }

        // Sizes the children on an axis (0 across, 1 down) when controlled: shared along the line, full across it.
        protected void Layout(int axis, bool vertical)
        {
            if (!(axis == 0 ? m_ChildControlWidth : m_ChildControlHeight)) return;
            float room = rectTransform.rect.size[axis];
            bool along = (axis == 1) == vertical;
            int n = rectChildren.Count;
            float size = along && n > 0 ? (room - m_Spacing * (n - 1)) / n : room;
            foreach (RectTransform c in rectChildren) c.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }

        protected void Place(bool vertical)
        {
            float pos = 0f;
            foreach (RectTransform c in rectChildren)
            {
                Vector2 size = c.rect.size;
                if (vertical) PlaceChild(c, 0f, pos); else PlaceChild(c, pos, 0f);
                pos += (vertical ? size.y : size.x) + m_Spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutHorizontal() => Layout(0, false);
        public override void SetLayoutVertical() { Layout(1, false); Place(false); }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutHorizontal() => Layout(0, true);
        public override void SetLayoutVertical() { Layout(1, true); Place(true); }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        private int Columns => Mathf.Max(1, Mathf.FloorToInt((rectTransform.rect.width + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));

        public override void SetLayoutHorizontal()
        {
            foreach (RectTransform c in rectChildren)
            {
                c.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_CellSize.x);
                c.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_CellSize.y);
            }
        }

        public override void SetLayoutVertical()
        {
            int columns = Columns;
            for (int i = 0; i < rectChildren.Count; i++)
                PlaceChild(rectChildren[i], i % columns * (m_CellSize.x + m_Spacing.x), i / columns * (m_CellSize.y + m_Spacing.y));
        }
    }

    public static class LayoutRebuilder
    {
        // Lays out the layout groups under the root, innermost first.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            foreach (LayoutGroup g in layoutRoot.GetComponentsInChildren<LayoutGroup>().Reverse()) g.Rebuild();
        }
    }
}
