using System;
using UnityEngine;
using AnimationOrTween;

/// <summary>
/// Quality selection checkbox. When clicked, it becomes checked and applies its quality level.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Checkbox")]
public class MyCheckbox : MonoBehaviour
{
	public static MyCheckbox current;
	public QualityManager.Quality quality;

	/// <summary>
	/// What sprite or panel will become activated when the checkbox is set to 'true'
	/// </summary>

	public UISprite checkSprite;

	/// <summary>
	/// What animation will be used to activate or deactivate the checkmark (optional)
	/// </summary>

	public Animation checkAnimation;
	
	/// <summary>
	/// If non-null, this specified transform will be searched for the checkboxes to become 'unchecked'.
	/// If null, the checkbox's parent will be used as a root for the search
	/// </summary>

	public Transform radioButtonRoot;

	/// <summary>
	/// Whether the checkbox can be force-reset by the user clicking on it when it's checked
	/// </summary>

	public bool optionCanBeNone = false;

	/// <summary>
	/// Object to notify when something gets clicked
	/// </summary>

	public GameObject eventReceiver;

	/// <summary>
	/// Function to call on the event receiver when the checkbox gets activated.
	/// </summary>

	public string functionName = "OnActivate";

	/// <summary>
	/// Whether the 'checked' state is enabled at start.
	/// </summary>

	public bool startsChecked = true;

	/// <summary>
	/// The scale of the checkbox when the box is checked
	/// </summary>

	public float scaleWhenChecked = 1f;

	public delegate void OnStateChange (bool state);
	public OnStateChange onStateChange;

	// Whether the checkbox is checked or not.
	bool mChecked = true;

	/// <summary>
	/// Determine or set the state.
	/// </summary>

	public bool isChecked
	{
		get
		{
			return mChecked;
		}
		set
		{
			// In a radio group, unchecking through this setter is ignored unless optionCanBeNone
			// is set or Start has not run yet.
			if (radioButtonRoot == null || value || optionCanBeNone || !mStarted)
				Set(value);
		}
	}

	[SerializeField][HideInInspector] bool option = false;

	// Used to ensure that the checkbox is actually in its initial state and all listeners are notified.
	bool mStarted = false;
	Transform mTrans;

	void Awake()
	{
		mTrans = transform;
		// The starting state follows the current quality setting and overrides the inspector
		// value.
		startsChecked = QualityManager.instance.quality == quality;

		if (checkSprite != null) checkSprite.alpha = startsChecked ? 1f : 0f;

		// Automated setup for legacy functionality
		if (option)
		{
			option = false;
			if (radioButtonRoot == null) radioButtonRoot = mTrans.parent;
		}
		// Each box listens to quality changes so the whole group's checkmarks match the active
		// quality.
		QualityManager.OnQualityChanged += OnQualityChanged;
	}

	/// <summary>
	/// Ensure that we're properly setup to receive the event.
	/// </summary>
	void Start ()
	{
		if (eventReceiver == null)
			eventReceiver = gameObject;

		// The stored state starts as the opposite of startsChecked. Setting the real starting
		// state afterwards therefore counts as a change and goes through the notify path.
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	private void OnClick()
	{
		isChecked = true;
		QualityManager.instance.quality = quality;
	}

	private void OnDestroy()
	{
		QualityManager.OnQualityChanged -= OnQualityChanged;
	}

	private void OnQualityChanged(QualityManager.Quality nextQuality)
	{
		// Snaps the checkmark with no tween when any box changes the quality.
		if(checkSprite != null) checkSprite.alpha = nextQuality == quality ? 1f : 0f;
	}

	private void ConfirmChange()
	{
		ConfirmationPopup.AskConfirmation("Change_Quality_Confirm_Title", "ChangeChapterPopupContent", OnValidateChange);
	}

	private void OnValidateChange()
	{
		// Subscribes before Close, so the handler is in place even if Close raises the event at
		// once.
		Book.OnBookClosed += HandleBookOnBookClosed;
		Book.openedBook.Close(true);
	}

	private void HandleBookOnBookClosed(Book book)
	{
		// Unsubscribes first so one close triggers only one reload. The current level then reloads
		// with this quality.
		Book.OnBookClosed -= HandleBookOnBookClosed;
		if(enabled) isChecked = !isChecked;
		LevelLoader.LevelToLoad(Application.loadedLevelName, false, true, quality);
	}

	/// <summary>
	/// Set the checkbox state, optionally notifying the rest of the world of the change.
	/// </summary>
	void Set (bool state)
	{
		// This logic prevents an infinite loop when changing values
		if (mStarted)
		{
			// Save the state
			if (mChecked != state)
			{
				// Unchecks the other boxes sharing the same root, including inactive ones, so only
				// one stays checked.
				if (radioButtonRoot != null && state)
				{
					MyCheckbox[] cbs = radioButtonRoot.GetComponentsInChildren<MyCheckbox>(true);
					
					for (int i = 0, imax = cbs.Length; i < imax; ++i)
					{
						MyCheckbox cb = cbs[i];
						if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
					}
				}
				mChecked = state;
			
				// Enable the checkmark
				if (checkSprite != null)
				{
					// Only the alpha changes, over 0.2 s. The sprite keeps its tint.
					Color colorCheck = checkSprite.color;
					colorCheck.a = mChecked ? 1f : 0f;
					TweenColor.Begin(checkSprite.gameObject, .2f, colorCheck);
				}
				transform.localScale = Vector3.one * (mChecked ? scaleWhenChecked : 1f);
				// Notify the listeners
				if (onStateChange != null) onStateChange(mChecked);
				if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				{
					// Set before the message so the receiver can tell which box sent it.
					current = this;
					eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
				}
				
				// Play the checkmark animation
				if (checkAnimation != null)
				{
					ActiveAnimation.Play(checkAnimation, state ? Direction.Forward : Direction.Reverse);
				}
			}
		}
		else
		{
			// Before Start nobody is notified. The state and visuals are just applied.
			mChecked = state;
			startsChecked = state;
			
			// Enable the checkmark
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;

			transform.localScale = Vector3.one * (state ? scaleWhenChecked : 1f);
		}
	}
}
