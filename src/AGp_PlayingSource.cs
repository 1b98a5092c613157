using System;
using UnityEngine;

/// <summary>
/// One playing instance of an audio event: its own instantiated AudioSource object, with a fade,
/// random clip and pitch, and a volume refreshed every frame.
/// </summary>
public class AGp_PlayingSource
{
  public AG_Source ag_source;
  public GameObject object_source;
  public AGp_AudioEvent audioevent;
  public AudioSource audiosource;
  public AGp_Bus bus;

  private bool followSource = false;
  private AGp_Fade fade = new AGp_Fade();
  private float refAG_Source_Gain;
  private ulong delay;

  public AGp_PlayingSource (AG_Source _ag_source, AGp_AudioEvent _audioevent, ulong delay, bool _followSource) : this(_ag_source, _audioevent, delay) {
    followSource = _followSource;
  }

  public AGp_PlayingSource (AG_Source _ag_source, AGp_AudioEvent _audioevent, ulong _delay)
  {
    ag_source = _ag_source;
    object_source = GameObject.Instantiate(ag_source.template_audiosource, ag_source.transform.position, Quaternion.identity) as GameObject;
    object_source.name = _audioevent.name;
    audioevent = _audioevent;

    // Kept so the volume can still be computed after the AG_Source is destroyed and ag_source
    // becomes null.
    refAG_Source_Gain = _ag_source.volume;

    audiosource = object_source.GetComponent("AudioSource") as AudioSource;
    GameObject.DontDestroyOnLoad(audiosource);
    
    //NB on cree au volume zero, il sera mis a jour au 1er tour grace a fade.
    audiosource.volume = 0.0f;
    audiosource.name = audioevent.name;
    delay = _delay;

    AudioClip soundclip = GetRandomButNotLast(audioevent);

    //On modifie la pitch avec une valeur random donnee dans l'event
    if (audioevent.random_pitch > 0.0f){
      //On modifie la pitch avec une valeur random donnee dans l'event et le facteur de pitch general 
      audiosource.pitch = audioevent.pitch * (1+ UnityEngine.Random.Range(-audioevent.random_pitch, audioevent.random_pitch)) * AG_AudioEngineSingleton.GetInstance().getGeneralPitchFactor();
    }else{
      //On modifie la pitch avec LE facteur de pitch general 
      audiosource.pitch = audioevent.pitch * AG_AudioEngineSingleton.GetInstance().getGeneralPitchFactor();
    }

    fade.SetFadeValue(0);
    fade.FadeIn(audioevent.fade_in);
      
    if (!(audioevent.loop)) {
      
      audiosource.loop = false;
      
      audiosource.clip = soundclip;
      
      if (delay == 0) {
        audiosource.Play();
      } else {
        // warning delai en samples
        audiosource.Play(delay);
      }
    } else {      
      audiosource.clip = soundclip;
      audiosource.loop = true;
      // Looping events with no clip return before Play, so no sound starts.
      if (soundclip == null) {
        return;
      }

      audiosource.Play(delay);
    }
  }

  public void restart(AGp_AudioEvent audioevent) {
    audiosource = object_source.GetComponent("AudioSource") as AudioSource;
    // Volume set without the fade factor; it is replaced by the faded value on the next Update.
    audiosource.volume = audioevent.gain * audioevent.bus.get_global_gain() * ag_source.volume;
		audiosource.name = audioevent.name;
    AudioClip soundclip = GetRandomButNotLast(audioevent);

    //On modifie la pitch avec une valeur random donnee dans l'event
    if (audioevent.random_pitch > 0.0f){
      //On modifie la pitch avec une valeur random donnee dans l'event et le facteur de pitch general 
      audiosource.pitch = audioevent.pitch * (1+ UnityEngine.Random.Range(-audioevent.random_pitch, audioevent.random_pitch)) * AG_AudioEngineSingleton.GetInstance().getGeneralPitchFactor();
    }else{
      //On modifie la pitch avec LE facteur de pitch general 
      audiosource.pitch = audioevent.pitch * AG_AudioEngineSingleton.GetInstance().getGeneralPitchFactor();
    }

    fade.SetFadeValue(0);
    fade.FadeIn(audioevent.fade_in);
    
    if (!(audioevent.loop)) {
      audiosource.loop = false;
      
      audiosource.clip = soundclip;
      audiosource.Play(delay);
    } else {      
      audiosource.clip = soundclip;
      audiosource.loop = true;
      
      audiosource.Play(delay);
    }
  }

  public void Stop ()
  {
    fade.FadeOut(audioevent.fade_out);
  }
  
  public void setPitch (float _pitch)
  {
      audiosource.pitch = _pitch;
  }

  public void Destroy() {
    GameObject.Destroy(object_source);
  }

  public void Update ()
  {
    fade.Update();

    if (audiosource == null){
      Debug.Log("###SND : weird: null audiosource for event: "+audioevent.name+". Should not happen, ag source should be nulled before.");
    }else{
      if (ag_source != null) {
        //audioevent.gain =event's gain, ag_source.volume de deux component animation volume
        audiosource.volume =  audioevent.gain * audioevent.bus.get_global_gain()* ag_source.volume* fade.GetFadeValue();
      } else {
        audiosource.volume =  audioevent.gain * audioevent.bus.get_global_gain()* refAG_Source_Gain * fade.GetFadeValue();
      }
    }

    // Once a fade-out ends the AudioSource is stopped and destroyed; the pool then drops this
    // entry because audiosource is null or no longer playing.
    if (fade.fade_state == AGp_Fade.FadeState.down) {

      audiosource.Stop(); //NB ajout pour eviter les sons "perdus"
      RageToolsExtension.SmartDestroy(audiosource);
    }

    if (followSource && ag_source != null) {
      audiosource.transform.position = ag_source.transform.position;
    }

    // When the owner is gone, a finished one-shot is forced down, while a loop fades out so it
    // does not play on forever.
    if (ag_source == null && audiosource.isPlaying == false )
    {
        fade.fade_state = AGp_Fade.FadeState.down;
    }else if (ag_source == null && audioevent.loop == true )
    {
        fade.FadeOut(audioevent.fade_out);
    }

  }
  
  
  private AudioClip GetRandomButNotLast (AGp_AudioEvent audio_event)
  {
    if (audio_event.audio_clips_count==0) {
      return null;
    } else if (audio_event.audio_clips_count == 1) {
      return audio_event.audio_clips[0];
    }
    
    // Adding 1..count-1 modulo count never picks the last clip again: with 4 clips and last 3,
    // adding 2 gives 1.
    int next_random = audio_event.last_audio_clip;
    next_random += UnityEngine.Random.Range (1, audio_event.audio_clips_count);
    next_random %= audio_event.audio_clips_count;
    
    audio_event.last_audio_clip = next_random;
    
    return audio_event.audio_clips[next_random];
  }

}
