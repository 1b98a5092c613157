/*
 * Keeps its GameObject active only while the input manager's mode is listed in _modes. It checks
 * once at Start and again on every mode change.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputModeActivation : MonoBehaviour {
	public List<InputManager.InputMode> _modes=new List<InputManager.InputMode>();
	public bool _onJumpButton;
	public bool _onJumpSwipe;
	
	void Start () {
		InputManager.Instance.ModeChanged += CheckMode;
		CheckMode(InputManager.Instance.CurrentMode);
	}
	
	void CheckMode (InputManager.InputMode mode)
	{
		gameObject.SetActive(_modes.Contains(mode));
	}
}
