/*
 * Exercises level elements that move or time things on their own. They are a carrier that moves
 * the vehicle cell by cell, a random mover pulled by a magnet, a clock hand on real time, a
 * telegraph key playing a dot-dash code, a tween replayed on enable, and debris pushed by
 * particles and then destroyed. Each test builds its objects inactive, sets their fields and
 * activates them, then steps the engine and reads positions, flags and destruction at chosen
 * frames. Event builds a linear MoveTo iTweenEvent; Zone, Send and Body come from TriggerTests
 * through the static using.
 */
using UnityEngine;
using Xunit;
using static TriggerTests;

public class LevelElementRuleTests
{
	/// <summary>
	/// Linear easing makes the position proportional to elapsed time, so a point partway through a
	/// tween can be checked at a known frame.
	/// </summary>
	static iTweenEvent Event(GameObject on, bool auto, Vector3 to, float time)
	{
		iTweenEvent tween = on.AddComponent<iTweenEvent>();
		tween.playAutomatically = auto;
		tween.type = iTweenEvent.TweenType.MoveTo;
		tween.Values["position"] = to;
		tween.Values["time"] = time;
		tween.Values["easetype"] = iTween.EaseType.linear;
		return tween;
	}

	[Fact]
	public void ControllablePixelsCarryTheVehicleCellByCellUntilComplete()
	{
		Host.Boot();
		VehicleStructure vehicle = LevelElementTests.Vehicle(new Vector3(0f, 5f, 0f));
		GunTrigger complete = Zone<GunTrigger>("Complete");
		ControllablePixels carrier = Host.Make<ControllablePixels>("Carrier", false);
		carrier.gameObject.AddComponent<MeshRenderer>();
		carrier.gameObject.AddComponent<BoxCollider>();
		carrier.transform.position = new Vector3(0.5f, 0f, 0f);
		// Only the vehicle's layer is caught, which is why the crate below is ignored.
		carrier.mask = 1 << LayerMask.NameToLayer("Vehicle");
		// The inspector holds an empty list.
		carrier.validColliders = new Transform[0];
		carrier.translateMin = -2f;
		carrier.translateMax = 2f;
		carrier.translateSpeed = 10f;
		carrier.triggerComplete = complete;
		carrier.gameObject.SetActive(true);
		int loaded = 0;
		carrier.listenersOn += c => loaded++;
		Engine.Step();

		// Completion before anything is carried is ignored; other layers are not caught.
		complete.Shoot(null);
		Send(carrier, "OnTriggerEnter", Body("Crate"));
		// The wheel is on the Vehicle layer and is caught, so the body and the wheels lose gravity
		// at once. After 65 frames the load has fired once and the vehicle sits on the carrier at
		// x 0.5.
		Send(carrier, "OnTriggerEnter", vehicle._wheel1.collider);
		Assert.False(vehicle.rigidbody.useGravity || vehicle._wheel2.rigidbody.useGravity);
		Engine.Step(65);
		Assert.Equal(1, loaded);
		Assert.Equal(new Vector3(0.5f, 0f, 0f), vehicle.transform.position);

		// Ten cells a second to the right; the limit is checked before the step.
		Input.SetAxis("Horizontal", 1f);
		// Thirteen frames are about 0.22 s, two whole cells at ten a second. x goes from 0.5 to
		// 2.5, which is translateMax from the start, and thirty more frames do not pass it.
		Engine.Step(13);
		Assert.Equal(2.5f, vehicle.transform.position.x, 3);
		Engine.Step(30);
		Assert.Equal(2.5f, carrier.transform.position.x, 3);
		Input.SetAxis("Horizontal", 0f);

		// Now that something is carried, completion lifts the vehicle to y 1 and hides the
		// carrier. 125 frames later gravity is back and the carrier is inactive.
		complete.Shoot(null);
		Assert.Equal(1f, vehicle.transform.position.y, 3);
		Assert.False(carrier.renderer.enabled);
		Engine.Step(125);
		Assert.True(vehicle.rigidbody.useGravity && vehicle._wheel1.rigidbody.useGravity);
		Assert.False(carrier.gameObject.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void RandomMoverDriftsTowardTheVehicleWhileItsMagnetIsOn()
	{
		Host.Boot();
		VehicleStructure vehicle = LevelElementTests.Vehicle(new Vector3(10f, 0f, 0f));
		TriggerEnterExit zone = Zone<TriggerEnterExit>("MagnetZone", t => t._useCount = false);
		GameObject spark = new GameObject("Spark");
		spark.SetActive(false);
		RandomMoving moving = spark.AddComponent<RandomMoving>();
		moving.sizeBox = 0.1f;
		moving.drag = 0.05f;
		// With no force while the magnet is off, the spark has nothing to move it from its start.
		moving.forceWhenLockedAndNotFollowing = 0f;
		spark.AddComponent<TriggerableMagnet>().triggers = new TriggerTR[] { zone };
		spark.SetActive(true);
		Engine.Step(60);
		// No force while unfollowed: it stays at its start.
		Assert.Equal(Vector3.zero, spark.transform.position);

		// The vehicle entering the zone turns the magnet on. Three hundred frames of drift toward
		// the vehicle at x 10, slowed by drag, end between 4 and 6.
		Send(zone, "OnTriggerEnter", vehicle._wheel1.collider);
		Engine.Step(300);
		// Around the midpoint between its start and the vehicle.
		Assert.InRange(spark.transform.position.x, 4f, 6f);
		Send(zone, "OnTriggerExit", vehicle._wheel1.collider);
		// After the exit, a force of 1 brings the spark back near its start at x 0.
		moving.forceWhenLockedAndNotFollowing = 1f;
		Engine.Step(300);
		Assert.InRange(spark.transform.position.x, -1f, 1f);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ClockHandTicksInRealTimeEvenWhilePaused()
	{
		Host.Fresh();
		RotateDigitalAngle hand = Host.Make<RotateDigitalAngle>("Hand", false);
		// Four steps over two seconds make one 90-degree step every 0.5 s, which is thirty frames;
		// they run on real time even with the time scale at 0.
		hand._count = 4;
		hand._timeToRotate = 2f;
		hand.gameObject.SetActive(true);
		try
		{
			Time.timeScale = 0f;
			Engine.Step(30);
			Assert.Equal(0f, hand.transform.eulerAngles.z, 2);
			// The 31st frame makes the first step, turning the hand to 270, that is -90.
			Engine.Step();
			Assert.Equal(270f, hand.transform.eulerAngles.z, 2);
			// Re-enabling restarts the step's timer.
			Engine.Step(20);
			hand.enabled = false;
			hand.enabled = true;
			// After re-enabling, 20 frames make no step; 11 more, 31 in all, make the next one, to
			// 180.
			Engine.Step(20);
			Assert.Equal(270f, hand.transform.eulerAngles.z, 2);
			Engine.Step(11);
			Assert.Equal(180f, hand.transform.eulerAngles.z, 2);
		}
		finally
		{
			// Time.timeScale is engine-wide, so it is restored even when an assert fails.
			Time.timeScale = 1f;
		}
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TelegraphKeysItsCodeShortAndLongAndRepeats()
	{
		Host.Fresh();
		TelegraphSystem telegraph = Host.Make<TelegraphSystem>("Telegraph", false);
		GameObject key = new GameObject("Key");
		telegraph._moveDown = Event(key, false, Vector3.down, 0.1f);
		telegraph._moveUp = Event(key, false, Vector3.zero, 0.1f);
		telegraph._code = ".-";
		telegraph.gameObject.SetActive(true);

		// Timeline (s): down 0-0.1, held 0.25, up 0.35-0.45; down 0.45-0.55, held 0.75, up 1.3-1.4;
		// pause 5, again at 6.4 (up at 7.8, next round at 12.8).
		System.Func<float, bool> downAt = seconds =>
		{
			// Steps the frames between the current real time and the target, so each check reads
			// the key at an absolute time from the start. A y below -0.5 means the key is down,
			// since _moveDown moves it to y -1.
			Engine.Step(Mathf.RoundToInt(seconds * 60f) - Mathf.RoundToInt(Time.realtimeSinceStartup * 60f));
			return key.transform.position.y < -0.5f;
		};
		Assert.True(downAt(0.25f));
		Assert.True(downAt(1.0f));
		Assert.False(downAt(1.6f));
		Assert.False(downAt(6.2f));
		Assert.True(downAt(6.65f));
		// Disabled in its pause, it keys no more.
		Assert.False(downAt(8f));
		// Disabled during the pause, the key misses the round due at 12.8 s.
		telegraph.enabled = false;
		Assert.False(downAt(14f));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void OnEnableTweenReplaysFromItsFirstPoseOnEachEnable()
	{
		Host.Fresh();
		GameObject door = new GameObject("Door");
		door.SetActive(false);
		door.transform.position = new Vector3(1f, 1f, 0f);
		Event(door, true, new Vector3(5f, 1f, 0f), 0.5f);
		door.AddComponent<OnEnableTween>();
		door.SetActive(true);
		Engine.Step(40);
		Assert.Equal(5f, door.transform.position.x, 3);

		// The scale is changed so the re-enable can be seen restoring the whole first pose, not
		// only the position.
		door.transform.localScale = Vector3.one * 3f;
		door.SetActive(false);
		door.SetActive(true);
		Assert.Equal(new Vector3(1f, 1f, 0f), door.transform.position);
		Assert.Equal(Vector3.one, door.transform.localScale);
		// Fifteen frames are 0.25 s of the 0.5 s tween, so with linear easing x is halfway from 1
		// to 5, at 3.
		Engine.Step(15);
		Assert.Equal(3f, door.transform.position.x, 1);
		Engine.Step(20);
		Assert.Equal(5f, door.transform.position.x, 3);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void DebrisIsPushedAwayByParticlesAndGoesAfterItsTime()
	{
		Host.Fresh();
		GameObject debris = new GameObject("Debris");
		debris.SetActive(false);
		debris.transform.position = new Vector3(2f, 0f, 0f);
		debris.AddComponent<ForceAwake>().rigidbody.useGravity = false;
		debris.AddComponent<ParticleReceiver>();
		debris.AddComponent<AutoDestroy>()._autoDestroy = 0.5f;
		debris.SetActive(true);
		GameObject hose = new GameObject("Hose");

		// The hose sits at the origin, left of the debris at x 2, and its particles give the
		// debris a velocity of 1 to the right.
		debris.SendMessage("OnParticleCollision", hose);
		Assert.Equal(1f, debris.rigidbody.velocity.x, 3);
		// AutoDestroy's 0.5 s is thirty frames, so the debris is still there after 29 and gone
		// after 31.
		Engine.Step(29);
		Assert.True(debris != null);
		Engine.Step(2);
		Assert.True(debris == null);
		Assert.Empty(Engine.exceptions);
	}
}
