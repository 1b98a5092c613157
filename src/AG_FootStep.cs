/*
 * Each frame, casts a ray 3 units straight down against the "GroundType" layer and turns the hit
 * object's tag into a ground type, falling back to the first list entry. The Play methods build an
 * event name from prefix, ground type and gait and play it on source. ground_type_list needs at
 * least one entry, since the fallback reads index 0.
 */
using UnityEngine;

public class AG_FootStep : MonoBehaviour
{
	public enum LogLevel
	{
		NoLog = 0,		// No Log
		Error = 2,		// Error (should not happend)
		Verbose = 3,	// Verbose
		VeryVerbose = 4 // Very Verbose - tick per taick
	}

	public LogLevel log_level;
	public AG_Source source;
	public string prefix_string;

	public string[] ground_type_list ;

	public string actual_ground_type;

	// Use this for initialization
	void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {
		UpdateTypeSol();
	}
	
	void UpdateTypeSol() {
		int groundLayerMask = 1 << LayerMask.NameToLayer("GroundType");
		RaycastHit hit;
		
		if (Physics.Raycast(new Ray(transform.position, new Vector3(0.0f,-1.0f,0.0f)), out hit, 3.0f, groundLayerMask)) {
			actual_ground_type = GetTypeSolFromTag(hit.transform.tag);
		} else {
			actual_ground_type = ground_type_list[0];
		}

		logEvent(LogLevel.VeryVerbose, "ground: " + actual_ground_type);
	}

	/// <summary>
	/// The first list entry contained in the tag wins, so order matters: tag "Floor_Grass" with
	/// list {"Stone", "Grass"} gives "Grass".
	/// </summary>
	string GetTypeSolFromTag(string _tag) {
		foreach(string ground_type_i in ground_type_list) {
			if (_tag.Contains(ground_type_i)) {
				return ground_type_i;
			}
		}
		return ground_type_list[0];
	}

	
	public void PlaySoundStepWalk() {
		// With prefix "hero" on ground "Grass" this plays "hero_Grass_walk".
		source.play_audio_event(prefix_string + "_" + actual_ground_type + "_walk");
		logEvent( LogLevel.Verbose , "Trig Walk" );
	}
	
	public void PlaySoundStepRun() {
		source.play_audio_event(prefix_string + "_" + actual_ground_type + "_run");
		logEvent( LogLevel.Verbose , "Trig Run" );
	}
	
	public void PlaySoundStepBackWalk() {
		source.play_audio_event(prefix_string + "_" + actual_ground_type + "_backwalk");
		logEvent( LogLevel.Verbose , "Trig BackWalk" );
	}

	/// <summary>
	/// Logs only when the configured log_level is at least the message level; NoLog (0) prints
	/// nothing.
	/// </summary>
	void logEvent( LogLevel loglevel , string log_text) {
		if( log_level >= loglevel ) {
			Debug.Log("AG_FOOTSTEP " + log_text );
		}
	}

}
