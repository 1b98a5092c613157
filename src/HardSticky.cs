/*
 * Glues colliding rigidbodies to this object with a FixedJoint added on the other body.
 * Vehicle-layer bodies stick only after a cooldown since the last jump, and only one such joint is
 * kept; a jump removes it and restarts the cooldown. Bodies on other layers get joints that this
 * component never removes.
 */
using UnityEngine;

public class HardSticky : MonoBehaviour 
{
	private FixedJoint _joint;

	public float _minTimeAfterJumpToStick = 1.0f;
	private float _lastJumpTime;

	void Start()
	{
		// Starting the timer here also blocks sticking for the first _minTimeAfterJumpToStick
		// seconds.
		_lastJumpTime = Time.timeSinceLevelLoad;
	}

	void Update()
	{
		if(InputManager.Instance.GetJumpDown() && _joint != null)
		{
			if(_joint != null)
			{
				Destroy(_joint);
			}
			_lastJumpTime = Time.timeSinceLevelLoad;
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if(collision.collider.rigidbody != null)
		{
			if(Time.timeSinceLevelLoad - _lastJumpTime > _minTimeAfterJumpToStick
			&& collision.collider.gameObject.layer == LayerMask.NameToLayer("Vehicle"))
			{
				FixedJoint joint = collision.collider.gameObject.AddComponent<FixedJoint>();
				joint.connectedBody = rigidbody;

				if(_joint != null)
				{
					// A newer vehicle contact replaces the old joint.
					Destroy(_joint);
				}
				_joint = joint;
			}
			else if(collision.collider.gameObject.layer != LayerMask.NameToLayer("Vehicle"))
			{
				FixedJoint joint = collision.collider.gameObject.AddComponent<FixedJoint>();
				joint.connectedBody = rigidbody;
			}
		}
	}
}
