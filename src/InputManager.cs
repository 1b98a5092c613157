/*
 * Turns touches, accelerometer tilt, on-screen gameplay buttons, swipes and keyboard axes into one
 * set of per-frame values: direction, balance, jump with its start and end edges, and reload.
 * Gameplay reads these through the Get methods. Update rebuilds them every frame in the Normal
 * game state and picks the source from the current input mode. GameplayButton and FingerGestures
 * events set flags that Update reads on a later frame. The single instance is found or created on
 * first use through Instance, and Start keeps it across scene loads.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{

    /// <summary>
    /// The mode picks the branch of Update that produces direction. Keyboard and Pad share the
    /// keyboard branch. Only HalfScreen, Buttons and Analog also read tilt as balance.
    /// </summary>
    public enum InputMode
    {
        HalfScreen,
        Buttons,
        Analog,
        Accelerometer,
        Keyboard,
        Pad,
    }

    /// <summary>
    /// Change it through CurrentMode so ModeChanged listeners hear about it. Awake writes the field
    /// directly, so the saved mode from Settings raises no event.
    /// </summary>
    private InputManager.InputMode _currentMode;
    /// <summary>
    /// The CurrentMode setter raises this only on a real change, and Start adds the Settings
    /// handler to it.
    /// </summary>
    public System.Action<InputManager.InputMode> ModeChanged;
    /// <summary>
    /// Direction, kept in -1..1 by the clamp in Update; negative is left.
    /// </summary>
    private float myInput;
    /// <summary>
    /// Time.time at which the current uninterrupted direction began. HalfScreen compares it with
    /// delayTouch.
    /// </summary>
    private float timeBeginInput;
    private float myBalance;
    /// <summary>
    /// The two edge flags are each true for a single frame.
    /// </summary>
    private bool myJump, myJumpDown, myJumpUp;
    private bool myReload;
    private Rect buttonReload, buttonLeft, buttonRight;
    private bool _buttonLeft, _buttonRight;
    public bool _fixedPad = false;
    public Vector2 _startPadPosition;
    /// <summary>
    /// Analog pad origin. Zero means no finger is anchored, so the next touch in the left area
    /// becomes the origin.
    /// </summary>
    private Vector2 _padPosition;
    public float _padSize;
    public Rect _jumpButton;
    public float buttonsTopOffset = 100f;
    public float buttonsWidthPourcents = 45f;

    //For swipe detection
    private bool _jumpOnSwipe = false, _jumpPress = false;
    public System.Action<bool> JumpOnSwipeChanged;
    public float _minSwipeVelocity = 500, _maxSwipeVelocity = 3000, _maxSwipeDuration = 0.5f;
    private bool _jumpSwipe = false;
    /// <summary>
    /// SwipeReceiver sets this together with _jumpSwipe. Update holds the jump until
    /// Time.timeSinceLevelLoad reaches it.
    /// </summary>
    private float _endSwipeTime = 0f;

    public bool _useAngleForDirection = false;
	public float _baseXGravity = 0f;
    public float maxAngleForBalance = 45;
    public float _minAngleForDirection = 10f;
    public float _maxAngleInfluence = 180f;

    public float delayTouch = 0.2f;
    /// <summary>
    /// Auto-repeat period, in real seconds, for the held-direction down flags.
    /// </summary>
    private float _sensitivityTimeDirection = 0.5f;
    public bool _leftButtonDown;
    public bool _rightButtonDown;
    public bool _leftButton;
    public bool _rightButton;
    public bool _downButtonDown;
    public bool _upButtonDown;
    public bool _downButton;
    public bool _upButton;
    /// <summary>
    /// All four directions share this, so a press in one direction also restarts the repeat timer
    /// of any other held direction.
    /// </summary>
    public float _lastDirectionDown;

    /// <summary>
    /// (-1, -1) marks "no finger". Update resets both considered positions to it every frame.
    /// </summary>
    public static readonly Vector2 NULL_POSITION = -Vector2.one;
    private Vector2 _consideredFinger1 = NULL_POSITION;
    private Vector2 _consideredFinger2 = NULL_POSITION;
    public InputManager.InputMode CurrentMode
    {
        get { return _currentMode; }
        // Assigning the current mode again changes nothing and raises no event.
        set
        {
            if (_currentMode != value)
            {
                _currentMode = value;
                if (ModeChanged != null)
                {
                    ModeChanged(_currentMode);
                }
            }
        }
    }
    public bool JumpOnSwipe
    {
        get { return _jumpOnSwipe; }
        set
        {
            if (_jumpOnSwipe != value)
            {
                _jumpOnSwipe = value;
                if (JumpOnSwipeChanged != null)
                {
                    JumpOnSwipeChanged(value);
                }
            }
        }
    }

    public Vector2 consideredFinger1
    {
        get { return _consideredFinger1; }
    }
    public Vector2 consideredFinger2
    {
        get { return _consideredFinger2; }
    }

    private static InputManager instance;
    public static InputManager Instance
    {
        // The first call searches the scene and, if no manager exists, creates a GameObject with
        // one. Later calls return the cached one.
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(InputManager)) as InputManager;
                if (instance == null)
                {
                    GameObject singleton = new GameObject("InputManager");
                    instance = singleton.AddComponent<InputManager>();
                }
            }
            return instance;
        }
    }


    void Awake()
    {
        _currentMode = Settings.instance._inputMode;
    }

    void Start()
    {
        // Keeps the manager's object alive across scene loads.
        DontDestroyOnLoad(Instance);
        ModeChanged += Settings.instance.OnInputModeChanged;

        // The touch areas: a left and a right button below the top band, which is the reload area.
        float buttonsWidth = Screen.width * buttonsWidthPourcents / 100f;
        // Touch positions are in pixels from the bottom-left corner. For example, a 1280x720
        // screen at 45% gives 576-pixel areas 620 high, with the right one starting at x 704. That
        // leaves a 128-pixel middle strip that belongs to no area below the top band.
        buttonLeft = new Rect(0f, 0f, buttonsWidth, Screen.height - buttonsTopOffset);
        buttonRight = new Rect(Screen.width - buttonsWidth, 0f, buttonsWidth, Screen.height - buttonsTopOffset);
        buttonReload = new Rect(0f, Screen.height - buttonsTopOffset, Screen.width, buttonsTopOffset);

        // These static events are removed again in OnDestroy, so they stop calling into a
        // destroyed manager.
        GameplayButton.LeftChanged += LeftReceiver;
        GameplayButton.RightChanged += RightReceiver;
        GameplayButton.JumpChanged += JumpReceiver;
        FingerGestures.OnFingerSwipe += SwipeReceiver;
    }

    void OnDestroy()
    {
        GameplayButton.LeftChanged -= LeftReceiver;
        GameplayButton.RightChanged -= RightReceiver;
        GameplayButton.JumpChanged -= JumpReceiver;
        FingerGestures.OnFingerSwipe -= SwipeReceiver;
    }

    void Update()
    {
		// Outside Normal nothing is recomputed, so the getters keep returning the last Normal
		// frame's values, including a held jump.
		if(GameStateManager.Instance.CurrentState != GameState.Normal)
		{
			return;
		}
		
        // The previous values feed the jump edges, HalfScreen rolling and the timeBeginInput
        // reset.
        bool previousJump = myJump;
        float previousInput = myInput;

        myInput = 0f;
        myBalance = 0f;
        myJump = false;
        myReload = false;
        _consideredFinger1 = NULL_POSITION;
        _consideredFinger2 = NULL_POSITION;

        //Accelerá
        if (_currentMode != InputMode.Keyboard
            && _currentMode != InputMode.Pad && _currentMode != InputMode.Accelerometer)
        {
            // With maxAngleForBalance 45 the divisor is 0.25. A reading 0.1 above _baseXGravity
            // gives -0.4, and 0.25 or more saturates at -1.
            myBalance = -Mathf.Clamp((Input.acceleration.x - _baseXGravity) / (maxAngleForBalance / 180f), -1f, 1f);
            
            Debugger.Inspect("Balance :", myBalance);
        }

        //Pour demiecran :
        switch (_currentMode)
        {
            case InputMode.HalfScreen:
                

                // Touches are handled in order. With one finger on each side, the second touch
                // sees the direction set by the first and turns it into a jump.
                foreach (Touch touch in Input.touches)
                {
                    if (buttonLeft.Contains(touch.position))
                    {
                        _consideredFinger1 = touch.position;
                        // Fingers on both sides mean a jump. Example: hold right for 0.5 s, then
                        // add a left finger; direction stays 1 and the player jumps while rolling.
                        // If both go down within delayTouch (0.2 s), the jump happens in place.
                        if (myInput > 0)
                        { //On saute
                            myJump = true;

                            // TO ALLOW ROLLING
                            if (previousInput != 0
                            && Time.time - timeBeginInput > delayTouch)
                            {
                                myInput = previousInput;
                            }
                            else
                            {
                                myInput = 0f;
                            }
                        }
                        else
                        {
                            myInput = -1;
                        }
                    }
                    else if (buttonRight.Contains(touch.position))
                    {
                        _consideredFinger2 = touch.position;
                        if (myInput < 0)
                        { //On saute
                            myJump = true;

                            // TO ALLOW ROLLING
                            if (previousInput != 0
                            && Time.time - timeBeginInput > delayTouch)
                            {
                                myInput = previousInput;
                            }
                            else
                            {
                                myInput = 0f;
                            }
                        }
                        else
                        {
                            myInput = 1;
                        }
                    }
                    else if (buttonReload.Contains(touch.position))
                    {
                        myReload = true;
                    }
                }
                break;

            case InputMode.Analog:

                // Example: _padSize 0.1 on a 1280-pixel-wide screen gives 128 pixels of travel. A
                // finger 64 pixels right of the origin gives 0.5, and 128 or more gives 1.
                Vector3 startPosition = _padPosition;
                // Cleared every frame and restored only while a finger stays in the left area, so
                // lifting the finger re-anchors the pad on the next touch.
                _padPosition = Vector3.zero;

                foreach (Touch touch in Input.touches)
                {

                    if (buttonLeft.Contains(touch.position))
                    {
                        if (startPosition != Vector3.zero)
                        {
                            _padPosition = startPosition;
                            myInput = Mathf.Clamp((touch.position.x - _padPosition.x) / (_padSize * Screen.width), -1, 1);
                            _consideredFinger2 = touch.position;
                            _consideredFinger1 = _padPosition;
                        }
                        else
                        {
                            _padPosition = touch.position;
                        }

                    }
                    else if (buttonReload.Contains(touch.position))
                    {
                        myReload = true;
                    }
                }

                if (_jumpPress)
                {
                    myJump = true;
                }
                break;

            case InputMode.Buttons:
                // Direction comes from the GameplayButton flags, not from touch positions. The
                // flags apply only while some touch exists, and left wins over right.
                foreach (Touch touch in Input.touches)
                {
                    if (_buttonLeft)
                    {
                        _consideredFinger1 = touch.position;
                        myInput = -1;
                    }
                    else if (_buttonRight)
                    {
                        _consideredFinger2 = touch.position;
                        myInput = 1;
                    }
                    else if (buttonReload.Contains(touch.position))
                    {
                        myReload = true;
                    }
                }
                if (_jumpPress)
                {
                    myJump = true;
                }
                break;

            case InputMode.Accelerometer:

                // Dead zone of _minAngleForDirection out of 180. With 10 the threshold is about
                // 0.056, and past it the value is rescaled and negated again: raw 0.5 becomes
                // -((0.5 - 0.056) / 0.944), about -0.47, and raw 1 becomes -1; inside it the
                // direction is 0.
                myInput = -Mathf.Clamp((Input.acceleration.x - _baseXGravity) / (maxAngleForBalance / 180f), -1f, 1f);
                if (myInput > _minAngleForDirection / 180)
                {
                    myInput = -((myInput - _minAngleForDirection / 180) / (1f - (_minAngleForDirection / 180f)));
                }
                else if (myInput < -_minAngleForDirection / 180)
                {
                    myInput = -((myInput + _minAngleForDirection / 180) / (1f - (_minAngleForDirection / 180f)));
                }
                else
                {
                    myInput = 0f;
                }

                foreach (Touch touch in Input.touches)
                {
                    if (buttonReload.Contains(touch.position))
                    {
                        myReload = true;
                    }
                }
                if (_jumpPress)
                {
                    myJump = true;
                }
                break;

            case InputMode.Keyboard:
            default:
                // In this branch myJump, myInput and myBalance still hold their reset values, so
                // the button and axes are read as they are.
                myJump = Input.GetButton("Jump") || myJump;
                if (myInput == 0f)
                {
                    myInput = Input.GetAxisRaw("Horizontal");
                }
                if (myBalance == 0f)
                {
                    // Triggers takes precedence. Vertical is used only when Triggers reads 0, and
                    // its sign flips while the direction is negative.
                    myBalance = Input.GetAxis("Triggers");
                }
                if (myBalance == 0f)
                {
                    myBalance = Input.GetAxis("Vertical");
                    if (myInput < 0f)
                    {
                        myBalance = -myBalance;
                    }
                }
                break;

        }

        // A swipe up holds the jump until its end time.
        if (_jumpSwipe)
        {
            myJump = true;
            // The frame that reaches the end time still jumps; the flag clears for the next frame.
            _jumpSwipe = Time.timeSinceLevelLoad < _endSwipeTime;
        }

        myInput = Mathf.Clamp(myInput, -1f, 1f);

        // Restarting on zero and on every sign change makes timeBeginInput mark the start of the
        // current uninterrupted direction.
        if ((myInput > 0f && previousInput <= 0f)
            || (myInput < 0f && previousInput >= 0f)
            || myInput == 0f)
        {
            timeBeginInput = Time.time;
        }

        Debugger.Inspect("Input :", myInput);
        myJumpDown = (myJump && !previousJump);
        myJumpUp = (!myJump && previousJump);

        // A down flag is set when the axis passes 0.1 and either it was not held last frame or 0.5
        // s of real time has passed since the last down. This gives one press, then a repeat every
        // 0.5 s. These flags read the keyboard axes in every mode.
        _leftButtonDown = ((!_leftButton || (_leftButton && Time.realtimeSinceStartup - _lastDirectionDown > _sensitivityTimeDirection)) && Input.GetAxisRaw("Horizontal") < -0.1f);
        _rightButtonDown = ((!_rightButton || (_rightButton && Time.realtimeSinceStartup - _lastDirectionDown > _sensitivityTimeDirection)) && Input.GetAxisRaw("Horizontal") > 0.1f);
        _leftButton = Input.GetAxisRaw("Horizontal") < -0.1f;
        _rightButton = Input.GetAxisRaw("Horizontal") > 0.1f;

        _downButtonDown = ((!_downButton || (_downButton && Time.realtimeSinceStartup - _lastDirectionDown > _sensitivityTimeDirection)) && Input.GetAxisRaw("Vertical") < -0.1f);
        _upButtonDown = ((!_upButton || (_upButton && Time.realtimeSinceStartup - _lastDirectionDown > _sensitivityTimeDirection)) && Input.GetAxisRaw("Vertical") > 0.1f);
        _downButton = Input.GetAxisRaw("Vertical") < -0.1f;
        _upButton = Input.GetAxisRaw("Vertical") > 0.1f;

        if (_leftButtonDown || _rightButtonDown || _downButtonDown || _upButtonDown)
        {
            _lastDirectionDown = Time.realtimeSinceStartup;
        }
    }

    void SwipeReceiver(int fingerIndex, Vector2 start, FingerGestures.SwipeDirection direction, float velocity)
    {
        // Swipes never jump in HalfScreen or while JumpOnSwipe is off. In Analog and Buttons a
        // swipe must start in the right area; in the other modes it can start anywhere.
        if (_jumpOnSwipe && _currentMode != InputMode.HalfScreen)
        {

            //Waouh over complicated. I'm proud of it ('.')
            bool jumpOnSwipeCondition = true;
            if (_currentMode == InputMode.Analog || _currentMode == InputMode.Buttons)
            {
                jumpOnSwipeCondition = buttonRight.Contains(start);
            }

            if (jumpOnSwipeCondition
                && direction == FingerGestures.SwipeDirection.Up
                && velocity > _minSwipeVelocity)
            {
                _jumpSwipe = true;
                // Hold time grows linearly with speed. With min 500, max 3000 and duration 0.5, a
                // 1750 swipe holds 0.25 s and a 3000 swipe holds 0.5 s. Faster swipes hold longer,
                // since the fraction is not clamped.
                _endSwipeTime = Time.timeSinceLevelLoad + (((velocity - _minSwipeVelocity) / (_maxSwipeVelocity - _minSwipeVelocity)) * _maxSwipeDuration);
            }
            Debugger.Inspect("SwipeVelocity", velocity);
        }
    }

    void LeftReceiver(bool on)
    {
        // Button flags are taken only in Buttons mode; other modes ignore these events.
        if (CurrentMode == InputMode.Buttons)
        {
            _buttonLeft = on;
        }
    }

    void RightReceiver(bool on)
    {
        if (CurrentMode == InputMode.Buttons)
        {
            _buttonRight = on;
        }
    }

    void JumpReceiver(bool on)
    {
        // Jump presses are ignored while swipes drive the jump, and in HalfScreen, where touching
        // both sides makes the jump.
        if (!_jumpOnSwipe && CurrentMode != InputMode.HalfScreen)
        {
            _jumpPress = on;
        }
    }

    public float GetDirection()
    {
        return myInput;
    }

    public float GetBalance()
    {
        return myBalance;
    }

    public bool GetJump()
    {
        return myJump;
    }

    /// <summary>
    /// True only on the first frame of a jump.
    /// </summary>
    public bool GetJumpDown()
    {
        return myJumpDown;
    }

    public bool GetJumpUp()
    {
        return myJumpUp;
    }

    public bool GetReload()
    {
        return myReload;
    }
}
