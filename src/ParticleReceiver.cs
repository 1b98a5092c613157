/*
 * Pushes this rigidbody away from the object whose particles hit it, with force 50.
 */
using UnityEngine;

public class ParticleReceiver : MonoBehaviour {
	void OnParticleCollision(GameObject other) {
		Vector3 direction = other.transform.position - transform.position;
		direction = direction.normalized;
		rigidbody.AddForce(-direction * 50);
	}
}
