/*
 * Keeps the object active only while the current input mode is listed in availableForControls. It
 * checks at Awake and again on each ModeChanged, and it stays subscribed while hidden, so a later
 * mode change can show it again.
 */
using UnityEngine;

public class ControlDependantActiveState : MonoBehaviour {
	
	public InputManager.InputMode[] availableForControls;
	
	private void Awake()
	{
		InputManager.Instance.ModeChanged += OnControlChanged;
		OnControlChanged(InputManager.Instance.CurrentMode);
	}
	
	private void OnControlChanged (InputManager.InputMode mode)
	{
		bool available = false;
		// An empty array leaves available false, so the object is hidden in every mode.
		foreach(InputManager.InputMode inputMode in availableForControls)
		{
			if (inputMode == mode)
			{
				available = true;
			}
		}
		
		gameObject.SetActive(available);
	}
	
	private void OnDestroy()
	{
		InputManager.Instance.ModeChanged -= OnControlChanged;
	}
}
