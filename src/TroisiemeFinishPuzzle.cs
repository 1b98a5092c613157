/*
 * When triggered, spawns the explosion, turns its own collider into a kinematic trigger, plays the
 * disappear tween and shows the light, then runs the base trigger handling.
 */
using UnityEngine;

public class TroisiemeFinishPuzzle : Triggerable {

	public iTweenEvent _troisiemeDesappear;
	public GameObject _light;
	public GameObject _explosion;

	private void Awake()
	{
		subscribeOn = true;		
	}
		
	protected override void OnTriggerOn(Collider col)
	{
		Instantiate(_explosion);
		
		collider.isTrigger = true;
		rigidbody.isKinematic = true;
		_troisiemeDesappear.Play();
		_light.SetActive(true);

		base.OnTriggerOn (collider);
	}
}
