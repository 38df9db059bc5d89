// Stand-in for NGUI's NGUITools (activation, layers, lookups) and NGUIMath (bounds of widgets).
using UnityEngine;

public static class NGUITools
{
    // Activating an object whose children are all inactive activates them too, down the tree, as NGUI does.
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (state) Activate(go.transform); else go.SetActive(false);
    }

    private static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        foreach (Transform child in t) if (child.gameObject.activeSelf) return;
        foreach (Transform child in t) Activate(child);
    }

    public static void SetActiveSelf(GameObject go, bool state) { if (go != null) go.SetActive(state); }

    public static bool GetActive(GameObject go) => go != null && go.activeInHierarchy;

    // A box collider around the object's widgets, added if it has none, as NGUI's AddWidgetCollider.
    public static BoxCollider AddWidgetCollider(GameObject go, bool considerInactive)
    {
        if (go == null) return null;
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null) box = go.AddComponent<BoxCollider>();
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform, considerInactive, true);
        box.center = b.center;
        box.size = new Vector3(b.size.x, b.size.y, 0f);
        return box;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
    }

    // The component on the object or the nearest parent, active or not.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            if (t.GetComponent<T>() is T found) return found;
        return null;
    }
}

public static class NGUIMath
{
    public static Bounds CalculateRelativeWidgetBounds(Transform trans) => CalculateRelativeWidgetBounds(trans, trans, false, true);

    // The box around the widgets of content (and its children), in relativeTo's space; empty at the origin if none.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren)
    {
        WidgetBounds(relativeTo, content, considerInactive, considerChildren, out Bounds b);
        return b;
    }

    internal static bool WidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren, out Bounds b)
    {
        b = new Bounds(Vector3.zero, Vector3.zero);
        if (content == null) return false;
        UIWidget[] widgets = considerChildren ? content.GetComponentsInChildren<UIWidget>(considerInactive) : content.GetComponents<UIWidget>();
        bool any = false;
        foreach (UIWidget w in widgets)
        {
            if (!considerInactive && !w.enabled) continue;
            foreach (Vector3 corner in w.Corners(true))
            {
                Vector3 p = relativeTo != null ? relativeTo.InverseTransformPoint(corner) : corner;
                if (any) b.Encapsulate(p); else b = new Bounds(p, Vector3.zero);
                any = true;
            }
        }
        return any;
    }
}
