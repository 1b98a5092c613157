/*
 * Switches the HUD between a pause button and a control button. ActivateControlMode shows the
 * control button with a slide-in and listens for a pause or a level completion. Either event
 * unsubscribes both handlers and restores the pause button.
 */
using UnityEngine;

public class HUDManager : MonoBehaviour {
	public GameObject _pauseButton;
	public GameObject _controlButton;

	private Transform _pauseButtonTransform;
	private Transform _controlButtonTransform;

	private static HUDManager _instance;
	/// <summary>
	/// Points at the most recently awakened HUDManager.
	/// </summary>
	public static HUDManager instance
	{
		get { return _instance; }
	}

	// Use this for initialization
	void Awake () 
	{
		_instance = this;
		_pauseButtonTransform = _pauseButton.transform;
		_controlButtonTransform = _controlButton.transform;
	}

	void Start()
	{
		SwitchToMode(true);
	}

	void OnDestroy()
	{
		GameStateManager.OnPause -= HandleGameStateManagerOnPause;
	}
	
	public void ActivateControlMode()
	{
		// Returning early when the button is already shown also keeps the handlers from being
		// subscribed twice.
		if(_controlButton.activeSelf) return;
		
		SwitchToMode(false);
		
		Vector3 buttonPosition = _controlButtonTransform.localPosition;
		buttonPosition.y = 0;
		_controlButtonTransform.localPosition = buttonPosition;
		
		// Slides from local y 150 down to 0 over one second, and ignores time scale so it runs
		// even with Time.timeScale at zero.
		iTween.MoveFrom(_controlButton, iTween.Hash("time", 1.0f, "y", 150.0f, "islocal", true, "ignoretimescale", true, "easetype", iTween.EaseType.linear, "oncomplete", "TweenAppearComplete"));
		
		GameStateManager.OnPause += HandleGameStateManagerOnPause;
		LevelsManager.Instance.LevelComplete += HandleLevelComplete;
	}

	void HandleGameStateManagerOnPause (PauseAccessType pauseAccessType)
	{
		BackToNormal();
	}

	void HandleLevelComplete (string chapter, string level)
	{
		BackToNormal();
	}

	void BackToNormal()
	{
		GameStateManager.OnPause -= HandleGameStateManagerOnPause;
		LevelsManager.Instance.LevelComplete -= HandleLevelComplete;
		SwitchToMode(true);
	}

	private void SwitchToMode(bool pauseButton)
	{
		_pauseButton.SetActive(pauseButton);
		_controlButton.SetActive(!pauseButton);
	}
}
