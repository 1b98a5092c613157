/*
 * Drives a vehicle's one or two wheel rigidbodies each physics step from _movingDirection. Each
 * wheel gets torque about -z and a push: on the ground the push runs along the tangent of its
 * summed contact normals, and in the air it runs along +x. OnEnable caps the wheels' angular
 * velocity and subscribes WheelCollision to the wheels' contact events, and OnDisable removes
 * those subscriptions. FixedUpdate applies drive, then any pending bounce, wall-jump pushes and
 * finally friction. Trigger counters for MonoRail and WallJump zones flip the drive sign per wheel
 * and allow wall-jump pushes.
 */
using UnityEngine;

[RequireComponent(typeof(VehicleStructure))]
public class VehicleMotor : MonoBehaviour {
	
	[System.NonSerialized]
	public float _movingDirection;
	public float _maxAngularVelocity = 10.0f;
	public float _movementTorqueWhenGrounded;
	public float _movementForceWhenGrounded;
	public float _movementTorqueWhenOnAir;
	public float _movementForceWhenOnAir;
	
	/// <summary>
	/// Each value is the fraction of velocity removed per physics step; the ground value is further
	/// multiplied by the combined dynamic friction of wheel and surface.
	/// </summary>
	public float _frictionOnGround = 0.05f;
	public float _frictionOnAir = 0.01f;
	
	private VehicleStructure _vehicleStructure;
	/// <summary>
	/// Together with the wall-jump count below, this counts overlapping triggers of one kind, so a
	/// zone stays active while any of them is still entered, meaning while the count is above zero.
	/// </summary>
	private int _monoRailCount;
	private int _wallJumpAreaCount;
	
	private Vector3 _bounceVelocity = Vector3.zero;
	
	/// <summary>
	/// Half-angle, in degrees, of the cone around ±x that a contact normal must fall inside for a
	/// wall-jump push.
	/// </summary>
	public float _wallJumpStickyAngle = 15.0f;
	
	void OnEnable() {
		_monoRailCount = 0;
		_vehicleStructure = GetComponent<VehicleStructure>();
		// WheelSurfaceEmitter reads this cap as the top of its particle speed range.
		_vehicleStructure._wheel1.rigidbody.maxAngularVelocity = _maxAngularVelocity;
		if(_vehicleStructure.existWheel2) {
			_vehicleStructure._wheel2.rigidbody.maxAngularVelocity = _maxAngularVelocity;
		}
		
		if(_vehicleStructure._wheel1Contact != null) {
			// Each subscription here is removed in OnDisable, so repeated enable and disable
			// cycles don't register the handler twice.
			_vehicleStructure._wheel1Contact.CollisionEnter += WheelCollision;
		}
		
		if(_vehicleStructure._wheel2Contact != null) {
			_vehicleStructure._wheel2Contact.CollisionEnter += WheelCollision;
		}
	}
	
	void OnDisable() {
		if(_vehicleStructure != null) {
			if(_vehicleStructure._wheel1Contact != null) {
				_vehicleStructure._wheel1Contact.CollisionEnter -= WheelCollision;
			}
			
			if(_vehicleStructure._wheel2Contact != null) {
				_vehicleStructure._wheel2Contact.CollisionEnter -= WheelCollision;
			}
		}
	}
	
	void FixedUpdate(){
		// Rotates a vector by -90 degrees about z, so a ground normal becomes the tangent along
		// the surface; (0,1,0) maps to (1,0,0).
		Quaternion normalToTangent = Quaternion.FromToRotation(Vector3.up, Vector3.right);
		
		// On a monorail with two wheels, the lower wheel's drive is reversed. Wheel 1 gets -1 when
		// it sits below wheel 2, and the wheel 2 sign below uses >=, so exactly one wheel is
		// reversed even at equal height.
		int directionSign = _monoRailCount > 0 && _vehicleStructure.existWheel2 && _vehicleStructure._wheel1.transform.position.y < _vehicleStructure._wheel2.transform.position.y ? -1 : 1;
		// The drive force is scaled by 1 minus the surface's static friction value, so 0.25 leaves
		// 75% of the force; the torque is not scaled.
		float staticFriction4Vehicle = 1-StaticFriction(_vehicleStructure._wheel1Contact);
		
		if(_vehicleStructure._wheel1Contact._isGrounded){
			_vehicleStructure._wheel1.rigidbody.AddTorque(-Vector3.forward*_movingDirection*_movementTorqueWhenGrounded*directionSign);
			// On the ground, the push follows the surface tangent derived from the wheel's summed
			// contact normals, so on a slope it runs along the incline.
			_vehicleStructure._wheel1.rigidbody.AddForce(normalToTangent*_vehicleStructure._wheel1Contact._normalsSum*_movingDirection*_movementForceWhenGrounded*staticFriction4Vehicle*directionSign);
		}else{
			_vehicleStructure._wheel1.rigidbody.AddTorque(-Vector3.forward*_movingDirection*_movementTorqueWhenOnAir*directionSign);
			_vehicleStructure._wheel1.rigidbody.AddForce(Vector3.right*_movingDirection*_movementForceWhenOnAir*staticFriction4Vehicle*directionSign);
		}
		
		directionSign = _monoRailCount > 0 && _vehicleStructure.existWheel2 && _vehicleStructure._wheel1.transform.position.y >= _vehicleStructure._wheel2.transform.position.y ? -1 : 1;
		if(_vehicleStructure.existWheel2) {
			staticFriction4Vehicle = 1-StaticFriction(_vehicleStructure._wheel2Contact);
			if(_vehicleStructure._wheel2Contact._isGrounded){
				_vehicleStructure._wheel2.rigidbody.AddTorque(-Vector3.forward*_movingDirection*_movementTorqueWhenGrounded*directionSign);
				_vehicleStructure._wheel2.rigidbody.AddForce(normalToTangent*_vehicleStructure._wheel2Contact._normalsSum*_movingDirection*_movementForceWhenGrounded*staticFriction4Vehicle*directionSign);
			}else{
				_vehicleStructure._wheel2.rigidbody.AddTorque(-Vector3.forward*_movingDirection*_movementTorqueWhenOnAir*directionSign);
				_vehicleStructure._wheel2.rigidbody.AddForce(Vector3.right*_movingDirection*staticFriction4Vehicle*_movementForceWhenOnAir*directionSign);
			}
		}
		
		// Sets both wheel velocities to -_bounceVelocity and then clears the field, so the change
		// applies for a single step.
		if(_bounceVelocity != Vector3.zero){
			_vehicleStructure._wheel1.rigidbody.AddForce(-_vehicleStructure._wheel1.rigidbody.velocity-_bounceVelocity, ForceMode.VelocityChange);
			_vehicleStructure._wheel2.rigidbody.AddForce(-_vehicleStructure._wheel2.rigidbody.velocity-_bounceVelocity, ForceMode.VelocityChange);
			_bounceVelocity = Vector3.zero;
		}
		
		// Wheel 2 is checked only when it exists, because its contact is only guaranteed then.
		WallJumpCollision(_vehicleStructure._wheel1Contact);
		if(_vehicleStructure.existWheel2) {
			WallJumpCollision(_vehicleStructure._wheel2Contact);	
		}
		
		ApplyFriction();
	}
	
	private void WallJumpCollision(ContactInformation information) {
		// Needs at least one stored contact, plus either an overlapping WallJump trigger or a
		// first contact whose collider is on the WallJump layer.
		if(information._contacts != null && information._contacts.Length > 0 &&(_wallJumpAreaCount > 0 || (information._contacts[0].otherCollider != null && information._contacts[0].otherCollider.gameObject.layer == LayerMask.NameToLayer("WallJump")))) {
			RaycastHit hit = new RaycastHit();
			Ray ray = new Ray(information._contacts[0].point, information._contacts[0].normal);
			
			// The push applies only if a 0.02-unit ray from the first contact point along its
			// normal hits this contact's own collider.
			if(information.collider.Raycast(ray, out hit, 0.02f)){
				// This is the cosine of the normal's angle from +x. With the default 15°, the
				// threshold is cos 15° ≈ 0.966, so the normal must lie within 15° of +x or -x,
				// which means a near-vertical wall.
				float direction = Vector3.Dot(Vector3.right, information._contacts[0].normal);
				
				// A normal near +x requires _movingDirection <= 0, and one near -x requires >= 0;
				// zero input passes either side.
				if(direction > Mathf.Cos(_wallJumpStickyAngle*Mathf.Deg2Rad) && _movingDirection <= 0.0f
					 || direction < -Mathf.Cos(_wallJumpStickyAngle*Mathf.Deg2Rad) && _movingDirection >= 0.0f){
					
					// The velocity change equals the wheel's current speed against the normal; for
					// example, speed 4 with normal (1,0,0) adds (-4,0,0).
					Vector3 appliedForce = -information._contacts[0].normal*information.rigidbody.velocity.magnitude;
					
					information.rigidbody.AddForce(appliedForce, ForceMode.VelocityChange);
				}
			}
		}
	}
	
	/// <summary>
	/// Reading _contacts[0] relies on _isGrounded meaning that at least one contact is stored. The
	/// wheel and surface dynamic frictions are combined by the surface material's frictionCombine
	/// mode. For example, 0.6 and 0.4 under Average give 0.5, and with _frictionOnGround at 0.05
	/// that removes 2.5% of velocity.
	/// </summary>
	private void ApplyFriction(){
		if(_vehicleStructure._wheel1Contact._isGrounded) {
			PhysicMaterial secondMaterial = _vehicleStructure._wheel1Contact._contacts[0].otherCollider.material;
			
			float dynamicFriction = 0.0f;
			
			switch(secondMaterial.frictionCombine) {
				
				case(PhysicMaterialCombine.Average):
					dynamicFriction = (_vehicleStructure._wheel1.collider.material.dynamicFriction + secondMaterial.dynamicFriction)*0.5f;
					break;
				case(PhysicMaterialCombine.Maximum):
					dynamicFriction = Mathf.Max(_vehicleStructure._wheel1.collider.material.dynamicFriction, secondMaterial.dynamicFriction);
					break;
				case(PhysicMaterialCombine.Minimum):
					dynamicFriction = Mathf.Min(_vehicleStructure._wheel1.collider.material.dynamicFriction, secondMaterial.dynamicFriction);
					break;
				case(PhysicMaterialCombine.Multiply):
					dynamicFriction = _vehicleStructure._wheel1.collider.material.dynamicFriction * secondMaterial.dynamicFriction;
					break;
				default:
					dynamicFriction = _vehicleStructure._wheel1.collider.material.dynamicFriction;
					break;
				
			}
			
			_vehicleStructure._wheel1.rigidbody.AddForce(-_vehicleStructure._wheel1.rigidbody.velocity*dynamicFriction*_frictionOnGround, ForceMode.VelocityChange);
		}else{
			// In the air, the material is ignored; the default 0.01 removes 1% of velocity each
			// step.
			_vehicleStructure._wheel1.rigidbody.AddForce(-_vehicleStructure._wheel1.rigidbody.velocity*_frictionOnAir, ForceMode.VelocityChange);
		}
		
		// Wheel 2 follows the same rules, using its own collider and contact.
		if(_vehicleStructure.existWheel2) {
			if(_vehicleStructure._wheel2Contact._isGrounded) {
				PhysicMaterial secondMaterial = _vehicleStructure._wheel2Contact._contacts[0].otherCollider.material;
				
				float dynamicFriction = 0.0f;
				
				switch(secondMaterial.frictionCombine) {
					
					case(PhysicMaterialCombine.Average):
						dynamicFriction = (_vehicleStructure._wheel2.collider.material.dynamicFriction + secondMaterial.dynamicFriction)*0.5f;
						break;
					case(PhysicMaterialCombine.Maximum):
						dynamicFriction = Mathf.Max(_vehicleStructure._wheel2.collider.material.dynamicFriction, secondMaterial.dynamicFriction);
						break;
					case(PhysicMaterialCombine.Minimum):
						dynamicFriction = Mathf.Min(_vehicleStructure._wheel2.collider.material.dynamicFriction, secondMaterial.dynamicFriction);
						break;
					case(PhysicMaterialCombine.Multiply):
						dynamicFriction = _vehicleStructure._wheel2.collider.material.dynamicFriction * secondMaterial.dynamicFriction;
						break;
					default:
						dynamicFriction = _vehicleStructure._wheel2.collider.material.dynamicFriction;
						break;
					
				}
				_vehicleStructure._wheel2.rigidbody.AddForce(-_vehicleStructure._wheel2.rigidbody.velocity*dynamicFriction*_frictionOnGround, ForceMode.VelocityChange);
			} else {
				_vehicleStructure._wheel2.rigidbody.AddForce(-_vehicleStructure._wheel2.rigidbody.velocity*_frictionOnAir, ForceMode.VelocityChange);
			}
		}
	}
	
	private float StaticFriction(ContactInformation contact){
		return contact.CurrentSurface._StaticFriction4Vehicle;
	}
	
	/// <summary>
	/// Runs on a wheel contact's CollisionEnter. It takes a bounciness from both colliders using
	/// the combine mode of collision.collider's material, reflects the relative velocity about the
	/// first contact normal, and scales the result. For example, relative velocity (0,-4,0) on
	/// normal (0,1,0) with bounce 0.5 gives (0,2,0), and every rigidbody here gets (0,-2,0) added.
	/// </summary>
	private void WheelCollision(Collision collision){
		float resultBounce = 0.0f;
		Vector3 preserveVelocity;
		
		switch(collision.collider.material.bounceCombine) {
			
			case(PhysicMaterialCombine.Average):
				resultBounce = (collision.contacts[0].otherCollider.material.bounciness + collision.contacts[0].thisCollider.material.bounciness) * 0.5f;
				break;
			case(PhysicMaterialCombine.Maximum):
				resultBounce = Mathf.Max(collision.contacts[0].otherCollider.material.bounciness, collision.contacts[0].thisCollider.material.bounciness);
				break;
			case(PhysicMaterialCombine.Minimum):
				resultBounce = Mathf.Min(collision.contacts[0].otherCollider.material.bounciness, collision.contacts[0].thisCollider.material.bounciness);
				break;
			case(PhysicMaterialCombine.Multiply):
				resultBounce = collision.contacts[0].otherCollider.material.bounciness * collision.contacts[0].thisCollider.material.bounciness;
				break;
			default:
				resultBounce = _vehicleStructure._wheel1.collider.material.dynamicFriction;
				break;		
		}
		
		preserveVelocity = Vector3.Reflect(collision.relativeVelocity, collision.contacts[0].normal) * resultBounce;
		
		if(_vehicleStructure.existWheel2) {
			// This is the object's own body; it also appears in the child list below, so it
			// receives both velocity changes.
			rigidbody.AddForce(-rigidbody.velocity*resultBounce-preserveVelocity, ForceMode.VelocityChange);
		}
		
		Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rigid in rigidbodies) {
			rigid.AddForce(-preserveVelocity, ForceMode.VelocityChange);
		}
	}
	
	void OnTriggerEnter(Collider collider) {
		// Tag and layer are tested independently, so one trigger can raise both counters;
		// OnTriggerExit mirrors these tests exactly.
		if(collider.tag == "MonoRail") {
			_monoRailCount++;
		}
		
		if(collider.gameObject.layer == LayerMask.NameToLayer("WallJump")) {
			_wallJumpAreaCount++;
		}
	}
	
	void OnTriggerExit(Collider collider) {
		if(collider.tag == "MonoRail") {
			_monoRailCount--;
		}
		
		if(collider.gameObject.layer == LayerMask.NameToLayer("WallJump")) {
			_wallJumpAreaCount--;
		}
	}
}
