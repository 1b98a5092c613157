/*
 * Turns presses on the left, right and jump buttons into static events that carry the pressed
 * state, and shows that state by tinting and scaling colorTarget. A touch dragged from one
 * gameplay button onto another hands the press over. The buttons hide and show with the pause
 * button state; showing starts a one-second 0-to-1 tween that calls UpdateAlpha.
 */
using UnityEngine;

public class GameplayButton : MonoBehaviour
{
    public enum Type
    {
        Left,
        Right,
        Jump
    }
    public Type type;
    public UIWidget colorTarget;

    public static readonly Color COLOR_PRESSED = Color.white;
    public static readonly Color COLOR_UNPRESSED = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    public static readonly float SCALE_PRESSED = 1.1f;
    public static readonly float SCALE_UNPRESSED = 1f;

    public static event System.Action<bool> LeftChanged;
    public static event System.Action<bool> RightChanged;
    public static event System.Action<bool> JumpChanged;

    Transform _colorTargetTransform;
    bool _pressed = false;
    /// <summary>
    /// The button that currently holds the press of a touch begun on this one. It is set at
    /// press-down and moved by OnDrag.
    /// </summary>
    GameplayButton _current;
    Vector3 _origScale;

    void Awake()
    {
        _colorTargetTransform = colorTarget.transform;
        _origScale = _colorTargetTransform.localScale;

        TriggerablePauseButton.OnChangeState += HandleTriggerablePauseButtonOnChangeState;
    }

    void OnDestroy()
    {
        TriggerablePauseButton.OnChangeState -= HandleTriggerablePauseButtonOnChangeState;
    }

    void HandleTriggerablePauseButtonOnChangeState(bool show)
    {
        gameObject.SetActive(show);
        if (show)
        {
            iTween.ValueTo(colorTarget.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate", "UpdateAlpha", "time", 1f));
        }
    }

    /// <summary>
    /// The release goes to _current rather than to this button, because a drag may have moved the
    /// press onto another button.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            _current = this;
        }
        _current.SetPressed(isDown);
    }

    /// <summary>
    /// Ignores repeats of the current state, so each event fires only once per real change.
    /// </summary>
    void SetPressed(bool enable)
    {
        if (_pressed != enable)
        {
            switch (type)
            {
                case Type.Left:
                    if (LeftChanged != null)
                    {
                        LeftChanged(enable);
                    }
                    break;
                case Type.Right:
                    if (RightChanged != null)
                    {
                        RightChanged(enable);
                    }
                    break;
                case Type.Jump:
                    if (JumpChanged != null)
                    {
                        JumpChanged(enable);
                    }
                    break;
            }

            if (colorTarget != null)
            {
                colorTarget.color = enable ? COLOR_PRESSED : COLOR_UNPRESSED;
                // Scales from the size saved at Awake, so repeated presses never compound.
                // Example: an original scale of 2 gives 2.2 when pressed and 2 when released.
                _colorTargetTransform.localScale = _origScale * (enable ? SCALE_PRESSED : SCALE_UNPRESSED);
            }
            _pressed = enable;
        }
    }

    void OnDrag(Vector2 delta)
    {
        // The object now under this touch. Dragging onto a non-gameplay object leaves the press
        // where it is.
        GameObject go = UICamera.currentTouch.current;
        if (go != null)
        {
            GameplayButton button = go.GetComponent<GameplayButton>();
            if (button != null && button != _current)
            {
                button.SetPressed(true);
                _current.SetPressed(false);

                _current = button;
            }
        }
    }
}
