/*
 * Each physics step reads direction, balance and jump input from InputManager and passes it to the
 * VehicleMotor, VehicleBalance and VehicleJumper components on the same object. Inverse mode
 * negates the direction, and Locked mode skips the whole step. A left or right intent is only
 * reported once a direction of one sign has been held longer than the agreement delay. Jump is
 * edge-detected, so a press triggers one jump and holding keeps it maintained until release. Start
 * must run before controlMode is set, because the setter uses the components Start fetches.
 */
#region using

using UnityEngine;

#endregion

[RequireComponent(typeof(VehicleBalance))]
[RequireComponent(typeof(VehicleJumper))]
[RequireComponent(typeof(VehicleMotor))]
public class VehicleController : MonoBehaviour
{
    #region Enums

    public enum ControlMode
    {
        /// <summary>
        /// Standard mode.
        /// </summary>
        Normal,

        /// <summary>
        /// The controls behave inverted, pressing on A behaves like right direction.
        /// </summary>
        Inverse,

        /// <summary>
        /// The vehicle can't be controlled.
        /// </summary>
        Locked
    }

    #endregion

    #region Private variables

    private VehicleMotor _motor;
    private VehicleJumper _jumper;
    private VehicleBalance _balance;

    /// <summary>
    /// Seconds a nonzero direction must keep the same sign before WantToGoLeft or WantToGoRight
    /// becomes true.
    /// </summary>
    public float _directionAgrementDelay;

    private float _lastDirection;
    private bool _wantToGoLeft = false;
    private bool _wantToGoRight = false;
    private ControlMode _controlMode;

    /// <summary>
    /// Infinity while no direction is held, so the elapsed time becomes negative infinity and the
    /// delay test fails.
    /// </summary>
    private float _directionTimer = Mathf.Infinity;
    private bool _lastJump;

    #endregion

    #region Getters and Setters

    public bool WantToGoLeft
    {
        get
        {
            return _wantToGoLeft;
        }
        set
        {
            // Setting true clears the opposite flag, so at most one is true; setting false leaves
            // the other untouched.
            _wantToGoLeft = value;
            if (value)
                _wantToGoRight = false;
        }
    }
    public bool WantToGoRight
    {
        get
        {
            return _wantToGoRight;
        }
        set
        {
            _wantToGoRight = value;
            if (value)
                _wantToGoLeft = false;
        }
    }

    /// <summary>
    /// Write-only: resets direction, releases any maintained jump and zeroes balance input, so no
    /// input carries over into the new mode.
    /// </summary>
    public ControlMode controlMode
    {
        set
        {
            _controlMode = value;
			_lastDirection = 0;
			_motor._movingDirection = _lastDirection;

			_jumper.MaintainsJump(false);
			
			_balance._balanceInput = 0;
        }
    }

    #endregion

    #region Monobehavior methods

    void Start()
    {
        _motor = GetComponent<VehicleMotor>();
        _jumper = GetComponent<VehicleJumper>();
        _balance = GetComponent<VehicleBalance>();
    }

    void FixedUpdate()
    {
        if (_controlMode != ControlMode.Locked)
        {
            float currentDirection = InputManager.Instance.GetDirection();
            if (_controlMode == ControlMode.Inverse)
                currentDirection = -currentDirection;

            _motor._movingDirection = currentDirection;

            // The product is zero or negative when the sign flips or either value is zero, which
            // restarts the timer. Example: last 0.5, current -0.3 gives -0.15, so the timer
            // restarts; last 0.5, current 0.8 gives 0.4, so it keeps running.
            if (_lastDirection * currentDirection <= 0)
            {
                if (currentDirection == 0)
                {
                    _directionTimer = Mathf.Infinity;
                }
                else
                {
                    _directionTimer = Time.timeSinceLevelLoad;
                }
            }
            // Example: with a delay of 0.2, pressing at t=3.0 sets the timer to 3.0; at 3.1 the
            // flag is false, at 3.25 it is true.
            WantToGoLeft = currentDirection < 0 && Time.timeSinceLevelLoad - _directionTimer > _directionAgrementDelay;
            WantToGoRight = currentDirection > 0 && Time.timeSinceLevelLoad - _directionTimer > _directionAgrementDelay;
            _lastDirection = currentDirection;

            _balance._balanceInput = InputManager.Instance.GetBalance();

            if (InputManager.Instance.GetJump() && !_lastJump)
            {
                // Fires only on the press edge; the first argument says whether a side is
                // intended, the second whether it is right.
                _jumper.Jump(WantToGoLeft || WantToGoRight, WantToGoRight);
            }
            if (InputManager.Instance.GetJump())
            {
                _jumper.MaintainsJump(true);
            }
            if (_lastJump && !InputManager.Instance.GetJump())
            {
                _jumper.MaintainsJump(false);
            }
            // Stored after all checks so the next step can compare against this step's press
            // state.
            _lastJump = InputManager.Instance.GetJump();
        }
    }

    #endregion
}
