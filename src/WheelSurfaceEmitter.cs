/*
 * Emits particles at a wheel's ground contact while the wheel spins fast enough on one of the
 * listed surface types. Start subscribes TestSurface to the contact's SurfaceChanged event.
 * Entering a listed surface reactivates the object; entering an unlisted one stops emission and
 * deactivates the object once the particles are gone. Each frame, Update starts or stops emission
 * by spin and grounding, moves the emitter to the first contact point and tilts it by _coneAngle
 * in the direction of the spin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ParticleSystem))]
public class WheelSurfaceEmitter : MonoBehaviour {
	
	public ContactInformation _wheelContact;
	
	private ParticleSystem particleSystem;
	
	public float _minAngularVelocity = 17.0f;
	public Vector3 _offsetPosition = Vector3.down*0.2f;
	
	public float _minVelocity = 3.0f;
	public float _maxVelocity = 5.0f;
	
	public List<SurfaceManager.SurfaceType> _surfaces;
	
	public float _coneAngle;
	
	// Use this for initialization
	void Start () {
		if(_wheelContact == null || _surfaces == null) {
			// Without a contact or a surface list, the component removes itself at once and never
			// subscribes.
			DestroyImmediate(this);
			return;
		}
		
		_wheelContact.SurfaceChanged += TestSurface;
		particleSystem = GetComponent<ParticleSystem>();
		
		if(!_surfaces.Contains(SurfaceManager.Instance._defaultSurfaceType)) {
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(_wheelContact != null) {
			
			// On stop particles if the velocity is too small or the wheel is in air
			if(particleSystem.isPlaying) {
				if(Mathf.Abs(_wheelContact.rigidbody.angularVelocity.z) < _minAngularVelocity || !_wheelContact._isGrounded) {
					particleSystem.Stop();
				}
				
			}
			
			if(particleSystem.isStopped) {
				// On play particles if the velocity is greater than the min and the wheel is on the ground
				if(Mathf.Abs(_wheelContact.rigidbody.angularVelocity.z) > _minAngularVelocity && _wheelContact._isGrounded) {
					particleSystem.Play();
				}
			}
			
			if(_wheelContact._contacts != null) {
				transform.position = _wheelContact._contacts[0].point;
				transform.rotation = Quaternion.FromToRotation(Vector3.forward, Quaternion.Euler(0.0f, 0.0f, -90.0f)*_wheelContact._contacts[0].normal);
			}
			
			float spin = _wheelContact.rigidbody.angularVelocity.z;
			
			if(spin > 0.0f) {
				transform.rotation =  Quaternion.Euler(0.0f, 0.0f, _coneAngle) * transform.rotation;
			}
			
			if(spin < 0.0f) {
				transform.rotation =  Quaternion.Euler(0.0f, 0.0f, -_coneAngle) * transform.rotation;
			}
			
			// The speed's sign follows the spin. Its size lerps from _minVelocity to _maxVelocity
			// as |spin| goes from _minAngularVelocity to the wheel's cap. For example, with the
			// defaults and a cap of 27, a spin of 22 gives t = 0.5 and a speed of 4, and anything
			// at or below 17 gives 3.
			particleSystem.startSpeed = spin/Mathf.Abs(spin) * Mathf.Lerp(_minVelocity, _maxVelocity, (Mathf.Abs(spin) - _minAngularVelocity)/(_wheelContact.rigidbody.maxAngularVelocity - _minAngularVelocity));
		}
	}
	
	private void TestSurface(SurfaceManager.SurfaceType surface) {
		if(!gameObject.activeSelf && _surfaces.Contains(surface)) {
			gameObject.SetActive(true);
			
			if(particleSystem.isStopped) {
				if(Mathf.Abs(_wheelContact.rigidbody.angularVelocity.z) > _minAngularVelocity) {
					particleSystem.Play();
				}
			}
			
		} else if (gameObject.activeSelf && !_surfaces.Contains(surface)) {
			particleSystem.Stop();
			
			if(particleSystem.isPlaying) {
				if(Mathf.Abs(_wheelContact.rigidbody.angularVelocity.z) < _minAngularVelocity) {
					particleSystem.loop = false;
				}
			}
			
			StartCoroutine(WaitForRealStop());
		}
	}
	
	/// <summary>
	/// Waits whole fixed steps until the system reports stopped, so the live particles finish
	/// before the object is deactivated.
	/// </summary>
	IEnumerator WaitForRealStop() {
		do {
			yield return new WaitForFixedUpdate();
		} while(!particleSystem.isStopped);
		gameObject.SetActive(false);
	}
}
