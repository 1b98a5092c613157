/*
 * Tests that drive the menus through simulated Input axes and buttons, stepping the engine frame
 * by frame. They check hover alpha, game state, the static book-navigation lock and click
 * callbacks. Most tests start from Paused, which boots a host, builds the pausable scene with a
 * MenuInputManager and pauses the game. Components come from Made with a setup callback. Keys go
 * through Press, Key and Validate, which release and step after each press so that every press
 * reaches the code as a new edge.
 */
using System;
using UnityEngine;
using Xunit;
using static SettingsTests;
using static BookMenuTests;

public class MenuNavigationTests
{
	[Fact]
	public void EscapePausesKeysMoveThePauseMenuAndValidateResumes()
	{
		Host.Boot();
		// PausableScene is called only for what it builds here; the popup it returns is kept only
		// in the quality-popup test below.
		PausableScene();
		Host.Make<MenuInputManager>("MenuInput");
		Host.Make<KeyboardManager>("Keyboard");
		// Escape has to reach a pause button with its fog, sprite and anchor set, and the keyboard
		// menu gets all three of its buttons and a fog of its own.
		Made<PauseButton>(p =>
		{
			p.BGFog = new GameObject("Fog");
			p.sprite = p.gameObject.AddComponent<UISprite>();
			p.anchor = p.gameObject.AddComponent<UIAnchor>();
		});
		StaticButtonKeyboard menu = Made<StaticButtonKeyboard>(m =>
		{
			m._resumeButton = Item("Resume");
			m._resumeButton.AddComponent<ResumeButton>();
			m._quitButton = Item("Quit");
			m._restartButton = Item("Restart");
			m._fog = new GameObject("Fog");
		});
		// One object is active only in portrait, and the other rotates with the device; the device
		// is set to portrait before the first step.
		ActivableOnOrientation portrait = Made<ActivableOnOrientation>(a => a.activeOnOrientation = MenuInputManager.Orientation.Portrait);
		ActivableOnOrientation landscape = Made<ActivableOnOrientation>(a => a.rotateWithDevice = true);
		Input.SetDeviceOrientation(DeviceOrientation.Portrait);
		Engine.Step();
		// Before any key is pressed, the resume button sits at 0.7 alpha, which is its not-hovered
		// look.
		Assert.Equal(0.7f, Alpha(menu._resumeButton), 4);

		Input.SetButton("Escape", true);
		// Two steps after Escape, the game is paused and the menu input manager reports landscape
		// although the device says portrait. So the portrait-only object is off and the rotating
		// one is turned 180 degrees about z.
		Engine.Step(2);
		Assert.Equal(GameState.Pause, GameStateManager.Instance.CurrentState);
		Assert.Equal(MenuInputManager.Orientation.Landscape, MenuInputManager.Instance.orientation);
		Assert.False(portrait.gameObject.activeSelf);
		Assert.Equal(180f, landscape.transform.localRotation.eulerAngles.z, 3);

		// Holding up for 20 steps hovers resume (alpha 1) and raises the static lock that keeps
		// book navigation from acting on the same keys.
		Input.SetAxis("Vertical", 1f);
		Engine.Step(20);
		Assert.Equal(1f, Alpha(menu._resumeButton), 4);
		Assert.True(KeyboardManager._lockBookNavigation);

		// Validate on the hovered resume button unpauses and drops the lock; Engine.exceptions
		// gathers anything thrown during the steps, so it must stay empty.
		Input.SetButton("Validate", true);
		Engine.Step();
		Assert.Equal(GameState.InGame, GameStateManager.Instance.CurrentState);
		Assert.False(KeyboardManager._lockBookNavigation);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void MenuEdgesFireOncePerPressRepeatAfterHalfASecondAndIgnoreSmallPushes()
	{
		Paused();
		GridKeyboard grid = Made<GridKeyboard>(g =>
		{
			g._hoverAlpha = 1f;
			g._notHoverAlpha = 0.5f;
			// Item 0 starts hovered; hovered() finds the index whose alpha equals the _hoverAlpha
			// of 1.
			g._itemsList = new[] { Item("A"), Item("B"), Item("C") };
		});
		string clicked = null;
		grid._itemsList[0].GetComponent<UIEventListener>().onClick = go => clicked = go.name;
		Func<int> hovered = () => Array.FindIndex(grid._itemsList, item => Alpha(item) == 1f);
		Assert.Equal(0, hovered());

		// Holding down moves once within 20 steps (0 to 1), repeats once 15 steps later (1 to 2),
		// then 40 more steps leave it on 2, the last item, with no wrap.
		Input.SetAxis("Vertical", -1f);
		Engine.Step(20);
		Assert.Equal(1, hovered());
		Engine.Step(15);
		Assert.Equal(2, hovered());
		Engine.Step(40);
		Assert.Equal(2, hovered());

		// A push of 0.5 is below the move threshold, so 5 steps of it change nothing.
		Input.SetAxis("Vertical", 0.5f);
		Engine.Step(5);
		Assert.Equal(2, hovered());
		// Two full up pushes with a return to 0 between them are two edges: 2 to 1, then 1 to 0,
		// each within 2 steps.
		Input.SetAxis("Vertical", 1f);
		Engine.Step(2);
		Input.SetAxis("Vertical", 0f);
		Engine.Step(2);
		Input.SetAxis("Vertical", 1f);
		Engine.Step(2);
		Assert.Equal(0, hovered());

		// Validate fires onClick on the hovered item, which is why only item 0 needed a listener.
		Input.SetButton("Validate", true);
		Engine.Step();
		Assert.Equal("A", clicked);
	}

	/// <summary>
	/// With looping, one up press from the first state wraps to state 2; without looping the
	/// selection stays on 0.
	/// </summary>
	[Theory]
	[InlineData(true, 2)]
	[InlineData(false, 0)]
	public void StateGroupLoopsOrStopsAtItsEndsAndValidateShowsTheChosenTab(bool loop, int chosen)
	{
		Paused();
		DisplayStateGroup group = Made<DisplayStateGroup>(g => g.loopSelection = loop);
		DisplayStateUser[] tabs = new DisplayStateUser[3];
		for (int i = 0; i < 3; i++)
		{
			// Each lambda needs its own copy, because a for-loop variable is shared across
			// iterations and every closure would otherwise see 3.
			int state = i;
			tabs[i] = Made<DisplayStateUser>(u => { u.displayStateGroup = group; u.displayOnState = state; });
		}
		Engine.Step();

		Input.SetAxis("Vertical", 1f);
		Engine.Step(2);
		Assert.Equal(chosen, group.state);
		Input.SetButton("Validate", true);
		Engine.Step(2);
		// Validate shows only the tab whose displayOnState equals the chosen state, so the middle
		// tab stays hidden in both cases, and book navigation is locked while a tab is shown.
		Assert.Equal(new[] { chosen == 0, false, chosen == 2 }, Array.ConvertAll(tabs, t => t.gameObject.activeSelf));
		Assert.True(KeyboardManager._lockBookNavigation);

		// Back hides every tab and frees the lock.
		Input.SetButton("Back", true);
		Engine.Step(2);
		Assert.All(tabs, t => Assert.False(t.gameObject.activeSelf));
		Assert.False(KeyboardManager._lockBookNavigation);
	}

	[Fact]
	public void SliderGridMovesTheFocusedAudioSlider()
	{
		Paused();
		AudioSettingsListener audio = Made<AudioSettingsListener>(a =>
		{
			a.sliderMusic = Item("Music").AddComponent<UISlider>();
			a.sliderSound = Item("Sound").AddComponent<UISlider>();
		});
		Made<GridSliderKeyboard>(g =>
		{
			g._hoverAlpha = 1f;
			g._notHoverAlpha = 0.5f;
			// List order sets the up/down focus order: music first, sound second.
			g._itemsList = new[] { audio.sliderMusic, audio.sliderSound };
		});

		// Horizontal changes the value of the focused slider: right leaves music at 1, and left
		// lowers it by 0.1 to 0.9.
		Press("Horizontal", 1f);
		Assert.Equal(1f, AudioManager.instance.musicLevel);
		Press("Horizontal", -1f);
		Assert.Equal(0.9f, AudioManager.instance.musicLevel, 4);
		// Down moves focus to sound, so the next left lowers sound to 0.9, music keeps its 0.9,
		// and the music item drops to the 0.5 not-hover alpha.
		Press("Vertical", -1f);
		Press("Horizontal", -1f);
		Assert.Equal(0.9f, AudioManager.instance.soundLevel, 4);
		Assert.Equal(0.9f, AudioManager.instance.musicLevel, 4);
		Assert.Equal(0.5f, Alpha(audio.sliderMusic.gameObject));
	}

	[Fact]
	public void PopupAnsweredWithKeysCancelsTheLowerQualityOfferForGood()
	{
		Host.Boot();
		ConfirmationPopup popup = PausableScene();
		Host.Make<MenuInputManager>("MenuInput");
		Framerate(100f);
		// After Framerate(100f) the popup must be showing; left and then Validate answer it, hide
		// it and leave the game in play.
		Assert.True(popup.gameObject.activeSelf);

		Press("Horizontal", -1f);
		Input.SetButton("Validate", true);
		Engine.Step();
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(GameState.InGame, GameStateManager.Instance.CurrentState);
		// Another 130 steps neither bring the popup back nor change the quality from Good, so the
		// answered offer is not made again.
		Engine.Step(130);
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(QualityManager.Quality.Good, QualityManager.instance.quality);
	}

	[Fact]
	public void OneButtonPopupKeepsItsOnlyButtonHighlightedSoValidateConfirms()
	{
		Paused();
		ConfirmationPopup popup = ConfirmationPopup.instance;
		string answer = null;
		// The final true asks for the one-button form of the popup.
		ConfirmationPopup.AskConfirmation("FIRST", "FIRST", delegate { answer = "ok"; }, delegate { answer = "cancel"; }, true);

		// In a two-button popup a left press would move the highlight; here it must stay on the
		// only button, so Validate still answers "ok".
		Key("Left");
		Validate();
		Assert.Equal("ok", answer);
		Assert.False(popup.gameObject.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void EndScreenFollowsTheGameplayEdges()
	{
		Host.Boot();
		// EndScreen listens to the gameplay InputManager, not MenuInputManager, and no pause is
		// set up.
		Host.Make<InputManager>("InputManager");
		EndScreen end = Made<EndScreen>(e => e._menuList = new[] { Item("Replay"), Item("Next"), Item("Books") });
		string clicked = null;
		end._menuList[0].GetComponent<UIEventListener>().onClick = go => clicked = go.name;
		Engine.Step();

		// A half push down does not move the index; right then takes it from 0 to 2, left brings
		// it back to 0, and Validate clicks Replay at index 0.
		Press("Vertical", -0.5f);
		Assert.Equal(0, end._currentIndex);
		Press("Horizontal", 1f);
		Assert.Equal(2, end._currentIndex);
		Press("Horizontal", -1f);
		Assert.Equal(0, end._currentIndex);
		Input.SetButton("Validate", true);
		Engine.Step();
		Assert.Equal("Replay", clicked);
	}

	[Fact]
	public void KeysScrollTheShelfValidateOpensOnlyTheCentredBookThenTurnItsPagesAndBackClosesIt()
	{
		Paused();
		// Reboot sits in finally, so it runs whether or not an assert fails.
		try
		{
			Host.Make<KeyboardManager>("Keyboard");
			MyDraggablePanel shelf = Shelf();
			Book valley = AddBook(shelf, "VALLEY", 0f, 3);
			// The books sit at x 0 and 500 on the shelf, so gothic is one step to the right of
			// valley.
			Book gothic = AddBook(shelf, "01_GOTHIC", 500f, 3);
			// The pause menu's resume button, shown while no book is open.
			ResumeButton resume = Host.Make<ResumeButton>("Resume", false);
			// The resume button is set to show only while no book is open.
			resume.gameObject.AddComponent<BookStateBehaviour>().type = BookStateBehaviour.Type.ActiveWhenBookClose;
			Activate(shelf.gameObject, resume.gameObject);
			Engine.Step();
			Savegame.Instance.CompleteChapter("VALLEY");

			// Validate straight after the scroll opens nothing because gothic is not centred yet;
			// after 20 played frames it is, and the same key then opens it and hides resume.
			Press("Horizontal", 1f);
			Validate();
			Assert.Null(Book.openedBook);
			Play(20);
			Assert.True(gothic._chapter.IsOnCenter());
			Validate();
			Assert.Same(gothic, Book.openedBook);
			Assert.False(resume.gameObject.activeSelf);

			// Inside an open book, horizontal turns pages instead of scrolling the shelf: right
			// goes to page 2 and left comes back to 1.
			Press("Horizontal", 1f);
			Assert.Equal(2, gothic.currentIndex);
			Press("Horizontal", -1f);
			Assert.Equal(1, gothic.currentIndex);
			// Back is held for a single step and closes the book; 70 played frames later resume
			// shows again, and left once more scrolls the shelf back to valley.
			Input.SetButton("Back", true);
			Engine.Step();
			Input.SetButton("Back", false);
			Assert.Null(Book.openedBook);
			Play(70);
			Assert.True(resume.gameObject.activeSelf);
			Press("Horizontal", -1f);
			Play(20);
			Assert.True(valley._chapter.IsOnCenter());
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Fact]
	public void ValleyMenuMovesWithKeysOnlyOnItsOpenPageAndValidateClicksTheHoveredItem()
	{
		Paused();
		try
		{
			MyDraggablePanel shelf = Shelf();
			Book valley = AddBook(shelf, "VALLEY", 0f, 3);
			GameObject[] items = { Item("Play"), Item("Options"), Item("Credits") };
			var clicked = new System.Collections.Generic.List<string>();
			foreach (GameObject item in items)
				item.GetComponent<UIEventListener>().onClick = go => clicked.Add(go.name);
			GameObject menu = new GameObject("Menu");
			// The menu hangs under the left side of page 1, so it is meant to react only while
			// that page is open.
			menu.transform.parent = valley.pages[1].leftSide.transform;
			menu.AddComponent<ValleyBookGUI>()._mainMenuList = items;
			Activate(shelf.gameObject);
			Engine.Step();
			// A click opens valley, and 70 played frames let the opening run its course.
			valley.SendMessage("OnClick");
			Play(70);

			// The loop holds three Validates, and the first one records Credits after three Downs.
			foreach (string key in new[] { "Down", "Down", "Down", "Validate", "Left", "Validate", "Right", "Up", "Validate", "Up", "Up", "Left" })
				Key(key);
			// After NextPage the menu's page is no longer open, so the last Down and Validate add
			// no click: the list holds just the three from the loop.
			valley.NextPage();
			Play(70);
			Key("Down");
			Key("Validate");
			Assert.Equal(new[] { "Credits", "Play", "Options" }, clicked);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ControlsButtonOpensTheValleyBookAtTheControlsWhoseReturnResumesUntilAPageTurns(bool turn)
	{
		Host.Boot();
		try
		{
			MyDraggablePanel shelf = Shelf();
			Book valley = AddBook(shelf, "VALLEY", 0f, 4);
			Book gothic = AddBook(shelf, "01_GOTHIC", 500f, 3);
			// The return button sits on page 1's right side, with a sprite whose name shows which
			// return it will make.
			ReturnBookButton back = valley.pages[1].returnButton = Child(valley.pages[1].rightSide.gameObject, "Return").AddComponent<ReturnBookButton>();
			back.sprite = back.gameObject.AddComponent<UISprite>();
			BookListCamera camera = new GameObject("GUICamera").AddComponent<BookListCamera>();
			Activate(shelf.gameObject);
			Engine.Step();
			// Gothic is centred first, so the controls button has to bring the shelf back to
			// valley.
			gothic._chapter.PutOnCenter(null, 0f);

			// The click pauses at once and moves the GUI camera to its book-open position; 100
			// played frames later valley is centred and open at page 2, with the return sprite
			// reading "play".
			new GameObject("Controls").AddComponent<ControlChangeButton>().SendMessage("OnClick");
			Assert.Equal(GameState.Pause, GameStateManager.Instance.CurrentState);
			Assert.Equal(camera.positionOnBookOpen, camera.transform.localPosition);
			Play(100);
			Assert.True(valley._chapter.IsOnCenter());
			Assert.Same(valley, Book.openedBook);
			Assert.Equal(new object[] { 2, "play" }, new object[] { valley.currentIndex, back.sprite.spriteName });

			// Without a page turn, return resumes play and leaves the book on page 0; after a turn
			// the game stays paused on page 1. Either way the sprite goes back to "Return".
			if (turn)
			{
				valley.NextPage();
				Play(70);
			}
			back.SendMessage("OnClick");
			Play(150);
			Assert.Equal(turn ? GameState.Pause : GameState.InGame, GameStateManager.Instance.CurrentState);
			Assert.Equal(turn ? 1 : 0, valley.currentIndex);
			Assert.Equal("Return", back.sprite.spriteName);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	/// <summary>
	/// One engine step runs before the pause so the scene's components are live when
	/// GameStateManager pauses.
	/// </summary>
	static void Paused()
	{
		Host.Boot();
		PausableScene();
		Host.Make<MenuInputManager>("MenuInput");
		Engine.Step();
		GameStateManager.Instance.PauseGame();
	}

	// A menu item: hover and click listener, a widget and the receiver of the alpha tweens.
	static GameObject Item(string name)
	{
		GameObject item = new GameObject(name);
		item.AddComponent<UIEventListener>();
		item.AddComponent<UIWidgetAlphaTweenable>();
		Part<UILabel>(item, "Label");
		return item;
	}

	/// <summary>
	/// Reads the first UIWidget found on the item or below it, which is where the hover alpha of an
	/// Item shows.
	/// </summary>
	static float Alpha(GameObject item)
	{
		return item.GetComponentInChildren<UIWidget>().alpha;
	}

	// One press and release of a menu key.
	static void Key(string key)
	{
		// Left and Right map to the horizontal axis and Up and Down to the vertical one; Left and
		// Down push -1, and any other direction pushes +1.
		if (key == "Validate")
			Validate();
		else
			Press(key == "Left" || key == "Right" ? "Horizontal" : "Vertical", key == "Left" || key == "Down" ? -1f : 1f);
	}

	/// <summary>
	/// The release and second step make the next Validate a fresh press instead of a held button.
	/// </summary>
	static void Validate()
	{
		Input.SetButton("Validate", true);
		Engine.Step();
		Input.SetButton("Validate", false);
		Engine.Step();
	}

	// One press and release of a direction.
	static void Press(string axis, float value)
	{
		// Two steps held and two at rest, so the next push on the same axis is seen as a new edge
		// rather than a held key.
		Input.SetAxis(axis, value);
		Engine.Step(2);
		Input.SetAxis(axis, 0f);
		Engine.Step(2);
	}
}
