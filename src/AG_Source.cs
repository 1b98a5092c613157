/*
 * Asks the shared audio engine to play its default event or named events for this object, driven
 * by lifecycle flags, tagged trigger colliders, timed auto-play and calls from other components.
 * Collider-driven plays pass through play_triggered_event, which enforces a cooldown after each
 * trigger, an optional once-only rule and an optional block while the last trigger is still marked
 * playing. Update ends the cooldown and runs auto-play; stopping clears the playing mark, and a
 * vehicle death clears the once-only mark. Subclasses override the lifecycle methods to hook their
 * own game events.
 */
using UnityEngine;

public class AG_Source : MonoBehaviour
{
    public enum LogLevel { NoLog, Error = 2, Verbose, VeryVerbose };
    public LogLevel log_level;

    public string __GeneralOptions_ = "===========================";
    public bool play_on_start;
    public bool PlayOnEnable;
    public bool PlayOnDisable;
    public bool PlayOnDestroy;
    public bool continue_when_destroyed;
    /// <summary>
    /// Cast to ulong when passed to the engine, so only the whole part is used: 2.7 becomes 2.
    /// </summary>
    public float delay;
    public string default_event;
    public GameObject template_audiosource;
    public float volume = 1;

    public string __ColliderOptions_ = "===========================";
    public bool triggerOnlyOnce;
    public bool useAsTrigger;
    public bool disallowRetriggerWhenPlaying;
    public float retriggerTime;
    public bool stopOnColliderExit;
    public string colider_trigger_tag;

    public string __AutoPlayOptions_ = "===========================";
    public bool autoPlay;
    /// <summary>
    /// The first auto-play after a start or enable play waits the minimum; later waits are drawn at
    /// random between minimum and maximum.
    /// </summary>
    public float autoPlayIntervalMin = 10;
    public float autoPlayIntervalMax = 20;
    public bool followOriginalSource;

    protected AG_AudioEngine sound_manager;
    private float lastTriggerTime;
    /// <summary>
    /// True during the cooldown after an accepted trigger; while set, further triggers are logged
    /// and ignored.
    /// </summary>
    protected bool isInReleaseMode;
    private float lastAutoPlayTime;
    private float autoPlayInterval;
    protected bool onlyOnceHasBeenTriggered;
    /// <summary>
    /// Set on each accepted trigger and cleared only by StopSource or StopTriggeredSource;
    /// disallowRetriggerWhenPlaying checks this flag.
    /// </summary>
    private bool isPlayingTriggeredEvent;

    public virtual void Awake()
    {
    }

    // Use this for initialization
    public virtual void Start()
    {
        init();
    }

    public virtual void OnEnable()
    {
        logEvent(LogLevel.Verbose, "Ag_source enabled with event " + default_event);
        if (PlayOnEnable)
        {
            play_source_event();
            lastAutoPlayTime = Time.time;
            autoPlayInterval = autoPlayIntervalMin;
        }
    }

    private void init()
    {
        sound_manager = AG_AudioEngineSingleton.GetInstance();
        if (play_on_start)
        {
            play_source_event();
            lastAutoPlayTime = Time.time;
            autoPlayInterval = autoPlayIntervalMin;
        }

        // The handlers are hooked here in Start and released in OnDestroy; the events are static,
        // so without the release they would keep calling a destroyed source.
        VehicleStructure.Died += OnDied;
        VehicleStructure.Respawned += OnRespawned;
    }

    public void play_source_event()
    {
        if (!enabled)
        {
            return;
        }

        logEvent(LogLevel.Verbose, "play Source Event " + default_event);
        // OnEnable runs before Start, so a PlayOnEnable play can arrive before init has fetched
        // the engine; in that case it is looked up here.
        if (sound_manager == null)
        {
            sound_manager = AG_AudioEngineSingleton.GetInstance();
        }
        if (sound_manager != null)
        {
            sound_manager.play_source(this, (ulong)delay, followOriginalSource);
        }
    }

    public void play_audio_event(string _event_name)
    {
        play_audio_event(_event_name, 0);
    }

    public void play_audio_event(string _event_name, float _delay)
    {
        if (!enabled)
        {
            return;
        }

        logEvent(LogLevel.Verbose, "play Audio Event " + _event_name);
        if (sound_manager == null)
        {
            sound_manager = AG_AudioEngineSingleton.GetInstance();
        }
        sound_manager.play_event_source(_event_name, this, (ulong)_delay);
    }

    public void stop_audio_event(string _event_name)
    {
        logEvent(LogLevel.Verbose, "Stop Audio Event " + _event_name);
        sound_manager.stop_event_source(_event_name, this);
    }

    public void setEventPitch(string _event_name, float _pitch)
    {
        sound_manager.setEventPitch(_event_name, _pitch);
    }

    public void StopSource()
    {
        // While the component is disabled this returns before stopping anything or clearing the
        // playing mark.
        if (!enabled)
        {
            return;
        }

        logEvent(LogLevel.Verbose, "Stop Source " + name);
        sound_manager.StopSource(this);
        isPlayingTriggeredEvent = false;
    }

    public void StopTriggeredSource()
    {
        if (stopOnColliderExit)
        {
            logEvent(LogLevel.VeryVerbose, "Stop Source on colider exit " + name);
            StopSource();
            isPlayingTriggeredEvent = false;
        }
    }

    public virtual void OnDisable()
    {
        if (sound_manager != null && PlayOnDisable)
        {
            play_source_event();
        }

        if (!continue_when_destroyed)
        {
            logEvent(LogLevel.VeryVerbose, "Stop Source on disable " + name);
            if (sound_manager != null)
            {
                // Calls the engine directly rather than StopSource, so the enabled check is
                // skipped and the playing mark stays as it was.
                sound_manager.StopSource(this);
            }
        }
    }

    public virtual void OnDestroy()
    {
        if (sound_manager != null && PlayOnDestroy)
        {
            play_source_event();
        }

        VehicleStructure.Died -= OnDied;
        VehicleStructure.Respawned -= OnRespawned;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        volume = Mathf.Clamp(volume, 0, 1);

        // Everything below, including the end of the cooldown, runs only when useAsTrigger or
        // autoPlay is set.
        if (!useAsTrigger && !autoPlay)
        {
            return;
        }

        // Example: with retriggerTime 2 and a trigger at t = 5, the source stays in cooldown until
        // the first frame after t = 7.
        if (isInReleaseMode && Time.time - lastTriggerTime > retriggerTime)
        {
            isInReleaseMode = false;
            logEvent(LogLevel.Verbose, "Exit sleeping mode for source" + name);
        }

        // Without a start or enable play, lastAutoPlayTime and autoPlayInterval are both 0, so the
        // first auto-play fires on the first frame after time 0.
        if (autoPlay && Time.time - lastAutoPlayTime > autoPlayInterval)
        {
            lastAutoPlayTime = Time.time;
            play_source_event();
            autoPlayInterval = Random.Range(autoPlayIntervalMin, autoPlayIntervalMax);
        }
    }

    public void play_triggered_event()
    {
        if (!enabled)
        {
            return;
        }

        if (disallowRetriggerWhenPlaying && isPlayingTriggeredEvent)
        {
            logEvent(LogLevel.Verbose, "Cancelled retrigger on event " + default_event + " because disallow has been checked");
            return;
        }

        // A once-only source that has fired stays silent until a vehicle death calls reset.
        if (!isInReleaseMode && !onlyOnceHasBeenTriggered)
        {
            sound_manager.play_source(this);
            isPlayingTriggeredEvent = true;
            if (triggerOnlyOnce)
            {
                onlyOnceHasBeenTriggered = true;
            }
            logEvent(LogLevel.Verbose, "play Source Event " + default_event);
            isInReleaseMode = true;
            lastTriggerTime = Time.time;
            logEvent(LogLevel.Verbose, "Entered sleep mode for source " + name);
        }
        else
        {
            logEvent(LogLevel.Verbose, "No retrigger on event " + default_event + ". Disallow value(" + disallowRetriggerWhenPlaying + ") isInrelease value(" + isInReleaseMode + ") Time check:" + (Time.time - lastTriggerTime > retriggerTime));
        }
    }

    public void play_triggered_event(string event_name)
    {
        if (!enabled)
        {
            return;
        }

        if (disallowRetriggerWhenPlaying && isPlayingTriggeredEvent)
        {
            logEvent(LogLevel.Verbose, "Cancelled retrigger on event " + event_name + " because disallow has been checked");
            return;
        }

        // Same gates as play_triggered_event, but this plays the named event and logs nothing when
        // a trigger is refused.
        if (!isInReleaseMode && !onlyOnceHasBeenTriggered)
        {
            sound_manager.play_event_source(event_name, this);
            isPlayingTriggeredEvent = true;
            if (triggerOnlyOnce)
            {
                onlyOnceHasBeenTriggered = true;
            }
            logEvent(LogLevel.Verbose, "play Source Event " + event_name);
            isInReleaseMode = true;
            lastTriggerTime = Time.time;
            logEvent(LogLevel.Verbose, "Entered sleep mode for source " + name);
        }
    }

    private void OnDied(KillingZone.DeathCase deathCase)
    {
        reset();
    }

    private void OnRespawned()
    {
    }

    /// <summary>
    /// With lastTriggerTime at 0, the next Update ends any running cooldown as soon as Time.time
    /// exceeds retriggerTime.
    /// </summary>
    private void reset()
    {
        onlyOnceHasBeenTriggered = false;
        lastTriggerTime = 0;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Entry needs useAsTrigger, a non-empty tag and a matching tag on the other collider; the
        // exit handler below skips the useAsTrigger check.
        if (useAsTrigger && !string.IsNullOrEmpty(colider_trigger_tag) && other.tag == colider_trigger_tag)
        {
            play_triggered_event();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!string.IsNullOrEmpty(colider_trigger_tag) && other.tag == colider_trigger_tag)
        {
            StopTriggeredSource();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "ag_source.png");
        Gizmos.color = Color.blue;
        if (template_audiosource != null)
        {
            Gizmos.DrawWireSphere(transform.position, template_audiosource.audio.minDistance);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        if (template_audiosource != null)
        {
            Gizmos.DrawWireSphere(transform.position, template_audiosource.audio.maxDistance);
        }
    }

    protected void logEvent(LogLevel loglevel, string log_text)
    {
        // Levels compare by value (NoLog 0, Error 2, Verbose 3, VeryVerbose 4): with log_level
        // Verbose, Verbose and Error messages print but VeryVerbose ones do not.
        if (loglevel <= this.log_level)
        {
            // Ganerate logs only if we're in the right mode
            Debug.Log("AG_SOURCE " + log_text);
        }
    }
}
