/*
 * A Triggerable that, on trigger-on, pushes each fragment rigidbody away from this object's
 * position with AddExplosionForce, using _force and _radius. Awake sets it to react to trigger-on
 * only.
 */
using UnityEngine;
using System.Collections;

public class Dynamite : Triggerable {
	
	public float _radius;
	public float _force;
	public Rigidbody[] _fragments;
	
	void Awake()
	{
		subscribeOn = true;
		subscribeOff = false;
	}
	
	protected override void OnTriggerOn (Collider collider)
	{
		foreach(Rigidbody fragment in _fragments)
		{
			StartCoroutine(ApplyExplosion(fragment));
		}

		base.OnTriggerOn(collider);
    }
	
	IEnumerator ApplyExplosion(Rigidbody fragment) 
	{
		// Each fragment gets its own coroutine, which resumes at the next fixed-update point
		// before applying the force.
		yield return new WaitForFixedUpdate();
		fragment.AddExplosionForce(_force, transform.position, _radius);
	}
}
