/*
 * Tests the streaming of bundles and atlases from a folder. Each test writes a new temporary
 * folder holding the manifest and empty files named after the bundles it should find, makes it the
 * current directory, boots and plays frames. The checks are that levels load only once their
 * bundle is there, that failures are reported and retried, and that scene names come out of the
 * manifest intact. Every test puts back the old current directory in a finally block; the tests of
 * the assembly run one at a time, as Host.cs sets.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StreamingTests
{
	// The manifest beside the bundles: Common is needed before any level; the optional bundles
	// hold the chapters; the paths are the scenes' files.
	const string Manifest = "<GameStreamData><_main /><_neededBundles>" + Valley + "</_neededBundles><_bundles>" + Origins + Gothic +
		"</_bundles><_atlasTextures /></GameStreamData>";
	/// <summary>
	/// Each item maps a bundle name to the scene paths it holds; Garamond is added to the manifest
	/// by one test only.
	/// </summary>
	const string Valley = "<item><key><string>Common</string></key><value><ArrayOfString><string>Scenes/Levels/Valley.unity</string></ArrayOfString></value></item>";
	const string Origins = "<item><key><string>Origins</string></key><value><ArrayOfString><string>Scenes/Levels/00_ORIGINS_1_TAB1.unity</string></ArrayOfString></value></item>";
	const string Garamond = "<item><key><string>Garamond</string></key><value><ArrayOfString><string>Scenes/Levels/02_GARAMOND_1_TAB1.unity</string></ArrayOfString></value></item>";
	const string Gothic = "<item><key><string>Gothic</string></key><value><ArrayOfString><string>Scenes/Levels/01_GOTHIC_1_TAB1.unity</string></ArrayOfString></value></item>";

	[Fact]
	public void LoadingScreenStreamsTheLevelsBundleBeforeLoadingIt()
	{
		string folder = Directory.GetCurrentDirectory();
		try
		{
			Directory.SetCurrentDirectory(Streamed("Common.unity3d", "Origins.unity3d", "Gothic.unity3d"));
			Host.Boot();
			UILabel percent = null;
			UITexture shade = null;
			// The original scene builder is kept, and only the "LevelLoader" scene is swapped for
			// a loading screen whose progress bar is wired here.
			Action<string> boot = Engine.sceneBuilder;
			Engine.sceneBuilder = name =>
			{
				if (name != "LevelLoader")
				{
					boot(name);
					return;
				}
				LevelLoader loader = Host.Make<LevelLoader>("Loader", false);
				WWWProgressBar bar = Host.Make<WWWProgressBar>("Bar", false);
				UISlider slider = bar.GetComponent<UISlider>();
				// The slider starts at 0, so the final label and alpha come from the loading
				// itself.
				slider.sliderValue = 0f;
				ProgressBarLabel label = bar.gameObject.AddComponent<ProgressBarLabel>();
				label._slider = slider;
				percent = label._label = new GameObject("Percent").AddComponent<UILabel>();
				shade = bar.gameObject.AddComponent<UITexture>();
				ProgressBarAlpha alpha = bar.gameObject.AddComponent<ProgressBarAlpha>();
				alpha._slider = slider;
				alpha._minValue = 0.2f;
				// The asserted alpha of 0.8 is _maxValue, reached with the slider full, when the
				// label reads "100".
				alpha._maxValue = 0.8f;
				loader._progressBars = new[] { bar };
				bar.gameObject.SetActive(true);
				loader.gameObject.SetActive(true);
			};

			LevelsManager.Instance.LoadChapter("01_GOTHIC");
			StepUntil(() => Application.loadedLevelName == "01_GOTHIC_1_TAB1");

			Assert.Equal("01_GOTHIC_1_TAB1", Application.loadedLevelName);
			// The scene's bundle is the key of the manifest item whose path names it.
			Assert.Equal("Gothic", GameStream.Instance.GetBundle("01_GOTHIC_1_TAB1"));
			Assert.True(GameStream.Instance.IsLoadedScene("01_GOTHIC_1_TAB1"));
			Assert.Equal("100", percent.text);
			Assert.Equal(0.8f, shade.alpha, 3);
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			Directory.SetCurrentDirectory(folder);
		}
	}

	// Without the level's bundle and the chapter's atlas on disk, both report failure, the loading
	// screen keeps waiting and the level is not loaded; with them, both report ready.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void BundleAndAtlasReportReadyOrFailed(bool onDisk)
	{
		string folder = Directory.GetCurrentDirectory();
		int ready = 0;
		Action onReady = () => ready++;
		// The event is static, so the handler is removed in the finally block to stop later tests
		// from counting here.
		GameStream.RequirementIsReady += onReady;
		try
		{
			// Without the files, the folder still holds Common, the needed bundle, so the
			// requirement gets ready in both cases, but Gothic's bundle and the atlas are missing.
			Directory.SetCurrentDirectory(onDisk ? Streamed("Common.unity3d", "Origins.unity3d", "Gothic.unity3d", "Atlas_GOTHIC.png") : Streamed("Common.unity3d", "Origins.unity3d"));
			Host.Boot();
			LevelsManager.Instance.LoadChapter("01_GOTHIC");
			StepUntil(() => GameStream.Instance.RequirementReady);
			bool? sceneReady = null, atlasReady = null;
			Texture atlas = null;
			GameStream.Instance.DownloadScene("01_GOTHIC_1_TAB1", (name, ok) => sceneReady = ok);
			GameStream.Instance.DownloadAtlasInside("Atlas_GOTHIC.png", (texture, ok) => { atlas = texture; atlasReady = ok; });
			Engine.Step(120);

			// The requirement event is raised exactly once, whether or not the chapter's files are
			// there.
			Assert.Equal(1, ready);
			Assert.Equal(onDisk, sceneReady);
			Assert.Equal(onDisk, atlasReady);
			Assert.Equal(onDisk, atlas != null);
			Assert.Equal(onDisk, GameStream.Instance.IsLoadedScene("01_GOTHIC_1_TAB1"));
			// Without its bundle, the game stays on the loading screen.
			Assert.Equal(onDisk ? "01_GOTHIC_1_TAB1" : "LevelLoader", Application.loadedLevelName);
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			GameStream.RequirementIsReady -= onReady;
			Directory.SetCurrentDirectory(folder);
		}
	}

	// A chapter's bundle asked for by the loading screen while the background loader fetches
	// another is fetched once, and the background loader still goes on to the last bundle.
	[Fact]
	public void SceneBundleAskedDuringAnotherDownloadLeavesTheRestStreaming()
	{
		string folder = Directory.GetCurrentDirectory();
		try
		{
			string streamed = Streamed("Common.unity3d", "Origins.unity3d", "Gothic.unity3d", "Garamond.unity3d");
			// Garamond is added to the optional bundles, so the background loader has one more
			// bundle to fetch after Gothic.
			File.WriteAllText(Path.Combine(streamed, "GameStreamData.xml"), Manifest.Replace("</_bundles>", Garamond + "</_bundles>"));
			Directory.SetCurrentDirectory(streamed);
			Host.Boot();
			LevelsManager.Instance.LoadChapter("01_GOTHIC");
			StepUntil(() => Application.loadedLevelName == "01_GOTHIC_1_TAB1");
			StepUntil(() => GameStream.Instance.IsLoadedScene("02_GARAMOND_1_TAB1"));

			Assert.Equal("01_GOTHIC_1_TAB1", Application.loadedLevelName);
			Assert.True(GameStream.Instance.IsLoadedScene("02_GARAMOND_1_TAB1"));
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			Directory.SetCurrentDirectory(folder);
		}
	}

	// A needed bundle whose download fails (it is not there yet) is asked for again, so the
	// needed bundles get ready once it can be had.
	[Fact]
	public void AFailedBundleDownloadIsTriedAgain()
	{
		string folder = Directory.GetCurrentDirectory();
		try
		{
			string streamed = Streamed("Origins.unity3d", "Gothic.unity3d");
			Directory.SetCurrentDirectory(streamed);
			Host.Boot();
			// Ten frames pass with Common missing, and the needed bundles must not be ready yet.
			Engine.Step(10);
			Assert.False(GameStream.Instance.RequirementReady);
			// Once Common exists, a retry can find it, and loading goes on to the optional
			// bundles.
			File.WriteAllText(Path.Combine(streamed, "Common.unity3d"), "");
			StepUntil(() => GameStream.Instance.IsLoadedScene("01_GOTHIC_1_TAB1"));

			Assert.True(GameStream.Instance.RequirementReady);
			Assert.True(GameStream.Instance.IsLoadedScene("01_GOTHIC_1_TAB1"));
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			Directory.SetCurrentDirectory(folder);
		}
	}

	// A scene named with accented letters in the manifest keeps its name, and so its bundle.
	[Fact]
	public void ManifestKeepsAccentedSceneNames()
	{
		string folder = Directory.GetCurrentDirectory();
		try
		{
			string streamed = Streamed("Common.unity3d", "Origins.unity3d", "Gothic.unity3d");
			// The scene name is the file name without folder or extension, so "Vallée" must come
			// out with its accent.
			File.WriteAllText(Path.Combine(streamed, "GameStreamData.xml"), Manifest.Replace("Valley.unity", "Vallée.unity"));
			Directory.SetCurrentDirectory(streamed);
			Host.Boot();
			StepUntil(() => GameStream.Instance.RequirementReady);

			Assert.Equal("Common", GameStream.Instance.GetBundle("Vallée"));
			Assert.True(GameStream.Instance.IsLoadedScene("Vallée"));
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			Directory.SetCurrentDirectory(folder);
		}
	}

	// A new folder holding the manifest and the given files.
	static string Streamed(params string[] files)
	{
		// A GUID names the folder, so no test sees another's files; the manifest is written first
		// so that a test can overwrite it.
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "GameStreamData.xml"), Manifest);
		foreach (string file in files)
		{
			File.WriteAllText(Path.Combine(folder, file), "");
		}
		return folder;
	}

	static void StepUntil(Func<bool> done)
	{
		// The condition is checked before each frame, and stepping stops after 200 frames without
		// throwing, so a stuck load fails at the asserts that follow.
		for (int i = 0; i < 200 && !done(); i++)
		{
			Engine.Step();
		}
	}
}
