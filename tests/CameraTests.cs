/*
 * Drives a CameraDirector through scripted engine steps and checks where its transform ends up:
 * the start-up fade, following the vehicle, blending between CameraState objects, zoom and
 * safe-zone limits, look-ahead, and the effects played through its Animation and CameraAnimator.
 * Every test builds its world with Director, which boots the host and adds surfaces before the
 * camera, then configures states with State before handing them to ChangeCameraState. Positions
 * are read only after some steps, since the director moves the camera during those steps and not
 * at the call.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
	[Fact]
	public void TheCameraFadesInThenFollowsTheVehicleAndPlaysItsEffects()
	{
		CameraDirector director = Director();
		// The fade is fully opaque as soon as the camera exists; the check at the end of the
		// follow phase shows it has cleared to 0.
		Assert.Equal(1f, FadeUtils.instance.alpha);
		CameraAnimator effects = director.GetComponent<CameraAnimator>();
		// The default clip is named Shake, so PlayEffect("Shake") further down has a clip to play.
		director.animation.clip = new AnimationClip("Shake", 0.5f);
		Kit.Vehicle(new Vector3(10, 5, 0));
		director.ChangeCameraState(State(), 0f);
		Engine.Step(2);
		Vector3 first = director.transform.position;
		// With the state's smoothing of 0.1, the camera has only partly moved from the origin
		// toward x 10 after two steps, while z already holds -10.
		Assert.True(first.x > 0.5f && first.x < 5f && first.y > 0.2f);
		Assert.Equal(-10f, first.z, 3);
		Engine.Step(120);
		Assert.Equal(10f, director.transform.position.x, 1);
		Assert.Equal(5f, director.transform.position.y, 1);
		Assert.Equal(0f, FadeUtils.instance.alpha);

		director.PlayEffect("Shake", 0f);
		// The animator's offset is added on top of the followed point: one unit up lifts y from 5
		// to 6, and clearing it brings y back to 5 while the clip ends on its own.
		effects._offsetAnimtation = Vector3.up;
		Engine.Step(3);
		Assert.True(director.animation.IsPlaying("Shake"));
		Assert.Equal(6f, director.transform.position.y, 1);
		effects._offsetAnimtation = Vector3.zero;
		Engine.Step(40);
		Assert.False(director.animation.IsPlaying("Shake"));
		Assert.Equal(5f, director.transform.position.y, 1);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AChangeOfStateBlendsOverItsTimeAndTheSameStateIsIgnored()
	{
		CameraDirector director = Director();
		CameraState left = State(0f, new Vector3(-10, 0, 0)), right = State(0f, new Vector3(10, 0, 0));
		director.ChangeCameraState(left, 0f);
		Engine.Step(5);
		Assert.Equal(-10f, director.transform.position.x, 2);
		// A linear blend of one second from x -10 to x 10.
		director.ChangeCameraState(right, 1f, iTween.EaseType.linear);
		Engine.Step(29);
		// Asking again for the state that is already blending in is ignored: after 30 steps in
		// all, x sits near 0, the middle of the blend, which shows the blend was not restarted.
		director.ChangeCameraState(right, 1f, iTween.EaseType.linear);
		Engine.Step();
		Assert.InRange(director.transform.position.x, -2f, 2f);
		// 64 steps in all finish the blend at x 10.
		Engine.Step(34);
		Assert.Equal(10f, director.transform.position.x, 2);
	}

	[Theory]
	[InlineData(10f, -20f)]
	[InlineData(30f, -26.93f)]
	public void ZoomFitsTheTargetsUpToTheMaximumZoomOut(float maximumZoomOut, float z)
	{
		CameraDirector director = Director();
		CameraState both = State(0f, new Vector3(-20, 0, 0), new Vector3(20, 0, 0));
		// The two targets are 40 units apart, so the camera must pull back: with a cap of 10 it
		// stops at z -20, ten units behind the -10 of the unzoomed view, while a cap of 30 allows
		// the full fit at z -26.93.
		both._maximumZoomOut = maximumZoomOut;
		director.ChangeCameraState(both, 0f);
		Engine.Step(3);
		Assert.Equal(0f, director.transform.position.x, 2);
		Assert.Equal(z, director.transform.position.z, 2);
	}

	[Theory]
	[InlineData(true, 19.74f)]
	[InlineData(false, 10.26f)]
	public void TheSafeZoneBoundsTheViewAndTheVehicleIsKeptOnScreen(bool safeZone, float x)
	{
		CameraDirector director = Director();
		Kit.Vehicle(Vector3.zero);
		director.ChangeCameraState(State(), 0f);
		Engine.Step(2);
		CameraState far = State(0f, new Vector3(50, 0, 0));
		// Both cases work against the same view half-width of 10.26: bounded by the safe zone,
		// whose right edge is at -30 + 60 = 30, the center stops at 30 - 10.26 = 19.74; kept on
		// the vehicle at 0 instead, the center stops at 0 + 10.26 = 10.26.
		far._usingSafeZone = safeZone;
		far._safeZone = new Rect(-30, -30, 60, 60);
		far._vehicleOnScreen = !safeZone;
		director.ChangeCameraState(far, 0f);
		Engine.Step(3);
		Assert.Equal(x, director.transform.position.x, 1);
	}

	[Fact]
	public void TheCameraLooksAheadOfTheVehiclesAverageVelocity()
	{
		CameraDirector director = Director();
		VehicleStructure v = Kit.Vehicle(Vector3.zero);
		v.rigidbody.isKinematic = true;
		v.rigidbody.velocity = new Vector3(4, 0, 0);
		CameraState ahead = State();
		ahead._vehicleAhead = 0.5f;
		// A _smoothPosition of 1 moves the camera all the way at each step, so the 2.6 asserted
		// after three steps is the look-ahead point itself and not a point on the way there.
		ahead._smoothPosition = 1f;
		director.ChangeCameraState(ahead, 0f);
		Engine.Step(3);
		Assert.Equal(2.6f, director.transform.position.x, 2);
	}

	[Theory]
	[InlineData(0.5f)]
	[InlineData(2f)]
	public void AStateOnTheVehicleAloneAimsAtItWhateverItsWeight(float weight)
	{
		CameraDirector director = Director();
		Kit.Vehicle(new Vector3(10, 5, 0));
		// The vehicle is the only target, so whether its weight is 0.5 or 2, the weighted point is
		// the vehicle itself at (10, 5).
		CameraState alone = State(weight);
		alone._smoothPosition = 1f;
		director.ChangeCameraState(alone, 0f);
		Engine.Step(5);
		Assert.Equal(10f, director.transform.position.x, 1);
		Assert.Equal(5f, director.transform.position.y, 1);
	}

	[Fact]
	public void ANamedEffectLastsAndLoopsByItsOwnClip()
	{
		CameraDirector director = Director();
		Animation clips = director.animation;
		// Each clip's length sets how long its effect lasts: Quake's 2 seconds are still running
		// after 60 steps and have ended after 132, while the looping Rumble keeps playing until
		// StopEffect.
		clips.clip = new AnimationClip("Shake", 0.5f);
		Clip(clips, "Quake", 2f);
		Clip(clips, "Rumble", 0.5f, WrapMode.Loop);
		director.PlayEffect("Quake", 0f);
		Engine.Step(60);
		Assert.True(clips.IsPlaying("Quake"));
		Engine.Step(72);
		Assert.False(clips.isPlaying);

		director.PlayEffect("Rumble", 0f);
		Engine.Step(100);
		Assert.True(clips.IsPlaying("Rumble"));
		director.StopEffect();
		Engine.Step(32);
		Assert.False(clips.isPlaying);
	}

	[Fact]
	public void ANewEffectIsNotCutShortByTheOneBefore()
	{
		CameraDirector director = Director();
		Animation clips = director.animation;
		clips.clip = new AnimationClip("Shake", 0.5f);
		Clip(clips, "Quake", 2f);
		director.PlayEffect("Shake", 0f);
		Engine.Step(18);
		// Quake replaces Shake partway through, and it is still playing 18 steps later.
		director.PlayEffect("Quake", 0f);
		Engine.Step(18);
		Assert.True(clips.IsPlaying("Quake"));
	}

	[Fact]
	public void AComplexEffectTimesEachPhaseByItsOwnClip()
	{
		CameraDirector director = Director();
		Animation clips = director.animation;
		clips.clip = new AnimationClip("Shake", 0.5f);
		// A complex effect plays its start clip, loops its middle clip until StopEffect, and then
		// plays its stop clip to the end. Here Rise, at 0.2 seconds, gives way to Storm within 24
		// steps; Calm, at 1 second, is still running 40 steps after the stop and is done 60 steps
		// later.
		director.GetComponent<CameraAnimator>()._complexCameraAnimation = new[] { new CameraAnimator.ComplexCameraAnimation { name = "Storm",
			startAnimation = Clip(clips, "Rise", 0.2f), middleAnimation = Clip(clips, "Storm", 0.5f, WrapMode.Loop), stopAnimation = Clip(clips, "Calm", 1f) } };
		director.PlayEffect("Storm", 0f);
		Engine.Step(24);
		Assert.True(clips.IsPlaying("Storm"));
		Engine.Step(90);
		Assert.True(clips.IsPlaying("Storm"));
		director.StopEffect();
		Engine.Step(40);
		Assert.True(clips.IsPlaying("Calm"));
		Engine.Step(60);
		Assert.False(clips.isPlaying);
	}

	/// <summary>
	/// Registers the clip on the Animation under its own name, so that IsPlaying and PlayEffect can
	/// find it by that name.
	/// </summary>
	static AnimationClip Clip(Animation clips, string name, float length, WrapMode wrapMode = WrapMode.Default)
	{
		AnimationClip clip = new AnimationClip(name, length, wrapMode);
		clips.AddClip(clip, name);
		return clip;
	}

	static CameraDirector Director()
	{
		// Boot comes first; the surfaces and the camera are then made on the booted host.
		Host.Boot();
		Kit.Surfaces();
		return Kit.Camera();
	}

	// A state on the vehicle (weight 1) or, with weight 0, on fixed targets; it moves all the way at
	// each step unless it follows the vehicle.
	static CameraState State(float vehicleWeight = 1f, params Vector3[] targets)
	{
		// Made inactive so the fields below are set before the component is enabled; it is
		// switched on at the end.
		CameraState state = Host.Make<CameraState>("State", false);
		state._vehicleWeight = vehicleWeight;
		// One new transform per target; the lambda ignores its argument, and the positions are
		// copied in by the loop that follows.
		state._targets = System.Array.ConvertAll(targets, p => new CameraState.Target { _target = new GameObject("Target").transform });
		for (int i = 0; i < targets.Length; i++)
			state._targets[i]._target.position = targets[i];
		state._smoothPosition = state._smoothZoom = vehicleWeight > 0f ? 0.1f : 1f;
		state.gameObject.SetActive(true);
		return state;
	}
}
