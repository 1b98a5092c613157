using UnityEngine;

public class AG_AudioEngineSingleton : MonoBehaviour {

	// Allow only 1 instance of the audio always loader: find it and keep a reference
	private static AG_AudioEngine Instance;

	void Start ()
	{
	}

	/// <summary>
	/// Caches the first engine found. With several tagged objects it logs an error and returns
	/// null, and it keeps searching on later calls.
	/// </summary>
	public static AG_AudioEngine GetInstance ()
	{
		if (Instance == null) {
			var SND_AlwaysLoadedInScene = GameObject.FindGameObjectsWithTag("SND_AlwaysLoaded");
			if (SND_AlwaysLoadedInScene.Length==0)
			{
				// Mean we are running from a scene in the editor -> we need to load the always loaded file manually
				Debug.Log("SND: No audio engine found. Creating one");
				// Needs the prefab under Resources at Audio/PrefabAudio/SND_AlwaysLoaded. The
				// rename keeps the generated "(Clone)" suffix out of its name.
				GameObject alwaysLoaded = (GameObject)Instantiate(Resources.Load("Audio/PrefabAudio/SND_AlwaysLoaded"));
				alwaysLoaded.name="SND_AlwaysLoaded";
				Instance=alwaysLoaded.GetComponentInChildren<AG_AudioEngine>();
				return Instance;
			}
			if (SND_AlwaysLoadedInScene.Length==1)
			{
				Instance = SND_AlwaysLoadedInScene[0].GetComponentInChildren<AG_AudioEngine>();
			} else if (SND_AlwaysLoadedInScene.Length > 1)
			{
				Debug.LogError ("### SND: Found several SND always loaded (in GetInstance method). Should not happen");
			}
		}
		return Instance;
	}

}
