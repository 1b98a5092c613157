/*
 * Combines two input triggers with OR, subscribing in Start to their On and Off events. In the
 * default mode it keeps one flag per input and passes on only changes of the combined state: On
 * fires when an input turns on while the other is off, and Off fires when an input turns off while
 * the other is off. With _onOneCollider it keeps a collider list per input instead, so a collider
 * counts as inside while either input holds it. Save and ResetSt snapshot and restore only the
 * active mode's structures.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogicOrBinaryTrigger : TriggerTR
{
	public TriggerTR triggerA; 
	public TriggerTR triggerB; 

	private bool stateA = false;
	private bool stateB = false;
	private bool stateASave;
	private bool stateBSave;

	public bool _onOneCollider = false;
	private List<Collider> _colliderInA;
	private List<Collider> _colliderInB;
	private List<Collider> _colliderInASave = new List<Collider>();
	private List<Collider> _colliderInBSave = new List<Collider>();

	void Awake()
	{
		// Created in Awake, which Unity runs before OnEnable, so the first Save never copies a
		// null list.
		_colliderInA = new List<Collider>();
		_colliderInB = new List<Collider>();
	}
	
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
			_colliderInA.Add(collider);
			// If B already holds the collider, the combined state is already on, so no second On
			// fires.
			if (!_colliderInB.Contains(collider))
			{
				TriggerOn(collider);
			}
		}
		else
		{
			stateA = true;
			if (!stateB){
				TriggerOn(collider);
			}
		}
	}


	void OnTriggerOffA(Collider collider)
	{
		if (_onOneCollider)
		{
			_colliderInA.Remove(collider);
			if (!_colliderInB.Contains(collider))
			{
				TriggerOff(collider);
			}
		}
		else
		{
			stateA = false;
			// Example: A turning off while B is still on leaves the OR true, so nothing fires.
			if (!stateB){
				TriggerOff(collider);
			}
		}
	}

	void OnTriggerOnB(Collider collider)
	{
		if (_onOneCollider)
		{
			_colliderInB.Add(collider);
			if (!_colliderInA.Contains(collider))
			{
				TriggerOn(collider);
			}
		}
		else
		{
			stateB = true;
			if (!stateA){
				TriggerOn(collider);
			}
		}
	}

	void OnTriggerOffB(Collider collider)
	{
		if (_onOneCollider)
		{
			_colliderInB.Remove(collider);
			if (!_colliderInA.Contains(collider))
			{
				TriggerOff(collider);
			}
		}
		else
		{
			stateB = false;
			if (!stateA){
				TriggerOff(collider);
			}
		}
	}

	/// <summary>
	/// The lists are saved as copies, and a reset restores copies of them, so the triggers never
	/// mutate the saved state.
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
