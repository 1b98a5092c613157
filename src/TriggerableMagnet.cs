/*
 * Turns RandomMoving's vehicleMagnet on when the trigger is entered and off when it is left.
 */
using UnityEngine;

[RequireComponent(typeof(RandomMoving))]
public class TriggerableMagnet : Triggerable {
	private RandomMoving _randomMoving;

	void Awake() {
		subscribeOn = true;
		subscribeOff = true;
		_randomMoving = GetComponent<RandomMoving>();
	}

	protected override void OnTriggerOn(Collider collider) {
		_randomMoving.vehicleMagnet = true;
	}

	protected override void OnTriggerOff(Collider collider) {
		_randomMoving.vehicleMagnet = false;
	}
}
