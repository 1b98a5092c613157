/*
 * Checks the debug overlay from end to end. Level boots the game, plays the chapter's first level,
 * and builds a panel shown only in debug mode and a HUD shown only outside it. Click switches
 * modes the way a debug button's click does. The tests then read the panel and HUD activity, the
 * log and inspector labels, the level loaded after the next-level shortcut, and the framerate
 * counter's timing across a pause. DebugMode.state and Debugger.DebugLevel are static and
 * Host.Fresh does not reset them, so each test that changes them puts them back in a finally
 * block.
 */
using UnityEngine;
using Xunit;

public class DebugToolsTests
{
	/// <summary>
	/// Set by Level and read by the asserts: the panel and HUD objects, and the labels the logs
	/// view and the inspector write to.
	/// </summary>
	GameObject _panel, _hud;
	UILabel _logs, _inspector;

	// Plays the chapter's first level with what its debug overlay holds: the panel shown in debug
	// mode (logs, inspector, the next-level shortcut), the HUD shown out of it, the two switches.
	void Level()
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		// Cleared after the chapter has loaded, so the asserts see only the entries added from
		// here on.
		Debugger.Logs.Clear();
		Debugger.Inspector.Clear();
		_panel = new GameObject("DebugPanel");
		_panel.AddComponent<DebugModeBehaviour>().activeWhenDebug = DebugMode.State.On;
		_panel.AddComponent<DebugSpecialBehaviour>();
		_logs = PauseScene.Child<UILabel>(_panel, "Logs");
		_logs.gameObject.AddComponent<LogsView>();
		GameObject inspector = PauseScene.Root("Inspector");
		inspector.transform.parent = _panel.transform;
		_inspector = PauseScene.Child<UILabel>(inspector, "Item");
		// The Item label serves as the inspector's row; the third test finds ten such labels under
		// the inspector object, stacked downward.
		inspector.AddComponent<InspectorView>()._inspectorItem = _inspector.gameObject;
		inspector.SetActive(true);
		_hud = new GameObject("HUD");
		_hud.AddComponent<DebugModeBehaviour>().activeWhenDebug = DebugMode.State.Off;
		// One frame lets both DebugModeBehaviours apply the current mode, Off, so the panel starts
		// hidden and the HUD shown.
		Engine.Step(1);
	}

	static void Click(DebugMode.State state)
	{
		// Built inactive so toState is set before the button's Awake; OnClick is then sent
		// straight to it.
		DebugButton button = Host.Make<DebugButton>("Debug" + state, false);
		button.toState = state;
		button.gameObject.SetActive(true);
		button.SendMessage("OnClick");
	}

	[Fact]
	public void DebugButtonShowsLogsAndInspectorAndNLoadsTheNextLevel()
	{
		try
		{
			Level();
			Assert.False(_panel.activeSelf);
			Click(DebugMode.State.On);
			Assert.True(_panel.activeSelf);
			Assert.False(_hud.activeSelf);

			Debugger.Log("hello");
			// Two frames let the logs view and the inspector redraw. Level cleared the inspector,
			// so its first row is the total time that the statistics inspect on these frames.
			Engine.Step(2);
			Assert.EndsWith("Log : hello", _logs.text);
			Assert.StartsWith("Total Time: : ", _inspector.text);

			// N is held for one frame, then 80 frames allow the load; in debug mode the shortcut
			// moves from the first level, TAB1, to the second.
			Input.SetKey(KeyCode.N, true);
			Engine.Step(1);
			Input.SetKey(KeyCode.N, false);
			Engine.Step(80);
			Assert.Equal("00_ORIGINS_2_TAB2", Application.loadedLevelName);
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			DebugMode.state = DebugMode.State.Off;
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void NextLevelShortcutWorksOnlyInDebugMode(bool tap)
	{
		try
		{
			Level();
			Host.Make<FingerGestures>("FingerGestures");
			// Round 0 runs outside debug mode and must leave the first level loaded. Click then
			// turns debug mode on, so round 1 must load the second. With tap the shortcut is a
			// touch read through FingerGestures; otherwise it is the N key.
			for (int round = 0; round < 2; round++)
			{
				Input.SetKey(KeyCode.N, !tap);
				Input.SetTouches(tap ? new[] { new Touch(0, new Vector2(100, 100), TouchPhase.Began) } : null);
				Engine.Step(1);
				Input.SetKey(KeyCode.N, false);
				Input.SetTouches(null);
				Engine.Step(80);
				Assert.Equal(round == 0 ? "00_ORIGINS_1_TAB1" : "00_ORIGINS_2_TAB2", Application.loadedLevelName);
				Click(DebugMode.State.On);
			}
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			DebugMode.state = DebugMode.State.Off;
		}
	}

	[Fact]
	public void LogsKeepTheLastTenAtTheDebugLevelAndTheInspectorShowsTenEntries()
	{
		try
		{
			Level();
			// Cleared again because Level's frame may already have inspected the total time; the
			// count of 13 below depends on starting empty.
			Debugger.Inspector.Clear();
			for (int i = 0; i < 12; i++)
			{
				Debugger.Log(i);
				Debugger.Inspect("v" + i, i);
			}
			Debugger.Inspect("v0", "new");
			// From here on, Log-level entries are dropped: "low" is not kept, while "high" and
			// "worst" are.
			Debugger.DebugLevel = Debugger.LogLevel.Warning;
			Debugger.Log("low");
			Debugger.Log("high", Debugger.LogLevel.Warning);
			Debugger.Log("worst", Debugger.LogLevel.Error);
			Click(DebugMode.State.On);
			Engine.Step(2);

			Assert.Equal(10, Debugger.Logs.Count);
			// Traced: 0 to 11 make twelve entries, "low" is dropped, and "high" and "worst" bring
			// the total to fourteen. Keeping the last ten leaves 4 to 11 at indexes 0 to 7, then
			// high and worst.
			Assert.Equal(new[] { "Log : 4", "Warning : high", "Error : worst" }, new[] { Debugger.Logs[0], Debugger.Logs[8], Debugger.Logs[9] });
			Assert.DoesNotContain("low", _logs.text);
			// The twelve, then the statistics' total time inspected on the next frames.
			Assert.Equal(13, Debugger.Inspector.Count);
			UILabel[] rows = _inspector.transform.parent.GetComponentsInChildren<UILabel>();
			Assert.Equal(10, rows.Length);
			// Inspecting v0 again replaced its value in place, so it is still the first row and no
			// fourteenth entry was added.
			Assert.Equal("v0 : new", rows[0].text);
			Assert.Equal("v9 : 9", rows[9].text);
			Assert.True(rows[9].transform.localPosition.y < rows[8].transform.localPosition.y);

			Click(DebugMode.State.Off);
			Assert.False(_panel.activeSelf);
			Assert.True(_hud.activeSelf);
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			Debugger.DebugLevel = Debugger.LogLevel.Log;
			DebugMode.state = DebugMode.State.Off;
		}
	}

	[Fact]
	public void FramerateCountsFramesOverPlayedTimeLeavingPausesOut()
	{
		Host.Boot();
		PauseScene.MainCamera();
		FramerateCount counter = FramerateCount.instance;
		// NaN before any recording, since no frames or time have been counted.
		Assert.True(float.IsNaN(counter.GetFramerate()));

		counter.StartRec();
		Engine.Step(60);
		GameStateManager.Instance.PauseGame();
		// Paused frames add no time: the sixty frames before the pause, a sixtieth of a second
		// each, make the 1 s read next.
		Engine.Step(30);
		Assert.Equal(1f, counter.GetTime(), 3);
		GameStateManager.Instance.UnPauseGame();
		Engine.Step(60);
		Assert.Equal(2f, counter.GetTime(), 3);
		// 120 counted frames over 2 s of played time give 60.
		Assert.Equal(60f, counter.GetFramerate(), 2);
		Assert.Empty(Engine.exceptions);
	}
}
