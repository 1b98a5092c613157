/*
 * Advances the input mode on each click, cycling through integer values 0 to 3 and wrapping back
 * to 0. The object deactivates itself at Start.
 */
using UnityEngine;

public class ControlButton : MonoBehaviour
{
    UIButton _button;

    void Start() 
    {
        gameObject.SetActive(false);
    }

    void OnClick()
    {
        // Example: value 3 becomes (3+1)%4 = 0. No value outside 0 to 3 is ever produced.
        InputManager.Instance.CurrentMode = (InputManager.InputMode)(((int)InputManager.Instance.CurrentMode + 1) % 4);
    }

    /// <summary>
    /// Sets a controller sprite on the first child UISprite for each of the four modes. Any other
    /// value leaves the sprite unchanged.
    /// </summary>
    void SetButtonSprite(InputManager.InputMode mode)
    {
        switch (mode)
        {
            case InputManager.InputMode.HalfScreen:
                GetComponentInChildren<UISprite>().spriteName = "Controller_HalfScreen";
                break;
            case InputManager.InputMode.Buttons:
                GetComponentInChildren<UISprite>().spriteName = "Controller_Buttons";
                break;
            case InputManager.InputMode.Analog:
                GetComponentInChildren<UISprite>().spriteName = "Controller_Analog";
                break;
            case InputManager.InputMode.Accelerometer:
                GetComponentInChildren<UISprite>().spriteName = "Controller_Accelerometer";
                break;
        }
    }
}
