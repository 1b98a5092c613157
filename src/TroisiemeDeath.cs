/*
 * Handles this object's death from a KillingZone request. The object hides its renderers and
 * freezes its rigidbody, waits, moves back to where it started, then waits again before showing
 * itself and resuming physics.
 */
using UnityEngine;
using System.Collections;

public class TroisiemeDeath : MonoBehaviour 
{
	Vector3 _startPosition;
	public GameObject _explosionParticles;
	public GameObject _respawnParticles;
	public float _timeToDeath;
	public float _timeToRespawn;
	
	private void Start()
	{
		_startPosition = transform.position;
		// The listener list is static, so OnDestroy must remove this handler.
		KillingZone.killingRequestListeners += KillMe;
	}
	
	private void KillMe(Collider collider, KillingZone.DeathCase type)
	{
		// Every listener receives every kill request. Only the one owning the collider reacts.
		if(collider == this.collider)
			StartCoroutine(DeathCoroutine());
	}
	
	void OnDestroy()
	{
		KillingZone.killingRequestListeners -= KillMe;
	}
	
	private IEnumerator DeathCoroutine()
	{
		if(_explosionParticles != null)
			Instantiate(_explosionParticles, this.transform.position, this.transform.rotation);
		// Captured once, so the same renderers are re-enabled after respawn.
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers)
			renderer.enabled = false;
		if(rigidbody != null)
			rigidbody.isKinematic = true;
		yield return new WaitForSeconds(_timeToDeath);
		transform.position = _startPosition;
		if(_respawnParticles != null)
			Instantiate(_respawnParticles, this.transform.position, this.transform.rotation);
		yield return new WaitForSeconds(_timeToRespawn);
		foreach (Renderer renderer in renderers)
			renderer.enabled = true;
		if(rigidbody != null)
			rigidbody.isKinematic = false;
	}
}
