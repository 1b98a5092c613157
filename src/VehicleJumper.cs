/*
 * Turns jump requests into wheel velocity changes for a one- or two-wheeled vehicle. Jump stores a
 * request, and FixedUpdate consumes it within _timeLeniency seconds. The request becomes a water
 * jump, a ground jump (delayed, and possibly staggered per wheel) or a double jump. While no
 * request is pending and MaintainsJump is on, extra force is added for a short time after the last
 * jump. The jump count resets when the vehicle lands on horizontal ground, and events report each
 * kind of jump.
 */
using System.Collections;
using UnityEngine;
using System;

[RequireComponent(typeof(VehicleStructure))]
public class VehicleJumper : MonoBehaviour 
{

	public float		_jumpImpulse = 10f;
	public float		_jumpDelay = .1f;
	public float		_goatJumpDelay = 0.2f;
	public	float		_jumpWaterImpulse = 5f;
	public	float		_waterJumpDelay = 0.3f;
	public  float		_surfaceWeight;
	public  float		_verticalWeight;
	public	float		_additionalImpulse;
	public	float		_additionalImpulseDuration;
	private	float		_lastJumpTime;
	private Vector3		_lastJumpDirection;
	public	float		_timeLeniency;
	private float		_lastJumpRequest;
	private float		_lastGroundContact;
	public	float		_doubleJumpRatio = 0.8f;
	public	bool		_canDoubleJump;
	public	bool		_additionalImpulseOnDouble = true;
	/// <summary>
	/// 0 before a jump, 1 after the ground jump and 2 after the double jump; only reset by landing.
	/// </summary>
	private	int 		_jumpCount;
	private bool		_lastGround;
	

	public event Action<int>	Jumped;
	public event Action		JumpedInWater;
	public event Action		JumpedOutWater;
	
	private VehicleStructure	_vehicleStructure;
	private	bool				_inputJump;
	private bool				_useDelay;
	private bool				_goRight;
	private bool				_maintainsJump;// Use this for initialization
	void Start () {
		_vehicleStructure = GetComponent<VehicleStructure> ();
	}
	
	void FixedUpdate () {
		if (_vehicleStructure.IsGround)
		{
			_lastGroundContact = Time.timeSinceLevelLoad;
		}
		
		// Resets only on the frame where horizontal ground contact begins, not on every grounded
		// frame.
		if (!_lastGround && _vehicleStructure.TouchHorizontalGround)
		{
			_jumpCount = 0;
		}

		_lastGround = _vehicleStructure.TouchHorizontalGround;
		Debugger.Inspect ("Touch horizontal Ground", _lastGround);

		if (_inputJump)
		{
			// Tests the wheel-1 zone flags as a bitmask, so being in either a Water or a Boost
			// zone selects the water jump.
			if(((int)_vehicleStructure._wheel1Contact.CurrentZonesType & ((int)LevelZone.ZoneType.Water | (int)LevelZone.ZoneType.Boost)) > 0)
			{
				JumpOnWater();
			}
			else if ((_vehicleStructure.IsGround || Time.timeSinceLevelLoad - _lastGroundContact < _timeLeniency) 
			         && _jumpCount == 0)
			{
				Vector3 normal = Vector3.zero;
				if (_vehicleStructure._wheel1Contact._isGrounded)
				{
					normal += _vehicleStructure._wheel1Contact.normalEasiestInLast;
				}
				if (_vehicleStructure.existWheel2 && _vehicleStructure._wheel2Contact._isGrounded)
				{
					normal += _vehicleStructure._wheel2Contact.normalEasiestInLast;
				}
				// If neither wheel is grounded, normal stays zero and Unity's Normalize leaves it
				// zero, so the direction becomes pure vertical.
				normal.Normalize();
				
				Vector3 jumpDirection = Vector3.zero;
				
				jumpDirection += normal * _surfaceWeight + Vector3.up * _verticalWeight;
				jumpDirection.Normalize();

				_lastJumpDirection = jumpDirection;
				_lastJumpTime = Time.timeSinceLevelLoad;

				StartCoroutine(DelayJump(jumpDirection));

				if (Jumped != null)
					Jumped(1);
				_inputJump = false;
				_jumpCount++;
			}
			else if (_canDoubleJump && _jumpCount == 1)
			{
				Vector3 jumpDirection = Vector3.up;
				
				jumpDirection.Normalize();
				
				_lastJumpDirection = jumpDirection;
				_lastJumpTime = Time.timeSinceLevelLoad;

				// A double jump goes straight up at once with no delay, for example 10 * 0.8 = 8
				// with the defaults.
				ApplyJump(_vehicleStructure._wheel1.rigidbody, _jumpImpulse * _doubleJumpRatio, _lastJumpDirection);
				if (_vehicleStructure.existWheel2)
					ApplyJump(_vehicleStructure._wheel2.rigidbody, _jumpImpulse * _doubleJumpRatio, _lastJumpDirection);
				
				if (Jumped != null)
					Jumped(2);
				_inputJump = false;
				_jumpCount++;
			}
		}
		else if (_maintainsJump && _additionalImpulseDuration > 0)
		{
			// Without a pending request, holding the jump adds force each physics step while time
			// since the jump is under _additionalImpulseDuration. Force = impulse / duration, so
			// about _additionalImpulse in total, for example 6 / 0.3 = 20 for 0.3 s.
			if (_jumpCount == 1 || _additionalImpulseOnDouble)
			{
				if (Time.timeSinceLevelLoad - _lastJumpTime < _additionalImpulseDuration)
				{
					_vehicleStructure._wheel1.rigidbody.AddForce(_lastJumpDirection * (_additionalImpulse / _additionalImpulseDuration),
					                                             ForceMode.Force);
					if (_vehicleStructure.existWheel2)
						_vehicleStructure._wheel2.rigidbody.AddForce(_lastJumpDirection * (_additionalImpulse / _additionalImpulseDuration),
						                                             ForceMode.Force);
				}
			}
		}

		// A request that no branch consumed expires after _timeLeniency seconds.
		if (_inputJump && Time.timeSinceLevelLoad - _lastJumpRequest > _timeLeniency)
		{
			_inputJump = false;
		}
	}

	IEnumerator DelayJump(Vector3 jumpDirection) 
	{
		yield return new WaitForSeconds (_jumpDelay);

		// The staggered jump needs both wheels grounded, so it never applies to a single-wheel
		// vehicle.
		if (_useDelay && _goatJumpDelay != 0 && _vehicleStructure._wheel1Contact._isGrounded && _vehicleStructure._wheel2Contact._isGrounded)
		{
			// The wheel that is ahead in the travel direction (larger x when going right) jumps
			// first. The other follows after _goatJumpDelay.
			if ((_goRight && _vehicleStructure._wheel1.transform.position.x > _vehicleStructure._wheel2.transform.position.x)
				||
			    (!_goRight && _vehicleStructure._wheel1.transform.position.x < _vehicleStructure._wheel2.transform.position.x))
			{
				ApplyJump(_vehicleStructure._wheel1.rigidbody, _jumpImpulse, jumpDirection);
				StartCoroutine(WaitForJump(_vehicleStructure._wheel2.rigidbody, jumpDirection));
			}
			else
			{
				ApplyJump(_vehicleStructure._wheel2.rigidbody, _jumpImpulse, jumpDirection);
				StartCoroutine(WaitForJump(_vehicleStructure._wheel1.rigidbody, jumpDirection));
			}
		}
		else
		{
			ApplyJump(_vehicleStructure._wheel1.rigidbody, _jumpImpulse, jumpDirection);
			if (_vehicleStructure.existWheel2)
				ApplyJump(_vehicleStructure._wheel2.rigidbody, _jumpImpulse, jumpDirection);
		}
	}

	public void JumpOnWater()
	{
		// _lastJumpTime is shared with ground jumps, so a water jump is refused within
		// _waterJumpDelay seconds of any jump.
		if (Time.timeSinceLevelLoad - _lastJumpTime > _waterJumpDelay)
		{
			Vector3 normal = Vector3.zero;
			if (_vehicleStructure._wheel1Contact._isGrounded)
			{
				normal += ClosestVector(Vector3.up, _vehicleStructure._wheel1Contact._contacts);
			}
			if (_vehicleStructure.existWheel2 && _vehicleStructure._wheel2Contact._isGrounded)
			{
				normal += ClosestVector(Vector3.up, _vehicleStructure._wheel2Contact._contacts);
			}
			normal.Normalize();
			
			Vector3 jumpDirection = Vector3.zero;
			
			jumpDirection += normal * _surfaceWeight + Vector3.up * _verticalWeight;
			jumpDirection.Normalize();
			
			_lastJumpTime = Time.timeSinceLevelLoad;
		
			float impulse = _jumpWaterImpulse;
			// Casts from the top of each wheel sphere down through its diameter against the Water
			// layer. A hit gives the full _jumpImpulse and raises JumpedOutWater; otherwise the
			// weaker water impulse is used.
			if (Physics.Raycast(_vehicleStructure._wheel1.transform.position + Vector3.up * (_vehicleStructure._wheel1.collider as SphereCollider).radius,
			                    Vector3.down, (_vehicleStructure._wheel1.collider as SphereCollider).radius * 2,
			                    1 << LayerMask.NameToLayer ("Water")) ||
			    (_vehicleStructure.existWheel2 && Physics.Raycast(_vehicleStructure._wheel2.transform.position + Vector3.up * (_vehicleStructure._wheel2.collider as SphereCollider).radius,
			                    Vector3.down, (_vehicleStructure._wheel2.collider as SphereCollider).radius * 2,
			                    1 << LayerMask.NameToLayer ("Water"))))
			{
				impulse = _jumpImpulse;
			}
			
			ApplyJump(_vehicleStructure._wheel1.rigidbody, impulse, jumpDirection);
			
			if (_vehicleStructure.existWheel2)
				ApplyJump(_vehicleStructure._wheel2.rigidbody, impulse, jumpDirection);

			// The event is chosen by comparing the impulse values, so when both settings are equal
			// JumpedOutWater is always raised.
			if (impulse == _jumpImpulse)
			{
				if (JumpedOutWater != null)
					JumpedOutWater();
			}
			else
			{
				if (JumpedInWater != null)
					JumpedInWater();
			}

			_inputJump = false;
			
		}
	}

	public void Jump (bool delay = false, bool goRight = true)
	{
		// Requests closer together than the leniency window plus 10 ms are ignored, so holding the
		// button does not queue repeats.
		if (Time.timeSinceLevelLoad - _lastJumpRequest > _timeLeniency + 0.01f)
		{
			_inputJump = true;
			_useDelay = delay;
			_goRight = goRight;
			_lastJumpRequest = Time.timeSinceLevelLoad;
		}
	}

	public void MaintainsJump (bool jump = true)
	{
		_maintainsJump = jump;
	}

	private void ApplyJump(Rigidbody wheel, float impulse, Vector3 direction)
	{
		// Replaces the vertical speed instead of adding to it, so falling does not weaken the
		// jump. For example, velocity (3, -5, 0) with direction up and impulse 10 becomes (3, 10,
		// 0).
		Vector3 velocity = wheel.rigidbody.velocity;
		velocity.y = 0;
		wheel.rigidbody.velocity = direction * impulse + velocity;
	}

	IEnumerator WaitForJump(Rigidbody wheel, Vector3 direction) {
		yield return new WaitForSeconds (_goatJumpDelay);
		ApplyJump (wheel, _jumpImpulse, direction);
	}

	Vector3 ClosestVector(Vector3 vectorRef, ContactPoint[] points)
	{
		Vector3 bestCandidate = Vector3.zero;
		// Starting below -1, the lowest possible dot of unit vectors, guarantees the first contact
		// is taken; an empty array returns zero.
		float bestDot = -2;
		
		foreach (ContactPoint contact in points)
		{
			float dotResult = Vector3.Dot(vectorRef, contact.normal);
			if (dotResult > bestDot)
			{
				bestCandidate = contact.normal;
				bestDot = dotResult;
			}
		}
		return bestCandidate;
	}
}
