using UnityEngine;

public class JumpButton : MonoBehaviour
{
    UIButton _button;

    /// <summary>
    /// Hidden at start, like ControlButton.
    /// </summary>
    void Start()
    {
        gameObject.SetActive(false);
    }

    void OnClick()
    {
        // Switches between jumping on swipe and jumping with a button.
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

    void CheckMode(InputManager.InputMode mode)
    {
        // Hidden in HalfScreen mode.
        gameObject.SetActive(mode != InputManager.InputMode.HalfScreen);
    }
}
