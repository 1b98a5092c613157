/*
 * Exercises the trigger zones, the logic triggers that combine them and the triggerables they
 * drive, by calling the physics callbacks directly with SendMessage instead of moving bodies. Zone
 * builds a trigger on an inactive object with a box collider, applies the given settings and
 * activates it. Body gives a sphere collider on a chosen layer. Count subscribes to a trigger's on
 * and off events and returns a two-slot tally that keeps updating. The logic tests feed several
 * zones with bodies and count how often the combined trigger turns on and off, including after a
 * checkpoint save and reset.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TriggerTests
{
	// A trigger zone as a level holds it: a box collider with its trigger script.
	internal static T Zone<T>(string name, System.Action<T> set = null) where T : TriggerTR
	{
		// Made inactive so the collider and the settings are in place before the trigger wakes.
		T trigger = Host.Make<T>(name, false);
		trigger.gameObject.AddComponent<BoxCollider>();
		if (set != null)
			set(trigger);
		trigger.gameObject.SetActive(true);
		return trigger;
	}

	internal static Collider Body(string name, int layer = 0)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		return go.AddComponent<SphereCollider>();
	}

	internal static void Send(Component target, string message, object arg)
	{
		// DontRequireReceiver keeps a message that no component handles from raising an error.
		target.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}

	static int[] Count(TriggerTR trigger)
	{
		// fired[0] counts on events and fired[1] off events; the handlers keep adding to this
		// array, which the tests read as they go.
		int[] fired = new int[2];
		trigger.listenersOn += c => fired[0]++;
		trigger.listenersOff += c => fired[1]++;
		return fired;
	}

	[Fact]
	public void ZoneShowsItsDoorWhileTheVehicleIsInside()
	{
		Host.Fresh();
		TriggerEnterExit zone = Zone<TriggerEnterExit>("Zone");
		ActivableTriggerable door = Host.Make<ActivableTriggerable>("Door", false);
		door.triggers = new TriggerTR[] { zone };
		// unactivateAfter hides the door again when the zone turns off.
		door.unactivateAfter = true;
		door.gameObject.SetActive(true);
		Collider wheel = Body("Wheel", LayerMask.NameToLayer("Vehicle"));
		Engine.Step();

		// The door starts hidden, then follows the Vehicle-layer wheel in and out.
		Assert.False(door.gameObject.activeSelf);
		Send(zone, "OnTriggerEnter", wheel);
		Assert.True(door.gameObject.activeSelf);
		Send(zone, "OnTriggerExit", wheel);
		Assert.False(door.gameObject.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(8, -1, false, false, true)]  // every layer passes by default
	[InlineData(8, 1, false, false, false)]  // a layer outside the mask
	[InlineData(8, 0, true, true, true)]     // a child of a listed collider, whatever the mask
	[InlineData(0, -1, true, false, false)]  // only the listed collider itself
	public void ValidCollidersOrElseTheLayerMaskDecideWhoFires(int layer, int mask, bool listed, bool children, bool fires)
	{
		Host.Fresh();
		// The wheel is a child of the vehicle, which is the transform the list may name.
		Collider wheel = Body("Wheel", layer);
		GameObject vehicle = new GameObject("Vehicle");
		wheel.transform.parent = vehicle.transform;
		TriggerEnterExit zone = Zone<TriggerEnterExit>("Zone", t =>
		{
			t.mask = mask;
			t.acceptCollidersChildren = children;
			// A missing entry in the list is skipped.
			t.validColliders = listed ? new Transform[] { null, vehicle.transform } : new Transform[0];
		});
		int[] fired = Count(zone);

		// A null collider is ignored.
		Send(zone, "OnTriggerEnter", null);
		Assert.Equal(0, fired[0]);
		Send(zone, "OnTriggerEnter", wheel);
		// Mask -1 has every bit set, so layer 8 passes; mask 1 holds only layer 0, so layer 8
		// fails; a listed collider decides in place of the mask, and the wheel counts only with
		// acceptCollidersChildren, because the list names its parent.
		Assert.Equal(fires ? 1 : 0, fired[0]);
	}

	[Fact]
	public void DelaysHoldBackOnAndOff()
	{
		Host.Fresh();
		TriggerEnterExit zone = Zone<TriggerEnterExit>("Zone", t => { t.delayOn = 0.5f; t.delayOff = 0.25f; });
		int[] fired = Count(zone);
		Collider wheel = Body("Wheel");

		Send(zone, "OnTriggerEnter", wheel);
		// Steps 28 and 32 bracket the half-second on delay, and steps 13 and 16 the quarter-second
		// off delay, timed from the exit.
		Engine.Step(28);
		Assert.Equal(0, fired[0]);
		Engine.Step(4);
		Assert.Equal(1, fired[0]);

		Send(zone, "OnTriggerExit", wheel);
		Engine.Step(13);
		Assert.Equal(0, fired[1]);
		Engine.Step(3);
		Assert.Equal(1, fired[1]);
	}

	[Fact]
	public void VariantsFireOnTheirOwnContacts()
	{
		Host.Fresh();
		Collider rock = Body("Rock");
		Collider other = Body("Other");

		// Breaks only above its force, measured along the contact normal.
		TriggerBreak plank = Zone<TriggerBreak>("Plank", t => t.breakForce = 5f);
		int[] broke = Count(plank);
		ContactPoint[] up = { new ContactPoint { normal = Vector3.up } };
		// The force along the up normal is 4 here, below 5, because the sideways 9 does not count;
		// the next impact gives 6 and breaks the plank.
		Send(plank, "OnCollisionEnter", new Collision { collider = rock, contacts = up, impactForceSum = new Vector3(9f, 4f, 0f) });
		Assert.Equal(0, broke[0]);
		Send(plank, "OnCollisionEnter", new Collision { collider = rock, contacts = up, impactForceSum = new Vector3(0f, 6f, 0f) });
		Assert.Equal(1, broke[0]);

		// One on and off pulse, on entry or on exit only.
		TriggerOneStateOnEnter onEnter = Zone<TriggerOneStateOnEnter>("OnEnter");
		TriggerOneStateOnExit onExit = Zone<TriggerOneStateOnExit>("OnExit");
		int[] entered = Count(onEnter), exited = Count(onExit);
		// Both zones get the same enter and then exit.
		foreach (string contact in new[] { "OnTriggerEnter", "OnTriggerExit" })
		{
			Send(onEnter, contact, rock);
			Send(onExit, contact, rock);
		}
		// Each zone gives exactly one on and one off, although only one of the two contacts starts
		// its pulse.
		Assert.Equal(new[] { 1, 1 }, entered);
		Assert.Equal(new[] { 1, 1 }, exited);

		// Two bodies on a platform give one on when the first lands and one off when the last leaves.
		CollisionEnterExit platform = Zone<CollisionEnterExit>("Platform");
		int[] touched = Count(platform);
		// The platform counts bodies, so off waits until the second body leaves.
		Send(platform, "OnCollisionEnter", new Collision { collider = rock });
		Send(platform, "OnCollisionEnter", new Collision { collider = other });
		Send(platform, "OnCollisionExit", new Collision { collider = rock });
		Assert.Equal(new[] { 1, 0 }, touched);
		Send(platform, "OnCollisionExit", new Collision { collider = other });
		Assert.Equal(new[] { 1, 1 }, touched);
	}

	[Theory]
	[InlineData(true, 2)]
	[InlineData(true, 3)]
	[InlineData(false, 2)]
	[InlineData(false, 3)]
	public void AndOrLogicFiresOncePerChange(bool and, int inputs)
	{
		Host.Fresh();
		List<TriggerTR> zones = new List<TriggerTR>();
		for (int i = 0; i < inputs; i++)
			zones.Add(Zone<TriggerEnterExit>("Zone" + i));
		GameObject logicObject = new GameObject("Logic");
		// The logic is wired while inactive, so it finds its inputs when it wakes.
		logicObject.SetActive(false);
		if (and)
			logicObject.AddComponent<LogicAndMultiaryTrigger>().triggers = zones;
		else
			logicObject.AddComponent<LogicOrMultiaryTrigger>().triggers = zones;
		logicObject.SetActive(true);
		// The first TriggerTR on the object is the one counted.
		TriggerTR logic = logicObject.GetComponent<TriggerTR>();
		int[] fired = Count(logic);
		Engine.Step(2);
		Collider wheel = Body("Wheel");

		// In one by one, then out one by one: AND turns on with the last in and off with the
		// first out; OR turns on with the first in and off with the last out.
		foreach (TriggerTR zone in zones)
			Send(zone, "OnTriggerEnter", wheel);
		Assert.Equal(new[] { 1, 0 }, fired);
		foreach (TriggerTR zone in zones)
			Send(zone, "OnTriggerExit", wheel);
		Assert.Equal(new[] { 1, 1 }, fired);
		// The object ends with one trigger fewer than there are inputs, e.g. two for three zones.
		Assert.Equal(inputs - 1, logicObject.GetComponents<TriggerTR>().Length);
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void SameColliderLogicHoldsAtEveryDepthOfALongList(bool and)
	{
		Host.Fresh();
		List<TriggerTR> zones = new List<TriggerTR>();
		for (int i = 0; i < 4; i++)
			zones.Add(Zone<TriggerEnterExit>("Zone" + i, t => t._useCount = false));
		GameObject logicObject = new GameObject("Logic");
		logicObject.SetActive(false);
		if (and)
		{
			LogicAndMultiaryTrigger logicAnd = logicObject.AddComponent<LogicAndMultiaryTrigger>();
			logicAnd.triggers = zones;
			// _onOneCollider asks for the same body in the inputs, not just any body.
			logicAnd._onOneCollider = true;
		}
		else
		{
			LogicOrMultiaryTrigger logicOr = logicObject.AddComponent<LogicOrMultiaryTrigger>();
			logicOr.triggers = zones;
			logicOr._onOneCollider = true;
		}
		logicObject.SetActive(true);
		int[] fired = Count(logicObject.GetComponent<TriggerTR>());
		Engine.Step(3);
		Collider first = Body("First"), second = Body("Second");

		// The last two zones hold different bodies: AND needs the first body in all four, and OR
		// turns on for each body that enters.
		Send(zones[2], "OnTriggerEnter", second);
		foreach (int i in new[] { 0, 1, 3 })
			Send(zones[i], "OnTriggerEnter", first);
		// AND: second holds zone 2, so first is in only three of the four and nothing fires; OR:
		// it fires once for second and once more for first, 2 in all.
		Assert.Equal(and ? 0 : 2, fired[0]);
		if (and)
		{
			// With first now in zone 2 as well, it is in all four and AND fires.
			Send(zones[2], "OnTriggerEnter", first);
			Assert.Equal(1, fired[0]);
		}
	}

	[Fact]
	public void SameColliderAndNeedsOneBodyInBothZones()
	{
		Host.Fresh();
		// Zones that report every body, not only the first one in.
		TriggerEnterExit a = Zone<TriggerEnterExit>("A", t => t._useCount = false);
		TriggerEnterExit b = Zone<TriggerEnterExit>("B", t => t._useCount = false);
		LogicAndBinaryTrigger logic = Zone<LogicAndBinaryTrigger>("Logic", t => { t.triggerA = a; t.triggerB = b; t._onOneCollider = true; });
		int[] fired = Count(logic);
		Engine.Step();
		Collider first = Body("First"), second = Body("Second");

		Send(a, "OnTriggerEnter", first);
		Send(b, "OnTriggerEnter", second);
		// Different bodies in A and B do not satisfy AND.
		Assert.Equal(0, fired[0]);
		Send(b, "OnTriggerEnter", first);
		Assert.Equal(1, fired[0]);
		// Second leaving B changes nothing, because first is still in both; first leaving A turns
		// the logic off.
		Send(b, "OnTriggerExit", second);
		Assert.Equal(0, fired[1]);
		Send(a, "OnTriggerExit", first);
		Assert.Equal(1, fired[1]);
	}

	[Fact]
	public void CheckpointSaveAndResetRestoreTheLogicState()
	{
		Host.Fresh();
		TriggerEnterExit a = Zone<TriggerEnterExit>("A"), b = Zone<TriggerEnterExit>("B");
		LogicAndBinaryTrigger logic = Zone<LogicAndBinaryTrigger>("Logic", t => { t.triggerA = a; t.triggerB = b; });
		int[] fired = Count(logic);
		Engine.Step();
		Collider first = Body("First"), second = Body("Second");

		Send(a, "OnTriggerEnter", first);
		// SaveAll records A holding a body, and ResetAll brings that back after the exit.
		ResetState.SaveAll();
		Send(a, "OnTriggerExit", first);
		ResetState.ResetAll();
		// A counts as occupied again, as at the checkpoint.
		Send(b, "OnTriggerEnter", second);
		// Without the reset, A would be empty and entering B alone would not turn AND on.
		Assert.Equal(1, fired[0]);
	}

	[Theory]
	[InlineData(true, 1)]  // AND: the body counts as in A again, so entering B fires
	[InlineData(false, 0)] // OR: the body counts as in A again, so entering B is no change
	public void CheckpointResetRestoresWhichBodiesWereInEachZone(bool and, int on)
	{
		Host.Fresh();
		TriggerEnterExit a = Zone<TriggerEnterExit>("A", t => t._useCount = false);
		TriggerEnterExit b = Zone<TriggerEnterExit>("B", t => t._useCount = false);
		TriggerTR logic = and
			? Zone<LogicAndBinaryTrigger>("Logic", t => { t.triggerA = a; t.triggerB = b; t._onOneCollider = true; })
			: Zone<LogicOrBinaryTrigger>("Logic", t => { t.triggerA = a; t.triggerB = b; t._onOneCollider = true; });
		Engine.Step();
		Collider body = Body("Body");

		Send(a, "OnTriggerEnter", body);
		ResetState.SaveAll();
		Send(a, "OnTriggerExit", body);
		ResetState.ResetAll();
		// Counting starts after the reset, so only the effect of entering B is seen.
		int[] fired = Count(logic);
		Send(b, "OnTriggerEnter", body);
		Assert.Equal(on, fired[0]);
	}

	[Fact]
	public void TriggerablesReactEvenWhenTheirAwakeHidesThem()
	{
		Host.Fresh();
		TriggerEnterExit zone = Zone<TriggerEnterExit>("Zone");
		TriggerTR[] triggers = { zone };

		// Each triggerable is made inactive, wired to the zone and then activated, and the first
		// assertion shows its target hidden or disabled from the start.
		ActivableOnOffTriggerable bridge = Host.Make<ActivableOnOffTriggerable>("Bridge", false);
		bridge.triggers = triggers;
		bridge.gameObject.SetActive(true);

		Prop motor = Host.Make<Prop>("Motor");
		ComponentEnableTriggerable enabler = Host.Make<ComponentEnableTriggerable>("Enabler", false);
		enabler.triggers = triggers;
		// The enabler turns the motor on with the zone and turns it off again when the zone turns
		// off.
		enabler.componentToEnable = motor;
		enabler.unactivateAfter = true;
		enabler.gameObject.SetActive(true);

		Transform[] chain = { new GameObject("Link0").transform, new GameObject("Link1").transform };
		TriggerableActivateChain chainer = Host.Make<TriggerableActivateChain>("Chain", false);
		chainer.triggers = triggers;
		// The chain shows its links one at a time: the first at once and the second within 20 more
		// steps.
		chainer.chainObjects = chain;
		chainer.gameObject.SetActive(true);

		JointDestructorTriggerable cutter = Host.Make<JointDestructorTriggerable>("Cutter", false);
		cutter.triggers = triggers;
		cutter.gameObject.SetActive(true);

		Collider crate = Body("Crate");
		// The cutter removes this joint when the zone fires.
		crate.gameObject.AddComponent<FixedJoint>();
		Engine.Step();
		Assert.False(bridge.gameObject.activeSelf || motor.enabled || chain[0].gameObject.activeSelf);

		Send(zone, "OnTriggerEnter", crate);
		Engine.Step();
		Assert.True(bridge.gameObject.activeSelf && motor.enabled && chain[0].gameObject.activeSelf);
		Assert.False(chain[1].gameObject.activeSelf);
		Assert.Null(crate.GetComponent<FixedJoint>());
		Engine.Step(20);
		Assert.True(chain[1].gameObject.activeSelf);

		Send(zone, "OnTriggerExit", crate);
		// On exit the bridge hides and the motor is disabled again.
		Assert.False(bridge.gameObject.activeSelf || motor.enabled);
		Assert.Empty(Engine.exceptions);
	}
}
