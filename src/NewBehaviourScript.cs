/*
 * Plays text-reveal sounds while enabled: when a ProgressiveText starts, it plays a start event
 * and, after loopDelay, a loop event; when the text stops, it plays a stop event and stops the
 * loop.
 */
using UnityEngine;

public class NewBehaviourScript : AG_Source {


    public string startEvent;
    public string loopEvent;
    public float loopDelay;
    public string stopEvent;
	
    public string __ProgressiveTextProperties_ = "===========================";
	
	// Use this for initialization
	public override void Start()
    {
		base.Start();
	}

    public override void OnEnable()
    {
        base.OnEnable();

        // Subscribes on each enable and unsubscribes on each disable.
        ProgressiveText.OnStart += onStart;
        ProgressiveText.OnStop += onStop;
    }

    public override void OnDisable()
    {
        base.OnDisable();

        ProgressiveText.OnStart -= onStart;
        ProgressiveText.OnStop -= onStop;
    }

    private void onStart(float charApparitionDelay, int nbChars)
    {
        play_audio_event(startEvent);
        // The delay reaches the engine as a ulong, so only its whole part counts; the reveal
        // timing arguments are not used.
        play_audio_event(loopEvent, loopDelay);
    }

    private void onStop()
    {
        play_audio_event(stopEvent);
        stop_audio_event(loopEvent);
    }
}
