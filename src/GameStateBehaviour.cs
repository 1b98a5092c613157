/*
 * Shows or hides its GameObject according to GameStateManager's pause and cinematic events.
 * ActiveWhenGamePaused objects appear on pause and hide on unpause, and the other type does the
 * opposite. Start sets the initial visibility, except in the GUIOnPause scene or when
 * onlyOnPauseButton is set.
 */
using UnityEngine;

public class GameStateBehaviour : MonoBehaviour {

	public Type type;

	public bool onlyOnPauseButton;
	public bool disableOnCinematic;
    
	void Awake()
	{
		GameStateManager.OnPause += HandleOnPause;
		GameStateManager.OnUnPause += HandleOnUnPause;
        if (disableOnCinematic)
            GameStateManager.OnCinematic += OnCinematic;
	}
    
	void Start()
	{
		if(Application.loadedLevelName != "GUIOnPause" && !onlyOnPauseButton)
		{
			if(type == Type.ActiveWhenGamePaused)
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
			}
		}
	}

	void OnDestroy()
	{
		GameStateManager.OnPause -= HandleOnPause;
		GameStateManager.OnUnPause -= HandleOnUnPause;
        GameStateManager.OnCinematic -= OnCinematic;
	}

	void HandleOnPause (PauseAccessType pauseAccessType)
	{
		// An onlyOnPauseButton object appears only for pauses from the pause button. Any other
		// pause hides it, and every ActiveWhenGameUnPaused object hides on any pause.
		if(type == Type.ActiveWhenGamePaused && (!onlyOnPauseButton || pauseAccessType == PauseAccessType.PauseButton))
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	void HandleOnUnPause (bool loadingLevel)
	{
		if(type == Type.ActiveWhenGamePaused)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}

    void OnCinematic(bool cine)
    {
        // Cinematic visibility ignores type: the object hides during a cinematic and shows after
        // it.
        gameObject.SetActive(!cine);
    }

	public enum Type
	{
		ActiveWhenGamePaused, 
		ActiveWhenGameUnPaused
	}
}
