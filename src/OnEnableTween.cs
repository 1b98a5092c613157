/*
 * Records the transform at Awake, and on every enable restores it and restarts each auto-playing
 * iTweenEvent, so the object replays its tweens from the same starting pose.
 */
using UnityEngine;

public class OnEnableTween : MonoBehaviour
{
	private Vector3 _startPosition;
	private Quaternion _startRotation;
	private Vector3 _startScale;
	private iTweenEvent[] _tweens;

	private void Awake()
	{
		_startPosition = transform.position;
		_startRotation = transform.rotation;
		_startScale = transform.localScale;
		_tweens = GetComponents<iTweenEvent>();
	}

	private void OnEnable()
	{
		transform.position = _startPosition;
		transform.rotation = _startRotation;
		transform.localScale = _startScale;
		foreach(iTweenEvent tween in _tweens)
		{
			if(tween.playAutomatically)
			{
				// Stopping first makes a tween still running from before start over.
				tween.Stop();
				tween.Play();
			}
		}
	}
}
