/*
 * Catches the first valid object that enters this trigger and turns off gravity on all its
 * rigidbodies. It tweens the object onto this position and z rotation, then fires TriggerOn and
 * moves along x one cell per tick in the input direction, dragging the object along. When
 * triggerComplete fires, it drops the object, hides its renderer, and after two seconds restores
 * gravity and deactivates itself. A ResetState request clears the catch and stops the movement.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(Collider))]
public class ControllablePixels : TriggerTR {

	public float cellSize 		= 1;
	public float translateMin 	= -40;
	public float translateMax 	= 40;
	public float translateSpeed = 1;
	public TriggerTR triggerComplete;

	float  		 _direction;
	bool 		 _isLoaded;
	Transform    _caughtObject;
	Collider _collider;
	float 		 _deltaTime;
	Transform	 _transform;
	
	void Awake()
	{
		_transform = GetComponent<Transform>();
		_collider = base.collider;
		// The tick interval is the inverse of translateSpeed. For example, translateSpeed 4 gives
		// a step every 0.25 s, which is four cells per second.
		_deltaTime = 1f/translateSpeed;
		if (triggerComplete)
		{
			triggerComplete.listenersOn += HandleTriggerCompletelistenersOn;
		}
		ResetState.resetRequest += ResetSt;
	}

	void OnDestroy()
	{
		ResetState.resetRequest -= ResetSt;
	}
	void ResetSt ()
	{
		_isLoaded 		= false;
		_caughtObject = null;
		CancelInvoke("UpdatePosition");
	}
	
	void HandleTriggerCompletelistenersOn (Collider collider)
	{
		// A triggerComplete event before any catch is ignored. After a catch, the handler
		// unsubscribes, so the completion runs once.
		if (_caughtObject == null)
			return;
		triggerComplete.listenersOn -= HandleTriggerCompletelistenersOn;
		CancelInvoke("UpdatePosition");
		// Translate uses the object's own space by default, so the object moves one unit along its
		// local up axis.
		_caughtObject.transform.Translate(Vector3.up);
		StartCoroutine(WaitAndRespawn());
		_isLoaded 		= false;
		renderer.enabled = false;
	}
	
	IEnumerator WaitAndRespawn()
	{
		yield return new WaitForSeconds(2f);
		// After the wait, gravity comes back on and the old velocity is cleared, so the object
		// falls from rest.
		Rigidbody[] bodies = _caughtObject.GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rb in bodies)
		{
			PhysicsUtils.UseGravity(rb, true);
			rb.velocity = Vector3.zero;
		}
		gameObject.SetActive(false);
	}
	
	void OnTriggerEnter(Collider collider)
	{
		// Only one object is held at a time; later entries are ignored until a reset.
		if (_caughtObject != null)
			return;
		_caughtObject = GetValidObject(collider);
		if (_caughtObject == null)
			return;
		Rigidbody[] bodies = _caughtObject.GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rb in bodies)
		{
			PhysicsUtils.UseGravity(rb, false);
		}
		iTween.MoveTo(_caughtObject.gameObject, iTween.Hash(
			"position", this.transform.position,
			"time", 1.0f,
			"oncomplete", "TweenComplete",
			"oncompletetarget", this.gameObject));
		iTween.RotateTo(_caughtObject.gameObject, iTween.Hash("z", this.transform.rotation.eulerAngles.z, "time", 1.0f));
	}
	
	void TweenComplete ()
	{
		_isLoaded 		= true;
		TriggerOn(null);
		// The first step runs at once, and later steps repeat every _deltaTime seconds, using the
		// direction last sampled in FixedUpdate.
		InvokeRepeating("UpdatePosition", 0, _deltaTime);
	}
	
	void UpdatePosition ()
	{
		float xPos = this.transform.position.x;
		
		// A step is skipped only when the carrier is at a limit and pushing outward. With
		// translateMax 40 and x = 40, direction +1 does nothing, while direction -1 moves to 39
		// when cellSize is 1.
		if (!(xPos >= translateMax && _direction > 0))
		{
			if (!(xPos <= translateMin && _direction < 0))
			{
				Vector3 pos = _transform.position;
				if (_direction < 0)
				{
					pos.x -= cellSize;
				}
				else if (_direction > 0)
				{
					pos.x += cellSize;
				}
				
				_transform.position = pos;
			}		
		}
		
		// Only x is copied, so the caught object keeps its own height and depth.
		Vector3 v = _caughtObject.transform.position;
		v.x = this.transform.position.x;
		_caughtObject.transform.position = v;
	}

	void FixedUpdate ()
	{
		if (!_isLoaded)
			return;
		// Direction is only sampled while loaded; UpdatePosition uses only its sign.
		_direction = InputManager.Instance.GetDirection();
	}
	
	/// <summary>
	/// Explicit validColliders are checked first, and a match returns the listed transform rather
	/// than the collider's own. The layer mask is checked next, and a Vehicle-layer hit returns the
	/// vehicle root, so the whole vehicle is caught.
	/// </summary>
	protected Transform GetValidObject(Collider collider)
	{
		if (validColliders.Length > 0)
		{
			foreach (Transform validCollider in validColliders)
			{
				if ((acceptCollidersChildren && collider.transform.IsChildOf(validCollider)) ||
					(!acceptCollidersChildren && collider.transform == validCollider))
				{
					return validCollider;
				}
			}
		}
		if (LayerUtils.IsInLayerMask(collider.gameObject.layer, mask))
		{
			if (collider.gameObject.layer == LayerMask.NameToLayer("Vehicle"))
				return VehicleStructure.Instance.transform;
			return collider.transform;
		}
		return null;
	}
}
