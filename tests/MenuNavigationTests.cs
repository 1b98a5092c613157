using System;
using UnityEngine;
using Xunit;
using static SettingsTests;

public class MenuNavigationTests
{
	[Fact]
	public void EscapePausesKeysMoveThePauseMenuAndValidateResumes()
	{
		Host.Boot();
		PausableScene();
		Host.Make<MenuInputManager>("MenuInput");
		Host.Make<KeyboardManager>("Keyboard");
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
		ActivableOnOrientation portrait = Made<ActivableOnOrientation>(a => a.activeOnOrientation = MenuInputManager.Orientation.Portrait);
		ActivableOnOrientation landscape = Made<ActivableOnOrientation>(a => a.rotateWithDevice = true);
		Input.SetDeviceOrientation(DeviceOrientation.Portrait);
		Engine.Step();
		Assert.Equal(0.7f, Alpha(menu._resumeButton), 4);

		Input.SetButton("Escape", true);
		Engine.Step(2);
		Assert.Equal(GameState.Pause, GameStateManager.Instance.CurrentState);
		Assert.Equal(MenuInputManager.Orientation.Landscape, MenuInputManager.Instance.orientation);
		Assert.False(portrait.gameObject.activeSelf);
		Assert.Equal(180f, landscape.transform.localRotation.eulerAngles.z, 3);

		Input.SetAxis("Vertical", 1f);
		Engine.Step(20);
		Assert.Equal(1f, Alpha(menu._resumeButton), 4);
		Assert.True(KeyboardManager._lockBookNavigation);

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
			g._itemsList = new[] { Item("A"), Item("B"), Item("C") };
		});
		string clicked = null;
		grid._itemsList[0].GetComponent<UIEventListener>().onClick = go => clicked = go.name;
		Func<int> hovered = () => Array.FindIndex(grid._itemsList, item => Alpha(item) == 1f);
		Assert.Equal(0, hovered());

		Input.SetAxis("Vertical", -1f);
		Engine.Step(20);
		Assert.Equal(1, hovered());
		Engine.Step(15);
		Assert.Equal(2, hovered());
		Engine.Step(40);
		Assert.Equal(2, hovered());

		Input.SetAxis("Vertical", 0.5f);
		Engine.Step(5);
		Assert.Equal(2, hovered());
		Input.SetAxis("Vertical", 1f);
		Engine.Step(2);
		Input.SetAxis("Vertical", 0f);
		Engine.Step(2);
		Input.SetAxis("Vertical", 1f);
		Engine.Step(2);
		Assert.Equal(0, hovered());

		Input.SetButton("Validate", true);
		Engine.Step();
		Assert.Equal("A", clicked);
	}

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
			int state = i;
			tabs[i] = Made<DisplayStateUser>(u => { u.displayStateGroup = group; u.displayOnState = state; });
		}
		Engine.Step();

		Input.SetAxis("Vertical", 1f);
		Engine.Step(2);
		Assert.Equal(chosen, group.state);
		Input.SetButton("Validate", true);
		Engine.Step(2);
		Assert.Equal(new[] { chosen == 0, false, chosen == 2 }, Array.ConvertAll(tabs, t => t.gameObject.activeSelf));
		Assert.True(KeyboardManager._lockBookNavigation);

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
			g._itemsList = new[] { audio.sliderMusic, audio.sliderSound };
		});

		Press("Horizontal", 1f);
		Assert.Equal(1f, AudioManager.instance.musicLevel);
		Press("Horizontal", -1f);
		Assert.Equal(0.9f, AudioManager.instance.musicLevel, 4);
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
		Assert.True(popup.gameObject.activeSelf);

		Press("Horizontal", -1f);
		Input.SetButton("Validate", true);
		Engine.Step();
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(GameState.InGame, GameStateManager.Instance.CurrentState);
		Engine.Step(130);
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(QualityManager.Quality.Good, QualityManager.instance.quality);
	}

	[Fact]
	public void EndScreenFollowsTheGameplayEdges()
	{
		Host.Boot();
		Host.Make<InputManager>("InputManager");
		EndScreen end = Made<EndScreen>(e => e._menuList = new[] { Item("Replay"), Item("Next"), Item("Books") });
		string clicked = null;
		end._menuList[0].GetComponent<UIEventListener>().onClick = go => clicked = go.name;
		Engine.Step();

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

	static float Alpha(GameObject item)
	{
		return item.GetComponentInChildren<UIWidget>().alpha;
	}

	// One press and release of a direction.
	static void Press(string axis, float value)
	{
		Input.SetAxis(axis, value);
		Engine.Step(2);
		Input.SetAxis(axis, 0f);
		Engine.Step(2);
	}
}
