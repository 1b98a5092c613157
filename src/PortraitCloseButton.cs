/*
 * Switches the menu input layout to landscape orientation when clicked.
 */
using UnityEngine;

public class PortraitCloseButton : MonoBehaviour
{
    private void OnClick()
    {
        MenuInputManager.Instance.SetOrientation(MenuInputManager.Orientation.Landscape, true);
    }
}
