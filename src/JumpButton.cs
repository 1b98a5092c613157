/*
 * Flips InputManager's jump-on-swipe setting on click. The sprite changes only through the
 * JumpOnSwipeChanged callback, not in OnClick.
 */
using UnityEngine;

public class JumpButton : MonoBehaviour
{
    UIButton _button;

    /// <summary>
    /// Hidden at start, like ControlButton; shown again by a change to a mode other than HalfScreen.
    /// </summary>
    void Start()
    {
        InputManager.Instance.ModeChanged += CheckMode;
        InputManager.Instance.JumpOnSwipeChanged += SetButtonSprite;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes both handlers from the long-lived InputManager instance, so it stops calling into
    /// this destroyed object.
    /// </summary>
    void OnDestroy()
    {
        InputManager.Instance.ModeChanged -= CheckMode;
        InputManager.Instance.JumpOnSwipeChanged -= SetButtonSprite;
    }

    void OnClick()
    {
        InputManager.Instance.JumpOnSwipe = !InputManager.Instance.JumpOnSwipe;
    }

    void SetButtonSprite(bool jumpOnSwipe)
    {
        if (jumpOnSwipe)
        {
            GetComponentInChildren<UISprite>().spriteName = "Controller_JumpSwipe";
        }
        else
        {
            GetComponentInChildren<UISprite>().spriteName = "Controller_JumpButton";
        }
    }

    /// <summary>
    /// Follows every mode report: hidden in HalfScreen and shown in each other mode.
    /// </summary>
    void CheckMode(InputManager.InputMode mode)
    {
        gameObject.SetActive(mode != InputManager.InputMode.HalfScreen);
    }
}
