/*
 * Maps a rigidbody's spin on one chosen axis to the source volume. Below 0.1 the volume eases
 * toward zero, and otherwise toward the speed to the power 0.1.
 */
using UnityEngine;


public class Ag_Source_Rotation : AG_Source
{
	Rigidbody rigidb;
	public float rotationSpeed;

	public enum rotationAxis {useX, useY, useZ};
	public rotationAxis axis = rotationAxis.useX;
	
	public string RotationProperties="=======================";
	
	float dampVelocity = .05f;
	public float smoothTime=0.1f;

	public override void Start (){
		rigidb = GetComponent<Rigidbody>();
		
		volume = 0f;
		base.Start();
	}
	
	public override void Update(){
		base.Update();        
		if (axis == rotationAxis.useX) {
			rotationSpeed = Mathf.Abs(rigidb.angularVelocity.x);
		} else if (axis == rotationAxis.useY) {
			rotationSpeed = Mathf.Abs(rigidb.angularVelocity.y);
		} else if (axis == rotationAxis.useZ) {
			rotationSpeed = Mathf.Abs(rigidb.angularVelocity.z);
		}

		if (rotationSpeed < 0.1f){
			volume = Mathf.SmoothDamp(volume, 0f, ref dampVelocity, smoothTime);
		}else{
			// The 0.1 power flattens the range: speed 0.5 targets about 0.93, 1 targets 1, and 10
			// about 1.26.
			volume = Mathf.SmoothDamp(volume, Mathf.Pow(rotationSpeed,0.1f), ref dampVelocity, smoothTime);
		}
	}
}
