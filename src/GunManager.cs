/*
 * Drives an automatic gun that tracks the vehicle and fires on a timed cycle: Reload, AimFor,
 * Focus, Shoot, then Reload again. Assigning CurrentState runs the new state's entry action and
 * schedules the next state through SetStateInSeconds, except that Shoot switches straight to
 * Reload. FixedUpdate keeps a moving average of the vehicle's velocity, which AimFor uses each
 * frame to lead the target. Shoot hits whatever lies near the eased aim point and raises OnShoot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GunManager : MonoBehaviour {

	public delegate void OnShootHandler(bool succeed);

	public GameObject _bulletHole;

	private Vector3 _target = new Vector3(0.0f, 0.0f, 0.0f);

	public float _aheadFactor = 1.0f;
	public float _lerpFactor = 2.0f;

	private Vector3 _lookAt;

	public GameObject _aim;
	public GameObject _aimCenter;
	private iTweenEvent _aimCenterToShoot;

	/// <summary>
	/// Holds the velocities of the last _queueVelocityLength physics steps; with the default of 1,
	/// the average is just the current velocity.
	/// </summary>
	private Queue<Vector3> _lastVelocities = new Queue<Vector3>();
	public int _queueVelocityLength = 1;

	private Vector3 _velocityAverage;

	public LayerMask _targets;
	public float _killingRadius = 2.0f;

	public float _timeToFocus = 5.0f;
	public float _timeToShoot = 0.5f;
	public float _timeToReload = 1.0f;
	
	private bool _lockStateChange = false;
	
	public enum State
	{
		Reload,
		AimFor,
		Focus,
		Shoot,
	}
	private State _currentState = State.AimFor;

	/// <summary>
	/// Each assignment starts its own timer, and pending timers are cancelled only in OnEnable.
	/// </summary>
	public State CurrentState
	{
		set
		{
			_currentState = value;
			switch(_currentState)
			{
			case State.Reload:
				StartCoroutine(SetStateInSeconds(State.AimFor, _timeToReload));
				break;
			case State.AimFor:
				_aim.SetActive(true);
				StartCoroutine(SetStateInSeconds(State.Focus, _timeToFocus));
				break;
			case State.Focus:
				_aimCenter.SetActive(true);
				// The tween lasts exactly as long as the focus delay, so it finishes as the Shoot
				// state is set.
				_aimCenterToShoot.Values["time"] = _timeToShoot;
				_aimCenterToShoot.Start();
				StartCoroutine(SetStateInSeconds(State.Shoot, _timeToShoot));
				break;
			case State.Shoot:
				Shoot();
				CurrentState = State.Reload;
				break;
			default:
				break;
			}
		}
		get
		{
			return _currentState;
		}
	}

	void Start()
	{
		_aimCenterToShoot = iTweenEvent.GetEvent(_aimCenter, "ToShoot");
	}

	/// <summary>
	/// Re-enabling drops the old timers and restarts the cycle from Reload; timers that fire while
	/// the component is disabled are ignored by SetStateInSeconds.
	/// </summary>
	void OnEnable()
	{
		StopAllCoroutines();
		CurrentState = State.Reload;
	}

	void Update()
	{
		if(_currentState == State.AimFor)
		{
			AimFor();
		}
	}

	void FixedUpdate()
	{
		_velocityAverage = Vector3.zero;

		if(VehicleStructure.Instance != null)
		{
			if(_lastVelocities.Count >= _queueVelocityLength)
			{
				_lastVelocities.Dequeue();
			}
			_lastVelocities.Enqueue(VehicleStructure.Instance.rigidbody.velocity);

			foreach(Vector3 v in _lastVelocities)
			{
				_velocityAverage += v;
			}

			if(_lastVelocities.Count > 0)
			{
				_velocityAverage /= _lastVelocities.Count;
			}
		}
		else
		{
			_lastVelocities.Clear();
		}
	}

	void AimFor()
	{
		VehicleStructure vehicleStructure = VehicleStructure.Instance;
		if(vehicleStructure != null)
		{
			Vector3 target = vehicleStructure.transform.position + _velocityAverage * _aheadFactor;
			// Closes a fraction of the remaining gap equal to _lerpFactor times deltaTime each
			// frame; with 2.0 at 0.02 s, that is 4% per frame.
			_lookAt += (target - _lookAt) * _lerpFactor * Time.deltaTime;
			_target = target;
			// Projects the aim point to the screen and back out at depth 8 from the camera.
			_aim.transform.position = GetPositionByScreen(_lookAt, 8.0f);
		}
	}

	void Shoot()
	{
		// Any collider on the _targets layers within _killingRadius counts as a hit, whether or
		// not it has a GunTrigger.
		Collider[] hits = Physics.OverlapSphere(_lookAt, _killingRadius, _targets);
		bool shootSuccess = false;
		foreach(Collider c in hits)
		{
			GunTrigger gunTrigger = c.GetComponent<GunTrigger>();
			if(gunTrigger != null)
			{
				gunTrigger.Shoot(c);
			}

			shootSuccess = true;
		}
		// The depth is the negated camera z minus 0.1; for example, a camera at z = -10 gives a
		// depth of 9.9.
		Instantiate(_bulletHole, GetPositionByScreen(_aim.transform.position, -Camera.mainCamera.transform.position.z - 0.1f), Quaternion.identity);
		_aimCenter.SetActive(false);
		_aim.SetActive(false);

		if(OnShoot != null)
		{
			OnShoot(shootSuccess);
		}
	}

	IEnumerator SetStateInSeconds(State nextState, float time)
	{
		yield return new WaitForSeconds(time);
		if(enabled)
		{
			CurrentState = nextState;
		}
	}

	Vector3 GetPositionByScreen(Vector3 target, float newZ)
	{
		Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(target);
		screenPos.z = newZ;
		return Camera.mainCamera.ScreenToWorldPoint(screenPos);
	}

	/// <summary>
	/// Static, so subscribers hear shots from every GunManager.
	/// </summary>
	public static event OnShootHandler OnShoot;
}
