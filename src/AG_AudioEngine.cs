using UnityEngine;
using System.Collections.Generic;
using System;

/*  
 *  AG_AudioEngine.cs
 * 
 *  Description :
 * 		- Attached to the Audio Manager prefab.
 * 		- Acts as the entry point to trigger events in the game.
 * 		- Serialized data: contains the list of currently playing AG_Sources.
 * 	
 */
public class AG_AudioEngine : MonoBehaviour
{

	/// <summary>
	/// Values are ordered so logTraceEvent can compare with &gt;=: a message prints when the
	/// configured loglevel is at least its level. NoLog (0) prints nothing, and 1 is unused.
	/// </summary>
	public enum LogLevel
	{
		NoLog = 0,		// No Log
		Error = 2,		// Error (should not happend)
		Verbose = 3,	// Verbose
		VeryVerbose = 4 // Very Verbose - tick per taick
	}
	
	public AG_Mixer mixer;				  	// Mixer that is attached to this AudioManager
	public AG_AudioEventPool audioevent_pool; // Pool of the Audio Events
	
	public AG_Source defaultAGSource = null;	// Default AGSource
	
	public GameObject currentSceneAudioClipsPrefab = null;
	public GameObject AllScenesAudioClipsPrefab = null;

	//Utilisé pour éviter les messages d'erreurs lors de la deconnexion
	private bool _applicationQuitting = false;
	
	// List containing sources trigged but not yet in the play process
	private List<AGp_PlayingSource> waitPool = new List<AGp_PlayingSource>();
	// List of index used to remove events in wait pool that are yet in playing pool
	private List<int> toDeleteWaitPool = new List<int>(); 

	// Pool of the currently playing AGSource
	public AGp_PlayingSourcePool playing_source_pool = new AGp_PlayingSourcePool();	
	
	public LogLevel loglevel;			// Log level of AG

	
	// General-Local Pitch factor
	public float generalPitchFactor = 1.0f;								// Current pitch factor for non UI stuff

	/// <summary>
	/// init runs in Awake, so events and the all-scenes clips are linked before any Start or Update
	/// plays a sound.
	/// </summary>
	void Awake() {
		init();
	}
	
	/// <summary>
	/// Subscriptions are removed in OnDestroy, not in OnDisable, so a disabled engine still reacts
	/// to pause events.
	/// </summary>
	public void OnEnable() {
		GameStateManager.OnPause += onPause;
		GameStateManager.OnUnPause += onUnpause;
		PauseButton.OnGamePaused += OnGamePaused;
		PauseButton.OnGameUnpaused += OnGameUnPaused;
	}
	
	void Start() {
	}
	
	/*
	 * 
	 * Description :
	 * 		Init the audio engine.
	 * 		- Init the event pool and link the loaded clips.
	 *	
	 */
	void init() {
		// Init audio event pool
		audioevent_pool.init();
		
		// Link all loaded events
		linkLoadedClipsWithEvents (AllScenesAudioClipsPrefab);
		
		// Load the scene audio clip prefab (need to be finished after dependencies initialization)
		SendMessage("OnLevelWasLoaded");	// manually called on init
	}


	public void loadNextLevelTriggered() {
	}
	
	
	// Update is called once per frame
	void Update() {
		/* **********************
		Supprime toutes les sources de la liste des sources waiting pour prendre les sources recement trigger
		********************** */
		if (waitPool.Count > 0) {
			// Sources queued because their event had no clip at play time wait here until a later
			// frame finds the clip linked.
			AGp_PlayingSource playing_source;
			int wait_pool_counter = 0;
			int toWaitPoolClear=0;
	
			// Restart triggered sources whose clip is now valid
			for(;wait_pool_counter < waitPool.Count; ++wait_pool_counter)
			{
				playing_source = waitPool[wait_pool_counter];
				AGp_AudioEvent audio_event = audioevent_pool.GetEvent(playing_source.audioevent.name);
				// Only slot 0 is tested, so an event counts as loaded as soon as its first clip is
				// linked.
				if (audio_event.audio_clips[0] != null) {
					
					// Restart and add to playing pool audio event
					playing_source.restart(audioevent_pool.GetEvent(playing_source.audioevent.name));
					playing_source_pool.AddPlayingSource( playing_source );

					// Update to remove restarted source of wait pool
					toDeleteWaitPool.Add( wait_pool_counter );
					// Indices were collected in ascending order. Removing them from the last one
					// backwards keeps the earlier indices valid, because RemoveAt shifts later
					// items down.
					toWaitPoolClear++;
				}
				
			}
			
			// Remove all restart sound from wait pool
			while( toWaitPoolClear-- > 0 ) {
				// Uses the matching entry in toDeleteWaitPool, so that list is empty again after
				// each pass.
				waitPool.RemoveAt( toDeleteWaitPool[toWaitPoolClear] );
				toDeleteWaitPool.RemoveAt(toWaitPoolClear);
			}	
			
		}
		
		
		/* **********************
		Update la liste pour supprimer les sources arretes
		********************** */
		playing_source_pool.Update();
	}
	
	
	/*
	 * 
	 * Description :	Return the mixer in charge of the audio in the game.
	 * 	
	 */
	public AG_Mixer getMixer()
	{
		return mixer;
	}
	
	
	/*
	 * 
	 * Description :
	 * 		Play a source given a source Monobehaviour.
	 * 		Called by an AG_Source.
	 * 
	 * 		In the application use AG_Source if possible to play sources. 
	 */
	public void play_source( AG_Source ag_source ) {
		play_source(ag_source, 0, false);
	}
	
	public void play_source( AG_Source ag_source, bool followOriginalSource ) {
		play_source(ag_source, 0, followOriginalSource);
	}
		
	public void play_source( AG_Source ag_source, ulong delay, bool followOriginalSource ) {
		
		if( ag_source == null ) {
			logTraceEvent(AG_AudioEngine.LogLevel.Error, "AG Source null" );
			return;
		}

		// Debug purpose only
		logTraceEvent( AG_AudioEngine.LogLevel.Verbose , "Default Event Trigged <" + ag_source.default_event + "> from source <" + ag_source.name + ">" );
			
		play_event_source( ag_source.default_event , ag_source, delay, followOriginalSource );
	}
	
	
	/*
	 * 
	 * Description :
	 * 		Play a source given a string and a source Monobehaviour.
	 * 		If no source is given it'll play on the default source.
	 * 		Called by an AG_Source.
	 * 
	 * 		In the application use AG_Source if possible to play sources. 
	 */
	
	public void play_event_source( string event_name, AG_Source ag_source) {
		play_event_source( event_name, ag_source, 0 );
	}
		
	public void play_event_source( string event_name, AG_Source ag_source, ulong delay) {
		play_event_source( event_name, ag_source, delay, ag_source != null && ag_source.followOriginalSource);
	}

	/// <summary>
	/// A null source falls back to defaultAGSource. Without a default the request is dropped after
	/// logging an error.
	/// </summary>
	public void play_event_source( string event_name, AG_Source ag_source, ulong delay, bool followOriginalSource ) {
		
		if( ag_source == null ) {
			logTraceEvent(AG_AudioEngine.LogLevel.Error, "AG Source null for: " + event_name );
			if( defaultAGSource == null ) {
				return;
			}
			
			ag_source = defaultAGSource;
		}
		
		// Debug purpose only
		logTraceEvent( AG_AudioEngine.LogLevel.Verbose , "Event Trigged <" + event_name + "> from source <" + ag_source.name + ">" );

		// Retrieve the configuration event based on its name and check if it's ok
		AGp_AudioEvent audio_event = audioevent_pool.GetEvent ( event_name );
		if ( audio_event == null ) {
			logTraceEvent( AG_AudioEngine.LogLevel.Error, "Missing Event: " + event_name );
			return;
		}
		
		// Quality Filter, if event requires a certain quality, check quality before playing sound
		if ((int)audio_event.quality > (int)QualityManager.instance.quality)
			return;

		// Create an event source and configure it with the config event
		AGp_PlayingSource playing_source = new AGp_PlayingSource(ag_source, audio_event,delay, followOriginalSource);
		
		// if there is no audioclip attached, don't play it but put it in a wait queue because with Resources.Load() there is a delay
		if( audio_event.audio_clips[0] == null) {
			// The clip may still be loading, so the source is parked and retried each Update
			// instead of being dropped.
			waitPool.Add( playing_source );
		} else {
			// Sinon, on met direct l event dans la "play list"
			playing_source_pool.AddPlayingSource( playing_source );
		}
		
	}

	public float getGeneralPitchFactor() {
		return generalPitchFactor;
	}

	/// <summary>
	/// The new factor is pushed to the sources already playing, not only to later ones.
	/// </summary>
	public void setGeneralPitchFactor (float pitchValue) {
		generalPitchFactor = pitchValue;
		playing_source_pool.setGlobalPitch(generalPitchFactor);
	}

	/*
	 * 
	 * Description :
	 * 		Stop all sounds given a string event name. It'll stop all sounds playing with this event name from AGSource.
	 * 		Called by an AG_Source.
	 * 
	 * 		In the application use AG_Source if possible to stop sounds. 
	 */	
	public void stop_event_source( string event_name, AG_Source ag_source) {

		// Debug purpose only
		logTraceEvent( AG_AudioEngine.LogLevel.Verbose , "Event Stop <" + event_name + "> from source <" + ag_source.name + ">" );
		
		if( ag_source == null ) {
			logTraceEvent(AG_AudioEngine.LogLevel.Error, "AG Source null for: " + event_name );
			return;
		}
		
		// Retrieve the configuration event based on its name and check if it's ok
		AGp_AudioEvent audio_event = audioevent_pool.GetEvent ( event_name );
		if ( audio_event == null ) {
			logTraceEvent( AG_AudioEngine.LogLevel.Error, "Missing Event: " + event_name );
			return;
		}

		// Stop each event_name in the playing_source_pool
		playing_source_pool.StopEvents (audio_event);
	}

	public void setEventPitch( string event_name, float pitch) {
		logTraceEvent( AG_AudioEngine.LogLevel.VeryVerbose , "Set Event pitch <" + event_name + "> with value: " + pitch + "." );
		
		// Retrieve the configuration event based on its name and check if it's ok
		AGp_AudioEvent audio_event = audioevent_pool.GetEvent ( event_name );
		if ( audio_event == null ) {
			logTraceEvent( AG_AudioEngine.LogLevel.Error, "Missing Event: " + event_name );
			return;
		}
		// Set the pitch of each event_name in the playing_source_pool
		playing_source_pool.setPitch (audio_event, pitch);
	}

	/// <summary>
	/// Stops a source from source and not an event (only used for music to stop a source without an event linked)
	/// </summary>
	/// <param name="ag_source">Ag_source.</param>
	public void StopSource(AG_Source ag_source)
	{
		// Stops by source, not by event, so it also works for sources with no linked event.
		logTraceEvent( AG_AudioEngine.LogLevel.Verbose , "Event stop Triggered: " + ag_source.default_event);
		playing_source_pool.StopSource(ag_source);
	}


	/**
	 * 
	 * 	FIND ALL SOURCES
	 * 
	 * **/
	
	void AddSourcesToBusFromTag( string tag_name ) {
		// This pass only logs AudioSources found under the tag; nothing is added to a bus.
		GameObject[] sources = GameObject.FindGameObjectsWithTag( tag_name );
		int sources_length = sources.Length;
		
		for( int source_count=0; source_count < sources_length; ++source_count ) {
			GameObject go = sources[source_count];
			if( go != null ) {
				AudioSource aSource = go.GetComponent<AudioSource>();
				if( aSource != null ) {
					logTraceEvent( AG_AudioEngine.LogLevel.Verbose , "Found source <" + aSource.name + "> in " + go.name + ">" );
				}
			}
		} 
	}

	// Delegate the getPlayingAGSourceFromEventName GETTER
	public AG_Source getPlayingAGSourceFromEventName(string _name) {
		return playing_source_pool.getPlayingAGSourceFromEventName(_name);
	}

	/**
	 * 
	 * Mixer part
	 * 
	 **/
	
	public void setBusVolume( string busName, AGp_Bus.GainType gainType, float _smoothTime, float volFactor)
	{	
		mixer.setBusVolume( busName, gainType, _smoothTime, volFactor );
	}
	
	
	// Utilisé pour éviter les messages d'erreurs lors de la deconnexion
	public void OnDisable () {
		// OnApplicationQuit sets this flag first, so shutdown does not log disable and destroy
		// errors.
		if (!_applicationQuitting)
		{
			logTraceEvent(AG_AudioEngine.LogLevel.Error, "AUDIOENGINE IS DISABLED." );
		}
	}
	public void OnDestroy () {
		GameStateManager.OnPause -= onPause;
		GameStateManager.OnUnPause -= onUnpause;
		PauseButton.OnGamePaused -= OnGamePaused;
		PauseButton.OnGameUnpaused -= OnGameUnPaused;

		if (!_applicationQuitting)
		{
			logTraceEvent(AG_AudioEngine.LogLevel.Error, "AUDIOENGINE IS DESTROYED" );
		}
		
	}

	void OnApplicationQuit ()
	{
		_applicationQuitting = true;
		// Destroying immediately during quit makes OnDisable and OnDestroy run while the flag is
		// already set.
		DestroyImmediate(this.gameObject);
	}

	
	/// <summary>
	/// Handles the pause/unpause
	/// </summary>
	void onPause(PauseAccessType pauseType)
	{
		// Scenes whose name starts with "07_TIMES" duck music and 3D sfx harder than other scenes.
		if( Application.loadedLevelName.StartsWith("07_TIMES"))
		{
			mixer.setBusVolume( "music_ingame_bus", AGp_Bus.GainType.FXGain, 0.5f , 0.15f);
			mixer.setBusVolume( "ambiance_bus", AGp_Bus.GainType.FXGain, 0.5f , 0.1f);
			mixer.setBusVolume( "sfx3D_bus", AGp_Bus.GainType.FXGain, 0.5f , 0.05f);
			mixer.setBusVolume( "vehicle_bus", AGp_Bus.GainType.FXGain, 0.5f , 0.1f);
		}
		else
		{
			mixer.setBusVolume( "music_ingame_bus", AGp_Bus.GainType.FXGain, 0.5f , 0.3f);
			mixer.setBusVolume( "ambiance_bus", AGp_Bus.GainType.FXGain, 0.5f , 0.3f);
			mixer.setBusVolume( "sfx3D_bus", AGp_Bus.GainType.FXGain, 0.5f , 0.3f);
			mixer.setBusVolume( "vehicle_bus", AGp_Bus.GainType.FXGain, 0.5f , 0.1f);
		}
	}

	void onUnpause(bool loadingLevel)
	{
		// Volumes are not restored when unpausing into a level load.
		if (!loadingLevel)
		{
			mixer.setBusVolume( "music_ingame_bus", AGp_Bus.GainType.FXGain, 2f , 1f);
			mixer.setBusVolume( "ambiance_bus", AGp_Bus.GainType.FXGain, 2f , 1f);
			mixer.setBusVolume( "sfx3D_bus", AGp_Bus.GainType.FXGain, 2f , 1f);
			mixer.setBusVolume( "vehicle_bus", AGp_Bus.GainType.FXGain, 2f , 1f);
		}
	}

	/// <summary>
	/// PauseButton pausing mutes every bus, including the menu buses, instantly. The
	/// GameStateManager pause only lowers the in-game buses.
	/// </summary>
	void OnGamePaused()
	{
		mixer.setBusVolume( "ambiance_bus", AGp_Bus.GainType.FXGain, 0f , 0f);
		mixer.setBusVolume( "sfx3D_bus", AGp_Bus.GainType.FXGain, 0f , 0f);
		mixer.setBusVolume( "vehicle_bus", AGp_Bus.GainType.FXGain, 0f , 0f);
		mixer.setBusVolume( "music_ingame_bus", AGp_Bus.GainType.FXGain, 0f, 0f);
		mixer.setBusVolume( "music_menu_bus", AGp_Bus.GainType.FXGain, 0f, 0f);
		mixer.setBusVolume( "menu_bus", AGp_Bus.GainType.FXGain, 0f, 0f);
	}

	void OnGameUnPaused()
	{
		mixer.setBusVolume( "ambiance_bus", AGp_Bus.GainType.FXGain, 2f , 1f);
		mixer.setBusVolume( "sfx3D_bus", AGp_Bus.GainType.FXGain, 2f , 1f);
		mixer.setBusVolume( "vehicle_bus", AGp_Bus.GainType.FXGain, 2f , 1f);
		mixer.setBusVolume( "music_ingame_bus", AGp_Bus.GainType.FXGain, 2f, 1f);
		mixer.setBusVolume( "music_menu_bus", AGp_Bus.GainType.FXGain, 2f, 1f);
		mixer.setBusVolume( "menu_bus", AGp_Bus.GainType.FXGain, 2f, 1f);
	}

	public void OnApplicationPause(bool pause)
	{
		// cutAllSound is given the pause flag, so the same call is expected to mute and to
		// restore.
		mixer.cutAllSound(pause);
	}
	

	/// <summary>
	/// When level was loaded, find a new audioclip prefab and link all found audioclips
	/// </summary>
	public void OnLevelWasLoaded()
	{
		/*
		 * Optimize Unity management
		 * Because optimization : 7 - TIMES - Part 1 ; 8 - TIMES - Part 2 and 9 - TIMES - Part 3 do not have the same patern , 
		 * we need to condition his separation
		 */
		string levelName = Application.loadedLevelName;

		// Loader scenes keep the previously linked scene clips.
		if (Application.loadedLevelName.IndexOf("LevelLoader") != -1)
		{
			return;
		}

		// Look for scene audio prefab
		if (Application.loadedLevelName.IndexOf("Valley") != -1) {
			// Scenes containing "Valley" use the full level name. Other scenes use the name up to
			// the second "_": "A_B_C" looks for "A_B_scene_audioprefab". With fewer than two "_",
			// the previous prefab stays set.
			currentSceneAudioClipsPrefab = GameObject.Find (levelName + "_scene_audioprefab");
			
		} else {
			int index1 = levelName.IndexOf("_",0);
			int index2=-1;
			if (index1>=0)
				index2=levelName.IndexOf("_",index1+1);
			if (index2>=0)
				currentSceneAudioClipsPrefab = GameObject.Find (levelName.Substring(0,index2)+"_scene_audioprefab");
		}

		if (currentSceneAudioClipsPrefab == null) {
			Debug.Log("SND: No scene audio clip prefab found! Please add one.");
			return;
		}

		// Assumes the found prefab has an AG_AudioClipPool component.
		Debug.Log("SND: Found : " + currentSceneAudioClipsPrefab.name + " with " + currentSceneAudioClipsPrefab.GetComponent<AG_AudioClipPool>().allClips.Count + " clips");

		// Link all clips with events and delete old clips if necessary
		linkLoadedClipsWithEvents (currentSceneAudioClipsPrefab);
	}

	/// <summary>
	/// Link the loaded clips with events, then clean up old clips.
	/// </summary>
	/// <param name="clipPrefab">Clip prefab.</param>
	void linkLoadedClipsWithEvents (GameObject clipPrefab) {
		// Find scene audio clip prefab which contains scene audio clips
		
		if (clipPrefab == null) {
			Debug.Log("SND: No scene audioclip prefab found. Please add one (linkLoadedCLips method).");
			return;
		}
		
		int scene_audio_clip_count = 0;
		
		// Link all events with audio clips
		Debug.Log("SND: Linking events for prefab: " + clipPrefab.name);

		// The pool must be initialised before its allClips list is searched below.
		clipPrefab.GetComponent<AG_AudioClipPool> ().init ();

		Dictionary <string,AGp_AudioEvent > events = audioevent_pool.getAllAudioEvents();
		foreach(KeyValuePair<string, AGp_AudioEvent> pairValues in events) 
		{
			AGp_AudioEvent audio_event = pairValues.Value;
			// IndexOf checks whether the prefab name is a substring of the target, not equality. A
			// prefab named "All" matches the first test too.
			if ("All_scene_audioprefab".IndexOf(clipPrefab.name) != -1 // Keep it in memory
			    || (audio_event.scene_name + "_scene_audioprefab").IndexOf(clipPrefab.name) != -1) { // Or link if current scene is ok
				
				// Events already holding a first clip are skipped, so clips linked for an earlier
				// scene or from the all-scenes prefab are never replaced.
				if (audio_event.audio_clips[0] != null)
				{
					Debug.Log("Not relinking event " + audio_event.name);
				}
				else
				{
					for ( int count=0; count < audio_event.audio_clips_count; ++count) {
						
						AudioClip aClip = clipPrefab.GetComponent<AG_AudioClipPool> ().allClips.Find( 
						                                                                             delegate(AudioClip clipToFind) {
							// Clip names must match exactly and are case-sensitive. An unmatched
							// name leaves that slot null.
							return (audio_event.audio_clips_names[count].Equals(clipToFind.name, System.StringComparison.Ordinal));
						}
						                                                                             );
						
						if (aClip != null) {
							audio_event.audio_clips[count] = aClip;
							// This counts linked clips, not events, despite the log text.
							scene_audio_clip_count++;
						}
					}
				}
			}
		}

		Debug.Log("SND: Linked " + scene_audio_clip_count + " event(s)");

		// Cleanup runs after every link, including the one in init with the all-scenes prefab.
		cleanUpOldClips();
	}

	/// <summary>
	/// Clean up old clips and scene audioprefab.
	/// </summary>
	void cleanUpOldClips() {
		

		Dictionary <string,AGp_AudioEvent > events = audioevent_pool.getAllAudioEvents();
		string loadedLevelName = Application.loadedLevelName;
		// The scene is the level name up to its second "_", or the whole name with a single "_".
		int sceneEnd = loadedLevelName.IndexOf("_",loadedLevelName.IndexOf("_",0)+1);
		if (sceneEnd == -1)
			sceneEnd = loadedLevelName.Length;
		foreach(KeyValuePair<string, AGp_AudioEvent> pairValues in events) {
			AGp_AudioEvent audio_event = pairValues.Value;
			
			// Cleanup old level events but verify if ci is not "All"
			if("All".IndexOf(audio_event.scene_name) != -1) {
				continue;
			} else if(loadedLevelName.IndexOf("_") == -1) { 
				if ((audio_event.scene_name.IndexOf("Valley") != -1 && Application.loadedLevelName != "Valley")
				    && audio_event.audio_clips[0] != null) {
					for (int clips = 0; clips < audio_event.audio_clips_count; ++clips) {
						audio_event.audio_clips[clips] = null;
					}
				}
			} else if (audio_event.scene_name.IndexOf(loadedLevelName.Substring( 0,sceneEnd)) == -1 && audio_event.audio_clips[0] != null ) {
				// Clean up clips from previous scene from another scene but exclude "All_" prefixed event
				// Free memory by setting pointer to null
				for (int clips = 0; clips < audio_event.audio_clips_count; ++clips) {
					audio_event.audio_clips[clips] = null;
				}
			}
		}

	}

	/// <summary>
	/// Logs the trace event.
	/// </summary>
	/// <param name="log_level">Log_level.</param>
	/// <param name="log_text">Log_text.</param>
	void logTraceEvent( LogLevel log_level, string log_text ) {
		// Errors go through Debug.LogError and everything else through Debug.Log.
		if( loglevel >= log_level ) {
			if( log_level == LogLevel.Error ) {
				Debug.LogError( log_text );
			} else {
				Debug.Log( log_text );
			}
		}
	}
}
