/*
 * Builds an audio object the way the boot scene holds it: an engine with mixer, event pool and
 * all-scenes clip pool. It then drives level sources, bus gains, fades, triggers, scene clip
 * linking, quality levels and the game's own components through Engine.Step frames. Events made by
 * Ev play a clip named after themselves, and played AudioSources carry the event's name. That lets
 * Plays count them across the scene and Playing fetch them from the engine's pool. Each test
 * builds the audio object with Audio before it makes any source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AudioTests
{
	// The boot scene's audio object: its events are inspector data; its child all-scenes pool holds
	// a clip for each slot of the "All" events.
	static AG_AudioEngine Audio(float clipLength, AGp_AudioEvent[] events, float sfxBaseGain = 1f)
	{
		// The object stays inactive until every field is set, so its components wake with the
		// mixer, event pool and clip pool already in place.
		GameObject audio = new GameObject("SND_AlwaysLoaded");
		audio.SetActive(false);
		audio.tag = "SND_AlwaysLoaded";
		AG_AudioEngine engine = audio.AddComponent<AG_AudioEngine>();
		engine.mixer = audio.AddComponent<AG_Mixer>();
		engine.mixer.sfx3D_bus_base_gain = sfxBaseGain;
		engine.audioevent_pool = audio.AddComponent<AG_AudioEventPool>();
		engine.audioevent_pool.audio_events.AddRange(events);
		// Only "All" events get clips here; events of other scenes get theirs from a level's pool.
		// Null slots of audio_clips_names are skipped.
		string[] clips = events.Where(e => e.scene_name == "All").SelectMany(e => e.audio_clips_names).Where(n => n != null).ToArray();
		engine.AllScenesAudioClipsPrefab = ClipPool("All_scene_audioprefab", clipLength, clips);
		engine.AllScenesAudioClipsPrefab.transform.parent = audio.transform;
		audio.AddComponent<AG_DontDestroyOnLoad>();
		audio.SetActive(true);
		return engine;
	}

	static GameObject ClipPool(string name, float clipLength, params string[] clips)
	{
		GameObject pool = new GameObject(name);
		// Each name becomes a clip of that name and length. The clip's name is what events match
		// when they link.
		pool.AddComponent<AG_AudioClipPool>().allClips = new List<AudioClip>(Array.ConvertAll(clips, c => new AudioClip(c, clipLength)));
		return pool;
	}

	// An event with one clip of its own name.
	static AGp_AudioEvent Ev(string name, string bus = "sfx3D_bus", bool loop = false)
	{
		// Gain and pitch of 1 reduce the expected volumes to the factors each test sets.
		AGp_AudioEvent e = new AGp_AudioEvent { name = name, bus = new AGp_Bus(bus), scene_name = "All", gain = 1, pitch = 1, loop = loop };
		e.audio_clips_names[0] = name;
		return e;
	}

	static AGp_AudioEvent[] Evs(params string[] names) { return Array.ConvertAll(names, n => Ev(n)); }

	// A level's source; its template audio source is a prefab.
	static T Source<T>(string defaultEvent, Action<T> inspector = null) where T : AG_Source
	{
		// Created inactive, so the default event, template and inspector values are in place
		// before the source wakes.
		T source = Host.Make<T>("source", false);
		source.default_event = defaultEvent;
		source.template_audiosource = Template();
		if (inspector != null) inspector(source);
		source.gameObject.SetActive(true);
		return source;
	}

	static GameObject Template()
	{
		GameObject template = Engine.AddAsset(new GameObject("template"));
		template.AddComponent<AudioSource>().playOnAwake = false;
		return template;
	}

	static int Plays(string eventName)
	{
		// Counts across the whole scene, so sources started by any component count. A source
		// counts only while it plays.
		return ((AudioSource[])UnityEngine.Object.FindObjectsOfType(typeof(AudioSource))).Count(a => a.name == eventName && a.isPlaying);
	}

	static AudioSource Playing(AG_AudioEngine engine, string eventName)
	{
		// Returns null once nothing plays the event, which several checks rely on.
		return engine.playing_source_pool.getPlayingAudioSourceFromEventName(eventName);
	}

	[Fact]
	public void AnEventPlayedFromASourceReachesAnAudioSourceWithItsGainsAndIsFreedAfterItEnds()
	{
		Host.Fresh();
		AGp_AudioEvent hit = Ev("hit");
		hit.gain = 0.5f;
		AG_AudioEngine engine = Audio(0.5f, new[] { hit }, 0.8f);
		Source<AG_Source>("hit", s => { s.play_on_start = true; s.volume = 0.5f; });

		Engine.Step(2);
		AudioSource played = Playing(engine, "hit");
		Assert.True(played.isPlaying);
		Assert.Equal("hit", played.clip.name);
		// Event gain × sfx3D base gain × source volume: 0.5 × 0.8 × 0.5 = 0.2.
		Assert.Equal(0.5f * 0.8f * 0.5f, played.volume, 4);
		// 40 frames outlast the half-second clip. The pool then destroys the AudioSource, which
		// Unity's == reports as null.
		Engine.Step(40);
		Assert.Null(engine.getPlayingAGSourceFromEventName("hit"));
		Assert.True(played == null);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void BusesTakeTheUserLevelsAtOnceSmoothTheirEffectGainAndMuteOnButtonSound()
	{
		Host.Fresh();
		AG_AudioEngine engine = Audio(5f, new[] { Ev("amb", "ambiance_bus", true) });
		Source<AG_Source>("amb", s => s.play_on_start = true);
		Engine.Step(2);
		AudioSource played = Playing(engine, "amb");
		Assert.Equal(1f, played.volume, 4);

		// The user's sound level reaches the bus at once: two frames later the volume is 0.5.
		AudioManager.instance.soundLevel = 0.5f;
		Engine.Step(2);
		Assert.Equal(0.5f, played.volume, 4);
		// sfx3D_bus names the sound group, which holds the ambiance bus.
		AudioManager.instance.SetBusVolumeFactorRelative("sfx3D_bus", AGp_Bus.GainType.FXGain, 0.5f, 0f);
		// With 0.5 as the third argument and 0 as the target, the effect gain falls over many
		// frames rather than at once: between 0.1 and 0.3 after 30 frames, near 0 after 180.
		Engine.Step(30);
		Assert.InRange(played.volume, 0.1f, 0.3f);
		Engine.Step(180);
		Assert.InRange(played.volume, 0f, 0.005f);
		// The music bus is in the other group and keeps its gain.
		Assert.Equal(1f, engine.getMixer().GetBus("music_ingame_bus").get_global_gain(), 4);

		// Restores the effect gain to 1, so the mute check below sees only the button.
		AudioManager.instance.SetBusVolumeFactorRelative("sfx3D_bus", AGp_Bus.GainType.FXGain, 0.1f, 1f);
		ButtonSound mute = Host.Make<ButtonSound>("mute");
		mute.SendMessage("OnClick");
		Engine.Step(60);
		// The first click mutes fully. The second restores the user level of 0.5, not 1.
		Assert.Equal(0f, played.volume);
		mute.SendMessage("OnClick");
		Engine.Step(2);
		Assert.Equal(0.5f, played.volume, 3);
	}

	[Theory]
	[InlineData("ambiance_bus", "sfx3D_bus", "music_ingame_bus")]
	[InlineData("menu_bus", "ambiance_bus", "music_menu_bus")]
	[InlineData("music_menu_bus", "music_ingame_bus", "menu_bus")]
	public void AVolumeFactorForABusSetsTheGroupHoldingIt(string bus, string sameGroup, string otherGroup)
	{
		Host.Fresh();
		AG_Mixer mixer = Audio(0f, new AGp_AudioEvent[0]).getMixer();
		// With 0 as the third argument, the target 0.5 is reached within two frames.
		AudioManager.instance.SetBusVolumeFactorRelative(bus, AGp_Bus.GainType.FXGain, 0f, 0.5f);
		Engine.Step(2);
		Assert.Equal(0.5f, mixer.GetBus(bus).get_global_gain(), 4);
		Assert.Equal(0.5f, mixer.GetBus(sameGroup).get_global_gain(), 4);
		Assert.Equal(1f, mixer.GetBus(otherGroup).get_global_gain(), 4);
	}

	[Theory]
	[InlineData("01_Forest_Part1", 0.3f)]
	[InlineData("07_TIMES_Part1", 0.15f)]
	public void PauseLowersTheInGameBusesInRealTimeAndUnpauseRestoresThem(string level, float music)
	{
		Host.Fresh();
		AG_Mixer mixer = Audio(0f, new AGp_AudioEvent[0]).getMixer();
		Func<string, float> gain = bus => mixer.GetBus(bus).get_global_gain();
		Application.LoadLevel(level);
		Engine.Step(1);
		Host.Make<Camera>("camera").tag = "MainCamera";

		GameStateManager.Instance.PauseGame();
		// Pause lowers music_ingame_bus and vehicle_bus while menu_bus stays at 1. Unpause brings
		// both back to 1 within 600 frames.
		Engine.Step(240);
		Assert.Equal(music, gain("music_ingame_bus"), 2);
		Assert.Equal(0.1f, gain("vehicle_bus"), 2);
		Assert.Equal(1f, gain("menu_bus"), 4);
		GameStateManager.Instance.UnPauseGame();
		Engine.Step(600);
		Assert.Equal(1f, gain("music_ingame_bus"), 2);
		Assert.Equal(1f, gain("vehicle_bus"), 2);
	}

	[Fact]
	public void FadesFollowAnEqualPowerCurveAndAFadedOutSourceLeavesThePool()
	{
		Host.Fresh();
		AGp_AudioEvent wind = Ev("wind", "ambiance_bus", true);
		wind.fade_in = 1f;
		wind.fade_out = 0.5f;
		AG_AudioEngine engine = Audio(5f, new[] { wind });
		AG_Source source = Source<AG_Source>("wind", s => s.play_on_start = true);
		Engine.Step(30);
		AudioSource played = Playing(engine, "wind");
		// 30 frames into the one-second fade-in and, below, 15 frames into the half-second
		// fade-out both give 0.25, the same point on each curve.
		Assert.Equal(0.25f, played.volume, 2);
		Engine.Step(40);
		Assert.Equal(1f, played.volume, 4);

		// The fade-out runs after StopSource. Once it is over, the AudioSource is destroyed and
		// the source leaves the engine's pool.
		source.StopSource();
		Engine.Step(15);
		Assert.Equal(0.25f, played.volume, 2);
		Engine.Step(20);
		Assert.True(played == null);
		Assert.Null(engine.getPlayingAGSourceFromEventName("wind"));
	}

	[Theory]
	[InlineData("Player", false, false, 2)]
	[InlineData("Player", true, false, 1)]
	[InlineData("Player", false, true, 1)]
	[InlineData("Enemy", false, false, 0)]
	public void TriggeredSourcesFollowTheirTagReleaseTimeAndOnceRules(string tag, bool once, bool disallow, int plays)
	{
		Host.Fresh();
		Audio(5f, Evs("bell"));
		AG_Source source = Source<AG_Source>("bell", s => { s.useAsTrigger = true; s.colider_trigger_tag = "Player"; s.retriggerTime = 1f; });
		source.triggerOnlyOnce = once;
		source.disallowRetriggerWhenPlaying = disallow;
		BoxCollider other = Host.Make<BoxCollider>("other");
		other.tag = tag;
		Engine.Step(1);

		source.SendMessage("OnTriggerEnter", other);
		source.SendMessage("OnTriggerEnter", other);
		Engine.Step(70);
		source.SendMessage("OnTriggerEnter", other);
		Engine.Step(1);
		Assert.Equal(plays, Plays("bell"));
	}

	[Fact]
	public void RandomClipsNeverRepeatTheLastOneAndRandomPitchStaysInItsRange()
	{
		Host.Fresh();
		AGp_AudioEvent step = Ev("step");
		// s1..s3 fill the first three slots, overwriting the event's own name in slot 0.
		new[] { "s1", "s2", "s3" }.CopyTo(step.audio_clips_names, 0);
		step.pitch = 2f;
		step.random_pitch = 0.5f;
		// Clips of 0.01 s end within the four frames stepped after each play, so every play starts
		// fresh.
		AG_AudioEngine engine = Audio(0.01f, new[] { step });
		AG_Source source = Source<AG_Source>("step");
		Engine.Step(1);

		string last = null;
		HashSet<string> clips = new HashSet<string>();
		HashSet<float> pitches = new HashSet<float>();
		for (int i = 0; i < 30; i++)
		{
			source.play_source_event();
			AudioSource played = Playing(engine, "step");
			// A clip never matches the one before it. The first round compares with null.
			Assert.NotEqual(last, played.clip.name);
			// Pitch 2 with random_pitch 0.5 is expected to land within 1..3.
			Assert.InRange(played.pitch, 1f, 3f);
			clips.Add(last = played.clip.name);
			pitches.Add(played.pitch);
			Engine.Step(4);
			Assert.Null(Playing(engine, "step"));
		}
		// All three clips turn up in 30 plays, and the pitch takes more than 10 distinct values.
		Assert.Equal(3, clips.Count);
		Assert.True(pitches.Count > 10);
	}

	[Fact]
	public void AnEventWaitsForItsClipUntilItsScenePoolLinksItAndAnotherSceneFreesIt()
	{
		Host.Fresh();
		AGp_AudioEvent wind = Ev("wind", "ambiance_bus", true), horn = Ev("horn"), click = Ev("click", "menu_bus");
		wind.scene_name = "01_Forest";
		horn.scene_name = "02_City";
		AG_AudioEngine engine = Audio(5f, new[] { wind, horn, click });
		// Each loaded level gets a pool named after the level cut at its last underscore:
		// "01_Forest_Part1" gives "01_Forest_scene_audioprefab". Both level pools hold wind and
		// horn, yet events take only clips of their own scene.
		Engine.sceneBuilder = name => ClipPool(name.Substring(0, name.LastIndexOf('_')) + "_scene_audioprefab", 5f, "wind", "horn");
		// A source of the audio object, kept across levels.
		AG_Source source = Source<AG_Source>("wind");
		source.transform.parent = engine.transform;
		Engine.Step(1);

		source.play_source_event();
		Engine.Step(1);
		// No level pool exists yet, so wind has no clip and nothing plays.
		Assert.Null(Playing(engine, "wind"));
		Application.LoadLevel("01_Forest_Part1");
		Engine.Step(2);
		// The play request waited: loading the forest links wind's clip and starts it.
		Assert.True(Playing(engine, "wind").isPlaying);
		Assert.Null(horn.audio_clips[0]);

		Application.LoadLevel("02_City_Part1");
		Engine.Step(1);
		// Loading the city unlinks the forest's clip and links horn. Click, an "All" event, keeps
		// its clip.
		Assert.Null(wind.audio_clips[0]);
		Assert.Equal("horn", horn.audio_clips[0].name);
		Assert.Equal("click", click.audio_clips[0].name);
	}

	[Fact]
	public void AClipListedTwiceInAPoolStillLinksEveryEvent()
	{
		Host.Fresh();
		AGp_AudioEvent step = Ev("step");
		// The second slot also names "step", so the all-scenes pool holds that clip name twice.
		step.audio_clips_names[1] = "step";
		AG_AudioEngine engine = Audio(5f, new[] { step, Ev("click") });
		Source<AG_Source>("click", s => s.play_on_start = true);
		Engine.Step(2);

		// The duplicate doesn't stop linking: click, listed after it, still plays.
		Assert.True(Playing(engine, "click").isPlaying);
		Assert.Equal("step", step.audio_clips[1].name);
	}

	[Fact]
	public void AnEngineStartedInALevelNamedWithOneUnderscoreFreesTheClipsOfOtherScenes()
	{
		Host.Fresh();
		// The level is loaded before the audio object exists, so the engine starts inside a level
		// whose name has one underscore.
		Application.LoadLevel("07_TIMES");
		Engine.Step(1);
		AGp_AudioEvent click = Ev("click"), bell = Ev("bell");
		bell.scene_name = "01_Forest";
		bell.audio_clips_names[0] = "click";
		Audio(5f, new[] { click, bell });

		Assert.Empty(Engine.exceptions);
		// Bell belongs to another scene, so its slot stays empty even though the all-scenes pool
		// holds a clip named "click". Starting there throws nothing.
		Assert.Null(bell.audio_clips[0]);
		Assert.Equal("click", click.audio_clips[0].name);
	}

	[Theory]
	[InlineData(AGp_AudioEvent.EventQuality.Fast, QualityManager.Quality.Low, false)]
	[InlineData(AGp_AudioEvent.EventQuality.Fast, QualityManager.Quality.Fast, true)]
	[InlineData(AGp_AudioEvent.EventQuality.Medium, QualityManager.Quality.Fast, false)]
	[InlineData(AGp_AudioEvent.EventQuality.Medium, QualityManager.Quality.Medium, true)]
	[InlineData(AGp_AudioEvent.EventQuality.Good, QualityManager.Quality.Good, true)]
	public void EventsPlayOnlyFromTheirQualityUp(AGp_AudioEvent.EventQuality needed, QualityManager.Quality quality, bool plays)
	{
		Host.Fresh();
		AGp_AudioEvent rain = Ev("rain");
		rain.quality = needed;
		AG_AudioEngine engine = Audio(5f, new[] { rain });
		AG_Source source = Source<AG_Source>("rain");
		QualityManager.instance.quality = quality;
		Engine.Step(1);

		source.play_source_event();
		Assert.Equal(plays, Playing(engine, "rain") != null);
	}

	[Fact]
	public void UnknownEventsAreDroppedAndAnEventWithoutSourcePlaysOnTheDefaultSource()
	{
		Host.Fresh();
		AG_AudioEngine engine = Audio(5f, Evs("click"));
		AG_Source source = Source<AG_Source>("click");
		Engine.Step(1);

		// An unknown name plays nothing.
		source.play_audio_event("no_such_event");
		// With no source given and no default source set, the engine has nowhere to play the
		// event.
		engine.play_event_source("click", null);
		Engine.Step(1);
		Assert.Null(Playing(engine, "click"));
		engine.defaultAGSource = source;
		engine.play_event_source("click", null);
		// Once defaultAGSource is set, a sourceless event plays on it within the same call.
		Assert.Same(source, engine.getPlayingAGSourceFromEventName("click"));
	}

	[Fact]
	public void SourcesPlayOnEnableDisableAndDestroyAndAutoPlayOnTheirTimer()
	{
		Host.Fresh();
		Audio(5f, Evs("on_enable", "on_disable", "on_destroy", "tick"));
		AG_Source enable = Source<AG_Source>("on_enable", s => s.PlayOnEnable = true);
		AG_Source disable = Source<AG_Source>("on_disable", s => { s.PlayOnDisable = true; s.continue_when_destroyed = true; });
		AG_Source destroy = Source<AG_Source>("on_destroy", s => s.PlayOnDestroy = true);
		Source<AG_Source>("tick", s => { s.autoPlay = true; s.autoPlayIntervalMin = 1f; s.autoPlayIntervalMax = 2f; });
		// After one frame, PlayOnEnable has played and the auto-play timer has made its first
		// play.
		Engine.Step(1);
		Assert.Equal(1, Plays("on_enable"));
		Assert.Equal(1, Plays("tick"));

		enable.gameObject.SetActive(false);
		enable.gameObject.SetActive(true);
		disable.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(destroy.gameObject);
		// continue_when_destroyed keeps the on-disable play going although its object is off.
		// After re-enabling, disabling and destroying, each of the four counts is 1.
		Engine.Step(55);
		Assert.Equal(new[] { 1, 1, 1, 1 }, Array.ConvertAll(new[] { "on_enable", "on_disable", "on_destroy", "tick" }, Plays));
		// Within 70 more frames the 1–2 s timer fires again, so a second tick plays beside the
		// first 5 s clip.
		Engine.Step(70);
		Assert.Equal(2, Plays("tick"));
	}

	[Fact]
	public void MenuAndLevelSourcesPlayTheirEventsFromTheGamesOwnTriggers()
	{
		Host.Fresh();
		// Social.Active and the collecter statics are shared by all tests, so they are restored
		// and cleared in finally.
		UnityEngine.SocialPlatforms.ISocialPlatform social = Social.Active;
		try
		{
			string[] events = { "letter", "ampersand", "achievement", "type_start", "type_loop", "type_stop", "crack", "thud", "slot", "shoot", "miss", "hit",
				"select", "validate", "turn_few", "turn_some", "turn_many" };
			Audio(5f, Evs(events));
			// The menu's fields are set while it is inactive. Its source has no default event.
			AG_AudioGuiMenuPause menu = Host.Make<AG_AudioGuiMenuPause>("menu", false);
			menu.menuAudioSource = Source<AG_Source>(null);
			menu.onBookSelect = "select";
			menu.onBookValidate = "validate";
			menu.onBookTurn1_2_3_Pages = "turn_few";
			menu.onBookTurn4_5_Pages = "turn_some";
			menu.onBookTurn6Pages = "turn_many";
			menu.gameObject.SetActive(true);
			ButtonSounded button = Host.Make<ButtonSounded>("button");
			Source<AG_Source_Collectible>(null, s => { s.alphabetEvent = "letter"; s.esperluetteEvent = "ampersand"; });
			Source<AG_Source_Achievements>(null, s => s.acheivementEvent = "achievement");
			Source<NewBehaviourScript>(null, s => { s.startEvent = "type_start"; s.loopEvent = "type_loop"; s.stopEvent = "type_stop"; });
			AG_Source_On_Destroy crack = Source<AG_Source_On_Destroy>(null, s => s.onDestroyEvent = "crack");
			Impact_Player impact = null;
			// The impact component gets a 0.1 s delay and 0.3 s lifetime; continue_when_destroyed
			// lets its sound outlast it.
			Source<AG_Source>(null, s => { s.continue_when_destroyed = true; impact = s.gameObject.AddComponent<Impact_Player>(); });
			impact.eventName = "thud";
			impact.delay = 0.1f;
			impact.lifeTime = 0.3f;
			Source<AG_Source_GunManager>(null, s => { s.shootEvent = "shoot"; s.shootMissEvent = "miss"; s.shootSuccededEvent = "hit"; });

			ProgressiveText text;
			BoxCollider stop;
			Defilement slot = SlotStrip(out text, out stop);
			Source<AG_Source_Defileur>("slot", s => s.defileur = slot);
			Host.Make<Camera>("camera").tag = "MainCamera";
			Engine.Step(1);

			BoxCollider vehicle = GunAndVehicle();
			Collectible ampersand = Host.Make<Collectible>("ampersand", false);
			// 27 marks the ampersand collectible; the plain letter keeps its default number.
			ampersand.number = 27;
			ampersand.gameObject.SetActive(true);
			Host.Make<Collectible>("letter").SendMessage("OnTriggerEnter", vehicle);
			ampersand.SendMessage("OnTriggerEnter", vehicle);
			text.Play();
			stop.SendMessage("OnTriggerEnter", vehicle);
			UnityEngine.Object.Destroy(crack.gameObject);
			// Type None plays nothing, so select and validate each sound once.
			foreach (ButtonSounded.Type type in new[] { ButtonSounded.Type.Select, ButtonSounded.Type.None, ButtonSounded.Type.Validate })
			{
				button.type = type;
				button.SendMessage("OnClick");
			}
			// What Book.OnPageChange tells: the new page and the previous one.
			foreach (int page in new[] { 3, -4, 5, 6 })
				menu.OnBookPageChanged(Math.Max(page, 0), Math.Max(-page, 0));
			// The pairs are (3,0), (0,4), (5,0) and (6,0): turns of 3, 4, 5 and 6 pages, so
			// turn_few plays once, turn_some twice and turn_many once.
			Engine.Step(25);

			// Counts in events order. type_loop and hit are expected at 0, while shoot and miss
			// play once, with the strip's succeeding index at 99.
			Assert.Equal(new[] { 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 2, 1 }, Array.ConvertAll(events, Plays));
			// By this point the impact component has removed itself.
			Assert.True(impact == null);
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			StaticCollecter.Clear();
			Social.Active = social;
		}
	}

	// Sources told by the game's events: turned off and on again, each still plays once a trigger.
	[Fact]
	public void SourcesToldByTheGamesEventsPlayOncePerTriggerAfterBeingTurnedOffAndOn()
	{
		Host.Fresh();
		UnityEngine.SocialPlatforms.ISocialPlatform social = Social.Active;
		try
		{
			string[] events = { "letter", "achievement", "type_start", "slot", "shoot" };
			Audio(5f, Evs(events));
			ProgressiveText text;
			BoxCollider stop;
			Defilement slot = SlotStrip(out text, out stop);
			AG_Source[] sources =
			{
				Source<AG_Source_Collectible>(null, s => s.alphabetEvent = "letter"),
				Source<AG_Source_Achievements>(null, s => s.acheivementEvent = "achievement"),
				Source<NewBehaviourScript>(null, s => s.startEvent = "type_start"),
				Source<AG_Source_Defileur>("slot", s => s.defileur = slot),
				Source<AG_Source_GunManager>(null, s => s.shootEvent = "shoot"),
			};
			Host.Make<Camera>("camera").tag = "MainCamera";
			Engine.Step(1);
			foreach (AG_Source source in sources)
			{
				source.gameObject.SetActive(false);
				source.gameObject.SetActive(true);
			}

			BoxCollider vehicle = GunAndVehicle();
			Host.Make<Collectible>("letter").SendMessage("OnTriggerEnter", vehicle);
			// Here the achievement comes straight through SocialManager.
			SocialManager.instance.UnlockAchievement("first");
			text.Play();
			stop.SendMessage("OnTriggerEnter", vehicle);
			Engine.Step(25);
			// Turning a source off and on doesn't make it answer one trigger twice.
			Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Array.ConvertAll(events, Plays));
		}
		finally
		{
			StaticCollecter.Clear();
			Social.Active = social;
		}
	}

	// A typing text, the trigger that stops a slot strip, and the strip.
	static Defilement SlotStrip(out ProgressiveText text, out BoxCollider stop)
	{
		// Each part is built inactive and switched on once its fields are set. hideBefore false
		// keeps the text visible before it types.
		text = Host.Make<ProgressiveText>("text", false);
		text.GetComponent<TextMesh>().text = "ab";
		text.hideBefore = false;
		text.gameObject.SetActive(true);
		stop = Host.Make<BoxCollider>("stop", false);
		stop.gameObject.AddComponent<TriggerOneStateOnEnter>();
		stop.gameObject.SetActive(true);
		GameObject strip = new GameObject("strip");
		strip.SetActive(false);
		// A material with no shader gives the renderer something to hold.
		strip.AddComponent<MeshRenderer>().material = new Material((Shader)null);
		Defilement slot = strip.AddComponent<Defilement>();
		slot.triggerStop = stop.GetComponent<TriggerTR>();
		slot.indexSucceed = 99;
		slot.timeStop = 0.2f;
		strip.SetActive(true);
		return slot;
	}

	// A gun that reloads, focuses and shoots in 0.1 s each, and a collider on the vehicle layer.
	static BoxCollider GunAndVehicle()
	{
		GunManager gun = Host.Make<GunManager>("gun", false);
		gun._aim = new GameObject("aim");
		// The aim centre carries a tween named "ToShoot" that runs only when started.
		iTweenEvent toShoot = (gun._aimCenter = new GameObject("aim center")).AddComponent<iTweenEvent>();
		toShoot.tweenName = "ToShoot";
		toShoot.playAutomatically = false;
		gun._bulletHole = new GameObject("bullet hole");
		gun._timeToReload = gun._timeToFocus = gun._timeToShoot = 0.1f;
		gun.gameObject.SetActive(true);
		BoxCollider vehicle = Host.Make<BoxCollider>("vehicle");
		// The collectibles and the stop trigger in these tests are entered by this collider.
		vehicle.gameObject.layer = LayerMask.NameToLayer("Vehicle");
		return vehicle;
	}

	[Fact]
	public void VehicleSoundsFollowItsJumpsImpactsDeathAndSpeed()
	{
		Host.Fresh();
		AG_AudioEngine engine = Audio(5f, new[] { Ev("motor", "vehicle_bus", true), Ev("jump"), Ev("land_rock"), Ev("die_fall") });
		PhysicMaterial rock = new PhysicMaterial("Rock");
		SurfaceManager surfaces = Host.Make<SurfaceManager>("surfaces", false);
		surfaces._surfaces = new[] { new Surface { _type = SurfaceManager.SurfaceType.Rock, _materials = new[] { rock } } };
		surfaces.gameObject.SetActive(true);
		GameObject wheel = new GameObject("wheel");
		wheel.AddComponent<ContactInformation>();
		Rigidbody body = null;
		VehicleStructure structure = null;
		AG_Source_Vehicule car = Source<AG_Source_Vehicule>("motor", s =>
		{
			(body = s.gameObject.AddComponent<Rigidbody>()).useGravity = false;
			(structure = s.gameObject.AddComponent<VehicleStructure>())._wheel1 = wheel;
			wheel.transform.parent = s.transform;
			s.play_on_start = s.onAirSound = true;
			VehicleAudio sounds = s.gameObject.AddComponent<VehicleAudio>();
			sounds.vehicule_structure = structure;
			sounds.source = sounds.impactSource = sounds.dieSource = s;
			sounds.onJumped = "jump";
			sounds.onCollidedRock = "land_rock";
			sounds.onDiedFall = "die_fall";
			sounds.collisionVelocity = 2f;
		});
		BoxCollider ground = Host.Make<BoxCollider>("ground");
		ground.sharedMaterial = rock;

		// Speed 15 squared is 225; the expected motor volume is (225/300)^0.4 ≈ 0.89 and its pitch
		// 1.2.
		body.velocity = new Vector3(15f, 0f, 0f);
		Engine.Step(60);
		AudioSource played = Playing(engine, "motor");
		Assert.Equal(Mathf.Pow(225f / 300f, 0.4f), played.volume, 2);
		Assert.Equal(1.2f, played.pitch, 4);

		car.SendMessage("OnJump", 1);
		// The ground's material is mapped to Rock by SurfaceManager, and the hit speed of 5 is
		// above the collisionVelocity of 2, so land_rock is expected.
		wheel.SendMessage("OnCollisionEnter", new Collision { collider = ground, relativeVelocity = new Vector3(0f, -5f, 0f) });
		// VehicleDeath tells the structure through its death listener.
		typeof(VehicleStructure).GetMethod("OnDied", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(structure, new object[] { KillingZone.DeathCase.Fall });
		Engine.Step(120);
		Assert.Equal(new[] { 1, 1, 1 }, Array.ConvertAll(new[] { "jump", "land_rock", "die_fall" }, Plays));
		// After the fall death, the motor's volume drops to about 0.
		Assert.InRange(played.volume, 0f, 0.01f);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ImpactAndRotationSourcesScaleTheirVolumeAndFootstepsFollowTheGround()
	{
		Host.Fresh();
		AG_AudioEngine engine = Audio(5f, new[] { Ev("knock"), Ev("spin", "sfx3D_bus", true), Ev("hero_Rock_walk"), Ev("hero_Grass_walk") });
		Ag_Source_Impact knock = Source<Ag_Source_Impact>("knock", s => { s.collisionSpeedFactor = 0.1f; s.collisionExpFactor = 2f; s.collisionRetriggerTime = 0.5f; });
		Source<Ag_Source_Rotation>("spin", s =>
		{
			Rigidbody body = s.gameObject.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.angularDrag = 0f;
			body.angularVelocity = new Vector3(0f, 0f, 0.5f);
			s.axis = Ag_Source_Rotation.rotationAxis.useZ;
			s.play_on_start = true;
		});
		AG_FootStep feet = Host.Make<AG_FootStep>("feet", false);
		feet.source = Source<AG_Source>(null);
		feet.prefix_string = "hero";
		feet.ground_type_list = new[] { "Grass", "Rock" };
		feet.gameObject.SetActive(true);
		BoxCollider ground = Host.Make<BoxCollider>("ground", false);
		ground.gameObject.layer = LayerMask.NameToLayer("GroundType");
		ground.tag = "Rock";
		// The ground lies 1 below on the GroundType layer and is tagged Rock, so a step plays
		// hero_Rock_walk from the prefix and tag.
		ground.transform.position = new Vector3(0f, -1f, 0f);
		ground.gameObject.SetActive(true);
		Engine.Step(1);

		Collision hit = new Collision { relativeVelocity = new Vector3(5f, 0f, 0f) };
		knock.SendMessage("OnCollisionEnter", hit);
		// The second hit in the same frame falls inside the 0.5 s retrigger time and plays
		// nothing.
		knock.SendMessage("OnCollisionEnter", hit);
		feet.SendMessage("PlaySoundStepWalk");
		Engine.Step(120);
		Assert.Equal(1, Plays("knock"));
		// Relative speed 5 × collisionSpeedFactor 0.1 = 0.5; raised to collisionExpFactor 2, that
		// gives the volume 0.25.
		Assert.Equal(0.25f, knock.volume, 2);
		// Angular speed 0.5 about Z, the axis chosen, gives the expected volume 0.5^0.1 ≈ 0.93.
		Assert.Equal(Mathf.Pow(0.5f, 0.1f), Playing(engine, "spin").volume, 2);
		Assert.Equal(1, Plays("hero_Rock_walk"));

		knock.SendMessage("OnCollisionEnter", hit);
		ground.gameObject.SetActive(false);
		Engine.Step(1);
		feet.SendMessage("PlaySoundStepWalk");
		Engine.Step(1);
		// 120 frames after the first hit, the retrigger time has passed, so the third hit plays
		// beside the first. With the ground gone, the step falls back to Grass.
		Assert.Equal(2, Plays("knock"));
		Assert.Equal(1, Plays("hero_Grass_walk"));
		Assert.Empty(Engine.exceptions);
	}
}
