/*
 * Tests of the pause flow: pausing and resuming from HUD buttons, the delayed pause of the valley,
 * refusing a pause during a cinematic, the various unpause buttons, HUD pieces that follow
 * triggers, and the confirmation popup. Level boots a chapter and builds the camera, the book, the
 * HUD and the pause menu through PauseScene. PauseScene creates roots inactive so that fields are
 * set before Awake. Many tests finish by asserting that Engine.exceptions is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PauseTests
{
	/// <summary>
	/// Level sets these for each test; xUnit makes a new instance per test, so they never carry
	/// over between tests.
	/// </summary>
	PauseButton _pause;
	ResumeButton _resume;
	GameObject _hud, _menu, _fog;
	UpdateTextureToRender _snapshot;
	Book _book;

	// Boots, plays the chapter's first level and builds what its pause needs: the main camera, the
	// chapter's book on the shelf, the HUD with the pause button (shown while playing) and the pause
	// menu with the resume button (shown while paused).
	void Level(string chapter)
	{
		Host.Boot();
		Host.Play(chapter);
		PauseScene.MainCamera();
		_book = PauseScene.Book(chapter, 2);
		// The book's render texture is where the pause snapshot is expected to appear.
		_snapshot = _book._chapter.renderTexture;
		_hud = PauseScene.Root("HUD");
		_hud.AddComponent<GameStateBehaviour>().type = GameStateBehaviour.Type.ActiveWhenGameUnPaused;
		_pause = PauseScene.Child<PauseButton>(_hud, "PauseButton");
		_pause.sprite = _pause.gameObject.AddComponent<UISprite>();
		_pause.anchor = _pause.gameObject.AddComponent<UIAnchor>();
		_pause.BGFog = _fog = new GameObject("Fog");
		_menu = PauseScene.Root("PauseMenu");
		_menu.AddComponent<GameStateBehaviour>().type = GameStateBehaviour.Type.ActiveWhenGamePaused;
		_resume = PauseScene.Child<ResumeButton>(_menu, "Resume");
		// HUD and menu are enabled only after every field is set, and 70 steps run before any test
		// acts.
		_hud.SetActive(true);
		_menu.SetActive(true);
		Engine.Step(70);
	}

	[Fact]
	public void HudButtonPausesWithSnapshotAndResumeButtonResumes()
	{
		Level("00_ORIGINS");
		Transform onPause = new GameObject("OnPause").AddComponent<TranslateOnPause>().transform;
		Camera.main.transform.position = new Vector3(5, 6, -10);

		// Two rounds check that a pause still works after a resume.
		for (int round = 0; round < 2; round++)
		{
			_pause.SendMessage("OnClick");
			Engine.Step(1);
			Assert.Equal(GameState.Pause, GameStateManager.Instance.CurrentState);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal("resume", _pause.sprite.spriteName);
			Assert.False(_hud.activeSelf);
			Assert.True(_menu.activeSelf && _fog.activeSelf);
			// Pausing shows GameStateManager's TextureRender on the book's snapshot and leaves the
			// main camera with no target texture.
			Assert.Same(GameStateManager.Instance.TextureRender, _snapshot.GetComponent<UITexture>().mainTexture);
			Assert.Null(Camera.main.targetTexture);
			// The TranslateOnPause object has moved to the camera's position, and the menu bus's
			// fx gain is 0 while paused and 1 again after resuming.
			Assert.Equal(Camera.main.transform.position, onPause.position);
			Assert.Equal(0f, MenuBus().fx_target_gain);

			_resume.SendMessage("OnClick");
			Engine.Step(1);
			Assert.Equal(GameState.InGame, GameStateManager.Instance.CurrentState);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal("pause", _pause.sprite.spriteName);
			Assert.True(_hud.activeSelf);
			Assert.False(_menu.activeSelf || _fog.activeSelf);
			Assert.Equal(1f, MenuBus().fx_target_gain);
		}
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void InTheValleyThePauseWaitsForItsFadeAndIgnoresClicksMeanwhile()
	{
		Level("VALLEY");
		// In VALLEY the first click only starts a fade, so the state is still InGame after one
		// step.
		_pause.SendMessage("OnClick");
		Engine.Step(1);
		Assert.True(FadeUtils.instance.isFading);
		Assert.Equal(GameState.InGame, GameStateManager.Instance.CurrentState);

		// A second click sent during the fade must not undo or repeat the pause: after 40 steps
		// the game is paused and the fade sits at full alpha.
		_pause.SendMessage("OnClick");
		Engine.Step(40);
		Assert.Equal(GameState.Pause, GameStateManager.Instance.CurrentState);
		Assert.Equal(1f, FadeUtils.instance.alpha);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PausesOnlyFromPlayNeverDuringACinematicOrTwice()
	{
		Level("00_ORIGINS");
		GameObject hint = PauseScene.Root("Hint");
		hint.AddComponent<GameStateBehaviour>().disableOnCinematic = true;
		GameObject pauseOnly = PauseScene.Root("PauseButtonOnly");
		pauseOnly.AddComponent<GameStateBehaviour>().onlyOnPauseButton = true;
		hint.SetActive(true);
		pauseOnly.SetActive(true);
		GameStateManager game = GameStateManager.Instance;

		// A pause asked during a cinematic changes nothing: the state stays InGameCinematic, time
		// keeps running and the hint marked disableOnCinematic stays off.
		game.BeginCinematic();
		game.PauseGame();
		Assert.Equal(GameState.InGameCinematic, game.CurrentState);
		Assert.False(hint.activeSelf || _menu.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		game.EndCinematic();
		Assert.Equal(GameState.InGame, game.CurrentState);
		Assert.True(hint.activeSelf);

		// The object marked onlyOnPauseButton stays hidden although the second call names
		// PauseButton, since the game was already paused through AccessChapter.
		game.PauseGame(PauseAccessType.AccessChapter);
		game.PauseGame(PauseAccessType.PauseButton);
		Assert.Equal(GameState.Pause, game.CurrentState);
		Assert.True(_menu.activeSelf);
		Assert.False(pauseOnly.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData("Resume")]
	[InlineData("Unpause")]
	[InlineData("Restart")]
	public void EachUnpauseButtonGivesBackPlayAndTheTimeScale(string button)
	{
		Level("00_ORIGINS");
		// Resume is the default; Unpause needs a GUI camera set; Restart is made plain.
		Component go = _resume;
		if (button == "Unpause")
		{
			UnpauseButton unpause = PauseScene.Child<UnpauseButton>(_menu, "Unpause");
			unpause.guiCamera3D = new GameObject("GUICamera").AddComponent<BookListCamera>();
			go = unpause;
		}
		else if (button == "Restart")
		{
			go = PauseScene.Child<RestartButton>(_menu, "Restart");
		}
		int kills = 0;
		// The listener list is static and would outlive this test, so the counter is removed in
		// finally.
		KillingZone.KillingRequest kill = delegate { kills++; };
		KillingZone.killingRequestListeners += kill;
		try
		{
			_pause.SendMessage("OnClick");
			Engine.Step(1);
			go.SendMessage("OnClick");
			Engine.Step(1);
			// One step after the click, only Unpause is still paused; 40 steps later every variant
			// is back in play.
			Assert.Equal(button == "Unpause", GameStateManager.Instance.CurrentState == GameState.Pause);
			Engine.Step(40);
		}
		finally
		{
			KillingZone.killingRequestListeners -= kill;
		}
		Assert.Equal(GameState.InGame, GameStateManager.Instance.CurrentState);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("pause", _pause.sprite.spriteName);
		// Only Restart raises a kill request.
		Assert.Equal(button == "Restart" ? 1 : 0, kills);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void HudButtonsFollowTheirTriggersAndThePause()
	{
		Level("00_ORIGINS");
		GameObject managers = PauseScene.Root("HUDManager");
		HUDManager hud = managers.AddComponent<HUDManager>();
		hud._pauseButton = _pause.gameObject;
		hud._controlButton = new GameObject("ControlButton");
		GameObject ui = PauseScene.Root("Interface");
		ui.AddComponent<InterfaceDisableOnShortcuts>();
		TriggerablePauseButton hide = PauseScene.Root("Hide").AddComponent<TriggerablePauseButton>();
		// Hide-on-trigger with revertAfter hides the pause button on enter and brings it back on
		// exit.
		hide.type = TriggerablePauseButton.Type.HideOnTrigger;
		hide.revertAfter = true;
		hide.triggers = new TriggerTR[] { Trigger() };
		SwitchPauseButton toControl = PauseScene.Root("Switch").AddComponent<SwitchPauseButton>();
		toControl.triggers = new TriggerTR[] { Trigger() };
		foreach (Component c in new Component[] { hud, ui.transform, hide, toControl })
		{
			c.gameObject.SetActive(true);
		}
		Collider vehicle = new GameObject("Vehicle").AddComponent<BoxCollider>();
		Engine.Step(1);

		hide.triggers[0].SendMessage("OnTriggerEnter", vehicle);
		Assert.False(_pause.gameObject.activeSelf);
		hide.triggers[0].SendMessage("OnTriggerExit", vehicle);
		Assert.True(_pause.gameObject.activeSelf);

		// The switch trigger shows the control button in place of the pause button.
		toControl.triggers[0].SendMessage("OnTriggerEnter", vehicle);
		Assert.True(hud._controlButton.activeSelf);
		Assert.False(_pause.gameObject.activeSelf);

		// A ChangeControl pause hides the control button and the interface and shows the pause
		// button again; after unpausing, the interface stays hidden until a book opens and closes.
		GameStateManager.Instance.PauseGame(PauseAccessType.ChangeControl);
		Assert.False(hud._controlButton.activeSelf || ui.activeSelf);
		Assert.True(_pause.gameObject.activeSelf);
		GameStateManager.Instance.UnPauseGame();
		Assert.False(ui.activeSelf);
		_book.Open();
		Engine.Step(70);
		_book.Close();
		Engine.Step(70);
		Assert.True(ui.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void InterfaceDestroyedWhileAPauseHidesItIsLeftAloneWhenABookCloses()
	{
		Level("00_ORIGINS");
		GameObject ui = PauseScene.Root("Interface");
		ui.AddComponent<InterfaceDisableOnShortcuts>();
		ui.SetActive(true);
		GameStateManager.Instance.PauseGame(PauseAccessType.ChangeControl);
		Assert.False(ui.activeSelf);
		// Once the interface is destroyed, opening and closing the book later must not throw.
		Object.Destroy(ui);
		Engine.Step(1);

		_book.Open();
		Engine.Step(70);
		_book.Close();
		Engine.Step(70);
		Assert.False(ui.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	static AGp_Bus MenuBus()
	{
		// Reads the "menu_bus" bus from the audio mixer singleton; tests check its fx_target_gain.
		return AG_AudioEngineSingleton.GetInstance().mixer.GetBus("menu_bus");
	}

	static TriggerTR Trigger()
	{
		GameObject go = PauseScene.Root("Trigger");
		go.AddComponent<BoxCollider>();
		// A box collider with TriggerEnterExit, enabled so tests can send it enter and exit
		// messages.
		TriggerTR trigger = go.AddComponent<TriggerEnterExit>();
		go.SetActive(true);
		return trigger;
	}

	static ConfirmationPopup Popup()
	{
		GameObject go = PauseScene.Root("Popup");
		ConfirmationPopup popup = go.AddComponent<ConfirmationPopup>();
		popup.title = PauseScene.Child<UILabel>(go, "Title");
		popup.content = PauseScene.Child<UILabel>(go, "Content");
		popup.title.gameObject.AddComponent<UILocalize>();
		popup.content.gameObject.AddComponent<UILocalize>();
		// OK and Cancel serve the two-button form, and OKCenter serves the one-button form.
		popup.ok = PauseScene.Child<EventRaiserButton>(go, "OK");
		popup.okCenter = PauseScene.Child<EventRaiserButton>(go, "OKCenter");
		popup.cancel = PauseScene.Child<EventRaiserButton>(go, "Cancel");
		go.SetActive(true);
		return popup;
	}

	[Fact]
	public void QuitAsksConfirmationAndQuitsOnlyOnOk()
	{
		Host.Boot();
		ConfirmationPopup popup = Popup();
		QuitButton quit = Host.Make<QuitButton>("Quit");

		// The first click shows the popup titled "Quit the game?"; Cancel hides it without
		// quitting, and the second time OK requests quit with no step in between.
		quit.SendMessage("OnClick");
		Engine.Step(1);
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("Quit the game?", popup.title.text);
		popup.cancel.SendMessage("OnClick");
		Engine.Step(1);
		Assert.False(popup.gameObject.activeSelf || Engine.quitRequested);

		quit.SendMessage("OnClick");
		popup.ok.SendMessage("OnClick");
		Assert.True(Engine.quitRequested);
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PopupAnswersEachQuestionOnceWithOneOrTwoButtons(bool oneButton)
	{
		Host.Boot();
		ConfirmationPopup popup = Popup();
		List<string> answers = new List<string>();
		ConfirmationPopup.AskConfirmation("FIRST", "FIRST", delegate { answers.Add("first ok"); }, delegate { answers.Add("first cancel"); }, oneButton);
		// A question asked while one is open returns AlreadyInUse and is dropped, so only the
		// first question's callbacks can run.
		Assert.Equal(ConfirmationPopup.Response.AlreadyInUse, ConfirmationPopup.AskConfirmation("NEXT", "NEXT", null));
		Assert.Equal(oneButton, popup.okCenter.gameObject.activeSelf);
		Assert.Equal(!oneButton, popup.ok.gameObject.activeSelf && popup.cancel.gameObject.activeSelf);
		(oneButton ? popup.okCenter : popup.ok).SendMessage("OnClick");

		// A new question is accepted once the first is answered, and its Cancel records only
		// "second cancel".
		ConfirmationPopup.AskConfirmation("SECOND", "SECOND", delegate { answers.Add("second ok"); }, delegate { answers.Add("second cancel"); });
		popup.cancel.SendMessage("OnClick");
		Assert.Equal(new[] { "first ok", "second cancel" }, answers);
		Assert.False(popup.gameObject.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PopupAskedWhileItsMenuIsHiddenRefusesThatQuestionOnlyAndAnswersTheNext()
	{
		Host.Boot();
		GameObject menu = new GameObject("Menu");
		ConfirmationPopup popup = Popup();
		popup.transform.parent = menu.transform;
		menu.SetActive(false);
		List<string> answers = new List<string>();
		// A question asked while the parent menu is inactive returns InactiveInHierarchy and is
		// not shown later when the menu comes back.
		Assert.Equal(ConfirmationPopup.Response.InactiveInHierarchy, ConfirmationPopup.AskConfirmation("FIRST", "FIRST", delegate { answers.Add("first ok"); }));

		menu.SetActive(true);
		Assert.False(popup.gameObject.activeSelf);
		// The next question is accepted, and OK runs only its own callback.
		Assert.Equal(ConfirmationPopup.Response.Done, ConfirmationPopup.AskConfirmation("SECOND", "SECOND", delegate { answers.Add("second ok"); }));
		popup.ok.SendMessage("OnClick");
		Assert.Equal(new[] { "second ok" }, answers);
		Assert.Empty(Engine.exceptions);
	}
}

// What the scenes of these tests hold, built inactive so that inspector values are set before Awake.
static class PauseScene
{
	internal static GameObject Root(string name)
	{
		// Created inactive, so components added to it do not wake until the caller enables it.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	internal static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		// A child takes the active state of its parent, so under an inactive root it stays asleep
		// too.
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	internal static Camera MainCamera()
	{
		GameObject go = new GameObject("Main Camera");
		// The MainCamera tag is what lets Camera.main find this object.
		go.tag = "MainCamera";
		go.AddComponent<CameraDirector>();
		return go.GetComponent<Camera>();
	}

	// A chapter's book on the shelf: the shelf panel, the book's setting (cover, pause snapshot,
	// medallion, inside atlas) and its pages of two sides each.
	internal static Book Book(string chapter, int pages)
	{
		// The shelf is created inactive, and all of its tree is set up before it is enabled at the
		// end.
		GameObject shelf = Root("Shelf");
		UIDraggablePanel panel = shelf.AddComponent<UIDraggablePanel>();
		shelf.AddComponent<MyDraggablePanel>().centerer = Child<UICenterOnChild>(shelf, "Grid");
		// GetChild(0) is the Grid made just above, so the book setting sits under the centerer's
		// grid.
		BookSetting setting = Child<BookSetting>(shelf.transform.GetChild(0).gameObject, chapter);
		setting.chapter = setting.atlasInsidePath = chapter;
		setting.panel = panel;
		setting.cover = Child<UIWidgetAlphaTweenable>(setting.gameObject, "Cover");
		setting.coverSprite = setting.cover.gameObject.AddComponent<UISprite>();
		setting.renderTexture = Child<UpdateTextureToRender>(setting.gameObject, "Snapshot");
		setting.renderTexture.gameObject.AddComponent<UITexture>();
		setting.medallion = Child<UISprite>(setting.gameObject, "Medallion");
		setting.title = Child<UISprite>(setting.gameObject, "Title");
		setting.atlasInside = Child<UIAtlas>(setting.gameObject, "Atlas");
		setting.atlasInside.spriteMaterial = new Material((Shader)null);
		Book book = setting.book = Child<Book>(setting.gameObject, "Book");
		book._chapter = setting;
		book.bookWidth = 200;
		book.pages = new List<Page>();
		// Each page gets a left and a right side and joins the book's list in order, so pages[1]
		// is the second page.
		for (int i = 0; i < pages; i++)
		{
			Page page = Child<Page>(book.gameObject, "Page" + i);
			page.book = book;
			page.leftSide = Side(page, "Left");
			page.rightSide = Side(page, "Right");
			book.pages.Add(page);
		}
		shelf.SetActive(true);
		return book;
	}

	static PageSide Side(Page page, string name)
	{
		// Both widget lists start empty rather than null.
		PageSide side = Child<PageSide>(page.gameObject, name);
		side.page = page;
		side.widgetsOnBottomFromBottomToTop = new List<UIWidget>();
		side.widgetsOnTopFromBottomToTop = new List<UIWidget>();
		return side;
	}
}
