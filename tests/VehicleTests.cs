/*
 * Builds a vehicle from its parts and drives it with fake input and sent contacts instead of real
 * collisions. Kit assembles the surfaces, the vehicle, a camera and box colliders, and delivers
 * wheel contacts through SendMessage. Most tests start from Landed, which boots the host, rests
 * the vehicle on a floor and counts jumps through its Jumped event. Press holds and releases the
 * jump button for a fixed number of steps. The order of steps matters, because each contact, input
 * and press acts on the state the one before it left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zone_ = SurfaceManager.ZoneType;

// The vehicle prefab as a level holds it, and the contacts the engine would report (shared by the
// vehicle, death and camera tests).
static class Kit
{
	// Ground (the first, for any other material) and Ice, which holds back 75% of the push.
	public static void Surfaces()
	{
		// Built inactive so its surfaces are set before it wakes.
		SurfaceManager manager = Host.Make<SurfaceManager>("SurfaceManager", false);
		manager._surfaces = new[] { new Surface(), new Surface { _type = SurfaceManager.SurfaceType.Ice,
			_materials = new[] { new PhysicMaterial("Ice") }, _StaticFriction4Vehicle = 0.75f } };
		manager.gameObject.SetActive(true);
	}

	public static VehicleStructure Vehicle(Vector3 at, int wheels = 2)
	{
		GameObject root = new GameObject("Vehicle");
		root.SetActive(false);
		root.tag = "Player";
		root.transform.position = at;
		// Gravity is off on the body and on the wheels, so only input, jumps and velocities set by
		// the tests move them.
		root.AddComponent<Rigidbody>().useGravity = false;
		VehicleStructure structure = root.AddComponent<VehicleStructure>();
		for (int i = 0; i < wheels; i++)
		{
			GameObject wheel = new GameObject("Wheel");
			wheel.transform.parent = root.transform;
			// The wheels sit 1.2 apart around at: x -0.6 and 0.6 for two wheels, and -0.6 for a
			// single wheel.
			wheel.transform.position = at + Vector3.right * (i - 0.5f) * 1.2f;
			wheel.layer = LayerMask.NameToLayer("Vehicle");
			wheel.AddComponent<Rigidbody>().useGravity = false;
			wheel.AddComponent<SphereCollider>().radius = 0.5f;
			wheel.AddComponent<ContactInformation>();
			wheel.AddComponent<HingeJoint>().connectedBody = root.rigidbody;
			// Wheel 0 becomes _wheel1 and any later wheel becomes _wheel2, so a one-wheel vehicle
			// leaves _wheel2 unset.
			if (i == 0) structure._wheel1 = wheel; else structure._wheel2 = wheel;
		}
		VehicleMotor motor = root.AddComponent<VehicleMotor>();
		motor._movementForceWhenGrounded = motor._movementTorqueWhenGrounded = 10f;
		motor._frictionOnAir = 0f;
		root.AddComponent<VehicleBalance>()._rotationForce = 5f;
		VehicleJumper jumper = root.AddComponent<VehicleJumper>();
		jumper._surfaceWeight = jumper._verticalWeight = 1f;
		jumper._timeLeniency = 0.1f;
		jumper._canDoubleJump = true;
		root.AddComponent<VehicleController>();
		VehicleDeath death = root.AddComponent<VehicleDeath>();
		death._maximumDistance = 3f;
		// Both kinds of death share one transition with a 0.5 s respawn delay.
		death._exploseDeath = death._crushDeath = new VehicleDeath.VehiculeDeathTransition { _timeBeforeRespawn = 0.5f };
		root.SetActive(true);
		return structure;
	}

	// The main camera of a level, with its director, effects and reset, bounded far away.
	public static CameraDirector Camera()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.SetActive(false);
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Animation>();
		cam.AddComponent<CameraAnimator>();
		// The director is not added here but read after ResetCamera is added, so it has to be on
		// the object by then.
		CameraDirector director = cam.AddComponent<ResetCamera>().GetComponent<CameraDirector>();
		// The safe zone spans -100 to 100 on both axes, far beyond where any test moves.
		director._safeZone = new Rect(-100, -100, 200, 200);
		cam.SetActive(true);
		return director;
	}

	public static Collider Solid(string name, Vector3 at, Vector3 size, string layer = "Default")
	{
		BoxCollider box = Host.Make<BoxCollider>(name);
		box.transform.position = at;
		box.gameObject.layer = LayerMask.NameToLayer(layer);
		box.size = size;
		box.sharedMaterial = new PhysicMaterial(name);
		return box;
	}

	// A wheel touching a surface whose normal points at it.
	public static void Touch(GameObject wheel, Collider other, Vector3 normal)
	{
		Collision c = new Collision { collider = other, contacts = new[] { new ContactPoint {
			// The contact point sits 0.51 along the normal from the wheel centre, just past the
			// 0.5 radius.
			point = wheel.transform.position - normal * 0.51f, normal = normal, thisCollider = wheel.collider, otherCollider = other } } };
		// Enter comes before Stay, in the order a real first contact arrives.
		wheel.SendMessage("OnCollisionEnter", c);
		wheel.SendMessage("OnCollisionStay", c);
	}

	public static void Land(VehicleStructure v, Collider ground)
	{
		Touch(v._wheel1, ground, Vector3.up);
		Touch(v._wheel2, ground, Vector3.up);
	}
}

public class VehicleTests
{
	[Fact]
	public void InputDrivesBalancesAndJumpsTheVehicleAndItsLooksFollow()
	{
		Host.Boot();
		Kit.Surfaces();
		VehicleStructure v = Kit.Vehicle(Vector3.zero);
		RageSpline spline = Host.Make<RageSpline>("Skin", false);
		spline.transform.parent = v._wheel1.transform;
		spline.points.AddRange(new[] { Vector3.up * 0.5f, Vector3.down * 0.5f });
		spline.gameObject.AddComponent<SoftWheel>().vehicle = v;
		spline.gameObject.SetActive(true);
		v.gameObject.AddComponent<VehicleAspect>();
		VehicleFXManager fx = v.gameObject.AddComponent<VehicleFXManager>();
		VehicleFXStateTrigger moving = Host.Make<VehicleFXStateTrigger>("Glow", false);
		moving._vehicleFXManager = fx;
		moving._fxStates = new List<VehicleFXManager.FXState> { VehicleFXManager.FXState.Moving };
		moving.gameObject.SetActive(true);
		int jumped = 0, glows = 0;
		moving.listenersOn += c => glows++;
		v.Jumped += n => jumped = n;
		Engine.Step(30);
		// After 30 steps in the air the skin is still black.
		Assert.Equal(Color.black, spline.fillColor1);
		// In the air there is no first jump.
		Press();
		Assert.Equal(0, jumped);
		Kit.Land(v, Kit.Solid("Floor", Vector3.down, new Vector3(20, 1, 1)));

		Input.SetAxis("Horizontal", 1f);
		Input.SetAxis("Vertical", 1f);
		Engine.Step(10);
		Rigidbody w1 = v._wheel1.rigidbody, w2 = v._wheel2.rigidbody;
		// With the horizontal axis at 1, both wheels move right and wheel1 spins clockwise
		// (negative z).
		Assert.True(w1.velocity.x > 0.5f && w2.velocity.x > 0.5f && w1.angularVelocity.z < 0f);
		// The vertical input tilts the vehicle, so the second wheel rises faster than the first.
		Assert.True(w2.velocity.y > w1.velocity.y);
		Assert.Equal(1, glows);

		// Driving right, the front wheel leaves first and the other follows.
		Input.SetAxis("Vertical", 0f);
		Input.SetButton("Jump", true);
		Engine.Step(6);
		Assert.Equal(1, jumped);
		// During the jump the skin's lower point is pushed past its rest position of -0.5.
		Assert.True(spline.points[1].y < -0.501f);
		Engine.Step(20);
		Assert.True(w1.velocity.y > 5f && w2.velocity.y > 5f);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void SurfaceFrictionCutsThePushOnceBothWheelsAreOnIt()
	{
		// onGround is the reference vehicle resting on the floor; onIce starts at height 10 and is
		// later touched by ice at 9.
		VehicleStructure onGround = Landed(out int[] count), onIce = Kit.Vehicle(Vector3.up * 10);
		WheelSurfaceEmitter dust = Host.Make<WheelSurfaceEmitter>("Dust", false);
		dust._wheelContact = onIce._wheel1.GetComponent<ContactInformation>();
		dust._surfaces = new List<SurfaceManager.SurfaceType> { SurfaceManager.SurfaceType.Ice };
		dust._minAngularVelocity = 1f;
		dust.gameObject.SetActive(true);
		var relayed = new List<SurfaceManager.SurfaceType>();
		onIce.SurfaceChanged += relayed.Add;
		Engine.Step(2);
		// The dust emitter switches itself off while its wheel is not on ice.
		Assert.False(dust.gameObject.activeSelf);

		Collider ice = Kit.Solid("Ice", Vector3.up * 9, new Vector3(20, 1, 1));
		Kit.Touch(onIce._wheel1, ice, Vector3.up);
		// One wheel on ice does not change the surface; SurfaceChanged is raised only by the
		// second touch.
		Assert.Empty(relayed);
		Kit.Touch(onIce._wheel2, ice, Vector3.up);
		Assert.Equal(new[] { SurfaceManager.SurfaceType.Ice }, relayed);
		Assert.True(dust.gameObject.activeSelf);

		Input.SetAxis("Horizontal", 1f);
		Engine.Step(40);
		// After 40 steps of push, the vehicle on ice moves at a quarter of the ground vehicle's
		// speed.
		Assert.Equal(0.25f, onIce._wheel1.rigidbody.velocity.x / onGround._wheel1.rigidbody.velocity.x, 3);
		Assert.True(dust.particleSystem.isPlaying);
	}

	[Fact]
	public void AJumpJustOffTheGroundIsLenientAndOneDoubleJumpGoesStraightUpUntilLevelGround()
	{
		VehicleStructure v = Landed(out int[] count);
		// A press right after leaving the ground is within the 0.1 s leniency, so it counts as a
		// first jump with rank 1.
		Leave(v);
		Press();
		Assert.Equal(new[] { 1, 1 }, count);
		// The vehicle is falling at -4 when the second press comes. The double jump sets y to 8
		// and keeps x at 3.
		v._wheel1.rigidbody.velocity = v._wheel2.rigidbody.velocity = new Vector3(3, -4, 0);
		Press();
		Assert.Equal(new[] { 2, 2 }, count);
		Assert.Equal(new Vector3(3, 8, 0), v._wheel1.rigidbody.velocity);
		// Neither this press nor the one after touching the overhang adds a jump; the count stays
		// at 2.
		Press();
		Collider overhang = Kit.Solid("Overhang", Vector3.down, Vector3.one);
		// The normal points down and to the right, so the wheels touch the overhang's underside
		// and not a level top.
		Kit.Touch(v._wheel1, overhang, new Vector3(1, -0.5f, 0).normalized);
		Kit.Touch(v._wheel2, overhang, new Vector3(1, -0.5f, 0).normalized);
		Press();
		Assert.Equal(2, count[0]);
		// Landing resets the jumps: the next one is the third in total but has rank 1 again.
		Kit.Land(v, overhang);
		Press();
		Assert.Equal(new[] { 3, 1 }, count);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void HoldingTheJumpAddsItsImpulseOverItsDuration(bool held)
	{
		VehicleStructure v = Landed(out int[] count);
		v.GetComponent<VehicleJumper>()._additionalImpulse = 2f;
		// The extra impulse is 2 over 0.5 s. Holding the button after leaving the ground takes y
		// past 10; releasing it keeps y below 10.
		v.GetComponent<VehicleJumper>()._additionalImpulseDuration = 0.5f;
		Input.SetButton("Jump", true);
		Engine.Step(10);
		Leave(v);
		Input.SetButton("Jump", held);
		Engine.Step(20);
		Assert.Equal(held, v._wheel1.rigidbody.velocity.y > 10f);
	}

	[Fact]
	public void AWallJumpWallHoldsTheWheelUnlessTheJumpPointsAway()
	{
		VehicleStructure v = Landed(out int[] count, false);
		// The wall at x 1.6 is on the WallJump layer, and wheel2 touches it with a normal pointing
		// left.
		Kit.Touch(v._wheel2, Kit.Solid("Wall", new Vector3(1.6f, 0, 0), new Vector3(1, 9, 1), "WallJump"), Vector3.left);
		v._wheel2.rigidbody.velocity = Vector3.left * 2;
		Engine.Step(2);
		// The wheel moves left, away from the wall, at 2, and the wall holds it: x drops to 0.
		Assert.Equal(0f, v._wheel2.rigidbody.velocity.x, 3);

		Input.SetAxis("Horizontal", -1f);
		Press();
		Vector3 jump = v._wheel2.rigidbody.velocity;
		// Pressing jump with the stick pointing away from the wall throws the wheel left and up;
		// on failure the message shows the velocity.
		Assert.True(count[0] == 1 && jump.x < -5f && jump.y > 3f, jump.ToString());
	}

	[Theory]
	[InlineData("Water", 10f, true)]
	[InlineData("Default", 5f, false)]
	public void InWaterTheJumpIgnoresTheGroundAndIsFullOnlyAtTheSurface(string layer, float impulse, bool outOfWater)
	{
		VehicleStructure v = Landed(out int[] count, false);
		// On the Water layer the jump is the full 10 and counts as leaving the water. On Default
		// it is 5 and counts as staying in. Neither case raises Jumped.
		GameObject water = Kit.Solid("Water", Vector3.down * 0.8f, new Vector3(20, 1, 1), layer).gameObject;
		water.AddComponent<Zone>()._zoneType = Zone_.Water;
		var entered = new List<Zone_>();
		bool? leftWater = null;
		v.ZoneEnter += entered.Add;
		v.JumpedOutWater += () => leftWater = true;
		v.JumpedInWater += () => leftWater = false;
		water.SendMessage("OnTriggerEnter", v._wheel1.collider);
		// The zone entry is raised only once both wheels are inside.
		Assert.Empty(entered);
		water.SendMessage("OnTriggerEnter", v._wheel2.collider);
		Assert.Equal(new[] { Zone_.Water }, entered);

		Press();
		Assert.Equal(impulse, v._wheel1.rigidbody.velocity.y, 3);
		Assert.Equal(outOfWater, leftWater);
		Assert.Equal(0, count[0]);
	}

	[Fact]
	public void WindPushesAlongItsDirectionTurnedWithinItsDispersion()
	{
		VehicleStructure v = Landed(out int[] count, false);
		Wind wind = Host.Make<Wind>("Wind", false);
		wind._windDirection = Vector3.right;
		wind._force = 10f;
		// The check expects the push to be tilted upward by between 0.1 and just over 1 degree
		// from its right direction.
		wind._windDispersion = 1f;
		wind.gameObject.SetActive(true);
		for (int i = 0; i < 20; i++)
		{
			Engine.Step();
			wind.SendMessage("OnTriggerStay", v._wheel1.collider);
		}
		Vector3 push = v._wheel1.rigidbody.velocity;
		Assert.InRange(Math.Atan2(push.y, push.x) * Mathf.Rad2Deg, 0.1, 1.001);
		Assert.True(push.x > 1f);
	}

	[Fact]
	public void StickySurfacesHoldTheVehicle()
	{
		VehicleStructure v = Landed(out int[] count, false);
		v._wheel1.rigidbody.velocity = new Vector3(3, 4, 0);
		Host.Make<HalfStickySurface>("Glue").maxVelocity = 1f;
		GameObject.Find("Glue").SendMessage("OnCollisionStay", new Collision { collider = v._wheel1.collider });
		// Capping at maxVelocity 1 turns (3, 4), which has length 5, into (0.6, 0.8) and keeps its
		// direction.
		Assert.Equal(new Vector3(0.6f, 0.8f, 0), v._wheel1.rigidbody.velocity);

		Rigidbody tar = Kit.Solid("Tar", Vector3.zero, Vector3.one).gameObject.AddComponent<Rigidbody>();
		tar.gameObject.AddComponent<HardSticky>()._minTimeAfterJumpToStick = 0.5f;
		// Half a second is 30 steps, so at 6 steps the tar does not stick yet; after 30 more, past
		// the 0.5 s minimum, it does.
		Engine.Step(6);
		tar.SendMessage("OnCollisionEnter", new Collision { collider = v._wheel2.collider });
		Assert.Null(v._wheel2.GetComponent<FixedJoint>());
		Engine.Step(30);
		tar.SendMessage("OnCollisionEnter", new Collision { collider = v._wheel2.collider });
		Assert.Equal(tar, v._wheel2.GetComponent<FixedJoint>().connectedBody);
		// A jump press breaks the joint to the tar.
		Press();
		Assert.Null(v._wheel2.GetComponent<FixedJoint>());

		Sticky gum = Host.Make<Sticky>("Gum");
		// Gum sticks to the vehicle root through a collider added to it; holding Space frees the
		// root.
		gum.SendMessage("OnCollisionEnter", new Collision { collider = v.gameObject.AddComponent<BoxCollider>() });
		Engine.Step();
		Assert.Equal(v.rigidbody, gum.GetComponent<FixedJoint>().connectedBody);
		Input.SetKey(KeyCode.Space, true);
		Engine.Step(2);
		Assert.Null(gum.GetComponent<FixedJoint>());
	}

	[Fact]
	public void TheBreathEndsQuietlyWithoutItsTweens()
	{
		VehicleStructure v = Landed(out int[] count, false);
		// The breath gets a bare transform with no tweens, and three steps must pass without
		// exceptions.
		v.gameObject.AddComponent<VehicleFXManager>()._breath = new GameObject("Breath").transform;
		Engine.Step(3);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AOneWheelVehicleDrivesOnAMonorail()
	{
		Host.Boot();
		Kit.Surfaces();
		VehicleStructure v = Kit.Vehicle(Vector3.zero, 1);
		UnityEngine.Object.DestroyImmediate(v.GetComponent<VehicleDeath>());
		Engine.Step(2);
		Collider rail = Kit.Solid("Rail", Vector3.zero, Vector3.one);
		rail.tag = "MonoRail";
		v.SendMessage("OnTriggerEnter", rail);
		Kit.Touch(v._wheel1, Kit.Solid("Floor", Vector3.down, new Vector3(20, 1, 1)), Vector3.up);
		Input.SetAxis("Horizontal", 1f);
		Engine.Step(10);
		Assert.Empty(Engine.exceptions);
		Assert.True(v._wheel1.rigidbody.angularVelocity.z < 0f);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void HardStickyHoldsTheBodiesThatHitItButNotStaticScenery(bool ownBody)
	{
		VehicleStructure v = Landed(out int[] count, false);
		Collider tar = Kit.Solid("Tar", Vector3.zero, Vector3.one);
		Rigidbody body = ownBody ? tar.gameObject.AddComponent<Rigidbody>() : null;
		tar.gameObject.AddComponent<HardSticky>()._minTimeAfterJumpToStick = 0f;
		Engine.Step(2);
		Collider rock = Kit.Solid("Rock", Vector3.right * 5, Vector3.one);
		// The static rock hits first and gets no joint. The wheel then gets a joint to the tar's
		// body, or to null, meaning the world, when the tar has no body.
		tar.SendMessage("OnCollisionEnter", new Collision { collider = rock });
		tar.SendMessage("OnCollisionEnter", new Collision { collider = v._wheel2.collider });
		Assert.Null(rock.GetComponent<FixedJoint>());
		Assert.Equal(body, v._wheel2.GetComponent<FixedJoint>().connectedBody);
	}

	// Reads the surfaces in its Awake, before the manager beside it has had its own.
	class SurfaceReader : MonoBehaviour
	{
		void Awake()
		{
			SurfaceManager.Instance.GetSurfaceType(new PhysicMaterial("Mud"));
		}
	}

	[Fact]
	public void ASurfaceManagerFoundBeforeItsAwakeStaysTheOne()
	{
		Host.Boot();
		GameObject go = new GameObject("Surfaces");
		go.SetActive(false);
		go.AddComponent<SurfaceReader>();
		SurfaceManager manager = go.AddComponent<SurfaceManager>();
		go.SetActive(true);
		Engine.Step();
		// != null goes through Unity's overloaded comparison, so a destroyed manager would fail
		// this check as well.
		Assert.True(manager != null);
		Assert.Equal(manager, SurfaceManager.Instance);
	}

	// A booted game with a vehicle resting on the floor for half a second; count[0] is the number
	// of jumps, count[1] the last jump's rank.
	static VehicleStructure Landed(out int[] count, bool land = true)
	{
		Host.Boot();
		Kit.Surfaces();
		VehicleStructure v = Kit.Vehicle(Vector3.zero);
		// c holds the same array, because an out parameter cannot be captured by the lambda.
		int[] c = count = new int[2];
		v.Jumped += n => { c[0]++; c[1] = n; };
		Engine.Step(30);
		if (land)
			Kit.Land(v, Kit.Solid("Floor", Vector3.down, new Vector3(20, 1, 1)));
		Engine.Step(2);
		return v;
	}

	static void Leave(VehicleStructure v)
	{
		// Each wheel gets an exit with an empty Collision, which is how the tests take the vehicle
		// off the ground.
		v._wheel1.SendMessage("OnCollisionExit", new Collision());
		v._wheel2.SendMessage("OnCollisionExit", new Collision());
	}

	static void Press()
	{
		// The button is held for 12 steps and released for 6, so each call is one complete press
		// before the next one.
		Input.SetButton("Jump", true);
		Engine.Step(12);
		Input.SetButton("Jump", false);
		Engine.Step(6);
	}
}
