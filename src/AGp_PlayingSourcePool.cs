/*
 * Tracks active AGp_PlayingSource objects and their event names in two lists kept in the same
 * order. Update first drops sources whose AudioSource is gone or no longer playing, destroying
 * their objects, then updates the rest. Stop calls mostly start fade-outs, so a stopped source
 * leaves the lists on a later Update once its AudioSource stops. Lookups and pitch changes scan
 * the list linearly, and every method that returns error returns ok.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AGp_PlayingSourcePool  {
  public enum LogLevel {
      NoLog,
      Error = 2,
      Verbose,
      VeryVerbose,
  }

  public LogLevel loglevel = LogLevel.NoLog;

  /// <summary>
  /// Both lists grow together in AddPlayingSource. A name removal drops the first equal string,
  /// which keeps the counts equal even when several sources share an event.
  /// </summary>
  private List<AGp_PlayingSource> playing_sources_list = new List<AGp_PlayingSource>();
  private List<String> playing_sources_name_list = new List<String>();
  
  public enum error {
      ok,
      source_null,
      no_source,
      no_bus,
      bus_already_added
  };    

	public AGp_PlayingSourcePool () {
    
  }

  public void AddPlayingSource(AGp_PlayingSource playing_source) {
    playing_sources_list.Add(playing_source);
    playing_sources_name_list.Add(playing_source.audioevent.name);
  }

  public error StopSource(AG_Source _ag_source)
  {
    // Matches by reference, so every source started from this AG_Source fades out over its event's
    // fade_out time.
    foreach (AGp_PlayingSource playing_source in playing_sources_list)
    {
      if (playing_source.ag_source == _ag_source) { 
        playing_source.Stop();
      }
    }
    
    return error.ok;
  }
  public void Update (){

    // Finished sources are removed before updating, so Update only runs on sources still playing.
    remove_source_not_playing();

    // update
    foreach (AGp_PlayingSource playing_source in playing_sources_list) {
      playing_source.Update();
    }
  }

  public error remove_source_not_playing (){
    
    // Removals are collected first because removing from a List while a foreach walks it throws.
    List<AGp_PlayingSource> playing_sources_to_remove = new List<AGp_PlayingSource>();  

    foreach (AGp_PlayingSource playing_source in playing_sources_list) {
      // A source whose audiosource is already destroyed (after its fade-out) is finished too.
      if (playing_source.audiosource == null) {
        playing_sources_to_remove.Add(playing_source);
        continue;
      }

      // A source in its fade-out still counts as playing; it is removed only after its AudioSource
      // stops or is destroyed.
      if (playing_source.audiosource.isPlaying == true) {
      } else {
        playing_sources_to_remove.Add(playing_source);
      }
    }

    foreach (AGp_PlayingSource playing_source in playing_sources_to_remove) {
      logTraceEvent(LogLevel.VeryVerbose, "Remove Playing_source <"+playing_source.audioevent.name+">");
      playing_source.Destroy();
      playing_sources_name_list.Remove(playing_source.audioevent.name);
      playing_sources_list.Remove(playing_source);
    }

    return error.ok;  
  } 

  public AG_Source getPlayingAGSourceFromEventName( string eventName) {
  	// Returns the first match in insertion order, or null when no source plays the event.
  	foreach (AGp_PlayingSource playing_source in playing_sources_list) {

      if (playing_source.audioevent.name == eventName) {
      	return playing_source.ag_source;
			}
    }

    return null;
	}

	public AudioSource getPlayingAudioSourceFromEventName( string eventName) {
		foreach (AGp_PlayingSource playing_source in playing_sources_list) {

			if (playing_source.audioevent.name == eventName) {
				return playing_source.audiosource;
			}
		}

		return null;
	}

  public error StopEvents (AGp_AudioEvent audioevent)
  {
    List<AGp_PlayingSource> playing_sources_to_remove = new List<AGp_PlayingSource>();  

    foreach (AGp_PlayingSource playing_source in playing_sources_list) {
    
      // A source whose AudioSource was destroyed cannot fade, so it is destroyed and dropped at
      // once; live ones only begin fading out.
      if (playing_source.audioevent.name == audioevent.name && playing_source.audiosource == null) {
          Debug.LogError("### SND: You are trying to stop a source which audiosource is already null with event: "+playing_sources_name_list[playing_sources_list.IndexOf(playing_source)]+"/"+playing_source.audioevent.name+". audiosource has been destroyed before stopping the sound."); 
          playing_sources_to_remove.Add(playing_source);

      } else if (playing_source.audioevent.name == audioevent.name) {
        playing_source.Stop();

      }
    }

    if (playing_sources_to_remove.Count == 0) {
      logTraceEvent(LogLevel.VeryVerbose, "No playing source to remove");
    }
    
    foreach (AGp_PlayingSource playing_source in playing_sources_to_remove) {
      logTraceEvent(LogLevel.VeryVerbose, "Remove Playing_source <"+playing_source.audioevent.name+">");
      playing_source.Destroy();
      playing_sources_list.Remove(playing_source);
      playing_sources_name_list.Remove(playing_source.audioevent.name);
    }

    return error.ok;
    
  }
  public error setPitch (AGp_AudioEvent audioevent, float pitch)
  {
    
    foreach (AGp_PlayingSource playing_source in playing_sources_list) {
      // Matches on the AudioSource's name, which the playing source sets to the event name.
      if (playing_source.audiosource != null && playing_source.audiosource.name == audioevent.name) {
        playing_source.setPitch(pitch);
      }
    }

    
    return error.ok;
  }

  public void setAllPitches(float pitchValue){
                
    foreach (AGp_PlayingSource playing_source in playing_sources_list) {
      if (playing_source.audiosource != null) {
        playing_source.audiosource.pitch = pitchValue;
      }
    } 
  }

  public void setGlobalPitch(float pitchValue){
                     
    foreach (AGp_PlayingSource playing_source in playing_sources_list) {        
      if (playing_source.audiosource != null) {
        playing_source.audiosource.pitch = pitchValue;
      }
    } 
  }
  
  private void logTraceEvent(LogLevel log_level, string log_text) {
    // Levels are ordered NoLog 0, Error 2, Verbose 3, VeryVerbose 4. A loglevel of Verbose prints
    // Error and Verbose messages but skips VeryVerbose ones.
    if (loglevel >= log_level) {
      if (log_level == LogLevel.Error ) {
        Debug.LogError(log_text);
      } else {
        Debug.Log(log_text);
      }
    }
  }
}
