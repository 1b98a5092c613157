/*
 * Turns collisions into sound: contact start plays the impact source's triggered event and, when a
 * touch-loop source is assigned, starts that as well; contact end stops the touch loop.
 */
using UnityEngine;

public class AG_Physics : MonoBehaviour
{
    public enum LogLevel { NoLog, Error = 2, Verbose, VeryVerbose };
    public LogLevel log_level;

    public AG_Source source_impact;
    public AG_Source source_touch_loop;

    public void OnCollisionEnter(Collision collision)
    {
        logEvent(LogLevel.Verbose, "AG_PHYSICS play event: " + source_impact.default_event);
        source_impact.play_triggered_event();

        // Unity's implicit bool check is false for both an unassigned and a destroyed source, so
        // the touch loop is optional.
        if (source_touch_loop)
        {
            logEvent(LogLevel.Verbose, "AG_PHYSICS play event: " + source_touch_loop.default_event);
            source_touch_loop.play_triggered_event();
        } 
    }

    public void OnCollisionExit(Collision collisionInfo)
    {
        if (source_touch_loop)
        {
            logEvent(LogLevel.Verbose, "AG_PHYSICS stop event: " + source_touch_loop.default_event);
            // StopSource does nothing while the loop's AG_Source component is disabled.
            source_touch_loop.StopSource();
        }
    }

    public void OnTriggerStay(Collider other)
    {
    }
    
    private void logEvent(LogLevel loglevel, string log_text)
	{
		if (loglevel <= this.log_level) {
			// Ganerate logs only if we're in the right mode
			Debug.Log ("AG_SOURCE " + log_text);
		}
	}
}
