/*
 * Applies the speed cap when a collision starts and on every step while it lasts.
 */
using UnityEngine;

public class HalfStickySurface : HalfSticky 
{
	void OnCollisionStay (Collision collision)
	{
		LimitVelocity(collision.collider);
	}
	
	void OnCollisionEnter (Collision collision)
	{
		LimitVelocity(collision.collider);
	}
}
