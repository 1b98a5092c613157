using UnityEngine;

/// <summary>
/// Base of everything that reacts to TriggerTRs. Subclasses set subscribeOn/subscribeOff in their
/// own Awake, which hides any Awake of this class; so the flags themselves hook the handlers to each
/// trigger (and Save/ResetSt to ResetState), removing before adding so each is hooked exactly once,
/// even when the subclass deactivates its object in that Awake.
/// </summary>
public class Triggerable : MonoBehaviour
{
	public TriggerTR[] triggers;

	private bool _subscribeOn;
	private bool _subscribeOff;

	public bool subscribeOn
	{
		get { return _subscribeOn; }
		set
		{
			_subscribeOn = value;
			Subscribe();
		}
	}

	public bool subscribeOff
	{
		get { return _subscribeOff; }
		set
		{
			_subscribeOff = value;
			Subscribe();
		}
	}

	private void Subscribe()
	{
		Unsubscribe();
		if (triggers != null)
		{
			foreach (TriggerTR trigger in triggers)
			{
				if (trigger == null)
					continue;
				if (_subscribeOn)
					trigger.listenersOn += OnTriggerOn;
				if (_subscribeOff)
					trigger.listenersOff += OnTriggerOff;
			}
		}
		// Like ResetState, the state is captured before subscribing, so a reset right away has data.
		Save();
		ResetState.saveRequest += Save;
		ResetState.resetRequest += ResetSt;
	}

	private void Unsubscribe()
	{
		if (triggers != null)
		{
			foreach (TriggerTR trigger in triggers)
			{
				if (trigger == null)
					continue;
				trigger.listenersOn -= OnTriggerOn;
				trigger.listenersOff -= OnTriggerOff;
			}
		}
		ResetState.saveRequest -= Save;
		ResetState.resetRequest -= ResetSt;
	}

	void OnDestroy()
	{
		Unsubscribe();
	}

	protected virtual void OnTriggerOn(Collider collider) { }

	protected virtual void OnTriggerOff(Collider collider) { }

	protected virtual void Save() { }

	protected virtual void ResetSt() { }
}
