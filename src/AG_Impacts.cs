/*
 * Plays the assigned source's triggered event whenever this object's collider starts touching
 * another, logging the event name at Verbose level; contact exit and stay do nothing.
 */
using UnityEngine;

public class AG_Impacts : MonoBehaviour {

	public enum LogLevel { NoLog, Error = 2, Verbose, VeryVerbose};
    public LogLevel log_level;

    public AG_Source source_impact;

    public void OnCollisionEnter(Collision collision)
    {
        logEvent(LogLevel.Verbose, "AG_PHYSICS play event: " + source_impact.default_event);
        source_impact.play_triggered_event();
    }

    public void OnCollisionExit(Collision collisionInfo)
    {
    }

    public void OnTriggerStay(Collider other)
    {
    }
	private void logEvent(LogLevel loglevel, string log_text)
	{
		// Levels compare by value, so a message prints only when its level is at or below
		// log_level.
		if (loglevel <= this.log_level) {
			// Ganerate logs only if we're in the right mode
			Debug.Log ("AG_SOURCE " + log_text);
		}
	}
}
