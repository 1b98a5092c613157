/*
 * Scrolls the texture along x each frame when _animateTexture is set, and pushes every rigidbody
 * that stays in contact.
 */
using UnityEngine;

public class ConveyorBelt : MonoBehaviour {
	
	public bool _animateTexture;
	public float _speed = 1;
	public float _conveyorBeltForce = 1;
	
	// Use this for initialization
	void Start () {
	
	}
			
	void Update()
	{
		if(_animateTexture)
		{
			// Both branches add the same increment. The sign of _speed only picks the wrap: a
			// non-positive speed jumps to 1 once the offset reaches 0, and a positive speed resets
			// to 0 once it reaches 1.
			if(_speed <=0)
			{
				if(renderer.material.mainTextureOffset.x <= 0)
					renderer.material.mainTextureOffset = Vector2.right;
				
				float animSpeed = iTween.FloatUpdate(0,1,_speed);
				renderer.material.mainTextureOffset = new Vector2(renderer.material.mainTextureOffset.x + animSpeed, 0);	
			}
			else 
			{
				if(renderer.material.mainTextureOffset.x >= 1)
					renderer.material.mainTextureOffset = Vector2.zero;
				
				float animSpeed = iTween.FloatUpdate(0,1,_speed);
				renderer.material.mainTextureOffset = new Vector2(renderer.material.mainTextureOffset.x + animSpeed, 0);				
			}
		}
	}
	
	void OnCollisionStay(Collision collision)
	{
		if(collision.collider.attachedRigidbody != null)
			collision.collider.attachedRigidbody.AddForce((Quaternion.FromToRotation(Vector3.up, Vector3.right)) * collision.contacts[0].normal * _speed * _conveyorBeltForce);
	}
}
