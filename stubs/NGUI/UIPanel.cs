// Stand-in for NGUI's layout pieces (UIPanel, UIPanelAlpha, UIDraggablePanel, UICenterOnChild, UIRoot, UIAnchor, UIGrid): they move and scale transforms as NGUI would; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;
}

public class UIPanelAlpha : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;
    UIWidget[] mWidgets;
    float[] mAlphas;

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); Apply(); } }

    // Takes the widgets below and their alphas as the ones that alpha multiplies.
    public void Start()
    {
        mWidgets = GetComponentsInChildren<UIWidget>(true);
        mAlphas = new float[mWidgets.Length];
        for (int i = 0; i < mWidgets.Length; i++) mAlphas[i] = mWidgets[i].alpha;
        Apply();
    }

    void Apply()
    {
        if (mWidgets == null) { Start(); return; }
        for (int i = 0; i < mWidgets.Length; i++)
            if (mWidgets[i] != null) mWidgets[i].alpha = mAlphas[i] * mAlpha;
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    // Moves the contents and shifts the panel's clip the other way, so the view stays put.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector4 cr = panel.clipRange;
            cr.x -= relative.x;
            cr.y -= relative.y;
            panel.clipRange = cr;
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
    void OnEnable() { Recenter(); }

    // Moves the draggable panel above so that the child closest to the view's centre sits on it.
    public void Recenter()
    {
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag == null || transform.childCount == 0) return;
        UIPanel panel = drag.GetComponent<UIPanel>();
        Vector3 center = panel != null ? new Vector3(panel.clipRange.x, panel.clipRange.y, 0f) : -drag.transform.localPosition;
        Vector3 best = Vector3.zero;
        float bestDist = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf) continue;
            Vector3 p = NGUITools.PointIn(child, drag.transform, Vector3.zero);
            float dx = p.x - center.x, dy = p.y - center.y, d = dx * dx + dy * dy;
            if (d < bestDist) { bestDist = d; best = p; }
        }
        if (bestDist < float.MaxValue) drag.MoveRelative(new Vector3(center.x - best.x, center.y - best.y, 0f));
    }
}

public class UIRoot : MonoBehaviour
{
    public bool automatic = true;
    public int manualHeight = 720;

    public int activeHeight { get { return automatic ? Math.Max(2, Screen.height) : manualHeight; } }

    void Start() { Recalculate(); }

    // One unit of the root's children is one pixel of a screen activeHeight high (2 world units tall).
    public void Recalculate()
    {
        float s = 2f / activeHeight;
        transform.localScale = new Vector3(s, s, s);
    }
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Side side = Side.Center;

    void Start() { UpdatePosition(); }

    // Puts the object on its side of the screen, in the pixel units of the UIRoot it sits in.
    public void UpdatePosition()
    {
        float x = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? 0f
            : side == Side.BottomRight || side == Side.Right || side == Side.TopRight ? 1f : 0.5f;
        float y = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? 0f
            : side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 1f : 0.5f;
        float w = Screen.width, h = Screen.height;
        transform.localPosition = new Vector3((x - 0.5f) * w, (y - 0.5f) * h, transform.localPosition.z);
    }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool hideInactive = true;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (repositionNow) { repositionNow = false; Reposition(); }
    }

    // Lays the children out in cells, line after line.
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}
