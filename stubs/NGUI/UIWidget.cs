// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture) and assets (UIFont, UIAtlas): they keep what is set on them and measure text roughly; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int depth;

    public float alpha { get { return color.a; } set { color.a = value; } }
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

    // Fraction of the size that lies left of / above the transform's origin.
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)pivot;
            return new Vector2((p % 3) * 0.5f, (p / 3) * 0.5f);
        }
    }

    public void MarkAsChanged() { }
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    // Rough metrics: one unit per line, half a unit per character (the transform's scale is the font size).
    const float CharWidth = 0.5f;

    [SerializeField] string mText = "";
    public UIFont font;
    public int lineWidth;
    public float labelHeight;
    public float dragOffset;

    public string text { get { return mText; } set { mText = value ?? ""; } }

    public override Vector2 relativeSize
    {
        get
        {
            float scale = Math.Max(Math.Abs(transform.localScale.x), 0.0001f);
            int perLine = lineWidth > 0 ? Math.Max(1, (int)(lineWidth / (scale * CharWidth))) : int.MaxValue;
            int lines = 0, widest = 0;
            foreach (string line in mText.Split('\n'))
            {
                int len = line.TrimEnd('\r').Length;
                lines += Math.Max(1, (len + perLine - 1) / perLine);
                widest = Math.Max(widest, Math.Min(len, perLine));
            }
            return new Vector2(widest * CharWidth, lines);
        }
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIFont : MonoBehaviour { }

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
    public List<string> spriteList = new List<string>();
    public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }
}
