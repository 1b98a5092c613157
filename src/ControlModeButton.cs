/*
 * Starts the checkbox checked when the saved input mode equals this button's mode, and on click
 * makes that mode the current one.
 */
using UnityEngine;

[RequireComponent (typeof (UICheckbox))]
public class ControlModeButton : MonoBehaviour {
	
	public InputManager.InputMode inputMode;
	public bool jumpOnSwipe;
	UICheckbox _checkbox;
	
	private void Start () 
	{
		_checkbox = GetComponent<UICheckbox>();
		_checkbox.startsChecked = Settings.instance._inputMode == inputMode;
		_checkbox.enabled = true;
	}
	
	void OnClick()
	{
		InputManager.Instance.CurrentMode = inputMode;
	}
}
