/*
 * Drives the settings screens, the quality boxes, the resolution menu, platform-specific objects,
 * the frame-rate check, the first-run flow and a broken settings file through a booted game,
 * mostly by sending UI messages such as OnClick and OnDrag and then stepping the engine. Several
 * tests end with Restart, which resets the engine and the cached Settings and boots again, so what
 * they assert afterwards can only come from the saved settings file. Scenes are built from
 * inactive objects whose fields are set first and which are then activated, so their Awake sees
 * the wiring. Screen, input and platform changes are undone in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using Q = QualityManager.Quality;

public class SettingsTests
{
	[Fact]
	public void SettingsScreensChangeTheGameAndTheNextStartRestoresThem()
	{
		Host.Boot();
		// The control-mode button needs an InputManager, and one is made again after Restart.
		Host.Make<InputManager>("InputManager");
		try
		{
			// The screen stays inactive until every field is wired, so its components wake with
			// their references set.
			GameObject screen = Inactive("Settings");
			AudioSettingsListener audio = screen.AddComponent<AudioSettingsListener>();
			audio.sliderMusic = Part<UISlider>(screen, "Music");
			audio.sliderSound = Part<UISlider>(screen, "Sound");
			QualityInterface quality = screen.AddComponent<QualityInterface>();
			quality.fast = Box(screen, "Fast");
			quality.medium = Box(screen, "Medium");
			quality.good = Box(screen, "Good");
			quality.loading = Part<Transform>(screen, "Loading").gameObject;
			LanguageInterface language = screen.AddComponent<LanguageInterface>();
			GameObject languages = Part<Transform>(screen, "Languages").gameObject;
			language.french = Box(languages, "Fr");
			language.english = Box(languages, "En");
			language.german = Box(languages, "De");
			language.italian = Box(languages, "It");
			language.spanish = Box(languages, "Es");
			UICheckbox buttons = Part<UICheckbox>(screen, "ButtonsControl");
			buttons.enabled = false;
			// A click on this box is what Kept later finds as the Buttons mode on
			// InputManager.Instance.
			buttons.gameObject.AddComponent<ControlModeButton>().inputMode = InputManager.InputMode.Buttons;
			FullScreenScript fullScreen = Part<FullScreenScript>(screen, "FullScreen");
			UIResolution size = Part<UIResolution>(screen, "Size");
			UIRoot root = Part<UIRoot>(screen, "Root");
			root.gameObject.AddComponent<UIRootResolutionListener>();
			ButtonSound mute = Part<ButtonSound>(screen, "Mute");
			mute.sprite = Part<UISprite>(mute.gameObject, "Icon");
			// These two are made here, and again after Restart, so that each run of Kept reads
			// objects that woke with the current settings.
			GameObject mediumOnly = MediumOnly();
			UILabel title = Title();
			screen.SetActive(true);
			// With no click yet, the defaults show: Good quality, so the Medium-only object is
			// hidden.
			Engine.Step(2);
			Assert.False(mediumOnly.activeSelf);
			Assert.True(quality.good.isChecked);

			// These drags leave music at 0.5 and sound at 0.25, the user gains Kept reads on the
			// two mixer buses.
			audio.sliderMusic.SendMessage("OnDrag", new Vector2(-50f, 0f));
			audio.sliderSound.SendMessage("OnDrag", new Vector2(-75f, 0f));
			audio.sliderSound.SendMessage("OnPress", false);
			// A quality change shows the loading object and finishes on wall-clock time, so
			// StepUntil waits both for the object to hide and for the manager to read Medium.
			quality.medium.SendMessage("OnClick");
			StepUntil(() => !quality.loading.activeSelf && QualityManager.instance.quality == Q.Medium);
			language.french.SendMessage("OnClick");
			buttons.SendMessage("OnClick");
			fullScreen.SendMessage("OnClick");
			Engine.Step();
			// The root scale is 2 divided by the screen height: 2/1080 in full screen here, and
			// 2/900 once the window is set to 1600x900 below.
			Assert.Equal(2f / 1080f, root.transform.localScale.y, 6);
			// Back to a window, then a size picked there.
			fullScreen.SendMessage("OnClick");
			Engine.Step();
			// The resolution is set before the click, so the click applies 1600x900 in a window.
			size.resolution = new Resolution { width = 1600, height = 900 };
			size.SendMessage("OnClick");
			Engine.Step();
			Assert.Equal(2f / 900f, root.transform.localScale.y, 6);
			// The first click mutes, changing the icon sprite and cutting the menu music bus to 0;
			// the second click turns sound back on.
			mute.SendMessage("OnClick");
			Assert.Equal("son-1", mute.sprite.spriteName);
			Assert.Equal(0f, AG_AudioEngineSingleton.GetInstance().getMixer().GetBus("music_menu_bus").cut_gain);
			mute.SendMessage("OnClick");

			// Kept runs once on the live state and once after Restart; the window is set to
			// 1280x720 in between, so a width of 1600 afterwards can only come from the saved
			// settings.
			Kept();
			Screen.SetResolution(1280, 720, false);
			Restart();
			Host.Make<InputManager>("InputManager");
			mediumOnly = MediumOnly();
			title = Title();
			Engine.Step(2);
			Kept();
			Assert.Empty(Engine.exceptions);

			// Checks every change made above: the slider gains, Medium quality through the
			// Medium-only object, French through the localized title, the Buttons control mode and
			// a 1600-wide window.
			void Kept()
			{
				AG_Mixer mixer = AG_AudioEngineSingleton.GetInstance().getMixer();
				Assert.Equal(0.5f, mixer.GetBus("music_menu_bus").user_target_gain, 5);
				Assert.Equal(0.25f, mixer.GetBus("vehicle_bus").user_target_gain, 5);
				Assert.True(mediumOnly.activeSelf);
				Assert.Equal("Reprendre", title.text);
				Assert.Equal(InputManager.InputMode.Buttons, InputManager.Instance.CurrentMode);
				Assert.True(!Screen.fullScreen && Screen.width == 1600);
			}
		}
		finally
		{
			// Puts the window back at 1280x720 for later tests, even when an assertion fails.
			Screen.SetResolution(1280, 720, false);
		}
	}

	[Fact]
	public void QualityBoxesStartOnTheCurrentQualityAndAClickMovesBoth()
	{
		Host.Boot();
		// Medium is set before the boxes wake, so their first state must come from the manager.
		QualityManager.instance.quality = Q.Medium;
		GameObject group = Inactive("QualityBoxes");
		MyCheckbox[] boxes = new MyCheckbox[3];
		for (int i = 0; i < 3; i++)
		{
			boxes[i] = Part<MyCheckbox>(group, "Box" + i);
			// Box i stands for (Q)i; the first assertion, with only the middle box on at Medium,
			// shows index 1 is Medium, and the click on box 2 gives Good.
			boxes[i].quality = (Q)i;
			boxes[i].radioButtonRoot = group.transform;
			boxes[i].checkSprite = Part<UISprite>(boxes[i].gameObject, "Check");
		}
		GameObject mediumOnly = MediumOnly();
		group.SetActive(true);
		// Reads each box as isChecked:alpha of its check sprite, e.g. "False:0 True:1 False:0"
		// when only the middle box is on.
		Func<string> shown = () => string.Join(" ", Array.ConvertAll(boxes, b => b.isChecked + ":" + b.checkSprite.alpha));
		Engine.Step(30);
		Assert.Equal("False:0 True:1 False:0", shown());

		// A click on the Good box checks it, clears the Medium box through the shared radio root,
		// sets the manager to Good and so hides the Medium-only object.
		boxes[2].SendMessage("OnClick");
		Engine.Step(30);
		Assert.Equal("False:0 False:0 True:1", shown());
		Assert.Equal(Q.Good, QualityManager.instance.quality);
		Assert.False(mediumOnly.activeSelf);
	}

	[Fact]
	public void ResolutionMenuWithFewerItemsThanSizesOffersTheFirstOnesAndKeysStopAtItsLastItem()
	{
		Host.Boot();
		// PauseGame below renders from the main camera this adds.
		PausableScene();
		Host.Make<MenuInputManager>("MenuInput");
		try
		{
			GameObject menu = Inactive("Resolutions");
			ResolutionManager manager = menu.AddComponent<ResolutionManager>();
			// Three items, fewer than the sizes on offer; each gets a label the manager writes its
			// size into and an event listener.
			manager._items = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				UIResolution size = Part<UIResolution>(menu, "Size" + i);
				Part<UILabel>(size.gameObject, "Label");
				size.gameObject.AddComponent<UIEventListener>();
				manager._items[i] = size.gameObject;
			}
			menu.SetActive(true);
			Engine.Step();
			GameStateManager.Instance.PauseGame();
			// The third item shows the third size, so the items take the first sizes in order.
			Assert.Equal("1366 x 768", manager._items[2].GetComponentInChildren<UILabel>().text);

			// Each down press is released before the next, so each counts as one move; three moves
			// from the first item would pass the end, but the focus stops on the last item.
			for (int i = 0; i < 3; i++)
			{
				Input.SetAxis("Vertical", -1f);
				Engine.Step(2);
				Input.SetAxis("Vertical", 0f);
				Engine.Step(2);
			}
			// The focused item is at alpha 1 and the others at 0.55.
			Assert.Equal(new[] { 0.55f, 0.55f, 1f }, Array.ConvertAll(manager._items, item => item.GetComponentInChildren<UIWidget>().alpha));
			// Validate applies the focused size, 1366 wide.
			Input.SetButton("Validate", true);
			Engine.Step();
			Assert.Equal(1366, Screen.width);
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			// The held button and the changed size are undone for later tests.
			Input.SetButton("Validate", false);
			Screen.SetResolution(1280, 720, false);
		}
	}

	[Theory]
	[InlineData(RuntimePlatform.IPhonePlayer, PlatformDependantActiveState.Platform.iOS)]
	[InlineData(RuntimePlatform.Android, PlatformDependantActiveState.Platform.Android)]
	public void PlatformObjectsShowOnTheMobileDeviceTheyAreMadeFor(RuntimePlatform device, PlatformDependantActiveState.Platform made)
	{
		Host.Fresh();
		// The platform is set before the group wakes, because each object's state is settled on
		// activation, with no step between.
		Application.platform = device;
		try
		{
			GameObject group = Inactive("Platforms");
			PlatformDependantActiveState mobile = Part<PlatformDependantActiveState>(group, "Mobile");
			mobile.availableOnPlatforms = new[] { made };
			PlatformDependantActiveState pc = Part<PlatformDependantActiveState>(group, "PC");
			pc.availableOnPlatforms = new[] { PlatformDependantActiveState.Platform.PC };
			group.SetActive(true);
			// Only the object listing the current device stays active; the PC one is hidden.
			Assert.Equal(new[] { true, false }, new[] { mobile.gameObject.activeSelf, pc.gameObject.activeSelf });
		}
		finally { Application.platform = RuntimePlatform.WindowsPlayer; }
	}

	[Theory]
	[InlineData(Q.Good, 100f, Q.Medium)]
	[InlineData(Q.Medium, 100f, Q.Fast)]
	[InlineData(Q.Fast, 100f, Q.Fast)]
	[InlineData(Q.Good, 50f, Q.Good)]
	public void ALowFrameRateOffersTheNextLowerQuality(Q start, float threshold, Q expected)
	{
		Host.Boot();
		// The popup exists before the check runs, so a quality offer has somewhere to show.
		ConfirmationPopup popup = PausableScene();
		QualityManager.instance.quality = start;
		// With threshold 100 the check offers one step lower: Good to Medium, Medium to Fast; Fast
		// has nothing lower, and threshold 50 is not crossed, so those two cases show nothing.
		Framerate(threshold);

		// The popup opens only when a lower quality is offered and keeps the game paused while
		// open; OK applies it and returns to InGame.
		Assert.Equal(start != expected, popup.gameObject.activeSelf);
		if (popup.gameObject.activeSelf)
		{
			Assert.Equal(GameState.Pause, GameStateManager.Instance.CurrentState);
			popup.ok.SendMessage("OnClick");
		}
		Assert.Equal(expected, QualityManager.instance.quality);
		Assert.Equal(GameState.InGame, GameStateManager.Instance.CurrentState);
	}

	[Fact]
	public void FirstRunAsksQualityAndControlsOnceThenTheFirstChapterLoads()
	{
		Host.Boot();
		Engine.Step();
		// With nothing queued, the loader plays its first-run panel before going to the first
		// chapter.
		LevelLoader loader = FirstTimeLoader();
		Engine.Step();
		ConfirmationPopup popup = loader._firstTime.GetComponentInChildren<FirstTimeSettings>()._popup;
		FirstTimeControl control = loader._firstTime.GetComponentInChildren<FirstTimeControl>();
		UIPanelAlpha panel = control.GetComponent<UIPanelAlpha>();
		Assert.True(popup.gameObject.activeSelf);

		// Confirming quality fades the control panel in over 70 steps, and the chapter waits for
		// it.
		popup.okCenter.SendMessage("OnClick");
		Engine.Step(70);
		Assert.Equal(1f, panel.alpha);
		Assert.NotEqual("Valley", Application.loadedLevelName);

		// Continue fades the panel out, and then the first chapter, Valley, loads.
		control._continueButton.SendMessage("OnClick");
		Engine.Step(70);
		Assert.Equal(0f, panel.alpha);
		StepUntil(() => Application.loadedLevelName == "Valley");
		Assert.Equal("Valley", Application.loadedLevelName);

		// On the next start the saved settings show that the first run is done, so the popup stays
		// closed, the panel stays hidden and Valley loads directly.
		Restart();
		Engine.Step();
		loader = FirstTimeLoader();
		Engine.Step();
		Assert.False(loader._firstTime.GetComponentInChildren<FirstTimeSettings>()._popup.gameObject.activeSelf);
		Assert.Equal(0f, loader._firstTime.GetComponentInChildren<UIPanelAlpha>().alpha);
		StepUntil(() => Application.loadedLevelName == "Valley");
		Assert.Equal("Valley", Application.loadedLevelName);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AnUnreadableSettingsFileGivesTheDefaults()
	{
		Host.Boot();
		// Fast is set first so that Good after the restart can only come from the defaults.
		QualityManager.instance.quality = Q.Fast;
		// A settings file cut off in the middle of its XML.
		File.WriteAllText(SerializationUtils.GetSaveDirectory() + Settings.SETTINGS_FILE, "<Settings><quality>Fa");
		Restart();

		Assert.Equal(Q.Good, QualityManager.instance.quality);
		Assert.Equal(LanguageManager.Language.English, LanguageManager.instance.language);
		// FirstSettings is true again, so the first-run questions come back.
		Assert.True(Settings.instance.FirstSettings);
		Assert.Empty(Engine.exceptions);
	}

	internal static QualityFramerate Framerate(float threshold)
	{
		// A check every second with the given threshold, followed by 62 steps, enough for its
		// first check to act.
		QualityFramerate framerate = Made<QualityFramerate>(f => { f._framerateThreshold = threshold; f._checkFrequency = 1f; });
		Engine.Step(62);
		return framerate;
	}

	// A component on a new object, given its inspector values before it wakes.
	internal static T Made<T>(Action<T> set) where T : Component
	{
		// Made inactive so that Awake waits until set has filled in the fields.
		T component = Host.Make<T>(typeof(T).Name, false);
		set(component);
		component.gameObject.SetActive(true);
		return component;
	}

	// A new start of the program on the same data folder: only the files of the last run are left.
	internal static void Restart()
	{
		Engine.Reset();
		// Settings keeps its instance in a private static field; clearing it makes the next boot
		// build Settings anew from the file instead of reusing the last run's.
		typeof(Settings).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Program.BootScene();
	}

	// QualityInterface waits on the wall clock.
	static void StepUntil(Func<bool> done)
	{
		// At most 200 rounds of a 10 ms sleep and one step, about two seconds; it returns quietly
		// on timeout and leaves any failure to the assertions that follow.
		for (int i = 0; i < 200 && !done(); i++)
		{
			Thread.Sleep(10);
			Engine.Step();
		}
	}

	static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	// The component on a new child of parent, or on parent itself when no name is given.
	internal static T Part<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = parent;
		if (name != null)
		{
			go = new GameObject(name);
			go.transform.parent = parent.transform;
		}
		// For Transform this always finds the child's own Transform, so Part<Transform> just makes
		// a named child.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static UICheckbox Box(GameObject group, string name)
	{
		UICheckbox box = Part<UICheckbox>(group, name);
		// Boxes sharing one radioButtonRoot form a radio group: checking one clears the others.
		box.radioButtonRoot = group.transform;
		return box;
	}

	static GameObject MediumOnly()
	{
		// One quality setting listing only Medium, with no components to switch; the tests find
		// the object active at Medium and hidden at Good.
		QualityAdapter.QualityValues values = new QualityAdapter.QualityValues { _qualities = new List<Q> { Q.Medium } };
		values._enableComponents = values._disableComponents = new MonoBehaviour[0];
		return Made<QualityAdapter>(a => a._settings = new List<QualityAdapter.QualityValues> { values }).gameObject;
	}

	static UILabel Title()
	{
		// A label localized under the key Resume, which Kept reads in French after the language
		// click.
		return Made<UILabel>(l => l.gameObject.AddComponent<UILocalize>().key = "Resume");
	}

	// The main camera the pause renders from, and the confirmation popup.
	internal static ConfirmationPopup PausableScene()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return Popup();
	}

	/// <summary>
	/// Builds the confirmation popup with localized title and content and three buttons, then
	/// activates it; both PausableScene and the first-run loader use it.
	/// </summary>
	static ConfirmationPopup Popup()
	{
		GameObject go = Inactive("Popup");
		ConfirmationPopup popup = go.AddComponent<ConfirmationPopup>();
		popup.title = Part<UILabel>(go, "Title");
		popup.title.gameObject.AddComponent<UILocalize>();
		popup.content = Part<UILabel>(go, "Content");
		popup.content.gameObject.AddComponent<UILocalize>();
		popup.ok = Part<EventRaiserButton>(go, "Ok");
		popup.okCenter = Part<EventRaiserButton>(go, "OkCenter");
		popup.cancel = Part<EventRaiserButton>(go, "Cancel");
		go.SetActive(true);
		return popup;
	}

	// The boot's loading screen, nothing queued yet, with its first-run panel: the quality popup
	// and the control choice.
	static LevelLoader FirstTimeLoader()
	{
		// The queued level is static and private, so it is emptied by reflection and the loader
		// starts with nothing queued.
		typeof(LevelLoader).GetField("_levelToLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
		LevelLoader loader = Host.Make<LevelLoader>("Loader", false);
		loader._firstTime = Part<Transform>(loader.gameObject, "FirstTime").gameObject;
		loader._firstTime.AddComponent<FirstTimeSettings>()._popup = Popup();
		FirstTimeControl control = Part<FirstTimeControl>(loader._firstTime, "Controls");
		control.gameObject.AddComponent<UIPanelAlpha>().alpha = 0f;
		Part<UISprite>(control.gameObject, "Panel");
		control._continueButton = Part<UIEventListener>(control.gameObject, "Continue");
		loader.gameObject.SetActive(true);
		return loader;
	}
}
