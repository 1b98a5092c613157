/*
 * Tests that what a level catches (stars, letters, pages read, level statistics) reaches the save
 * file and comes back on a new start, that a missing or unreadable save gives an empty one, and
 * that the reboot button wipes save and settings. Each test starts with Host.Boot or Host.Fresh,
 * so it gets its own data folder. ProgressScene builds the pieces from the game's own components:
 * a car whose wheel collider is passed to the stars and letters it catches, books with pages, and
 * audio events. ProgressScene.NewStart restarts the engine without making a new folder, so it
 * reads back the files the first run wrote.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void ProgressIsSavedEncryptedAndReadBackOnANewStart()
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		Collider car = ProgressScene.Car();
		ProgressScene.CatchStar(car, 1);
		ProgressScene.CatchStar(car, 2);
		ProgressScene.CatchLetter(car, 5);
		ProgressScene.Book("00_ORIGINS").Open();        // page 1 read: star 1 is collected
		LevelsManager.Instance.LoadNextLevel();         // the first level done: the save is written
		Engine.Step(70);
		ProgressScene.CompleteChapter("00_ORIGINS");

		Assert.Empty(Engine.exceptions);
		string file = Path.Combine(Application.persistentDataPath, SaveData.SAVE_FILE);
		// The serialized root name never appears as plain text, so the file is not written as
		// readable XML.
		Assert.DoesNotContain("SaveData", File.ReadAllText(file));
		ProgressScene.NewStart();

		LevelData origins = Savegame.Instance.data.levelInfos["00_ORIGINS"];
		Assert.Equal(new[] { 1, 2 }, origins._stars);
		Assert.Equal(new[] { 5 }, origins._coins);
		Assert.Equal(new[] { 1 }, origins._readenDoc);
		// The statistics are keyed by level name; this is the first level, which LoadNextLevel
		// finished above.
		Assert.True(origins._statistics.ContainsKey("00_ORIGINS_1_TAB1"));
		Assert.True(Savegame.Instance.IsComplete("00_ORIGINS"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AStarCountsOnceAndAPageIsReadOnlyWhenItsStarIsCollected()
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		Collider car = ProgressScene.Car();
		ProgressScene.CatchStar(car, 1);
		// The same star is caught a second time, yet the asserts expect one entry.
		ProgressScene.CatchStar(car, 1);
		Book book = ProgressScene.Book("00_ORIGINS", 4);
		book.Open();
		// Frames are played after opening and after turning, so whatever reading the book records
		// has happened before the asserts.
		Engine.Step(70);
		book.NextPage();                                // page 2: star 2 is not collected
		Engine.Step(70);

		LevelData origins = Savegame.Instance.data.levelInfos["00_ORIGINS"];
		Assert.Equal(new[] { 1 }, origins._stars);
		Assert.Equal(new[] { 1 }, origins._readenDoc);
	}

	/// <summary>
	/// null writes no file, "" writes an empty one, and the last is plain unencrypted XML: all
	/// three must count as having no save.
	/// </summary>
	[Theory]
	[InlineData(null)]
	[InlineData("")]
	[InlineData("<SaveData><totalTime>5</totalTime></SaveData>")]
	public void AMissingOrUnreadableSaveGivesAnEmptyOne(string content)
	{
		Host.Fresh();
		if (content != null)
		{
			File.WriteAllText(Path.Combine(Application.persistentDataPath, SaveData.SAVE_FILE), content);
		}
		Program.BootScene();
		// The boot scene's managers get two frames to read the file.
		Engine.Step(2);

		// The save counts as ready even when nothing could be read from the file.
		Assert.True(Savegame.Instance.saveDataReady);
		Assert.Empty(Savegame.Instance.data.levelInfos);
		Assert.Equal(0f, Savegame.Instance.data.totalTime);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void RebootWipesSaveAndSettingsDestroysTheRootsButSteamAndReloadsSceneZero()
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		ProgressScene.CatchStar(ProgressScene.Car(), 1);
		LevelsManager.Instance.LoadNextLevel();
		Engine.Step(70);
		// Changing the input mode writes the settings file that the reboot must delete.
		Settings.instance.OnInputModeChanged(InputManager.InputMode.Buttons);
		string settings = Path.Combine(Application.persistentDataPath, Settings.SETTINGS_FILE);
		Assert.True(File.Exists(settings));
		// References are kept so the asserts can use Unity's == null, which is true for a
		// destroyed object.
		Savegame savegame = Savegame.Instance;
		// This object's Steamworks component marks it to outlive scene loads, and the asserts
		// expect it to survive the reboot.
		GameObject steam = new GameObject("Steamworks");
		steam.AddComponent<Steamworks>();
		GameObject level = new GameObject("Level");
		new GameObject("Part").transform.parent = level.transform;
		// The time scale is set to 0 so the assert can see the reboot put it back to 1.
		Time.timeScale = 0;

		// The button is clicked by sending its OnClick message directly.
		Host.Make<RebootButton>("Reboot").SendMessage("OnClick");
		Engine.Step(2);

		Assert.False(File.Exists(settings));
		Assert.True(savegame == null && level == null);
		Assert.False(steam == null);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.exceptions);
		// The new start reads the data folder the reboot left behind, so the save must be empty
		// and the input mode Keyboard rather than the Buttons set above.
		ProgressScene.NewStart();
		Assert.Empty(Savegame.Instance.data.levelInfos);
		Assert.Equal(InputManager.InputMode.Keyboard, Settings.instance._inputMode);
	}
}

/// <summary>
/// What the scenes of these tests hold, built with the game's own components.
/// </summary>
internal static class ProgressScene
{
	/// <summary>
	/// A new start on the same data folder: the engine starts again, what `before` builds comes
	/// ahead of the boot scene's managers, and the boot scene is built.
	/// </summary>
	public static void NewStart(System.Action before = null)
	{
		// Host.Fresh is not called, so the data path, and with it the files written so far, stays
		// the same.
		Engine.Reset();
		if (before != null)
		{
			// Objects built here exist before BootScene creates the managers, so those managers
			// find them when they start.
			before();
		}
		Program.BootScene();
		Engine.Step(2);
	}

	/// <summary>
	/// The lines the code writes to the console while it acts (the stand-ins log opened URLs and
	/// the Steam overlay there).
	/// </summary>
	public static string[] Log(System.Action act)
	{
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		// The console is replaced for the call and put back in the finally block, even when act
		// throws.
		System.Console.SetOut(log);
		try
		{
			act();
		}
		finally
		{
			System.Console.SetOut(console);
		}
		// Only '\n' splits the text, so with a "\r\n" newline each line keeps a trailing '\r', and
		// output that ends in a newline gives an empty last entry.
		return log.ToString().Split('\n');
	}

	/// <summary>
	/// Plays the chapter's last level to its end.
	/// </summary>
	public static void CompleteChapter(string chapter)
	{
		LevelsManager levels = LevelsManager.Instance;
		// The index is Count - 1, the last level; with three levels that is index 2, and the
		// LoadNextLevel after it goes past the chapter's end.
		levels.LoadLevel(chapter, levels.GetChapterInfo(chapter)._levelsList.Count - 1);
		Engine.Step(70);
		levels.LoadNextLevel();
		Engine.Step(70);
	}

	/// <summary>
	/// Audio events of these names, one clip each, in the audio object's event pool; returns the
	/// audio source template that sources play them on.
	/// </summary>
	public static GameObject AudioEvents(params string[] names)
	{
		// This needs the boot scene's object tagged "SND_AlwaysLoaded"; without it, FindWithTag
		// returns null and GetComponent throws.
		AG_AudioEventPool pool = GameObject.FindWithTag("SND_AlwaysLoaded").GetComponent<AG_AudioEventPool>();
		foreach (string name in names)
		{
			AGp_AudioEvent audioEvent = new AGp_AudioEvent { name = name, bus = new AGp_Bus(AG_Mixer.AMBIANCE_BUS), gain = 1, pitch = 1 };
			audioEvent.audio_clips[0] = new AudioClip(name, 10);
			audioEvent.audio_clips_names[0] = name;
			pool.audio_events.Add(audioEvent);
		}
		// init runs after all the events are added, so the pool sees the new ones.
		pool.init();
		GameObject template = new GameObject("AudioTemplate");
		template.AddComponent<AudioSource>().playOnAwake = false;
		return template;
	}

	/// <summary>
	/// The vehicle as the level holds it for catching and dying: two wheels on the Vehicle layer
	/// under a Collecter, its structure and death; the surfaces and the camera it relies on.
	/// Returns the first wheel's collider.
	/// </summary>
	public static Collider Car()
	{
		// The manager is built inactive, so its one Surface is in place before Awake runs on
		// activation.
		SurfaceManager surfaces = Host.Make<SurfaceManager>("SurfaceManager", false);
		surfaces._surfaces = new[] { new Surface() };
		surfaces.gameObject.SetActive(true);
		Camera camera = Host.Make<Camera>("Camera");
		camera.tag = "MainCamera";
		GameObject car = new GameObject("Vehicle");
		// The car stays inactive until its wheels and death settings are set, so its components
		// wake up to a complete vehicle.
		car.SetActive(false);
		car.AddComponent<Collecter>();
		VehicleStructure structure = car.AddComponent<VehicleStructure>();
		structure._wheel1 = Wheel(car, -1);
		structure._wheel2 = Wheel(car, 1);
		VehicleDeath death = car.AddComponent<VehicleDeath>();
		death._maximumDistance = 5;
		// The explosion and the crush share a single transition object, each with a one-second
		// respawn.
		death._exploseDeath = death._crushDeath = new VehicleDeath.VehiculeDeathTransition { _timeBeforeRespawn = 1 };
		car.SetActive(true);
		return structure._wheel1.collider;
	}

	/// <summary>
	/// The wheels sit at x = -1 and x = 1, two units apart, on the Vehicle layer; with gravity off,
	/// their rigidbodies stay where they are put.
	/// </summary>
	static GameObject Wheel(GameObject car, float x)
	{
		SphereCollider wheel = Child<SphereCollider>(car, "Wheel");
		wheel.gameObject.layer = LayerMask.NameToLayer("Vehicle");
		wheel.transform.position = new Vector3(x, 0, 0);
		wheel.gameObject.AddComponent<Rigidbody>().useGravity = false;
		wheel.gameObject.AddComponent<ContactInformation>();
		return wheel.gameObject;
	}

	public static void CatchStar(Collider car, int number)
	{
		// The star is built inactive so that its number is set before Awake.
		Asterisk star = Host.Make<Asterisk>("Asterisk" + number, false);
		star.number = number;
		star.gameObject.AddComponent<SphereCollider>();
		star.gameObject.SetActive(true);
		// One frame runs the star's Start before it receives the trigger, which is sent by message
		// with the wheel collider as the other collider.
		Engine.Step();
		star.SendMessage("OnTriggerEnter", car);
		// 200 frames let the catch play out before the next step reads the save.
		Engine.Step(200);
	}

	public static Collectible Letter(int number)
	{
		Collectible letter = Host.Make<Collectible>("Letter" + number, false);
		letter.number = number;
		// The letter's collider is a trigger, and CatchLetter sends the trigger message directly,
		// as CatchStar does.
		letter.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		letter.gameObject.SetActive(true);
		return letter;
	}

	public static Collectible CatchLetter(Collider car, int number)
	{
		Collectible letter = Letter(number);
		letter.SendMessage("OnTriggerEnter", car);
		Engine.Step();
		return letter;
	}

	/// <summary>
	/// A chapter's book on the shelf, with its setting, panel and pages.
	/// </summary>
	public static Book Book(string chapter, int pageCount = 3)
	{
		// The panel and the book stay inactive until every reference is wired, and the panel is
		// activated first, so the book wakes up under an active draggable panel.
		GameObject panel = new GameObject("Panel");
		panel.SetActive(false);
		panel.AddComponent<UIDraggablePanel>();
		panel.AddComponent<MyDraggablePanel>().centerer = Child<UICenterOnChild>(panel, "Centerer");

		GameObject go = new GameObject("Book_" + chapter);
		go.SetActive(false);
		go.transform.parent = panel.transform;
		BookSetting setting = go.AddComponent<BookSetting>();
		setting.chapter = chapter;
		setting.panel = panel.GetComponent<UIDraggablePanel>();
		setting.cover = Child<UIWidgetAlphaTweenable>(go, "Cover");
		setting.medallion = Child<UISprite>(go, "Medallion");
		setting.title = Child<UISprite>(go, "Title");
		setting.coverSprite = Child<UISprite>(go, "CoverSprite");
		setting.renderTexture = Child<UpdateTextureToRender>(go, "Snapshot");
		setting.atlasInside = Child<UIAtlas>(go, "Atlas");
		// The atlas gets a material with no shader, so the atlas's texture comes from that
		// material's main texture, not a null material.
		setting.atlasInside.spriteMaterial = new Material((Shader)null);
		setting.atlasInsidePath = "Atlas_" + chapter;
		Book book = go.AddComponent<Book>();
		// The book and its setting refer to each other.
		book._chapter = setting;
		setting.book = book;
		book.pages = new List<Page>();
		for (int i = 0; i < pageCount; i++)
		{
			Page page = Child<Page>(go, "Page" + i);
			page.book = book;
			// Each page gets a left and a right side, each with empty widget lists.
			page.leftSide = Side(page);
			page.rightSide = Side(page);
			book.pages.Add(page);
		}
		panel.SetActive(true);
		go.SetActive(true);
		Engine.Step();
		return book;
	}

	static PageSide Side(Page page)
	{
		PageSide side = Child<PageSide>(page.gameObject, "Side");
		side.page = page;
		side.widgetsOnBottomFromBottomToTop = new List<UIWidget>();
		side.widgetsOnTopFromBottomToTop = new List<UIWidget>();
		return side;
	}

	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		// Under an inactive parent the new object is inactive in the hierarchy, so its Awake waits
		// until that parent is activated.
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}
}
