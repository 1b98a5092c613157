/*
 * Makes particles push physics objects. Objects with a rigidbody that enter this trigger are
 * tracked. On each physics step near the camera, every live particle whose square overlaps a
 * tracked collider applies a force along its velocity at the nearest ray hit. With _killingFluid
 * set, each such contact also posts a death event and forces an explosion kill.
 */
using UnityEngine;
using System.Collections.Generic;

public class TRFluidEmitter : MonoBehaviour {
	ParticleSystem.Particle[] _particles;
	ParticleSystem _emitter;
	
	public float _particleColliderRadius = 0.1f;
	public float _particleForceFactor = 20.0f;
	
	public LayerMask _layerMask = ~0;
	public LayerMask _lowMaskLayer = 0;
	
	public float _maxRadius = 30;
	
	private List<GameObject> _objects;
	
	public float _particleInfluenceRadius;
	public float _particleSpring;
	
	public bool _killingFluid;
	
	private int _countDeaths;
			
	void Start() {
		_emitter = GetComponent<ParticleSystem>();
		if(_emitter != null){
			// Only the first 100 live particles are read and written back each step.
			_particles = new ParticleSystem.Particle[100];
		}
		_objects = new List<GameObject>();		
	}
	
	private void CleanList(){
		int i = 0;
		while(i < _objects.Count){
			if(_objects[i] == null){
				_objects.RemoveAt(i);
			}
			else{
				i++;
			}			
		}
	}
	
	void FixedUpdate() {
		Camera c = Camera.mainCamera;
		if (c == null) {
			return;
		}
		
		Vector3 cameraPos = c.transform.position;
		cameraPos.z = 0;
		
		if(_emitter != null){
			// Squared distances avoid a root: a _maxRadius of 30 means within 900 squared units.
			// The camera's depth is zeroed first.
			if((transform.position - cameraPos).sqrMagnitude < _maxRadius * _maxRadius){
				Bounds particleBounds = new Bounds(Vector3.zero, new Vector3(_particleColliderRadius*2, _particleColliderRadius*2));
		        int numParticlesAlive = _emitter.GetParticles(_particles);
				bool cleanList = false;
				// Low quality swaps in _lowMaskLayer, which defaults to 0, an empty mask, so by
				// default no forces are applied.
				LayerMask layer = (QualityManager.instance.quality != QualityManager.Quality.Low)?_layerMask:_lowMaskLayer;
		        for (int i=0; i < numParticlesAlive; ++i)
		        {
					particleBounds.center = _particles[i].position;
					foreach(GameObject go in _objects){
						if(go == null){
							cleanList = true;
						}
						else if(LayerUtils.IsInLayerMask(go.layer, layer)){
							if(go.collider.bounds.Intersects(particleBounds)){
								RaycastHit hit = new RaycastHit();
								hit.distance = float.PositiveInfinity;
								hit.point = _particles[i].position;
								// Casts eight rays at 45-degree steps around the velocity and
								// keeps the nearest hit as the force point; with no hit the force
								// point stays at the particle.
								for(int j = 0; j < 8; j++){							
									Vector3 forward = Quaternion.Euler (Vector3.forward * j * Mathf.PI * 0.25f * Mathf.Rad2Deg) * _particles[i].velocity;
									Ray ray = new Ray(_particles[i].position, forward);
									RaycastHit h = new RaycastHit();
									
									go.collider.Raycast(ray, out h, _particleColliderRadius);
									
									// A missed Raycast leaves the distance at 0, so the positive
									// check skips misses.
									if(h.distance > 0 && h.distance < hit.distance){
										hit = h;
									}
								}
								go.collider.attachedRigidbody.AddForceAtPosition(_particleForceFactor * _particles[i].velocity, hit.point);
								if(_killingFluid){
									LumosEvents.Post("TR_D_Fluid", _countDeaths);
									_countDeaths++;
									KillingZone.ForceKill(go.collider, KillingZone.DeathCase.Explose);
								}
							} 
						}
					}
					// Removes the depth part of the velocity, keeping particles in the plane.
					_particles[i].velocity -= _particles[i].velocity.z * Vector3.forward;
					
					// Once a destroyed object has been seen, the flag stays set, and the list is
					// compacted after each later particle in this step.
					if(cleanList){
						CleanList();
					}
		        }	
		        _emitter.SetParticles(_particles, numParticlesAlive);
			}
		}
	}
				
	void OnTriggerEnter(Collider other) {
		if(other.attachedRigidbody != null){
   	   		_objects.Add(other.gameObject);
		}
	}
	
	void OnTriggerExit(Collider other) {
  	  _objects.Remove(other.gameObject);
	}
}
