/*
 * Tracks the menu orientation and turns raw axis input into one-frame direction presses with
 * auto-repeat, for other code to read from the public flags. Update runs only while the pause GUI
 * is up. It first picks Portrait or Landscape from the device and the open book and passes it to
 * SetOrientation, which raises OnOrientationChanged only on a real change. It then samples the
 * Horizontal, Triggers and Vertical axes and updates the held and pressed flags. Instance finds or
 * creates the single component.
 */
using UnityEngine;

public class MenuInputManager : MonoBehaviour
{
	public delegate void OnOrientationChangedHandler(Orientation orientation);
	public static event OnOrientationChangedHandler OnOrientationChanged;

	public enum Orientation
	{
		Portrait,
		Landscape
	}
	public float angleForPortrait = 75f;
	private Orientation _orientation;
	public Orientation orientation
	{
		get {return _orientation;}
	}
	
	/// <summary>
	/// Set by a forced SetOrientation; while set, unforced calls that would switch orientation are
	/// ignored, and the next call asking for the current orientation clears it.
	/// </summary>
	private bool _lockDevice;
	
	// Inputs
	private float _sensitivityTimeDirection = 0.5f;
	/// <summary>
	/// Raw axis value that must be exceeded to count as a press, so a stick pushed to 0.5 registers
	/// nothing.
	/// </summary>
	private const float DIR_THRESHOLD = .7f;
	public bool _leftButtonDown;
	public bool _rightButtonDown;
	public bool _leftButton;
	public bool _rightButton;
	public bool _downButtonDown;
	public bool _upButtonDown;
	public bool _downButton;
	public bool _upButton;
	/// <summary>
	/// Real time of the last registered press in any direction; all four directions share it, so a
	/// press in one direction also postpones the repeat of another held one.
	/// </summary>
	public float _lastDirectionDown;

	#region singleton
	private static MenuInputManager instance;
	public static MenuInputManager Instance
	{
		get
		{
			if(instance == null)	// singleton
			{
				// Reuses a component already in the scene before creating a new object to host
				// one.
				instance = FindObjectOfType(typeof(MenuInputManager)) as MenuInputManager;
				if(instance == null)	//if no instance, create one
				{
					GameObject go = new GameObject("MenuInputManager");
					instance = go.AddComponent<MenuInputManager>();
				}
			}
			return instance;
		}
	}
	#endregion singleton

	void Start()
	{
		DontDestroyOnLoad(Instance);
	}

	void Update()
	{
		// Input is processed only while the GUIOnPause scene is loaded or the game is paused;
		// otherwise the flags keep their last values.
		if(Application.loadedLevelName != "GUIOnPause" && GameStateManager.Instance.CurrentState != GameState.Pause)
		{
			return;
		}

		// ORIENTATION
		bool portraitAllowed = Book.openedBook != null && Book.openedBook._chapter.chapter != "VALLEY" && Book.openedBook.currentIndex > 1 && !TutorialMenu.isTutorialActive;
		// When portrait is not allowed, Landscape is forced even if the device is held upright;
		// with portrait allowed, face-up, face-down or unknown device orientations leave the
		// orientation unchanged.
		if (Input.deviceOrientation == DeviceOrientation.Portrait && portraitAllowed)
		{
			SetOrientation(Orientation.Portrait);
		}
		else if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft ||
		        Input.deviceOrientation == DeviceOrientation.LandscapeRight || 
		        !portraitAllowed)
		{
			SetOrientation(Orientation.Landscape, !portraitAllowed);
		}

		// INPUTS
		bool buttonsLeft = Input.GetAxisRaw("Horizontal") < -DIR_THRESHOLD  || Input.GetAxisRaw("Triggers") < -DIR_THRESHOLD;
		bool buttonsRight = Input.GetAxisRaw("Horizontal") > DIR_THRESHOLD || Input.GetAxisRaw("Triggers") > DIR_THRESHOLD;
		bool buttonsUp = Input.GetAxisRaw("Vertical") > DIR_THRESHOLD;
		bool buttonsDown = Input.GetAxisRaw("Vertical") < -DIR_THRESHOLD;
		
		// A Down flag is true for one frame on a fresh press, then again whenever 0.5 s of real
		// time has passed since the last press while held: holding right from t=0 fires at 0, then
		// on the first frame after 0.5, then after 1.0.
		_leftButtonDown = (!_leftButton || (_leftButton && Time.realtimeSinceStartup - _lastDirectionDown > _sensitivityTimeDirection)) && buttonsLeft;
		_rightButtonDown = (!_rightButton || (_rightButton && Time.realtimeSinceStartup - _lastDirectionDown > _sensitivityTimeDirection)) && buttonsRight;
		_leftButton = buttonsLeft;
		_rightButton = buttonsRight;

		_downButtonDown = (!_downButton || (_downButton && Time.realtimeSinceStartup - _lastDirectionDown > _sensitivityTimeDirection)) && buttonsDown;
		_upButtonDown = (!_upButton || (_upButton && Time.realtimeSinceStartup - _lastDirectionDown > _sensitivityTimeDirection)) && buttonsUp;
		_downButton = buttonsDown;
		_upButton = buttonsUp;
		
		if(_leftButtonDown || _rightButtonDown || _downButtonDown || _upButtonDown)
		{
			_lastDirectionDown = Time.realtimeSinceStartup;
		}
	}

	public void SetOrientation(Orientation value, bool forceOrientation = false)
	{
		// Only a different orientation is applied, and only when unlocked or forced, so listeners
		// hear actual changes only.
		if(value != this._orientation && 
		   (!_lockDevice || forceOrientation))
		{
			this._orientation = value;
			
			if(OnOrientationChanged != null)
			{
				OnOrientationChanged(value);
			}

			if(forceOrientation)
			{
				_lockDevice = true;
			}
		}
		else if(value == this._orientation && _lockDevice)
		{
			_lockDevice = false;
		}
	}
}
