/*
 * Reports contact of valid colliders with this solid collider; with _useCount, On fires only for
 * the first contact and Off only once the contact count is back to zero.
 */
using UnityEngine;

public class CollisionEnterExit : TriggerTR
{
	private int _count;
	public bool _useCount = true;
		
	void OnEnable()
	{
		base.OnEnable();
		// Forced off so Unity sends collision callbacks, not trigger callbacks, to this component.
		collider.isTrigger = false;
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (IsValid(collision.collider))
		{
			if (!_useCount || (_useCount && _count < 1))
				TriggerOn( collision.collider );
			_count ++;
		}
	}
	
	void OnCollisionExit(Collision collision)
	{
		if (IsValid(collision.collider))
		{
			if (_count > 0)
				_count --;
			
			if (!_useCount || (_useCount && _count == 0))
				TriggerOff(collision.collider);
		}
	}
}
