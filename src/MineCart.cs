/*
 * Runs a one-time mine cart ride through three states: NeverUsed, InUse and AlreadyUsed. When a
 * collider enters the cart's trigger, the cart becomes InUse. It turns non-kinematic and locks the
 * vehicle controller, and Update spins both wheels and lets the jump input lift it. A non-trigger
 * collider entering _triggerEnd unlocks the controller, pushes it out and marks the cart
 * AlreadyUsed. Save and ResetSt store the state and reapply it through the setter.
 */
using UnityEngine;

public class MineCart : Triggerable {
    public enum State
    {
        NeverUsed,
        InUse,
        AlreadyUsed
    }

    public float _jumpForce = 10f;
    public float _wheelVelocity = -25f;

    /// <summary>
    /// Wheel bodies driven at _wheelVelocity while in use; their _isGrounded flags gate jumping and
    /// restore the body's ground spin cap.
    /// </summary>
    public ContactInformation _wheel1;
    public ContactInformation _wheel2;
    public Vector3 _escapeDirection = new Vector3(1f,1f,0f);
    public float _escapeForce = 100f;
    public float _maxAngularVelocityOnGround = 1f;
    public float _maxAngularVelocityOnAir = 0.01f;
    
    private Collider _colliderIn;
    private VehicleController controller;

    public TriggerTR _triggerEnd;
    
    private State _currentState;
    /// <summary>
    /// There is no getter; other code reads _currentState, and assigning here applies each state's
    /// physics and control settings.
    /// </summary>
    public State CurrentState
    {
        set
        {
            _currentState = value;
            switch (_currentState)
            {
                case State.NeverUsed:
                    // Before first use the cart stays kinematic, so physics does not move it.
                    rigidbody.isKinematic = true;
                    break;
                case State.InUse:
					rigidbody.SetMaxAngularVelocity(_maxAngularVelocityOnGround);
					// Unity's default cap of 7 rad/s would clamp the 25 rad/s wheel spin, so the
					// wheels get 100.
					_wheel1.rigidbody.SetMaxAngularVelocity(100f);
					_wheel2.rigidbody.SetMaxAngularVelocity(100f);

                    // The controller is kept for OnEnd; if it is null, controls are not locked
                    // here and no escape push happens later.
                    controller = VehicleStructure.Instance.controller;
                    if (controller != null)
                    {
                        controller.controlMode = VehicleController.ControlMode.Locked;
                    }
                    rigidbody.isKinematic = false;
                    break;
                case State.AlreadyUsed:
					// Stopping the wheels and relaxing the body cap to 2 lets the empty cart
					// settle; it stays non-kinematic.
					_wheel1.rigidbody.angularVelocity = Vector3.zero;
					_wheel2.rigidbody.angularVelocity = Vector3.zero;
					rigidbody.SetMaxAngularVelocity(2f);
                    break;
            }
        }
    }
    private State _stateSaved;

    void Awake()
    {
        subscribeOn = true;
        subscribeOff = false;
    }

	void Start () {
        rigidbody.SetMaxAngularVelocity(_maxAngularVelocityOnGround);
        // OnEnd receives every collider entering the end trigger and filters by state itself.
        _triggerEnd.listenersOn += OnEnd;
	}
	
	void Update () {
        if (_currentState == State.InUse)
        {
            if (InputManager.Instance.GetJumpDown())
            {
                Jump();
            }

            if (!rigidbody.isKinematic)
            {
                // Wheel spin is overwritten every frame, so the drive stays constant whatever the
                // contacts do.
                _wheel1.rigidbody.angularVelocity = Vector3.forward * _wheelVelocity;
                _wheel2.rigidbody.angularVelocity = Vector3.forward * _wheelVelocity;

                // Touching down with either wheel restores the ground cap that Jump lowered.
                if (_wheel1._isGrounded || _wheel2._isGrounded)
                {
                    rigidbody.SetMaxAngularVelocity(_maxAngularVelocityOnGround);
                }
            }
        }
	}

    private void Jump()
    {
        // Jumps only with a wheel on the ground. In the air the body's spin is capped near zero to
        // keep it from tipping; the wheels count as off the ground until a contact sets them
        // again, so Update keeps the air cap until touchdown. VelocityChange ignores mass.
        if (_wheel1._isGrounded || _wheel2._isGrounded)
        {
            _wheel1._isGrounded = false;
            _wheel2._isGrounded = false;
            rigidbody.SetMaxAngularVelocity(_maxAngularVelocityOnAir);
            rigidbody.AddForce( Vector3.up * _jumpForce,ForceMode.VelocityChange);
        }
    }

    protected override void OnTriggerOn(Collider collider)
    {
        // Only the first entry starts the ride; later entries pass straight to the base handler.
        if (_currentState == State.NeverUsed)
        {
            _colliderIn = collider;
            rigidbody.AddForce(Vector3.right * 1000f, ForceMode.Force);
            CurrentState = State.InUse;
        }
        base.OnTriggerOn(collider);
    }

    private void OnEnd(Collider collider)
    {
        // Trigger colliders entering the end zone are ignored, and only a ride in progress can
        // end.
        if (!collider.isTrigger && _currentState == State.InUse)
        {
            if (controller != null)
            {
                controller.controlMode = VehicleController.ControlMode.Normal;
                // The escape direction is in the cart's local frame: with the default (1,1,0) and
                // force 100 on an unrotated cart, the impulse is (100,100,0).
                controller.rigidbody.AddForce(transform.rotation * _escapeDirection * _escapeForce, ForceMode.Impulse);
            }
            CurrentState = State.AlreadyUsed;
        }
    }

    protected override void Save()
    {
        _stateSaved = _currentState;
        base.Save();
    }

    protected override void ResetSt()
    {
        // Going through the setter reapplies the saved state's physics and control settings, not
        // just the field.
        CurrentState = _stateSaved;
        base.ResetSt();
    }


}
