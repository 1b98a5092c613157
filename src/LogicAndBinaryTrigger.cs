/*
 * Combines two input triggers with AND, subscribing in Start to their On and Off events. In the
 * default mode it keeps one flag per input: On fires when either input turns on while the other is
 * on, and Off fires when either turns off while the other is on. With _onOneCollider it keeps a
 * collider list per input instead, so both inputs must hold the same collider. Save and ResetSt
 * snapshot and restore only the structures of the active mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogicAndBinaryTrigger : TriggerTR
{
	public TriggerTR triggerA; 
	public TriggerTR triggerB;

	private bool stateA = false;
	private bool stateB = false;
	private bool stateASave;
	private bool stateBSave;

	public bool _onOneCollider = false;
	private List<Collider> _colliderInA = new List<Collider>();
	private List<Collider> _colliderInB = new List<Collider>();
	private List<Collider> _colliderInASave = new List<Collider>();
	private List<Collider> _colliderInBSave = new List<Collider>();

	void Start()
	{
		Subscribe();
	}
	
	protected void Subscribe()
	{
		triggerA.listenersOn += OnTriggerOnA;
		triggerA.listenersOff += OnTriggerOffA;
		triggerB.listenersOn += OnTriggerOnB;
		triggerB.listenersOff += OnTriggerOffB;
	}

	protected void Unsubscribe()
	{
		triggerA.listenersOn -= OnTriggerOnA;
		triggerA.listenersOff -= OnTriggerOffA;
		triggerB.listenersOn -= OnTriggerOnB;
		triggerB.listenersOff -= OnTriggerOffB;
	}

	void OnTriggerOnA(Collider collider)
	{
		if (_onOneCollider)
		{
			// A collider that enters twice is listed twice, and each matching exit removes only
			// one copy.
			_colliderInA.Add(collider);
			if (_colliderInB.Contains(collider))
			{
				// Example: collider X is already listed for B, so X entering A fires On with X.
				TriggerOn(collider);
			}
		}
		else
		{
			stateA = true;
			if (stateB){
				TriggerOn(collider);
			}
		}
	}


	void OnTriggerOffA(Collider collider)
	{
		if (_onOneCollider)
		{
			_colliderInA.Remove(collider);
			if (_colliderInB.Contains(collider))
			{
				TriggerOff(collider);
			}
		}
		else
		{
			// The combined state was on only while B was on, so losing A turns it off.
			stateA = false;
			if (stateB){
				TriggerOff(collider);
			}
		}
	}

	void OnTriggerOnB(Collider collider)
	{
		if (_onOneCollider)
		{
			_colliderInB.Add(collider);
			if (_colliderInA.Contains(collider))
			{
				TriggerOn(collider);
			}
		}
		else
		{
			stateB = true;
			if (stateA){
				TriggerOn(collider);
			}
		}
	}

	void OnTriggerOffB(Collider collider)
	{
		if (_onOneCollider)
		{
			_colliderInB.Remove(collider);
			if (_colliderInA.Contains(collider))
			{
				TriggerOff(collider);
			}
		}
		else
		{
			stateB = false;
			if (stateA){
				TriggerOff(collider);
			}
		}
	}

	/// <summary>
	/// The saved lists are copies of the live ones, so later adds and removes leave the saved
	/// state as it was.
	/// </summary>
	protected override void Save()
	{
		if (_onOneCollider)
		{
			_colliderInASave = new List<Collider>(_colliderInA);
			_colliderInBSave = new List<Collider>(_colliderInB);
		}
		else
		{
			stateASave = stateA;
			stateBSave = stateB;
		}
	}

	protected override void ResetSt()
	{
		if (_onOneCollider)
		{
			_colliderInA = new List<Collider>(_colliderInASave);
			_colliderInB = new List<Collider>(_colliderInBSave);
		}
		else
		{
			stateB = stateBSave;
			stateA = stateASave;
		}
	}
}
