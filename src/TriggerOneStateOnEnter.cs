/*
 * Forces a trigger collider and requests On then Off for each valid collider entering.
 */
using UnityEngine;

public class TriggerOneStateOnEnter : TriggerTR
{
	void OnEnable()
	{
		base.OnEnable();
		collider.isTrigger = true;
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (IsValid(collider) )
		{
			TriggerOn(collider);
			TriggerOff(collider);
		}
	}
}
