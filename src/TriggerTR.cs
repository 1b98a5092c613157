/*
 * Base for the trigger components: subclasses call TriggerOn and TriggerOff, which update isOn and
 * raise listenersOn or listenersOff either at once or after delayOn or delayOff seconds. IsValid
 * filters colliders by a Transform list or, when that list is empty, by a layer mask. While
 * enabled, it registers Save and ResetSt with ResetState and saves right away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriggerTR : MonoBehaviour
{
	public enum State
	{
		On,
		Off
	}
	
	public Transform[]		validColliders;
	
	public float delayOn;
	public float delayOff;

	protected bool isOn;
	/// <summary>
	/// One slot shared by pending calls: a delayed trigger reports whichever collider was stored
	/// last, and firing On clears it.
	/// </summary>
	private Collider _currentCollider;
	/// <summary>
	/// All bits are set, so every layer passes unless the mask is narrowed.
	/// </summary>
	public LayerMask mask = -1;
	public bool acceptCollidersChildren = true;
	protected bool _isOnSave;
	public delegate void TriggerHandler(Collider collider = null);
	public event TriggerHandler listenersOn;
	public event TriggerHandler listenersOff;
	
	protected void OnEnable()
	{
		ResetState.saveRequest += Save;
		ResetState.resetRequest += ResetSt;
		Save();
	}

	protected void OnDisable()
	{
		ResetState.saveRequest -= Save;
		ResetState.resetRequest -= ResetSt;
	}

	protected bool IsValid(Collider collider)
	{
		if(collider == null)
			return false;

		// A non-empty list overrides the mask, and if every entry is null, no collider is valid.
		if(validColliders != null && validColliders.Length > 0) {
			for(int i = 0; i < validColliders.Length; ++i)
				if(validColliders[i] != null) {
			        // IsChildOf is also true for the transform itself, so children mode accepts
			        // the listed object and its descendants.
			        if( (acceptCollidersChildren && collider.transform.IsChildOf(validColliders[i])) || (!acceptCollidersChildren && collider.transform == validColliders[i]) )
						return true;
				}
			return false;
		}
		
		return LayerUtils.IsInLayerMask(collider.gameObject.layer,mask);
	}

	protected void TriggerOn(Collider collider)
	{
		_currentCollider = collider;
		TriggerOrWaitDelay(State.On);
	}

	protected void TriggerOff(Collider collider)
	{
		_currentCollider = collider;
		TriggerOrWaitDelay(State.Off);
	}

	private void TriggerOrWaitDelay(State state)
	{
		float delay = state==State.On ? delayOn : delayOff;
		// A zero or negative delay fires inside this same call, before TriggerOn or TriggerOff
		// returns.
		if(delay <= 0)
			RealTrigger(state);
		else
			StartCoroutine(WaitAndTrigger(state));
	}

	private IEnumerator WaitAndTrigger(State state)
	{
		float delay = state==State.On ? delayOn : delayOff;
		yield return new WaitForSeconds(delay);
		RealTrigger(state);
	}

	private void RealTrigger(State state)
	{
		switch(state) {
			case State.On:
				RealTriggerOn();
				break;
			case State.Off:
				RealTriggerOff();
				break;
		}
	}

	private void RealTriggerOn()
	{
		isOn = true;

		if(listenersOn != null)
			listenersOn(_currentCollider);

		_currentCollider = null;
	}

	private void RealTriggerOff()
	{
		isOn = false;

		if(listenersOff != null)
			listenersOff(_currentCollider);
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "Trigger Gizmo.png");
	}

	protected virtual void Save()
	{
		_isOnSave = isOn;
	}

	protected virtual void ResetSt()
	{
		isOn = _isOnSave;
	}
}
