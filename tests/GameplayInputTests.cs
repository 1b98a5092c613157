/*
 * Checks how InputManager turns each mode's raw input into direction, balance, jump and reload.
 * The input covered is keyboard axes and buttons, on-screen buttons, half-screen and analog
 * touches, tilt, and swipes. The file also checks how a mode switch drives the objects that depend
 * on it. Started boots the game, makes a manager whose pad size is set before Awake, runs one
 * frame and only then sets the mode. Touch replaces all touches with moving ones and steps a
 * frame, so each call is one frame of input. Made and Part come from SettingsTests through the
 * static using.
 */
using UnityEngine;
using Xunit;
using static SettingsTests;
using Mode = InputManager.InputMode;

public class GameplayInputTests
{
	[Fact]
	public void KeyboardGivesDirectionBalanceAndJump()
	{
		// Horizontal gives the direction and Vertical the balance; a button held on the frame it
		// goes down reads as both jump and jump-down.
		InputManager input = Started(Mode.Keyboard);
		Input.SetAxis("Horizontal", 1f);
		Input.SetAxis("Vertical", 0.5f);
		Input.SetButton("Jump", true);
		Engine.Step();
		Assert.Equal(new[] { 1f, 0.5f }, new[] { input.GetDirection(), input.GetBalance() });
		Assert.True(input.GetJump() && input.GetJumpDown());

		// With Vertical still at 0.5, a Horizontal of -1 flips the balance to -0.5. A jump still
		// held on this second frame is no longer a jump-down.
		Input.SetAxis("Horizontal", -1f);
		Engine.Step();
		Assert.Equal(-0.5f, input.GetBalance());
		Assert.True(input.GetJump() && !input.GetJumpDown());

		// The Triggers axis then sets the balance to 0.3, and releasing Jump reads as jump-up.
		Input.SetAxis("Triggers", 0.3f);
		Input.SetButton("Jump", false);
		Engine.Step();
		Assert.Equal(0.3f, input.GetBalance());
		Assert.True(input.GetJumpUp());
	}

	[Fact]
	public void OnScreenButtonsSteerAndJumpInButtonsModeWhileTouched()
	{
		InputManager input = Started(Mode.Buttons);
		GameplayButton left = Button(GameplayButton.Type.Left);
		GameplayButton right = Button(GameplayButton.Type.Right);
		GameplayButton jump = Button(GameplayButton.Type.Jump);
		Engine.Step();

		// A press alone steers nothing. The buttons steer only while a touch is on the screen, as
		// the next frame with a stationary touch shows.
		left.SendMessage("OnPress", true);
		Engine.Step();
		Assert.Equal(0f, input.GetDirection());

		Input.SetTouches(new[] { new Touch(0, new Vector2(100f, 100f), TouchPhase.Stationary) });
		Engine.Step();
		Assert.Equal(-1f, input.GetDirection());
		Assert.Equal(Color.white, left.colorTarget.color);

		// With the touch's current object set to the right button, dragging off the left one hands
		// the press over. The direction turns to 1 and the left sprite goes back to its unpressed
		// colour.
		UICamera.currentTouch.current = right.gameObject;
		left.SendMessage("OnDrag", new Vector2(500f, 0f));
		UICamera.currentTouch.current = null;
		jump.SendMessage("OnPress", true);
		Engine.Step();
		Assert.Equal(1f, input.GetDirection());
		Assert.True(input.GetJump());
		Assert.Equal(GameplayButton.COLOR_UNPRESSED, left.colorTarget.color);

		// Leaving Buttons mode drops the pressed state, so direction reads 0 and jump false.
		input.CurrentMode = Mode.Keyboard;
		Engine.Step();
		Assert.Equal(0f, input.GetDirection());
		Assert.False(input.GetJump());
	}

	[Fact]
	public void HalfScreenTouchesSteerBothHalvesJumpAndTheTopBandDoesNeither()
	{
		InputManager input = Started(Mode.HalfScreen);
		TouchGlows glows = Made<TouchGlows>(g =>
		{
			g.glow1 = Part<UISprite>(g.gameObject, "Glow1");
			g.glow2 = Part<UISprite>(g.gameObject, "Glow2");
		});

		// A touch at x 100 steers left and lights only the first glow after two frames. At x 1200
		// it steers right without jumping, and both at once jump. At y 700 the touch falls in the
		// top band, which steers nothing and asks for a reload.
		Touch(new Vector2(100f, 100f));
		Assert.Equal(-1f, input.GetDirection());
		Engine.Step(2);
		Assert.True(glows.glow1.gameObject.activeSelf);
		Assert.False(glows.glow2.gameObject.activeSelf);

		Touch(new Vector2(1200f, 100f));
		Assert.Equal(1f, input.GetDirection());
		Assert.False(input.GetJump());

		Touch(new Vector2(100f, 100f), new Vector2(1200f, 100f));
		Assert.True(input.GetJump());

		Touch(new Vector2(100f, 700f));
		Assert.Equal(0f, input.GetDirection());
		Assert.True(input.GetReload());
	}

	[Fact]
	public void AnalogPadReadsTheOffsetFromWhereTheFingerLanded()
	{
		InputManager input = Started(Mode.Analog, 0.1f);

		// The first touch sets the pad's centre at x 200, so it reads 0. Moving 64 px right reads
		// 0.5, which puts full deflection 128 px away. x 0, 200 px left of the centre, is clamped
		// to -1.
		Touch(new Vector2(200f, 100f));
		Assert.Equal(0f, input.GetDirection());
		Touch(new Vector2(264f, 100f));
		Assert.Equal(0.5f, input.GetDirection(), 4);
		Touch(new Vector2(0f, 100f));
		Assert.Equal(-1f, input.GetDirection());
		// Lifting every finger clears the centre, so the next touch, at x 100, becomes the new
		// centre and reads 0.
		Touch();
		Touch(new Vector2(100f, 100f));
		Assert.Equal(0f, input.GetDirection());
	}

	[Theory]
	[InlineData(Mode.Accelerometer, 0.01f, 0f, 0f)]
	[InlineData(Mode.Accelerometer, 0.125f, 0.4706f, 0f)]
	[InlineData(Mode.Accelerometer, -0.5f, -1f, 0f)]
	[InlineData(Mode.HalfScreen, 0.125f, 0f, -0.5f)]
	[InlineData(Mode.Keyboard, 0.125f, 0f, 0f)]
	public void TiltSteersInAccelerometerModeAndBalancesInTouchModes(Mode mode, float tilt, float direction, float balance)
	{
		InputManager input = Started(mode);
		Input.SetAcceleration(new Vector3(tilt, 0f, 0f));
		Engine.Step();
		Assert.Equal(direction, input.GetDirection(), 4);
		Assert.Equal(balance, input.GetBalance(), 4);
	}

	[Theory]
	[InlineData(Mode.Accelerometer, true)]
	[InlineData(Mode.HalfScreen, false)]
	public void ASwipeUpJumpsForAWhileWhenJumpingOnSwipe(Mode mode, bool jumps)
	{
		// Starts in Buttons mode, where the jump button is hidden; Accelerometer mode shows it and
		// HalfScreen hides it again.
		InputManager input = Started(Mode.Buttons);
		Host.Make<FingerGestures>("Gestures");
		JumpButton button = Made<JumpButton>(b => Part<UISprite>(b.gameObject, "Icon"));
		Engine.Step();
		Assert.False(button.gameObject.activeSelf);

		input.CurrentMode = Mode.Accelerometer;
		Assert.True(button.gameObject.activeSelf);
		// The click turns jumping on swipe on and swaps the icon's sprite.
		button.SendMessage("OnClick");
		Assert.True(input.JumpOnSwipe);
		Assert.Equal("Controller_JumpSwipe", button.GetComponentInChildren<UISprite>().spriteName);
		input.CurrentMode = mode;
		Assert.Equal(mode != Mode.HalfScreen, button.gameObject.activeSelf);

		// A finger moving 150 px up and then lifting is a swipe up. It jumps in Accelerometer mode
		// but not in HalfScreen, and the jump is over within 60 frames.
		Touch(new Vector2(900f, 100f));
		Touch(new Vector2(900f, 250f));
		Touch();
		Engine.Step();
		Assert.Equal(jumps, input.GetJump());
		Engine.Step(60);
		Assert.False(input.GetJump());
	}

	[Fact]
	public void ControlModeButtonSwitchesTheModeAndWhatFollowsIt()
	{
		Host.Boot();
		// The saved mode, Keyboard, holds from the first scene's Awake on.
		ControlDependantActiveState onTilt = Made<ControlDependantActiveState>(a => a.availableForControls = new[] { Mode.Accelerometer, Mode.Keyboard });
		Assert.True(onTilt.gameObject.activeSelf);
		InputManager input = InputManager.Instance;
		UICheckbox box = Made<UICheckbox>(b =>
		{
			b.enabled = false;
			b.gameObject.AddComponent<ControlModeButton>().inputMode = Mode.Buttons;
		});
		// Shown only in Buttons mode, so it stays inactive until the click.
		InputModeActivation onButtons = Made<InputModeActivation>(a => a._modes.Add(Mode.Buttons));
		Host.Make<FingerGestures>("Gestures");
		DisableGestures disable = Host.Make<DisableGestures>("Pad");
		Engine.Step(2);
		Assert.False(box.isChecked);
		Assert.False(onButtons.gameObject.activeSelf);
		Assert.True(onTilt.gameObject.activeSelf);

		// The click sets the mode, checks the box, stores the mode in Settings and swaps which
		// mode-dependent objects are active.
		box.SendMessage("OnClick");
		Engine.Step();

		Assert.Equal(Mode.Buttons, input.CurrentMode);
		Assert.True(box.isChecked);
		Assert.Equal(Mode.Buttons, Settings.instance._inputMode);
		Assert.True(onButtons.gameObject.activeSelf);
		Assert.False(onTilt.gameObject.activeSelf);

		// Holding the pad deactivates the gestures object and releasing it brings the object back.
		disable.SendMessage("OnPress", true);
		Assert.False(FingerGestures.Instance.gameObject.activeSelf);
		disable.SendMessage("OnPress", false);
		Assert.True(FingerGestures.Instance.gameObject.activeSelf);
	}

	// A manager placed in the scene, which nothing has asked for yet, is kept across level loads.
	[Theory]
	[InlineData(typeof(InputManager))]
	[InlineData(typeof(MenuInputManager))]
	public void AManagerPlacedInTheSceneIsKeptAcrossLevelLoads(System.Type type)
	{
		Host.Boot();
		// Added to an active object so its Awake runs at once, before anything has asked for the
		// manager.
		Component manager = new GameObject("Manager").AddComponent(type);
		Engine.Step();
		Application.LoadLevel("Valley");
		Engine.Step(2);

		Assert.Equal("Valley", Application.loadedLevelName);
		// Unity's null comparison is true for destroyed objects, so this shows the manager
		// survived the load.
		Assert.True(manager != null);
		Assert.Empty(Engine.exceptions);
	}

	static InputManager Started(Mode mode, float padSize = 0f)
	{
		Host.Boot();
		InputManager input = Made<InputManager>(i => i._padSize = padSize);
		Engine.Step();
		// The mode is set after one frame has run the manager's start-up.
		input.CurrentMode = mode;
		return input;
	}

	static GameplayButton Button(GameplayButton.Type type)
	{
		return Made<GameplayButton>(b =>
		{
			b.type = type;
			b.colorTarget = Part<UISprite>(b.gameObject, "Sprite");
		});
	}

	/// <summary>
	/// Each position becomes a moved touch with its index as finger id. Called with no positions,
	/// it lifts every finger.
	/// </summary>
	static void Touch(params Vector2[] positions)
	{
		Touch[] touches = new Touch[positions.Length];
		for (int i = 0; i < positions.Length; i++)
		{
			touches[i] = new Touch(i, positions[i], TouchPhase.Moved);
		}
		Input.SetTouches(touches);
		Engine.Step();
	}
}
