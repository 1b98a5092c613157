// datastructure in unity for AGp model (game engine pipeline of the game independent AG modules)
using UnityEngine;

 
/// <summary>
/// Plain data for one audio event: its Unity AudioSource, output bus, up to eight clips with their
/// names, and playback settings such as pitch, random pitch, gain, looping and fades.
/// </summary>
public class AGp_AudioEvent
{  
    public enum EventQuality{ Fast, Medium, Good }; // not used for the moment

    public string       name;
    public EventQuality quality; 
    public string       scene_name;        // not used for the moment               

    /// <summary>
    /// Both clip arrays are allocated with this fixed length for every event.
    /// </summary>
    const int max_audioclip = 8;
    public UnityEngine.AudioSource source          = null;
    public AGp_Bus                 bus             = null;
    public AudioClip[]             audio_clips     = new AudioClip[max_audioclip];
    public string[]                audio_clips_names = new string[max_audioclip];
    public float                   pitch;      
    public float                   random_pitch = 0.0f;    
    public float                   gain;      
    public bool                    loop = false;    
    public bool                    one_shot;  
    public int                     audio_clips_count = 0;  
    public int                     last_audio_clip;  
    public float                   fade_in;
    public float                   fade_out;
}

 
/// <summary>
/// Volume state for one named bus. Its overall gain is the product of four factors in [0, 1], each
/// with a current value and a target; AG_Mixer copies or eases the current values toward their
/// targets every frame and writes the result through set_global_gain.
/// </summary>
public class AGp_Bus
{
    //C# passe pas reference mais ref communiquer les variables par reference
    public float gain;
    public float smoothTime = 0.5f;
    public float dampVelocity_1;
    public float dampVelocity_2;
    public float dampVelocity_3;
    public float targetGain;
    public float user_gain = 1.0f;
    public float fx_gain = 1.0f;
    public float base_gain = 1.0f;
    public float cut_gain = 1.0f;
    public float user_target_gain = 1.0f;
    public float fx_target_gain = 1.0f;
    public float base_target_gain = 1.0f;
	public float cut_target_gain = 1.0f;


    string busName;
    public AGp_Bus(string _busName)
    {
        busName = _busName;
    }

    public enum GainType {GlobalUserGain,FXGain,BaseBusGain,CutGain};

    public void setBusVolume(GainType gainType, float gainValue)
    {
        // Out-of-range values are clamped, so 1.5 is stored as 1 and -0.2 as 0.
        gainValue = Mathf.Clamp(gainValue, 0, 1);

        if (gainType == GainType.BaseBusGain)
            base_gain = gainValue;
        else if (gainType == GainType.FXGain)
            fx_gain = gainValue;
        else if (gainType == GainType.GlobalUserGain)
            user_gain = gainValue;
		else if (gainType == GainType.CutGain)
            cut_gain = gainValue;

        // Both products are recomputed so that gain and targetGain match the factors right after
        // this call.
        gain = base_gain * fx_gain * user_gain * cut_gain;
        targetGain = base_target_gain * fx_target_gain * user_target_gain * cut_target_gain;
    }

    public void setBusTargetVolume(GainType gainType, float gainValue)
    {
        gainValue = Mathf.Clamp(gainValue, 0, 1);

        // CutGain has no branch here, so cut_target_gain stays at 1 and the cut factor changes
        // only through setBusVolume.
        if (gainType == GainType.BaseBusGain)
            base_target_gain = gainValue;
        else if (gainType == GainType.FXGain)
            fx_target_gain = gainValue;
        else if (gainType == GainType.GlobalUserGain)
            user_target_gain = gainValue;

        targetGain = base_target_gain * fx_target_gain * user_target_gain * cut_target_gain;
        gain = base_gain * fx_gain * user_gain * cut_gain;
    }
 
    public void set_global_gain(float volume)
    {
        // Overwrites the stored product without touching any of the individual factors.
        gain = volume;
    }

    public float get_global_gain()
    {
        return gain;
    }

    public string getBusName()
    {
        return busName;
    }
}
