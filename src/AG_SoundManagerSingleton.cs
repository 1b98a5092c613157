/*
 * Gives static access to one shared AG_AudioEngine, creating it on first request from the
 * always-loaded audio prefab in Resources, and lets callers play an event on it without a source
 * object.
 */
using UnityEngine;

public class AG_SoundManagerSingleton : MonoBehaviour
{
    public AG_AudioEngine sound_manager;

    public AG_Source ag_source;
    private static AG_Source ag_source_;
    private static AG_AudioEngine Instance;

    void Start()
    {
		//instantiate just one time here the set of managers
		GameObject[] alwaysLoaded = GameObject.FindGameObjectsWithTag("SND_AlwaysLoaded");
		// This only reports duplicates of the tagged object; it removes none of them.
		if(alwaysLoaded.Length>1){
		Debug.LogError("### SND: Found several SND always loaded. Should not happen");
		}

    }

    public static AG_AudioEngine GetInstance()
    {
        // Unity's == null is also true once the cached engine has been destroyed, so a fresh
        // prefab copy is made in that case.
        if (Instance == null)
        {
            GameObject go = Instantiate(Resources.Load("Audio/PrefabAudio/SND_AlwaysLoaded")) as GameObject;
			go.name = "SND_AlwaysLoaded";
            Instance = go.GetComponentInChildren<AG_AudioEngine>();
        }

        return Instance;
    }

    public static AG_AudioEngine GetSoundManager()
    {
        return AG_SoundManagerSingleton.GetInstance();
    }


    public static void PlayEvent(string event_name)
    {
        AG_AudioEngine sndMngr = GetInstance();
        sndMngr.play_event_source(event_name, null);
    }
}
