/*
 * On a collision, sets the other rigidbody's velocity to the relative velocity reflected about the
 * first contact normal. It does this by adding the difference as a velocity change, then passes
 * the same velocity through its joints to each connected body in turn.
 */
using UnityEngine;

public class Bouncy : MonoBehaviour {
	
	void OnCollisionEnter (Collision collision) {
		if(collision.rigidbody != null){
			ApplyVelocityRecursively(collision.rigidbody, Vector3.Reflect(collision.relativeVelocity,collision.contacts[0].normal));
		}
	}
	
	private void ApplyVelocityRecursively(Rigidbody body, Vector3 velocity){
		body.AddForce(-body.velocity+velocity, ForceMode.VelocityChange);
		
		Joint[] joints = body.GetComponents<Joint>();
		
		foreach(ConfigurableJoint joint in joints){
			
			if(joint.connectedBody != null) {
				ApplyVelocityRecursively(joint.connectedBody, velocity);
			}
		}		
	}
}
