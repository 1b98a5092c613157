/*
 * Fires On when a collision's impact force along its first contact normal exceeds breakForce.
 */
using UnityEngine;

public class TriggerBreak : TriggerTR
{
	public float breakForce = 5f;
		
	void OnCollisionEnter(Collision collision)
	{
		if (Vector3.Dot(collision.impactForceSum, collision.contacts[0].normal) > breakForce)
			TriggerOn( collision.collider );
	}

}
