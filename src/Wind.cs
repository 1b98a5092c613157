/*
 * Pushes non-kinematic rigidbodies inside its trigger with a wind force whose strength and angle
 * vary randomly each frame; as a Zone it also reports entry and exit to ContactInformation.
 */
using UnityEngine;

public class Wind : Zone {
	
	public Vector3 _windDirection;
	
	public float _force;
	public float _forceVariation;
	public float _windDispersion;	
	public float _randomnessFactor;
	
	float _currentDeltaForce = 0;
	float _currentAngle = 0;
	
	Vector3 _currentWind = Vector3.zero;
	
	void Start()
	{
		_currentWind = Quaternion.Euler(Vector3.forward) * _windDirection * _force;
	}
	
	void Update () 
	{
		// The step range [-(v+d), v-d] is centred on -d, pulling the drift back toward zero: with
		// variation 2 and drift 1 the step comes from [-3, 1], is scaled by randomness and frame
		// time, then clamped to ±variation.
		_currentDeltaForce += Random.Range(-(_forceVariation + _currentDeltaForce), -(-_forceVariation + _currentDeltaForce)) * _randomnessFactor * Time.deltaTime; 
		_currentDeltaForce = Mathf.Clamp( _currentDeltaForce, -_forceVariation, _forceVariation);
		
		// The angle restarts from a random 0.1 to 1.4 degrees every frame before its own step and
		// clamp to ±dispersion.
		_currentAngle = Random.Range(0.1f, 1.4f);
		_currentAngle += Random.Range(-(_windDispersion + _currentAngle), -(-_windDispersion + _currentAngle)) * _randomnessFactor * Time.deltaTime; 
		_currentAngle = Mathf.Clamp( _currentAngle, -_windDispersion, _windDispersion);
		
		Vector3 wind = Quaternion.Euler(Vector3.forward * _currentAngle) * _windDirection * (_force + _currentDeltaForce);
		
		_currentWind = wind;		
	}
	
	void OnTriggerStay(Collider collider)
	{
	
		
		if (collider.enabled && collider.rigidbody != null && !collider.rigidbody.isKinematic)
		{
			collider.rigidbody.AddForce(_currentWind);
			
		}	
	}
	
	void OnDrawGizmos()
	{		
		Gizmos.matrix = Matrix4x4.TRS( transform.position, Quaternion.identity, Vector3.one );
		Gizmos.DrawLine(Vector3.zero, _windDirection * _force * 0.1f);
	
		Gizmos.color = Color.red;
		
		Gizmos.DrawLine(Vector3.zero, Quaternion.Euler(Vector3.forward * _currentAngle) * _windDirection * (_force + _currentDeltaForce) * 0.1f);
		Gizmos.DrawIcon(transform.position, "Zone_water_stream.png");
	}
}
