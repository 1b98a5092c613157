/*
 * Applies the speed cap to bodies that stay inside this trigger.
 */
using UnityEngine;

public class HalfStickyZone : HalfSticky 
{
	void OnTriggerStay(Collider collider)
	{
		LimitVelocity(collider);
	}
}
