// Stand-in for NGUI's UIGrid (places its children in cells of a fixed size, row by row or column by column, from the
// top-left) and UITable (places its children in columns and rows sized by the children's widgets).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;

    protected virtual void Start() => Reposition();

    public virtual void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (hideInactive && !child.gameObject.activeSelf) continue;
            int along = maxPerLine > 0 ? i % maxPerLine : i, across = maxPerLine > 0 ? i / maxPerLine : 0;
            float x = arrangement == Arrangement.Horizontal ? along * cellWidth : across * cellWidth;
            float y = arrangement == Arrangement.Horizontal ? across * cellHeight : along * cellHeight;
            child.localPosition = new Vector3(x, -y, child.localPosition.z);
            i++;
        }
    }
}

public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding;
    public bool hideInactive = true;

    protected virtual void Start() => Reposition();

    // Each column is as wide as its widest child, each row as tall as its tallest; a child's widgets start at the
    // top-left of its cell, inside the padding. Zero columns put every child in one row.
    public virtual void Reposition()
    {
        var cells = new List<(Transform t, Bounds b)>();
        foreach (Transform child in transform)
            if (!hideInactive || child.gameObject.activeSelf)
                cells.Add((child, NGUIMath.CalculateRelativeWidgetBounds(child, child, !hideInactive, true)));
        int cols = columns > 0 ? columns : Mathf.Max(1, cells.Count);
        var widths = new float[cols];
        var heights = new float[(cells.Count + cols - 1) / cols];
        for (int i = 0; i < cells.Count; i++)
        {
            widths[i % cols] = Mathf.Max(widths[i % cols], cells[i].b.size.x);
            heights[i / cols] = Mathf.Max(heights[i / cols], cells[i].b.size.y);
        }
        float x = 0f, y = 0f;
        for (int i = 0; i < cells.Count; i++)
        {
            if (i % cols == 0) { x = 0f; if (i > 0) y += heights[i / cols - 1] + 2f * padding.y; }
            (Transform t, Bounds b) = cells[i];
            t.localPosition = new Vector3(x + padding.x - b.min.x, -(y + padding.y) - b.max.y, t.localPosition.z);
            x += widths[i % cols] + 2f * padding.x;
        }
    }
}
