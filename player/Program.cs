// The start: plays the engine player's part. It creates what the game's boot scene would hold,
// lets the game load its first chapter through its own level loading, and runs the player loop.
using UnityEngine;

public static class Program
{
	static int Main(string[] args)
	{
		// Runs until Application.Quit, or for the number of frames given.
		int frames = args.Length > 0 ? int.Parse(args[0]) : 0;
		Engine.Reset();
		BootScene();
		Debug.Log("Boot: quality " + QualityManager.instance.quality + ", language " + LanguageManager.instance.language);

		LevelsManager.Instance.LoadChapter(0);
		int ran = Engine.Run(frames);
		Debug.Log("Ran " + ran + " frames; level " + Application.loadedLevelName);
		return 0;
	}

	/// <summary>
	/// What the boot scene holds: the audio object and the managers kept across levels.
	/// </summary>
	public static void BootScene()
	{
		// The host builds what each scene holds as it loads.
		Engine.sceneBuilder = BuildScene;

		// The audio object the game finds by its tag, kept across levels.
		GameObject audio = new GameObject("SND_AlwaysLoaded");
		audio.SetActive(false);
		audio.tag = "SND_AlwaysLoaded";
		AG_AudioEngine audioEngine = audio.AddComponent<AG_AudioEngine>();
		audioEngine.mixer = audio.AddComponent<AG_Mixer>();
		audioEngine.audioevent_pool = audio.AddComponent<AG_AudioEventPool>();
		audio.AddComponent<AG_DontDestroyOnLoad>();
		audio.SetActive(true);

		// The managers the game keeps across levels.
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<DontDestroyOnLoad>();
		managers.AddComponent<LevelsManager>();
		managers.AddComponent<GameStateManager>();
		managers.AddComponent<Savegame>();
		managers.AddComponent<SocialManager>();
		managers.AddComponent<StatisticsManager>();
		managers.AddComponent<GameStream>();
	}

	/// <summary>
	/// What a scene holds as it loads: only the loading screen's scene holds anything, its level loader.
	/// </summary>
	public static void BuildScene(string name)
	{
		Debug.Log("Scene loaded: " + name);
		if (name == "LevelLoader")
		{
			LevelLoader loader = new GameObject("LevelLoader").AddComponent<LevelLoader>();
			loader._progressBars = new WWWProgressBar[0];
		}

	}
}
