/*
 * Keeps the user's music and sound levels plus per-bus volume factors, and pushes them to the
 * audio engine's buses. Setting either level replays every stored bus factor, then applies the
 * sound level to the sound bus group and the music level to the music bus group, then raises the
 * matching static event if it has subscribers. SetBusVolumeFactorRelative records a factor under
 * its bus name and fans it out to that bus's group. UpdateAllVolumeFactors replays the recorded
 * factors.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class AudioManager
{

	public delegate void OnMusicLevelChangedHandler(float level);
	public delegate void OnSoundLevelChangedHandler(float level);
	public static event OnMusicLevelChangedHandler OnMusicLevelChanged;
	public static event OnSoundLevelChangedHandler OnSoundLevelChanged;

	[XmlIgnore]
	public const string BUS_AMBIANCE_LEVEL = "ambiance_bus";
	[XmlIgnore]
	public const string BUS_MENU_LEVEL = "menu_bus";
	[XmlIgnore]
	public const string BUS_MUSIC_INGAME_LEVEL = "music_ingame_bus";
	[XmlIgnore]
	public const string BUS_MUSIC_MENU_LEVEL = "music_menu_bus";
	[XmlIgnore]
	public const string BUS_SFX3D_LEVEL = "sfx3D_bus";
	[XmlIgnore]
	public const string BUS_VEHICLE_LEVEL = "vehicle_bus";

	[XmlIgnore]
	private static readonly string MUSIC_LEVEL_SETTING = "musicLevel";
	[XmlIgnore]
	private static readonly string SOUND_LEVEL_SETTING = "soundLevel";

	[XmlIgnore]
	public float _musicLevel = 1.0f;
	[XmlIgnore]
	public float _soundLevel = 1.0f;


	[XmlIgnore]
	private XmlDictionary<string, float> saveValues;
	
    public AudioManager()
    {
        saveValues = new XmlDictionary<string, float>();
    }

    [XmlIgnore]
    public float musicLevel
    {
        set
        {
            _musicLevel = value;
			
			// The buses are updated before the event fires, so listeners run after the new level
			// has been sent to the engine.
			UpdateAllVolumeFactors(AGp_Bus.GainType.GlobalUserGain);

            if (OnMusicLevelChanged != null)
            {
                OnMusicLevelChanged(_musicLevel);
            }
        }
        
		get { return this._musicLevel; }
    }

    [XmlIgnore]
    public float soundLevel
    {
        set
        {
            _soundLevel = value;
			
			UpdateAllVolumeFactors(AGp_Bus.GainType.GlobalUserGain);
			
			if (OnSoundLevelChanged != null)
            {
                OnSoundLevelChanged(_soundLevel);
            }
        }
        
		get { return this._soundLevel; }
    }

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	[XmlIgnore]
	public static AudioManager instance
	{
		get 
		{ 
			// Holds no instance of its own; it returns the one owned by Settings.
			return Settings.instance.audioManager;
		}
	}

	public void SetBusVolumeFactorRelative(string busName, AGp_Bus.GainType gainType, float _smoothTime, float volFactor, bool updateValues = true)
	{
		// Replays pass false, so the replay loop never writes to saveValues while enumerating it.
		if (updateValues)
		{
			if (saveValues.ContainsKey(busName))
			{
				saveValues[busName] = volFactor;
			}
			else
			{
				saveValues.Add(busName, volFactor);
			}
		}

		// The name passed in selects the group of buses holding that bus, music or sound;
		// vehicle_bus and unknown names set nothing.
		switch (busName)
		{
			case BUS_MUSIC_MENU_LEVEL:
			case BUS_MUSIC_INGAME_LEVEL:
				AG_AudioEngineSingleton.GetInstance().setBusVolume(BUS_MUSIC_INGAME_LEVEL, gainType, _smoothTime, volFactor);
				AG_AudioEngineSingleton.GetInstance().setBusVolume(BUS_MUSIC_MENU_LEVEL, gainType, _smoothTime, volFactor);
				break;
			case BUS_AMBIANCE_LEVEL:
			case BUS_MENU_LEVEL:
			case BUS_SFX3D_LEVEL:
				// The sound group also sets vehicle_bus, although passing vehicle_bus by name sets
				// nothing.
				AG_AudioEngineSingleton.GetInstance().setBusVolume(BUS_MENU_LEVEL, gainType, _smoothTime, volFactor);
				AG_AudioEngineSingleton.GetInstance().setBusVolume(BUS_AMBIANCE_LEVEL, gainType, _smoothTime, volFactor);
				AG_AudioEngineSingleton.GetInstance().setBusVolume(BUS_SFX3D_LEVEL, gainType, _smoothTime, volFactor);
				AG_AudioEngineSingleton.GetInstance().setBusVolume(BUS_VEHICLE_LEVEL, gainType, _smoothTime, volFactor);
				break;
			case BUS_VEHICLE_LEVEL:
				break;
			default:
				break;
		}
	}
	
	public void UpdateAllVolumeFactors(AGp_Bus.GainType gainType)
	{
		foreach (KeyValuePair<string, float> item in saveValues)
		{
			// Stored factors are replayed with the caller's gain type and a fixed 0.1 smoothing
			// time.
			SetBusVolumeFactorRelative(item.Key, gainType, 0.1f, item.Value, false);
		}
		
		// These are issued after the replay. For GlobalUserGain, the user levels are therefore the
		// last values sent to both groups, after any stored factor for those buses.
		SetBusVolumeFactorRelative(BUS_SFX3D_LEVEL, AGp_Bus.GainType.GlobalUserGain, 0.1f, _soundLevel, false);
		SetBusVolumeFactorRelative(BUS_MUSIC_INGAME_LEVEL, AGp_Bus.GainType.GlobalUserGain, 0.1f, _musicLevel, false);
	}
}
