/*
 * Glues the object to a colliding Player with a fixed joint; space releases it.
 */
using UnityEngine;

public class Sticky : MonoBehaviour {
	
	private bool triggered;
	private Rigidbody perso;
	private bool create=true;
	private bool yekhdem=true;
	
	void OnCollisionEnter( Collision collision)
	{
		
		if(collision.gameObject.tag == "Player")
		{
			triggered=true;		
			perso = collision.rigidbody;
		} 
		
		
	}
	
	void Update()
	{
		CheckKeyboard();

		// The create flag stops a second joint being added; after space destroys the joint, create
		// stays false, so the object does not stick again.
		if (triggered==true && create==true && yekhdem==true)
		{
			Debug.Log("Hello");
			FixedJoint  joint = gameObject.AddComponent <FixedJoint>();
			joint.connectedBody = perso.rigidbody;
			create = false;
		}
	
	}

	void CheckKeyboard()
	{
		
		if (Input.GetKeyDown("space") && GetComponent<FixedJoint>() )
		{
			Destroy(GetComponent<FixedJoint>());
			Debug.Log("Hello1");
		}
		
	}
	
}
