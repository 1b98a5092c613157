/*
 * Counts valid colliders inside this trigger volume; with _useCount, On fires when the count
 * reaches _countMin and Off fires when an exit drops it below.
 */
using UnityEngine;

public class TriggerEnterExit : TriggerTR
{
	private int counter = 0;
		
	public bool _useCount = true;
	public int _countMin = 1;

	void OnEnable()
	{
		base.OnEnable();
		collider.isTrigger = true;
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (IsValid(collider) )
		{
			if (!_useCount || (_useCount && counter == (_countMin-1)))
				TriggerOn(collider);
			counter ++;
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if(IsValid(collider))
		{
			counter --;

			if (!_useCount || (_useCount && counter < _countMin))
				TriggerOff(collider);
		}
	}
}
