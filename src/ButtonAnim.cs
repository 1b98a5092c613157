/*
 * Copies the mouse hover and press scale and offset values into the required UIButtonScale and
 * UIButtonOffset once, at Awake. Changing these fields afterwards does not alter the button's
 * animation.
 */
using UnityEngine;

[RequireComponent(typeof(UIButtonOffset))]
[RequireComponent(typeof(UIButtonScale))]
public class ButtonAnim : MonoBehaviour
{
    public Vector3 mouseHoverScale = Vector3.one * 1.1f;
    public Vector3 mouseHoverOffset = Vector3.zero;
    public Vector3 mousePressScale = Vector3.one * 1.05f;
    public Vector3 mousePressOffset = new Vector3(2, -2);
    public Vector3 touchPressScale = Vector3.one * 1.2f;
    public Vector3 touchPressOffset = Vector3.zero;

    void Awake()
    {
        UIButtonScale scale = GetComponent<UIButtonScale>();
        UIButtonOffset offset = GetComponent<UIButtonOffset>();
        scale.hover = mouseHoverScale;
        offset.hover = mouseHoverOffset;
        scale.pressed = mousePressScale;
        offset.pressed = mousePressOffset;
    }
}
