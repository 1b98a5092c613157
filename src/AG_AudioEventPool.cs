using UnityEngine;
using System.Collections.Generic;

/*
 *  AG_AudioEventPool.cs
 *
 *  Description :
 * 		- Attached to the Audio Manager prefab, beside AG_AudioEngine and its AG_Mixer.
 * 		- Serialized data: the audio events. Each event names its bus with an AGp_Bus of that
 * 		  name; init() puts the mixer's bus of that name in its place.
 * 		- Finds an event by its name.
 */
public class AG_AudioEventPool : MonoBehaviour
{
	public List<AGp_AudioEvent> audio_events = new List<AGp_AudioEvent>();

	private Dictionary<string, AGp_AudioEvent> audio_events_dictionary_ = new Dictionary<string, AGp_AudioEvent>();

	/// <summary>
	/// Called by AG_AudioEngine in its Awake, maybe before this pool's own Awake, so it needs
	/// nothing else set up. Events without a name or with a bus the mixer lacks are left out.
	/// </summary>
	public void init()
	{
		AG_AudioEngine engine = GetComponent<AG_AudioEngine>();
		AG_Mixer mixer = (engine != null && engine.mixer != null) ? engine.mixer : GetComponent<AG_Mixer>();

		audio_events_dictionary_.Clear();
		foreach (AGp_AudioEvent audio_event in audio_events)
		{
			if (audio_event == null || string.IsNullOrEmpty(audio_event.name))
			{
				continue;
			}

			AGp_Bus bus = (audio_event.bus != null && mixer != null) ? mixer.GetBus(audio_event.bus.getBusName()) : null;
			if (bus == null)
			{
				Debug.LogError("SND: No bus " + (audio_event.bus != null ? audio_event.bus.getBusName() : "") + " in the mixer for event " + audio_event.name);
				continue;
			}
			audio_event.bus = bus;

			// Without a count, the used slots are the named ones.
			if (audio_event.audio_clips_count == 0)
			{
				while (audio_event.audio_clips_count < audio_event.audio_clips_names.Length
				       && !string.IsNullOrEmpty(audio_event.audio_clips_names[audio_event.audio_clips_count]))
				{
					audio_event.audio_clips_count++;
				}
			}

			audio_events_dictionary_[audio_event.name] = audio_event;
		}
	}

	/// <summary>
	/// Null when no event has that name.
	/// </summary>
	public AGp_AudioEvent GetEvent(string event_name)
	{
		AGp_AudioEvent audio_event;
		if (event_name != null && audio_events_dictionary_.TryGetValue(event_name, out audio_event))
		{
			return audio_event;
		}
		return null;
	}

	public Dictionary<string, AGp_AudioEvent> getAllAudioEvents()
	{
		return audio_events_dictionary_;
	}
}
