/*
 * Applies a zero force every frame. Calling AddForce wakes the Rigidbody, so the physics engine
 * never lets it sleep.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ForceAwake : MonoBehaviour {
	void Update()
	{
		rigidbody.AddForce(Vector3.zero);
	}
}
