/*
 * Owns six named volume buses and recomputes each bus's overall gain once per frame as the product
 * of its base, effect, user and cut factors. Inspector values become base-gain targets when the
 * component is enabled. Callers change targets through setBusVolume, mute everything through
 * cutAllSound and reach a bus directly through GetBus. User and base factors jump straight to
 * their targets each frame, while the effect factor eases toward its target over smoothTime,
 * measured in real elapsed time.
 */
using UnityEngine;
using System.Collections;

public class AG_Mixer : MonoBehaviour
{
    public enum LogLevel { NoLog, Error = 2, Verbose, VeryVerbose };

    /// <summary>
    /// Real-time stamp of the previous Update, so frame time is measured independently of
    /// Time.timeScale.
    /// </summary>
    private float lastTime;

    private float deltaTime;

    public LogLevel log_level;

    public const string AMBIANCE_BUS = "ambiance_bus";
    public const string MENU_BUS = "menu_bus";
    public const string MUSIC_INGAME_BUS = "music_ingame_bus";
    public const string MUSIC_MENU_BUS = "music_menu_bus";
    public const string SFX3D_BUS = "sfx3D_bus";
    public const string VEHICLE_BUS = "vehicle_bus";

    private AGp_BusPool bus_pool_;

    public float ambiance_bus_base_gain = 1;
    public float menu_bus_base_gain = 1;
    public float music_ingame_bus_base_gain = 1;
    public float music_menu_bus_base_gain = 1;
    public float sfx3D_bus_base_gain = 1;
    public float vehicle_bus_base_gain = 1;

    float cutFactor = 1;
    float smoothTime = 0.25f;

    private const bool SMOOTH_USER_GAIN = false;
    private const bool SMOOTH_BASE_GAIN = false;

    /// <summary>
    /// The buses are created in the constructor, so the pool already exists when OnEnable pushes
    /// base gains into it.
    /// </summary>
    private AG_Mixer()
    {
        bus_pool_ = new AGp_BusPool();


        bus_pool_.add_bus(AMBIANCE_BUS);
        bus_pool_.add_bus(MENU_BUS);
        bus_pool_.add_bus(MUSIC_INGAME_BUS);
        bus_pool_.add_bus(MUSIC_MENU_BUS);
        bus_pool_.add_bus(SFX3D_BUS);
        bus_pool_.add_bus(VEHICLE_BUS);
    }

    void Awake()
    {
        init();
    }

    public void init()
    {

    }

    public void OnEnable()
    {
        lastTime = Time.realtimeSinceStartup;
        bus_pool_.get_bus(AMBIANCE_BUS).setBusTargetVolume(AGp_Bus.GainType.BaseBusGain, ambiance_bus_base_gain);
        bus_pool_.get_bus(MENU_BUS).setBusTargetVolume(AGp_Bus.GainType.BaseBusGain, menu_bus_base_gain);
        bus_pool_.get_bus(MUSIC_INGAME_BUS).setBusTargetVolume(AGp_Bus.GainType.BaseBusGain, music_ingame_bus_base_gain);
        bus_pool_.get_bus(MUSIC_MENU_BUS).setBusTargetVolume(AGp_Bus.GainType.BaseBusGain, music_menu_bus_base_gain);
        bus_pool_.get_bus(SFX3D_BUS).setBusTargetVolume(AGp_Bus.GainType.BaseBusGain, sfx3D_bus_base_gain);
        bus_pool_.get_bus(VEHICLE_BUS).setBusTargetVolume(AGp_Bus.GainType.BaseBusGain, vehicle_bus_base_gain);
    }

    private IEnumerator updateTime()
    {
        // StartCoroutine runs this body up to the yield at once, so deltaTime is already updated
        // when Update's loop reads it; a negative difference is clamped to 0.
        deltaTime = Time.realtimeSinceStartup - lastTime;
        if (deltaTime < 0)
        {
            deltaTime = 0;
        }

        lastTime = Time.realtimeSinceStartup;

        yield return new WaitForEndOfFrame();
    }

    public void Update()
    {
		StartCoroutine (updateTime());

        foreach (AGp_Bus bus in bus_pool_.getAllBusses())
        {
            bus.user_gain = bus.user_target_gain;
            bus.base_gain = bus.base_target_gain;
            // Only the effect factor is smoothed; each bus keeps its own velocity in
            // dampVelocity_2 from frame to frame.
            bus.fx_gain = Mathf.SmoothDamp(bus.fx_gain, bus.fx_target_gain, ref bus.dampVelocity_2, smoothTime, Mathf.Infinity, deltaTime);
            // Example: base 0.8, effect 0.5, user 1 and cut 1 give an overall gain of 0.4; a cut
            // of 0 silences the bus.
            bus.set_global_gain(bus.base_gain * bus.fx_gain * bus.user_gain * bus.cut_gain);
        }

		logEvent(LogLevel.VeryVerbose, "bus updated");  
    }

   public AGp_Bus GetBus(string bus_name)
   {
       return bus_pool_.get_bus(bus_name);
   }

   public void cutAllSound(bool _cutSound)
   {	   
	   if(_cutSound == true)
            cutFactor = 0.0f;
	   else
		    cutFactor = 1.0f;

       foreach (AGp_Bus bus in bus_pool_.getAllBusses())
        {
           // Cut gain is written as the current value, not as a target, so muting or unmuting
           // applies on the next Update without smoothing.
           bus.setBusVolume(AGp_Bus.GainType.CutGain, cutFactor);
        }
   }

   public void setBusVolume(string _busName, AGp_Bus.GainType gainType, float _smoothTime, float _vol)
   {
       bus_pool_.get_bus(_busName).setBusTargetVolume(gainType, _vol);
       // smoothTime is shared by all buses, so the latest call sets the effect-fade time for every
       // bus.
       smoothTime = _smoothTime;
   }

	private void logEvent(LogLevel loglevel, string log_text)
	{
		if (loglevel <= this.log_level) {
			// Ganerate logs only if we're in the right mode
			Debug.Log ("AG_MIXER " + log_text);
		}
	}
}
