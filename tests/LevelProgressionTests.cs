/*
 * Tests the game's level progression by booting a simulated engine host, driving loads through
 * LevelsManager, LevelLoader and in-scene objects, and stepping frames until the expected scene is
 * loaded. Each test calls Host.Boot() first, builds the components it needs with the Make, Child,
 * Zone, Popup and Shelf helpers, then calls a load entry point and polls with StepUntil or a fixed
 * number of Engine.Step frames. Assertions read Application.loadedLevelName, the events and save
 * state the load produced, and check that Engine.exceptions stayed empty. Some tests swap
 * Engine.sceneBuilder to add objects whenever a named scene is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelProgressionTests
{
	[Fact]
	public void ChapterLoadsThroughItsLoadingScreenAndWaitsForPlay()
	{
		Host.Boot();
		LevelsManager levels = LevelsManager.Instance;
		// The tests treat chapter index 2 as 01_GOTHIC: here it is given its own loading-screen
		// scene, and later tests set its end screen through the same index.
		levels._chaptersList[2]._chapterLoader = "LevelLoader_GOTHIC";
		LevelLoader loader = null;
		// The previous builder is kept and called first so the normal scene build still happens;
		// the added objects are made only for the loader scene.
		Action<string> boot = Engine.sceneBuilder;
		Engine.sceneBuilder = name =>
		{
			boot(name);
			if (name != "LevelLoader_GOTHIC") return;
			// Created inactive and activated only at the end, so that its Awake and OnEnable,
			// which Unity runs on activation, see every field already set.
			loader = Host.Make<LevelLoader>("Loader", false);
			loader._title = new GameObject("Title").AddComponent<UILabel>();
			loader._playButton = Make<EventRaiserButton>("Play", false);
			loader._alphaFade = Make<TweenAlpha>("Fade", true);
			loader._alphaFade.enabled = false;
			loader._progressBars = new WWWProgressBar[0];
			loader.gameObject.SetActive(true);
		};
		List<string> said = new List<string>();
		levels.LevelStart += (chapter, level) => said.Add(chapter + "/" + level);
		levels.StartChapter += chapter => said.Add(chapter);

		levels.LoadChapter("01_GOTHIC");
		// The loader has been built and shows its play button; the 30 extra frames then show that
		// it stays on the loading screen until play is clicked.
		StepUntil(() => loader != null && loader._playButton.gameObject.activeSelf);
		Engine.Step(30);

		Assert.Equal("LevelLoader_GOTHIC", Application.loadedLevelName);
		Assert.Equal("Gothic", loader._title.text);
		loader._playButton.SendMessage("OnClick");
		StepUntil(() => Application.loadedLevelName != "LevelLoader_GOTHIC");
		Assert.Equal("01_GOTHIC_1_TAB1", Application.loadedLevelName);
		// LevelStart is raised for the first level before StartChapter is raised for the chapter.
		Assert.Equal(new[] { "01_GOTHIC/01_GOTHIC_1_TAB1", "01_GOTHIC" }, said);

		// Chapter 0 is loaded by index and starts with the Valley scene.
		levels.LoadChapter(0);
		StepUntil(() => Application.loadedLevelName == "Valley");
		Assert.Equal("Valley", Application.loadedLevelName);
		Assert.Empty(Engine.exceptions);
	}

	// A reload asked with a new quality (as the quality boxes do) applies it on the loading screen;
	// any other load keeps the quality the player set.
	[Theory]
	[InlineData(true, QualityManager.Quality.Medium)]
	[InlineData(false, QualityManager.Quality.Fast)]
	public void LoadingScreenAppliesOnlyAnAskedQuality(bool change, QualityManager.Quality expected)
	{
		Host.Boot();
		// Fast is set first so that a change to Medium can be seen; the plain chapter load must
		// leave Fast in place.
		QualityManager.instance.quality = QualityManager.Quality.Fast;
		if (change) LevelLoader.LevelToLoad("Valley", false, true, QualityManager.Quality.Medium);
		else LevelsManager.Instance.LoadChapter(0);
		StepUntil(() => Application.loadedLevelName == "Valley");

		Assert.Equal("Valley", Application.loadedLevelName);
		Assert.Equal(expected, QualityManager.instance.quality);
		Assert.Empty(Engine.exceptions);
	}

	// "" stands for no level name, -1 for no index; an unknown chapter falls back to chapter 0 on
	// LoadChapter, and an unknown chapter or level is ignored by LoadLevel.
	[Theory]
	[InlineData("01_GOTHIC", "", -1, "01_GOTHIC_1_TAB1", true)]
	[InlineData("NO_SUCH_CHAPTER", "", -1, "Valley", true)]
	[InlineData("01_GOTHIC", "01_GOTHIC_2_PUZZLE1", -1, "01_GOTHIC_2_PUZZLE1", false)]
	[InlineData("01_GOTHIC", "", 2, "01_GOTHIC_3_TAB2", false)]
	[InlineData("01_GOTHIC", "NO_SUCH_LEVEL", -1, null, false)]
	[InlineData("NO_SUCH_CHAPTER", "", 1, null, false)]
	public void LoadsByNameOrIndexAndFallsBackOnUnknownNames(string chapter, string level, int index, string loaded, bool startsChapter)
	{
		Host.Boot();
		LevelsManager levels = LevelsManager.Instance;
		int starts = 0;
		levels.StartChapter += name => starts++;

		// Picks the overload from the row: an index wins, then a level name, else the whole
		// chapter. For example ("01_GOTHIC", "", 2) loads by index 2, which is 01_GOTHIC_3_TAB2,
		// so indexes start at 0.
		if (index >= 0) levels.LoadLevel(chapter, index);
		else if (level != "") levels.LoadLevel(chapter, level);
		else levels.LoadChapter(chapter);
		// A fixed number of frames rather than StepUntil, because the rows for unknown names load
		// nothing and there is no scene to wait for.
		Engine.Step(30);

		Assert.Equal(loaded, levels.CurrentLevel == null ? null : levels.CurrentLevel._name);
		// When nothing loads, CurrentLevel is null and loadedLevelName stays "", so a null
		// expectation is compared as "".
		Assert.Equal(loaded ?? "", Application.loadedLevelName);
		// Only the LoadChapter rows raise StartChapter, including the one for an unknown chapter
		// that falls back to chapter 0.
		Assert.Equal(startsChapter ? 1 : 0, starts);
		Assert.Empty(Engine.exceptions);
	}

	// The chapter's last level ends the chapter: it is saved complete and the end screen, or else
	// chapter 0, follows.
	[Theory]
	[InlineData(0, null, "01_GOTHIC_2_PUZZLE1", false)]
	[InlineData(3, null, "Valley", true)]
	[InlineData(3, "EndScreen_GOTHIC", "EndScreen_GOTHIC", true)]
	public void NextLevelMovesOnAndEndsTheChapterAfterItsLast(int level, string endScreen, string next, bool ends)
	{
		Host.Boot();
		LevelsManager levels = LevelsManager.Instance;
		// A null end screen makes the last level lead to chapter 0, that is Valley.
		levels._chaptersList[2]._chapterEndScreen = endScreen;
		List<string> completed = new List<string>();
		// OnChapterComplete is static, so the handler is removed in finally to keep it out of
		// later tests even when a step throws.
		LevelsManager.OnChapterCompleteHandler onComplete = name => completed.Add(name);
		LevelsManager.OnChapterComplete += onComplete;
		try
		{
			// Level 3 is the chapter's last level; level 0 leads on to 01_GOTHIC_2_PUZZLE1 and
			// completes nothing.
			levels.LoadLevel("01_GOTHIC", level);
			Engine.Step(30);
			levels.LoadNextLevel();
			StepUntil(() => Application.loadedLevelName == next);
		}
		finally
		{
			LevelsManager.OnChapterComplete -= onComplete;
		}

		Assert.Equal(next, Application.loadedLevelName);
		Assert.Equal(ends ? new[] { "01_GOTHIC" } : new string[0], completed);
		Assert.Equal(ends, Savegame.Instance.IsComplete("01_GOTHIC"));
		Assert.Equal(ends, levels.NewChapterComplete);
		Assert.Empty(Engine.exceptions);
	}

	// The next level of a chapter starts as any other level does: it is told to the listeners and
	// the chapter it leaves is the last one.
	[Fact]
	public void NextLevelOfAChapterIsToldAsALevelStart()
	{
		Host.Boot();
		LevelsManager levels = LevelsManager.Instance;
		levels.LoadLevel("01_GOTHIC", 0);
		Engine.Step(30);
		List<string> said = new List<string>();
		// Subscribed after the first load so that only the start of the next level is recorded.
		levels.LevelStart += (chapter, level) => said.Add(chapter + "/" + level);

		levels.LoadNextLevel();
		StepUntil(() => Application.loadedLevelName == "01_GOTHIC_2_PUZZLE1");

		Assert.Equal(new[] { "01_GOTHIC/01_GOTHIC_2_PUZZLE1" }, said);
		Assert.Equal("01_GOTHIC_2_PUZZLE1", levels.CurrentLevel._name);
		Assert.Equal("01_GOTHIC_1_TAB1", levels.LastLevel._name);
		// Moving within one chapter leaves CurrentChapter and LastChapter as the same object.
		Assert.Same(levels.CurrentChapter, levels.LastChapter);
		Assert.Empty(Engine.exceptions);
	}

	// 02_GARAMOND needs two completed chapters: its trigger fires when a new completion makes the
	// count exactly two, not before nor after.
	[Theory]
	[InlineData(1, false)]
	[InlineData(2, true)]
	[InlineData(3, false)]
	public void NewChapterCompleteTriggerFiresAtTheUnlockCount(int complete, bool fires)
	{
		Host.Boot();
		Engine.Step(2);
		LevelsManager levels = LevelsManager.Instance;
		// Completes complete - 1 other chapters, from index 4 upward, so that finishing 01_GOTHIC
		// makes the total equal complete. For complete = 3, indexes 4 and 5 are completed and
		// 01_GOTHIC makes three, which is past the count of two, so nothing fires. For complete =
		// 1 the loop does not run.
		for (int i = 1; i < complete; i++)
		{
			Savegame.Instance.CompleteChapter(levels._chaptersList[i + 3]._name);
		}
		levels.LoadLevel("01_GOTHIC", 3);
		Engine.Step(30);
		levels.LoadNextLevel();
		StepUntil(() => Application.loadedLevelName == "Valley");

		// Made inactive so its chapter is set before it activates; the firings are counted over
		// the one frame after activation.
		NewChapterCompleteTrigger trigger = Host.Make<NewChapterCompleteTrigger>("Unlock", false);
		trigger.GetComponent<ChapterComponent>().chapter = "02_GARAMOND";
		int fired = 0;
		trigger.listenersOn += collider => fired++;
		trigger.gameObject.SetActive(true);
		Engine.Step();

		Assert.Equal(fires ? 1 : 0, fired);
		Assert.Empty(Engine.exceptions);
	}

	// A tile of the open book's chapter: level 1 stays locked until level 0 is done; once open it
	// asks before leaving the chapter, then loads its level when the book has closed.
	[Fact]
	public void LevelTileIsLockedUntilThePreviousLevelAndConfirmsLeavingTheChapter()
	{
		Host.Boot();
		LevelsManager levels = LevelsManager.Instance;
		levels.LoadLevel("02_GARAMOND", 0);
		Engine.Step(30);
		GameObject menu = new GameObject("Menu");
		// The popup, panel, tile and camera are placed under this root because the test reads the
		// tile and the popup again after later scene loads.
		menu.AddComponent<DontDestroyOnLoad>();
		ConfirmationPopup popup = Popup();
		Book book = Shelf("02_GARAMOND");
		PlayLevelButton tile = Make<PlayLevelButton>("Tile", false);
		// Level 1 is the chapter's second level; only level 0 has been loaded, not finished, so
		// clicking leaves the screenshot dimmed at 0.3 and the popup hidden.
		tile.level = 1;
		tile._chapter = book._chapter;
		tile.screenshot = Child<UISprite>(tile.gameObject);
		tile.gameObject.SetActive(true);
		Camera camera = Make<Camera>("Camera", true);
		camera.tag = "MainCamera";
		foreach (Component part in new Component[] { popup, book._chapter.panel, tile, camera })
		{
			part.transform.parent = menu.transform;
		}

		GameStateManager.Instance.PauseGame(PauseAccessType.AccessChapter);
		tile.SendMessage("OnClick");
		Engine.Step(30);
		Assert.Equal(0.3f, tile.screenshot.alpha);
		Assert.False(popup.gameObject.activeSelf);

		GameStateManager.Instance.UnPauseGame();
		// Moving on from level 0 reaches 02_GARAMOND_2_PUZZLE1, after which tile 1 is expected to
		// be open.
		levels.LoadNextLevel();
		StepUntil(() => Application.loadedLevelName == "02_GARAMOND_2_PUZZLE1");
		GameStateManager.Instance.PauseGame(PauseAccessType.AccessChapter);
		book.Open();
		// Gives the book 90 frames to open before the tile is clicked.
		Engine.Step(90);
		tile.SendMessage("OnClick");
		Assert.True(popup.gameObject.activeSelf);
		popup.ok.SendMessage("OnClick");
		// The load passes through the generic LevelLoader scene: the first wait sees it arrive and
		// the second sees it leave for the level.
		StepUntil(() => Application.loadedLevelName == "LevelLoader");
		StepUntil(() => Application.loadedLevelName != "LevelLoader");

		Assert.Equal(1f, tile.screenshot.alpha);
		Assert.Equal("02_GARAMOND_2_PUZZLE1", Application.loadedLevelName);
		// No book is left open once the level has loaded.
		Assert.Null(Book.openedBook);
		Assert.Empty(Engine.exceptions);
	}

	// Each entry point of the game's progression, played from its own object.
	[Theory]
	[InlineData("restart", "01_GOTHIC_1_TAB1")]
	[InlineData("trigger", "01_GOTHIC_3_TAB2")]
	[InlineData("forced", "Credits")]
	[InlineData("endscreen", "Valley")]
	[InlineData("achieve", "10_COMICSANS_1_TAB1")]
	[InlineData("gothic", "01_GOTHIC_1_TAB1")]
	public void EachEntryPointLoadsItsLevel(string entry, string loaded)
	{
		Host.Boot();
		LevelsManager levels = LevelsManager.Instance;
		levels.LoadLevel("01_GOTHIC", 1);
		StepUntil(() => Application.loadedLevelName == "01_GOTHIC_2_PUZZLE1");
		ConfirmationPopup popup = Popup();

		if (entry == "restart")
		{
			Make<RestartChapterButton>("Restart", true);
			Engine.Step();
			GameObject.Find("Restart").SendMessage("OnClick");
		}
		else if (entry == "trigger" || entry == "forced")
		{
			TriggerEnterExit goal = Zone();
			NextLevelTriggerable next = Make<NextLevelTriggerable>("Next", false);
			next.triggers = new TriggerTR[] { goal };
			// A forced level replaces the next level, so the "forced" row expects Credits.
			next._forceLevel = entry == "forced" ? "Credits" : null;
			next.gameObject.SetActive(true);
			Collider car = Make<BoxCollider>("Car", true);
			// Two entries in a row: from level 1 only 01_GOTHIC_3_TAB2 is expected, so a second
			// entry must not move on a second level.
			goal.SendMessage("OnTriggerEnter", car);
			goal.SendMessage("OnTriggerEnter", car);
		}
		else if (entry == "endscreen")
		{
			PlayNextButton play = Make<PlayNextButton>("PlayNext", false);
			play.label = new GameObject("Label").AddComponent<UILabel>();
			play.alpha = play.gameObject.AddComponent<TweenAlpha>();
			play.alpha.enabled = false;
			EndScreen end = Make<EndScreen>("End", false);
			end._menuList = new[] { play.gameObject };
			// NGUI's UIEventListener.Get adds a listener component to the button if it has none.
			UIEventListener.Get(play.gameObject);
			play.gameObject.SetActive(true);
			end.gameObject.SetActive(true);
			Engine.Step();
			// Hovering selects the play entry, and the held Validate button confirms it.
			play.SendMessage("OnHover", true);
			Input.SetButton("Validate", true);
		}
		else if (entry == "achieve")
		{
			// French is set so the popup's title can be checked in its localised text.
			Localization.instance.currentLanguage = "French";
			Make<AchieveButton>("Achieve", true).SendMessage("OnClick");
			Assert.True(popup.gameObject.activeSelf);
			Assert.Equal("Changer de chapitre ?", popup.title.text);
			popup.ok.SendMessage("OnClick");
		}
		else
		{
			Make<LoadSceneGothic>("Gothic", true);
		}
		// These paths get 300 frames instead of StepUntil's default of 200.
		StepUntil(() => Application.loadedLevelName == loaded, 300);

		Assert.Equal(loaded, Application.loadedLevelName);
		Assert.Empty(Engine.exceptions);
	}

	// The hub's door of a chapter centres its book, fades out, pauses on the chapter and opens
	// the book after a moment of real time.
	[Fact]
	public void HubDoorOpensTheChaptersBook()
	{
		Host.Boot();
		Make<Camera>("Camera", true).tag = "MainCamera";
		Book book = Shelf("03_DIDOT");
		TriggerEnterExit door = Zone();
		LoadChapterTriggerable open = Make<LoadChapterTriggerable>("Open", false);
		open.GetComponent<ChapterComponent>().chapter = "03_DIDOT";
		open.triggers = new TriggerTR[] { door };
		open.gameObject.SetActive(true);
		Engine.Step(2);

		door.SendMessage("OnTriggerEnter", Make<BoxCollider>("Car", true));
		// The book opens after a delay in real time rather than in frames, so each frame also
		// sleeps 5 ms; the wait gives up after 600 frames.
		for (int i = 0; i < 600 && Book.openedBook != book; i++)
		{
			Engine.Step();
			System.Threading.Thread.Sleep(5);
		}

		Assert.Same(book, Book.openedBook);
		Assert.Equal(GameState.Pause, GameStateManager.Instance.CurrentState);
		Assert.Empty(Engine.exceptions);
	}

	// Two loaders of the same additive scene in one frame: the scene is loaded once, and the
	// object it holds is found once the load is done.
	[Fact]
	public void AdditiveSceneLoadsOnceAndFindsItsObject()
	{
		Host.Boot();
		int built = 0;
		// Counts the scene builds; each build also creates the HUD_ROOT object that the loaders
		// look for.
		Engine.sceneBuilder = name => { built++; new GameObject("HUD_ROOT"); };
		LoadSceneAdditive first = Make<LoadSceneAdditive>("HUD", false);
		first.name = "HUD";
		first.nameGameObject = "HUD_ROOT";
		first._loadAsync = true;
		// The clone copies the configured loader while it is still inactive, so both loaders are
		// activated in the same frame.
		GameObject second = (GameObject)UnityEngine.Object.Instantiate(first.gameObject);
		first.gameObject.SetActive(true);
		second.SetActive(true);
		Engine.Step(5);

		// Two loaders of the same scene led to a single build.
		Assert.Equal(1, built);
		Assert.Equal("HUD_ROOT", first.LoadedObject.name);
		Assert.Empty(Engine.exceptions);
	}

	// A loader whose scene is still being loaded by another finds the object once that load is done.
	[Fact]
	public void AdditiveSceneLoadedByAnotherLoaderIsFoundByBoth()
	{
		Host.Boot();
		Engine.sceneBuilder = name => new GameObject("HUD_ROOT");
		LoadSceneAdditive first = Make<LoadSceneAdditive>("HUD", false);
		first.name = "HUD";
		first.nameGameObject = "HUD_ROOT";
		first._loadAsync = true;
		LoadSceneAdditive second = ((GameObject)UnityEngine.Object.Instantiate(first.gameObject)).GetComponent<LoadSceneAdditive>();
		first.gameObject.SetActive(true);
		second.gameObject.SetActive(true);
		Engine.Step(5);

		Assert.Same(first.LoadedObject, second.LoadedObject);
		Assert.Equal("HUD_ROOT", second.LoadedObject.name);
		Assert.Empty(Engine.exceptions);
	}

	/// <summary>
	/// Checks done before each frame and stops after frames steps without failing, so a timeout
	/// shows up in the caller's assertions. With the default, at most 200 frames are stepped.
	/// </summary>
	static void StepUntil(Func<bool> done, int frames = 200)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			Engine.Step();
		}
	}

	/// <summary>
	/// Passing active false lets callers set fields before the component's Awake and OnEnable run.
	/// </summary>
	static T Make<T>(string name, bool active) where T : Component
	{
		return Host.Make<T>(name, active);
	}

	static T Child<T>(GameObject parent) where T : Component
	{
		// The child object is named after the component type.
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	// A trigger zone that fires on each entry.
	static TriggerEnterExit Zone()
	{
		TriggerEnterExit zone = Make<TriggerEnterExit>("Zone", false);
		zone.gameObject.AddComponent<BoxCollider>();
		zone._useCount = false;
		// Activated only after the collider has been added.
		zone.gameObject.SetActive(true);
		return zone;
	}

	// The confirmation popup the menus hold.
	static ConfirmationPopup Popup()
	{
		ConfirmationPopup popup = Make<ConfirmationPopup>("Popup", false);
		popup.title = Child<UILabel>(popup.gameObject);
		// The title and content carry UILocalize, so their text follows Localization's current
		// language.
		popup.title.gameObject.AddComponent<UILocalize>();
		popup.content = Child<UILabel>(popup.gameObject);
		popup.content.gameObject.AddComponent<UILocalize>();
		popup.ok = Child<EventRaiserButton>(popup.gameObject);
		popup.okCenter = Child<EventRaiserButton>(popup.gameObject);
		popup.cancel = Child<EventRaiserButton>(popup.gameObject);
		popup.gameObject.SetActive(true);
		return popup;
	}

	// A chapter's book on the shelf: two pages, its setting, and the shelf's draggable panel.
	static Book Shelf(string chapter)
	{
		GameObject panel = new GameObject("Shelf");
		// The shelf is kept inactive while the book is wired and is activated at the end, so each
		// component wakes with its references set.
		panel.SetActive(false);
		panel.AddComponent<MyDraggablePanel>().centerer = panel.AddComponent<UICenterOnChild>();
		GameObject go = new GameObject(chapter);
		go.transform.parent = panel.transform;
		BookSetting setting = go.AddComponent<BookSetting>();
		Book book = go.AddComponent<Book>();
		setting.chapter = chapter;
		setting.panel = panel.GetComponent<UIDraggablePanel>();
		setting.book = book;
		setting.cover = Child<UIWidgetAlphaTweenable>(go);
		setting.renderTexture = Child<UpdateTextureToRender>(go);
		setting.medallion = Child<UISprite>(go);
		setting.title = Child<UISprite>(go);
		setting.coverSprite = Child<UISprite>(go);
		setting.atlasInside = Child<UIAtlas>(go);
		setting.atlasInsidePath = "Atlas_" + chapter;
		// The atlas is given a material built from the "Unlit/Transparent Colored" shader.
		setting.atlasInside.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		book._chapter = setting;
		book.pages = new List<Page>();
		for (int i = 0; i < 2; i++)
		{
			Page page = Child<Page>(go);
			page.book = book;
			page.leftSide = Child<PageSide>(page.gameObject);
			page.rightSide = Child<PageSide>(page.gameObject);
			foreach (PageSide side in new[] { page.leftSide, page.rightSide })
			{
				side.page = page;
				// Each side starts with empty widget lists.
				side.widgetsOnBottomFromBottomToTop = new List<UIWidget>();
				side.widgetsOnTopFromBottomToTop = new List<UIWidget>();
			}
			book.pages.Add(page);
		}
		panel.SetActive(true);
		return book;
	}
}
