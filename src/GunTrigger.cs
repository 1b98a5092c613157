/*
 * Lets a gun hit fire this trigger by passing the hit collider to TriggerOn.
 */
using UnityEngine;

public class GunTrigger : TriggerTR {
	public void Shoot(Collider collider)
	{
		TriggerOn(collider);
	}
}
