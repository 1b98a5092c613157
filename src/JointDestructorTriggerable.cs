/*
 * Detaches whatever enters by destroying a FixedJoint on the entering collider's object, if it has
 * one, before the base handler runs.
 */
using UnityEngine;

public class JointDestructorTriggerable : Triggerable {
	
	void Awake() {
	    subscribeOn = true;
	}
	
	protected override void OnTriggerOn(Collider collider) {
		FixedJoint joint = collider.GetComponent<FixedJoint>();
		
		if(joint != null){
			Destroy(joint);
		}
	   	base.OnTriggerOn (collider);
	}	
}
