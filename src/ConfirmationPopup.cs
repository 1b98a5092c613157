/*
 * A single popup that asks the player to confirm or cancel. AskConfirmation checks that the popup
 * is free and can be shown, then Init localizes the texts, stores the two callbacks, shows one or
 * two buttons and plays a scale-in tween. A button click or a Validate/Back press runs the
 * matching stored callback, then Close hides the popup and clears both callbacks. Update moves the
 * highlight between OK and Cancel using pos.
 */
using UnityEngine;

public class ConfirmationPopup : MonoBehaviour {
	
	public delegate void OnConfirmHandler();
	public delegate void OnCancelHandler();
	public enum Response {Done, AlreadyInUse, InactiveInHierarchy}

	public UILabel title;
	public UILabel content;
	public EventRaiserButton ok;
	public EventRaiserButton okCenter;
	public EventRaiserButton cancel;
	/// <summary>
	/// Awake sets this to the popup that woke last. The getter falls back to a scene search, and
	/// can return null after logging an error.
	/// </summary>
	private static ConfirmationPopup _instance;
	OnConfirmHandler onConfirm;
	OnCancelHandler onCancel;
	/// <summary>
	/// 0 means OK is highlighted and 1 means Cancel is highlighted. Init sets it back to 0 on every
	/// show.
	/// </summary>
	int pos = 0;
	
	public static ConfirmationPopup instance
	{
		get{
			if (_instance == null)
			{
				_instance = FindObjectOfType (typeof(ConfirmationPopup)) as ConfirmationPopup;
				if (_instance == null)
				{
					Debug.LogError("There is no Confirmation Popup on current scene");
				}
			}
			return _instance;
		}
	}
	
	void Awake()
	{			
		// Awake ends by hiding the popup, so it starts inactive and activeSelf later means a
		// request is on screen.
		if (_instance != null)
		{
			Debug.LogWarning("There is more than one confirmation popup on the current scene");
		}
		_instance = this;
		ok.OnClickEvent += HandleOKClick;
		okCenter.OnClickEvent += HandleOKClick;
		cancel.OnClickEvent += HandleCancelClick;
		gameObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		ok.OnClickEvent -= HandleOKClick;
		okCenter.OnClickEvent -= HandleOKClick;
		cancel.OnClickEvent -= HandleCancelClick;
	}
	
	public static Response AskConfirmation(string title, string content, OnConfirmHandler onConfirmHandler, OnCancelHandler onCancelHandler = null, bool oneButton = false)
	{
		// An open request keeps its callbacks; a second caller gets AlreadyInUse and its handlers
		// are never stored.
		if (instance.gameObject.activeSelf)
			return Response.AlreadyInUse;
		
		// Activating briefly is the only way to learn whether a parent is inactive; if one is, the
		// popup is switched off again, so later requests can still use it.
		instance.gameObject.SetActive(true);
		if (!instance.gameObject.activeInHierarchy)
		{
			instance.gameObject.SetActive(false);
			return Response.InactiveInHierarchy;
		}
		
		instance.gameObject.SetActive(false);
		
		instance.Init(title, content, onConfirmHandler, onCancelHandler, oneButton);
		return Response.Done;
	}
	
	public void Init(string title, string content, OnConfirmHandler onConfirmHandler, OnCancelHandler onCancelHandler, bool oneButton)
	{
		// title and content are localization keys, not display text; UILocalize turns each key
		// into the shown string.
		UILocalize titleLocalize = this.title.GetComponent<UILocalize>();
		titleLocalize.key = title;
		titleLocalize.Localize();
		
		UILocalize contentLocalize = this.content.GetComponent<UILocalize>();
		contentLocalize.key = content;
		contentLocalize.Localize();
		
		onConfirm = onConfirmHandler;
		onCancel = onCancelHandler;
		gameObject.SetActive(true);
		// With oneButton true only okCenter is visible; with false, ok and cancel are visible and
		// okCenter is hidden.
		okCenter.gameObject.SetActive(oneButton);
		ok.gameObject.SetActive(!oneButton);
		cancel.gameObject.SetActive(!oneButton);
		if (oneButton)
		{
			// Awake already subscribed every button, so each += here comes after a -= and a
			// button never holds its handler twice.
			ok.OnClickEvent -= HandleOKClick;
			okCenter.OnClickEvent -= HandleOKClick;
			okCenter.OnClickEvent += HandleOKClick;
			cancel.OnClickEvent -= HandleCancelClick;
		}
		else
		{
			ok.OnClickEvent -= HandleOKClick;
			ok.OnClickEvent += HandleOKClick;
			okCenter.OnClickEvent -= HandleOKClick;
			cancel.OnClickEvent -= HandleCancelClick;
			cancel.OnClickEvent += HandleCancelClick;
		}
		pos = 0;
		
		// The starting highlight is on OK, to match pos = 0.
		ok.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		cancel.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
		
		// ignoretimescale lets the tween play even when Time.timeScale is 0, as during a pause.
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.one*0.5f, "time", 0.7f, "easetype", iTween.EaseType.easeOutElastic, "ignoretimescale", true));
	}
	
	void Close()
	{
		gameObject.SetActive(false);
		onConfirm = null;
		onCancel = null;
	}
	
	/// <summary>
	/// The callback runs before Close, while the popup is still active. A callback that calls
	/// AskConfirmation therefore gets AlreadyInUse.
	/// </summary>
	void HandleOKClick ()
	{
		if (onConfirm != null)
		{
			onConfirm();
		}
		Close();
	}
	
	void HandleCancelClick ()
	{
		if (onCancel != null)
		{
			onCancel();
		}
		Close();
	}
	
	void Update ()
	{
		// Left moves the highlight to Cancel, when it is shown, and right moves it back to OK; each
		// press only acts from the opposite position.
		if (MenuInputManager.Instance._leftButtonDown && pos == 0 && cancel.gameObject.activeSelf)
		{
			pos = 1;
			ok.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
			cancel.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);

		}
		if (MenuInputManager.Instance._rightButtonDown && pos == 1)
		{
			pos = 0;
			ok.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			cancel.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
		}
		// Validate acts on whichever button pos highlights, and Back always cancels. In one-button
		// mode Cancel is inactive, so pos stays 0 and Validate confirms.
		if (Input.GetButtonDown("Validate"))
		{
			if (pos == 0)
				HandleOKClick();
			else
				HandleCancelClick();
		}
		else if (Input.GetButtonDown("Back"))
		{
			HandleCancelClick ();
		}
	}
}
