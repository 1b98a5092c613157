// Stand-in for NGUI's NGUITools helpers that the game calls (FindInParents, AddWidgetCollider).
using UnityEngine;

public static class NGUITools
{
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    // A box collider on go that covers the widgets on it and below it.
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null) box = go.AddComponent<BoxCollider>();
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
        {
            Vector2 size = w.relativeSize, off = w.pivotOffset;
            float left = -off.x * size.x, top = off.y * size.y;
            for (int c = 0; c < 4; c++)
            {
                Vector3 p = PointIn(w.transform, go.transform, new Vector3(left + (c & 1) * size.x, top - (c >> 1) * size.y, 0f));
                if (!any) { min = max = p; any = true; }
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
        }
        if (any)
        {
            box.center = (min + max) * 0.5f;
            box.size = new Vector3(max.x - min.x, max.y - min.y, 0f);
        }
        return box;
    }

    // A point given in t's local space, expressed in the local space of root (an ancestor of t, or t itself).
    public static Vector3 PointIn(Transform t, Transform root, Vector3 p)
    {
        for (; t != null && t != root; t = t.parent)
        {
            Vector3 s = t.localScale;
            p = t.localRotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + t.localPosition;
        }
        return p;
    }
}
