/*
 * Combines a vehicle's one or two wheels into a single body-level view: it listens to each wheel's
 * ContactInformation and to the optional VehicleJumper and VehicleDeath components, then re-raises
 * their events as its own. Each Update polls the wheel contacts into the IsGround and
 * TouchHorizontalGround flags. Surface and zone events pass on only when the wheels agree. Awake
 * needs _wheel1 set before it runs, and OnDestroy removes the same handlers Awake added.
 */
using UnityEngine;
using System;

public class VehicleStructure : MonoBehaviour
{
	public GameObject _wheel1;
	public GameObject _wheel2;

	[NonSerialized]
	public ContactInformation _wheel1Contact;
	[NonSerialized]
	public ContactInformation _wheel2Contact;
	private bool _existWheel2;

	public event Action Destroyed;
	public event Action<int> Jumped;
	public event Action JumpedInWater;
	public event Action JumpedOutWater;
	public event Action<Collision> Collided;
	public static event Action<KillingZone.DeathCase> Died;
	public static event Action Respawned;
	public event Action<SurfaceManager.SurfaceType> SurfaceChanged;
	public event Action<SurfaceManager.ZoneType> ZoneEnter;
	public event Action<SurfaceManager.ZoneType> ZoneExit;
	public event Action<GameObject> WheelExplosed;

	public bool existWheel2 { get { return _wheel2 != null; } }

	public VehicleController controller { get; private set; }
	public VehicleAspect aspect { get; private set; }

	private bool _isGround;
	public bool IsGround { get { return _isGround; } }

	private bool _touchHorizontalGround;
	public bool TouchHorizontalGround { get { return _touchHorizontalGround; } }


	#region Singleton

	private static VehicleStructure _instance;

	/// <summary>
	/// Found lazily on first use from the object tagged "Player"; stays null, and is searched for
	/// again on the next call, if no such object exists.
	/// </summary>
	public static VehicleStructure Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject playerObj = GameObject.FindWithTag("Player");
				if (playerObj != null)
				{
					_instance = playerObj.GetComponent<VehicleStructure>();
				}
			}
			return _instance;
		}
	}

	#endregion


	/// <summary>
	/// _wheel1 must be set and carry a ContactInformation. _wheel2 is optional, and whether it
	/// exists is cached here so later checks ignore a wheel destroyed at runtime.
	/// </summary>
	void Awake()
	{
		controller = GetComponent<VehicleController>();
		aspect = GetComponent<VehicleAspect>();

		_wheel1Contact = _wheel1.GetComponent<ContactInformation>();
		_existWheel2 = _wheel2 != null;
		if (existWheel2)
		{
			_wheel2Contact = _wheel2.GetComponent<ContactInformation>();
		}
		
		_wheel1Contact.CollisionEnter += OnCollide;
		_wheel1Contact.SurfaceChanged += OnSurfaceChanged;
		_wheel1Contact.ZoneEnter += OnZoneEnter;
		_wheel1Contact.ZoneExit += OnZoneExit;
		if (_existWheel2)
		{
			_wheel2Contact.CollisionEnter += OnCollide;
			_wheel2Contact.SurfaceChanged += OnSurfaceChanged;
			_wheel2Contact.ZoneEnter += OnZoneEnter;
			_wheel2Contact.ZoneExit += OnZoneExit;
		}

		VehicleJumper jumper = GetComponent<VehicleJumper>();
		if (jumper != null)
		{
			jumper.Jumped += OnJump;
			jumper.JumpedInWater += OnJumpInWater;
			jumper.JumpedOutWater += OnJumpOutWater;
		}

		VehicleDeath death = GetComponent<VehicleDeath>();
		if (death != null)
		{
			death._deathListeners += OnDied;
			death._respawnListeners += OnRespawned;
		}
	}

	void OnDestroy()
	{
		// Raised before unsubscribing, so listeners are notified while the wheel handlers are
		// still attached.
		if (Destroyed != null)
		{
			Destroyed();
		}
		
		_wheel1Contact.CollisionEnter -= OnCollide;
		_wheel1Contact.SurfaceChanged -= OnSurfaceChanged;
		_wheel1Contact.ZoneEnter -= OnZoneEnter;
		_wheel1Contact.ZoneExit -= OnZoneExit;
		if (_existWheel2)
		{
			_wheel2Contact.CollisionEnter -= OnCollide;
			_wheel2Contact.SurfaceChanged -= OnSurfaceChanged;
			_wheel2Contact.ZoneEnter -= OnZoneEnter;
			_wheel2Contact.ZoneExit -= OnZoneExit;
		}
		
		VehicleJumper jumper = GetComponent<VehicleJumper>();
		if (jumper != null)
		{
			jumper.Jumped -= OnJump;
			jumper.JumpedInWater -= OnJumpInWater;
			jumper.JumpedOutWater -= OnJumpOutWater;
		}
		
		VehicleDeath death = GetComponent<VehicleDeath>();
		if (death != null)
		{
			death._deathListeners -= OnDied;
			death._respawnListeners -= OnRespawned;
		}
	}

	void Update()
	{
		// Grounded when either existing wheel is grounded.
		_isGround = _wheel1Contact._isGrounded || (existWheel2 && _wheel2Contact._isGrounded);

		_touchHorizontalGround = false;
		if (_wheel1Contact._isGrounded)
		{
			_touchHorizontalGround |= IsTouchingHorizontalGround(_wheel1Contact._contacts);
		}
		// Wheel 2 is checked only when wheel 1 found no horizontal contact, since one match is
		// enough.
		if (_existWheel2 && !_touchHorizontalGround && _wheel2Contact._isGrounded)
		{
			_touchHorizontalGround |= IsTouchingHorizontalGround(_wheel2Contact._contacts);
		}
	}

	/// <summary>
	/// A contact counts when its normal's z rotation from up is at most 111 or at least 259
	/// degrees. A flat floor (normal up) gives 0 and counts, while 120 does not. The assignment
	/// also sets the field directly.
	/// </summary>
	private bool IsTouchingHorizontalGround(ContactPoint[] contacts)
	{
		bool touchHorizontalGround = false;

		foreach (ContactPoint contact in contacts)
		{
			float zAngle = Quaternion.FromToRotation(Vector3.up, contact.normal).eulerAngles.z;
			touchHorizontalGround |= _touchHorizontalGround |= zAngle <= 111 || zAngle >= 259;
		}

		return touchHorizontalGround;
	}

	/// <summary>
	/// True when any contact on either wheel lies within 60 degrees of up about z (z ≤ 60 or ≥
	/// 300). Wheels with no contacts give false.
	/// </summary>
	public bool IsntWallJumpContact()
	{
		bool result = IsntWheelWallJumpContact(_wheel1Contact);
		if (_existWheel2)
		{
			result |= IsntWheelWallJumpContact(_wheel2Contact);
		}
		return result;
	}

	private bool IsntWheelWallJumpContact(ContactInformation information)
	{
		bool result = false;
		foreach (ContactPoint contact in information._contacts)
		{
			float zAngle = Quaternion.FromToRotation(Vector3.up, contact.normal).eulerAngles.z;
			result |= zAngle <= 60 || zAngle >= 300;
		}
		return result;
	}

	public void DetachWheels()
	{
		if (_wheel1 != null)
		{
			DetachWheel(_wheel1);
		}
		if (_wheel2 != null)
		{
			DetachWheel(_wheel2);
		}
	}

	/// <summary>
	/// Only the first Joint found on the wheel is removed.
	/// </summary>
	private void DetachWheel(GameObject wheel)
	{
		Joint joint = wheel.GetComponent<Joint>();
		if (joint != null)
		{
			Destroy(joint);
		}
	}
	
	public void ExploseWheels(GameObject wheel)
	{
		// Listeners get the wheel before Destroy is requested on it.
		if (WheelExplosed != null)
		{
			WheelExplosed(wheel);
		}
		Destroy(wheel);
	}

	public void LockVehicle(bool lockValue)
	{
		// Sets isKinematic on this object's own rigidbody and on those of its active children
		// alike.
		foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>())
		{
			body.isKinematic = lockValue;
		}
	}

	void OnJump(int count)
	{
		if (Jumped != null)
		{
			Jumped(count);
		}
	}

	void OnJumpInWater()
	{
		if (JumpedInWater != null)
		{
			JumpedInWater();
		}
	}

	void OnJumpOutWater()
	{
		if (JumpedOutWater != null)
		{
			JumpedOutWater();
		}
	}

	void OnCollide(Collision collision)
	{
		if (Collided != null)
		{
			Collided(collision);
		}
	}

	void OnSurfaceChanged(SurfaceManager.SurfaceType surface)
	{
		// With two wheels, the change is forwarded only once both report the same surface type.
		// For example, wheel 1 reaching ice while wheel 2 is still on grass is held back until
		// wheel 2 arrives.
		if (SurfaceChanged != null && ((_existWheel2 && _wheel1Contact.CurrentSurface._type == _wheel2Contact.CurrentSurface._type) || !_existWheel2))
		{
			SurfaceChanged(surface);
		}
	}

	void OnZoneEnter(SurfaceManager.ZoneType zone)
	{
		// Enter is forwarded only when every existing wheel already has the zone bit, so the event
		// fires on the last wheel to enter.
		if (ZoneEnter != null
			&& (_wheel1Contact.CurrentZonesType & zone) != 0
			&& (!_existWheel2 || (_wheel2Contact.CurrentZonesType & zone) != 0))
		{
			ZoneEnter(zone);
		}
	}

	void OnZoneExit(SurfaceManager.ZoneType zone)
	{
		// Exit is forwarded only after every existing wheel has cleared the zone bit, so the first
		// wheel leaving does not fire it.
		if (ZoneExit != null
			&& (_wheel1Contact.CurrentZonesType & zone) == 0
			&& (!_existWheel2 || (_wheel2Contact.CurrentZonesType & zone) == 0))
		{
			ZoneExit(zone);
		}
	}

	void OnDied(KillingZone.DeathCase type)
	{
		if (Died != null)
		{
			Died(type);
		}
	}

	void OnRespawned()
	{
		if (Respawned != null)
		{
			Respawned();
		}
	}
}
