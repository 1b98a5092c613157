/*
 * Reacts to any trigger or collision contact with an object that carries a Destroyer. After the
 * combined delay it either destroys this object or deactivates it.
 */
using UnityEngine;
using System.Collections;

public class Destroyable : MonoBehaviour {
	
	public enum Type
	{
		Unactivate,
		Destroy,
	}
	
	public float delay;
	public Type type = Type.Destroy;
	
	void OnTriggerEnter(Collider other)
	{
		DestroyDestroyable(other);
	}
	
	void OnCollisionEnter(Collision collision)
	{
		DestroyDestroyable(collision.collider);
	}
	
	void DestroyDestroyable(Collider other)
	{
		Destroyer destroyer = other.GetComponent<Destroyer>();
		if (destroyer == null)
		{
			return;
		}
		if (type == Type.Destroy)
		{
			// The two delays add up. For example, 0.5 here and 1 on the Destroyer destroy the
			// object after 1.5 s.
			Destroy(gameObject, delay + destroyer.delay);
		}
		else
		{
			StartCoroutine(WaitAndUnactivate(delay + destroyer.delay));
		}
	}
	
	IEnumerator WaitAndUnactivate(float delay)
	{
		yield return new WaitForSeconds(delay);
		gameObject.SetActive(false);
	}
}
