/*
 * Extends the two-input OR to any list of inputs by chaining nested triggers of the same type.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogicOrMultiaryTrigger : LogicOrBinaryTrigger
{
	public List<TriggerTR> triggers;

	void Start()
	{
		BuildTriggers();
		Subscribe();
	}

	void BuildTriggers()
	{
		if (triggers.Count == 2)
		{
			triggerA = triggers[0];
			triggerB = triggers[1];
		}
		else
		{
			triggerA = triggers[0];
			// Example: inputs t1..t4 give A=t1 and a nested trigger over t2..t4, which nests once
			// more, so n inputs add n-2 components.
			LogicOrMultiaryTrigger newTrigger = gameObject.AddComponent<LogicOrMultiaryTrigger>();
			List<TriggerTR> newTriggers = new List<TriggerTR>(triggers);
			newTriggers.RemoveAt(0);
			// The nested trigger builds and subscribes itself in its own Start.
			newTrigger.triggers = newTriggers;
			
			triggerB = newTrigger;
			newTrigger._onOneCollider = _onOneCollider;
		}
	}
}
