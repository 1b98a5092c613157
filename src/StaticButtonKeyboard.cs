/*
 * Drives a pause menu of Resume, Quit and Restart buttons plus a books area, from keyboard or
 * pointer input. Every selection change goes through the pos setter, which locks book navigation
 * while a button is selected, tells each button whether it is hovered, fades a fog overlay and
 * tweens button alpha. Update turns directional input into the next selection and sends OnClick to
 * the selected button on Validate, while hover events set the same state, so pointer and keyboard
 * share one selection.
 */
using UnityEngine;

public class StaticButtonKeyboard : MonoBehaviour 
{
	public enum State
	{
		Resume,
		Quit,
		Books,
		Restart,
	}

	/// <summary>
	/// Starts on Books, so no button starts highlighted.
	/// </summary>
	State _pos = State.Books;
	State pos 
	{ 
		get 
		{ 
			return _pos;
		} 
		set
		{
			// Assigning the current value does nothing, so repeated hover or key events don't
			// restart the tweens.
			if (_pos != value)
			{
				State oldValue = _pos;
				_pos = value;

				// Lock the books
				KeyboardManager._lockBookNavigation = value != State.Books;
				
				// Update buttons
				_quitButton.SendMessage("OnHover", value == State.Quit, SendMessageOptions.RequireReceiver);
				_resumeButton.SendMessage("OnHover", value == State.Resume, SendMessageOptions.RequireReceiver);
				_restartButton.SendMessage("OnHover", value == State.Restart, SendMessageOptions.RequireReceiver);

				// Fog goes to 0.65 alpha whenever a button is selected and clears on Books;
				// ignoretimescale keeps these tweens running when Time.timeScale is zero.
				iTween.FadeTo(_fog, iTween.Hash("alpha",  value == State.Books ? 0f : 0.65f, "time", 0.2f, "ignoretimescale", true));

				// The previous button fades from 1 down to 0.7 and the new one from 0.7 up to 1,
				// over 0.2 s through the buttons' UpdateAlpha; moving from Quit to Resume runs one
				// of each.
				if (oldValue == State.Quit)
				{
					iTween.ValueTo(_quitButton, iTween.Hash("from", ALPHA_HOVER_ON, "to", ALPHA_HOVER_OFF, "time", 0.2f, "ignoretimescale", true, "onupdate", "UpdateAlpha"));
				}
				else if (oldValue == State.Restart)
				{
					iTween.ValueTo(_restartButton, iTween.Hash("from", ALPHA_HOVER_ON, "to", ALPHA_HOVER_OFF, "time", 0.2f, "ignoretimescale", true, "onupdate", "UpdateAlpha"));
				}
				else if (oldValue == State.Resume)
				{
					iTween.ValueTo(_resumeButton, iTween.Hash("from", ALPHA_HOVER_ON, "to", ALPHA_HOVER_OFF, "time", 0.2f, "ignoretimescale", true, "onupdate", "UpdateAlpha"));
				}
				
				if (value == State.Quit)
				{
					iTween.ValueTo(_quitButton, iTween.Hash("from", ALPHA_HOVER_OFF, "to", ALPHA_HOVER_ON, "time", 0.2f, "ignoretimescale", true, "onupdate", "UpdateAlpha"));
				}
				else if (value == State.Restart)
				{
					iTween.ValueTo(_restartButton, iTween.Hash("from", ALPHA_HOVER_OFF, "to", ALPHA_HOVER_ON, "time", 0.2f, "ignoretimescale", true, "onupdate", "UpdateAlpha"));
				}
				else if (value == State.Resume)
				{
					iTween.ValueTo(_resumeButton, iTween.Hash("from", ALPHA_HOVER_OFF, "to", ALPHA_HOVER_ON, "time", 0.2f, "ignoretimescale", true, "onupdate", "UpdateAlpha"));
				}
			}
		}
	}
	
	private const float 	ALPHA_HOVER_ON  = 1;
	private const float 	ALPHA_HOVER_OFF = 0.7f;
	
	public GameObject _resumeButton;
	public GameObject _quitButton;
	public GameObject _restartButton;
	public GameObject _booksPanel;
	public GameObject _fog;
		
	void Awake()
	{
		_resumeButton.GetComponent<UIEventListener>().onHover += HandleOnResumeHover;
		_quitButton.GetComponent<UIEventListener>().onHover += HandleOnQuitHover;
		_restartButton.GetComponent<UIEventListener>().onHover += HandleOnRestartHover;
		
		_resumeButton.GetComponent<UIEventListener>().onClick += HandleOnButtonClick;
		_quitButton.GetComponent<UIEventListener>().onClick += HandleOnButtonClick;
		_restartButton.GetComponent<UIEventListener>().onClick += HandleOnButtonClick;

		Book.OnBookOpen += HandleBookOnBookOpen;
	}
	
	void HandleBookOnBookOpen (Book book)
	{
		pos = State.Books;
	}
	
	void Start()
	{
		// Puts every button at the unhovered alpha so it matches the initial Books selection.
		_resumeButton.SendMessage("UpdateAlpha", ALPHA_HOVER_OFF, SendMessageOptions.RequireReceiver);
		_quitButton.SendMessage("UpdateAlpha", ALPHA_HOVER_OFF, SendMessageOptions.RequireReceiver);
		_restartButton.SendMessage("UpdateAlpha", ALPHA_HOVER_OFF, SendMessageOptions.RequireReceiver);
	}

	void Update () 
	{
		// No navigation while the confirmation popup is open or the resume button is missing or
		// hidden.
		if (ConfirmationPopup.instance.gameObject.activeSelf) 
		{
			return;
		}
		
		if (ResumeButton.instance == null || !ResumeButton.instance.gameObject.activeInHierarchy) 
		{
			return;
		}

		// From Books, up goes to Resume and down to Restart; Resume right goes to Quit; Quit left
		// or up goes to Resume; down from Resume or Quit, or up from Restart, returns to Books.
		// Only the branch for the state at frame start runs, though up and down together from
		// Books end on Restart.
		if (pos == State.Books)
		{
			if (MenuInputManager.Instance._upButtonDown)
			{
				pos = State.Resume;
			}
			if (MenuInputManager.Instance._downButtonDown)
			{
				pos = State.Restart;
			}
		}
		else if (pos == State.Quit)
		{
			if (MenuInputManager.Instance._leftButtonDown || MenuInputManager.Instance._upButtonDown)
			{
				pos = State.Resume;
			}
			if (MenuInputManager.Instance._downButtonDown)
			{
				pos = State.Books;
			}
		}
		else if (pos == State.Resume)
		{
			if (MenuInputManager.Instance._rightButtonDown)
			{
				pos = State.Quit;
			}
			if (MenuInputManager.Instance._downButtonDown)
			{
				pos = State.Books;
			}
		}
		else if (pos == State.Restart)
		{
			if (MenuInputManager.Instance._upButtonDown)
			{
				pos = State.Books;
			}
		}

		// Runs after navigation, so Validate acts on the selection made this frame; on Books it
		// does nothing.
		if (Input.GetButtonDown("Validate"))
		{
			if (pos == State.Resume)
			{
				_resumeButton.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
			}
			if (pos == State.Quit)
			{
				_quitButton.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
			}
			if (pos == State.Restart)
			{
				_restartButton.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
			}
		}

	}
	
	void HandleOnResumeHover (GameObject go, bool state)
	{
		if (state)
		{
			pos = State.Resume;
		}
		else if (pos== State.Resume)
		{
			pos = State.Books;
		}
	}
	
	void HandleOnQuitHover (GameObject go, bool state)
	{
		if (state)
		{
			pos = State.Quit;
		}
		else if (pos == State.Quit)
		{
			pos = State.Books;
		}
	}
	
	void HandleOnRestartHover (GameObject go, bool state)
	{
		if (state)
		{
			pos = State.Restart;
		}
		else if (pos == State.Restart)
		{
			pos = State.Books;
		}
	}
	
	/// <summary>
	/// Clears the lock and fog directly without changing pos, so the selection stays as it was.
	/// </summary>
	void HandleOnButtonClick (GameObject go)
	{
		KeyboardManager._lockBookNavigation = false;
		iTween.FadeTo(_fog, iTween.Hash("alpha", 0f, "time", 0.2f, "ignoretimescale", true));
	}
}
