/*
 * Builds a lookup from clip name to AudioClip out of the inspector list allClips, and filters its
 * own log output by a configured level. init only runs refresh, which fills the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class AG_AudioClipPool:MonoBehaviour
{
	public enum LogLevel
	{
		NoLog = 0,
		Error = 2,
		Verbose = 3,
		VeryVerbose =4,	
	};
	public LogLevel loglevel;	
	public List<AudioClip> allClips; 
	private bool refreshed_ = false;
	private Dictionary<string, AudioClip > audioclips_dictionary_ = new Dictionary<string ,AudioClip >();

	void Awake()
	{
	}
	void Start ()
	{
	}
	public void init()
	{
		refresh();
	}
	public void refresh()
	{
		// The dictionary is filled on the first call only. refreshed_ is set to true and never
		// cleared, so later changes to allClips are not picked up.
		if(!refreshed_)
		{
			audioclips_dictionary_.Clear();
			foreach (AudioClip clip in allClips) 
			{
				if(clip!=null)
				{
					// A later clip with the same name takes the earlier one's place.
					audioclips_dictionary_[clip.name] = clip;
					logClipParser(LogLevel.Verbose,"found clip: " + clip.name);
				}
			}
			refreshed_ = true;
		}
	}


	void OnDestroy()
	{
	}
	
	private void logClipParser(LogLevel log_level,string log_text)
	{
		// A message prints when the configured level is at or above the message's level. With
		// loglevel Verbose (3), Error and Verbose messages print and VeryVerbose ones do not;
		// NoLog (0) hides all.
		if(loglevel >= log_level)
		{
			if(log_level==LogLevel.Error)
			{
				Debug.LogError(log_text);
			}
			else
			{
				Debug.Log(log_text);
			}
		}
	}
}
