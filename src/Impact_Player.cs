/*
 * Plays one named event on its AG_Source after delay seconds, measured in fixed time from Awake.
 * It destroys its object lifeTime seconds after Awake, whether or not the event has played.
 */
using UnityEngine;

public class Impact_Player : MonoBehaviour
{
	private AG_Source _AGSource;
	private float dateGeneration;
	public float delay = 0.0f;
	public string eventName;
	private bool soundAlreadyPlayed = false;
	public float lifeTime = 0.7f;
	
	void Awake () 
	{
		_AGSource = transform.GetComponent<AG_Source>();
		dateGeneration = Time.fixedTime;
	}
	

	void Update () 
	{
		if (!soundAlreadyPlayed && dateGeneration + delay <= Time.fixedTime) {
			_AGSource.play_audio_event(eventName);
			soundAlreadyPlayed = true;
		}

		if (dateGeneration + lifeTime <= Time.fixedTime)
			Destroy(gameObject);
	}

}
