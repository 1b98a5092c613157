/*
 * Switches the menu input layout to portrait orientation when clicked.
 */
using UnityEngine;

public class PortraitButton : MonoBehaviour
{
    private void OnClick()
    {
        MenuInputManager.Instance.SetOrientation(MenuInputManager.Orientation.Portrait, true);
    }
}
