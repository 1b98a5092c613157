/*
 * Caps the speed of touching rigidbodies, measured relative to this object when moving is set;
 * subclasses call LimitVelocity from their physics callbacks.
 */
using UnityEngine;

public class HalfSticky : MonoBehaviour 
{
	public float maxVelocity;
	public bool moving;
	public Rigidbody movingObject;

	void Awake()
	{
		if(moving && movingObject == null)
		{
			movingObject = gameObject.AddComponent<Rigidbody>();
			movingObject.isKinematic = true;
			movingObject.useGravity = false;
		}
	}
	
	protected void LimitVelocity (Collider collider)
	{
		if(collider.rigidbody != null)
		{
			Vector3 velocity = collider.rigidbody.velocity;
			if(moving)
			{
				print(movingObject.velocity);
				velocity -= movingObject.velocity;
			}
			
			if(velocity.magnitude > maxVelocity)
			{
				// Example: with a cap of 2, a body at 5 and a surface at 1 along x give a relative
				// speed of 4, which is clamped to 2 and becomes 3 once the surface velocity is
				// added back.
				collider.rigidbody.velocity = Vector3.Normalize(velocity) * maxVelocity;
				if(moving)
				{
					collider.rigidbody.velocity += movingObject.velocity;
				}
			}
		}
	}
}
