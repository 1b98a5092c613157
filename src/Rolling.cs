/*
 * While its Prop is active, pulls the body down and spins it about z on every physics step.
 */
using UnityEngine;

public class Rolling : MonoBehaviour {
	
	public float moveForce = 0.0f;
	public float gravity = 0.0f;
	public Prop prop;
	
	// Use this for initialization
	void Start () {
		prop = GetComponent(typeof(Prop)) as Prop;
	}
	
	void FixedUpdate () {
		if(prop.activeProp)	{
			//fall about the plane
			rigidbody.AddForce(gravity * Vector3.down * Time.fixedDeltaTime, ForceMode.Force);
			// The torque shrinks as horizontal speed grows: at vx 0 it is divided by 0.1, and at
			// vx 0.9 it is divided by 1. Adding 0.1 avoids dividing by zero.
			rigidbody.AddTorque(new Vector3(0.0f,0.0f,moveForce * Time.fixedDeltaTime / (Mathf.Abs(rigidbody.velocity.x) + 0.1f)), ForceMode.Force);	
		}
	}
	void Update(){
		
	}
}
