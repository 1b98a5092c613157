/*
 * Drives a vehicle's visual-effect state (idle, moving or pushing) from its speed, the steering
 * input and what its wheels touch, and loops a breathing animation. Update runs the checks once
 * per frame and routes every change through ChangingState. ChangingState tells subscribers only
 * when the state really differs. The breath loop runs as its own coroutine, started once in Start.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(VehicleStructure))]
public class VehicleFXManager : MonoBehaviour {

	public enum FXState { Idle, Moving, Pushing};	
	/// <summary>
	/// Also read by ChangingState to skip repeated transitions.
	/// </summary>
	public  FXState		_currentState;

	public  float  		_timeToBeIdle;
	public  float		_timeToStopPushing;
	/// <summary>
	/// Compared against the squared speed, so a speed of 2 needs a value below 4 here to count as
	/// movement.
	/// </summary>
	public  float		_minVelocity4Idle;
	private float		_lastMovementTime;
	private float		_lastPushingTime;

	public  Renderer	_vehicleHalo;
	public  Transform	_breath;

	private VehicleStructure _vehicle;
	
	public delegate void ChangeStateHandler(FXState state);
	public event ChangeStateHandler ChangingStateListeners;

	// Use this for initialization
	void Start () 
	{
		// With negative infinity, the elapsed time is infinite on the first frame, so the vehicle
		// switches to Idle at once unless it is already moving.
		_lastMovementTime = float.NegativeInfinity;
		
		_vehicle = GetComponent<VehicleStructure>();

		if (_breath != null)
			StartCoroutine (BreathAnimation());
	}
	
	// Update is called once per frame
	void Update () 
    {
		if (rigidbody.velocity.sqrMagnitude > _minVelocity4Idle || Mathf.Abs (InputManager.Instance.GetDirection()) > 0.5f)
			_lastMovementTime = Time.timeSinceLevelLoad;
		
		if (_currentState != FXState.Idle && Time.timeSinceLevelLoad - _lastMovementTime > _timeToBeIdle)
			ChangingState(FXState.Idle);

		if (Mathf.Abs (InputManager.Instance.GetDirection()) > 0.5f)
		{
			bool isPushing = false;
			
			// Multiplying by the dot with world right flips the push direction when the vehicle is
			// upside down.
			Vector3 turnDir = _vehicle.transform.right * InputManager.Instance.GetDirection () * Vector3.Dot (Vector3.right, _vehicle.transform.right);
			Debug.DrawRay (_vehicle.transform.position, turnDir);
			if(_vehicle._wheel1Contact._contacts != null)
			{
				foreach (ContactPoint contact in _vehicle._wheel1Contact._contacts)
				{
					// Counts as pushing only against a movable, non-kinematic body whose contact
					// normal points almost straight back along the push direction (dot below
					// -0.9).
					if (contact.otherCollider.rigidbody != null && !contact.otherCollider.rigidbody.isKinematic &&
						Vector3.Dot (contact.normal, turnDir) < -0.9f)
						isPushing = true;
				}
			}
			if(_vehicle._wheel2Contact._contacts != null)
			{
				foreach (ContactPoint contact in _vehicle._wheel2Contact._contacts)
				{
					if (contact.otherCollider.rigidbody != null && !contact.otherCollider.rigidbody.isKinematic &&
						Vector3.Dot (contact.normal, turnDir) < -0.9f)
						isPushing = true;
				}
			}
			if (isPushing)
			{
				ChangingState(FXState.Pushing);
				_lastPushingTime = Time.timeSinceLevelLoad;
			}
			else if (Time.timeSinceLevelLoad - _lastPushingTime > _timeToStopPushing)
				ChangingState(FXState.Moving);
		}
	}
	
	private void ChangingState(FXState nextState)
	{
		if (_currentState != nextState)
		{
			// Listeners run before _currentState is updated, so during the call they still read
			// the old state.
			if (ChangingStateListeners != null)
				ChangingStateListeners(nextState);
			_currentState = nextState;
		}
	}

	private IEnumerator BreathAnimation(){
		
		iTweenEvent breathIn = iTweenEvent.GetEvent(_breath.gameObject, "BreathIn");
		iTweenEvent breathOut = iTweenEvent.GetEvent(_breath.gameObject, "BreathOut");
		
		if (breathIn == null || breathOut == null)
			yield break;
		
		while(true){
			// While the breath object is hidden, the loop only rechecks every 2 seconds.
			if (!_breath.gameObject.activeInHierarchy)
				yield return new WaitForSeconds(2);
			else{
				float time = (float)breathIn.Values["time"];
				breathIn.Play();
				yield return new WaitForSeconds(time);
					
				time = (float)breathOut.Values["time"];
				breathOut.Play();
				yield return new WaitForSeconds(time);
			}
		}
	}
}
