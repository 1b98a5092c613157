/*
 * Forces a trigger collider and requests On then Off for each valid collider leaving.
 */
using UnityEngine;

public class TriggerOneStateOnExit : TriggerTR
{
	void OnEnable()
	{
		base.OnEnable();
		collider.isTrigger = true;
	}
	
	void OnTriggerExit(Collider collider)
	{
		if(IsValid(collider))
		{
			TriggerOn(collider);
			TriggerOff(collider);
		}
	}
}
