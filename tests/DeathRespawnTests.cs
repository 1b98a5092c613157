/*
 * Checks how the vehicle dies and respawns, and how the level is put back. Level builds the
 * camera, surfaces and vehicle, and records each death case sent to VehicleDeath._deathListeners.
 * A wheel collider touching a checkpoint saves the level; a later death, whether by a KillingZone,
 * ForceKill, a crush or wheels pulled apart, leads after some steps to a new vehicle at the last
 * checkpoint, with the Reset components restoring what was saved there. Respawner and LifeCycle
 * bring their own objects back without any death.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Death = KillingZone.DeathCase;

public class DeathRespawnTests
{
	[Fact]
	public void AKillingZoneKillsTheVehicleWhichRespawnsAtTheLastCheckPointWithTheLevelAsSavedThere()
	{
		Host.Boot();
		LevelsManager.Instance.LoadChapter(0);
		Engine.Step(10);
		StatisticsManager stats = StatisticsManager.Instance;
		VehicleStructure v = Level(out List<Death> died);
		// follow is the state that Level set on the director; the death state is hooked to the
		// camera through CameraDeath.
		CameraState follow = CameraDirector.Instance._currentState, deathView = Host.Make<CameraState>("Death");
		Camera.main.gameObject.AddComponent<CameraDeath>()._deathState = deathView;
		int respawned = 0;
		System.Action count = () => respawned++;
		// Respawned is a static event, so the counter is detached once the respawn has run.
		VehicleStructure.Respawned += count;
		Transform crate = Kit.Solid("Crate", new Vector3(3, 0, 0), Vector3.one).transform;
		crate.gameObject.AddComponent<ResetTransform>();
		Engine.Step(2);
		CheckPoint(new Vector3(5, 0, 0)).SendMessage("OnTriggerEnter", v._wheel2.collider);
		// The crate's position at x 3 is saved when the checkpoint is passed; moving it to x 9
		// afterward lets the respawn show that it was restored.
		crate.position = new Vector3(9, 0, 0);

		GameObject pit = Kit.Solid("Pit", new Vector3(8, -3, 0), Vector3.one).gameObject;
		KillingZone killer = Host.Make<KillingZone>("Killer", false);
		// The KillingZone listens to the pit's TriggerEnterExit, so a wheel entering the pit kills
		// with the zone's Fall case.
		killer.triggers = new TriggerTR[] { pit.AddComponent<TriggerEnterExit>() };
		killer._type = Death.Fall;
		killer.gameObject.SetActive(true);
		pit.SendMessage("OnTriggerEnter", v._wheel1.collider);

		// The death is handled at once, before any step runs: the case is listed, the level's
		// death count rises to 1, the controller is off and the wheel moves to the VehicleDead
		// layer.
		Assert.Equal(new[] { Death.Fall }, died);
		Assert.Equal(1, stats._levelsStatistics[LevelsManager.Instance.CurrentLevel._name]._deathCount);
		Assert.True(v.GetComponent<VehicleDeath>().IsDead && !v.controller.enabled);
		Assert.Equal(LayerMask.NameToLayer("VehicleDead"), v._wheel1.layer);
		// Two steps later, the camera shows the death state while the fade is partly dark.
		Engine.Step(2);
		Assert.Equal(deathView, CameraDirector.Instance._currentState);
		Assert.InRange(FadeUtils.instance.alpha, 0.3f, 1f);

		// After the fade, exactly one respawn has run: the dead vehicle is destroyed, and a new
		// Instance stands at the checkpoint's x 5 with control, the follow state and a nearly
		// clear view restored.
		Engine.Step(40);
		VehicleStructure.Respawned -= count;
		Assert.Equal(1, respawned);
		Assert.True(v == null);
		Assert.Equal(new Vector3(5, 0, 0), VehicleStructure.Instance.transform.position);
		Assert.True(VehicleStructure.Instance.controller.enabled);
		Assert.Equal(follow, CameraDirector.Instance._currentState);
		Assert.InRange(FadeUtils.instance.alpha, 0f, 0.2f);
		Assert.Equal(new Vector3(3, 0, 0), crate.position);
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData("crush", Death.Crush)]
	[InlineData("separate", Death.Separate)]
	[InlineData("explose", Death.Explose)]
	[InlineData("stranger", Death.NotDead)]
	public void CrushesSeparationAndExplosionsKillOnlyThroughTheWheels(string how, Death expected)
	{
		Host.Boot();
		VehicleStructure v = Level(out List<Death> died);
		GameObject lost = null;
		v.WheelExplosed += wheel => lost = wheel;
		// Each case builds its own kind of death: a press tagged KillingZone over the vehicle, the
		// second wheel pulled 3 units away, or ForceKill on a wheel. ForceKill on a collider
		// outside the vehicle kills nothing.
		if (how == "crush")
			Kit.Solid("Press", new Vector3(-0.6f, 0.8f, 0), Vector3.one, "KillingZone");
		else if (how == "separate")
			v._wheel2.transform.position += Vector3.right * 3;
		else
			KillingZone.ForceKill(how == "explose" ? v._wheel1.collider : Kit.Solid("Rock", Vector3.zero, Vector3.one), Death.Explose);
		Engine.Step(2);

		Assert.Equal(expected == Death.NotDead ? new Death[0] : new[] { expected }, died);
		// Casting to object checks the reference handed to WheelExplosed without Unity's ==, which
		// would call the destroyed wheel null.
		Assert.Equal(how == "explose", (object)lost != null && v._wheel1 == null);
		Assert.Equal(how == "separate", v._wheel1.GetComponent<Joint>() == null && v._wheel1.rigidbody.velocity.x < -10f);
	}

	[Fact]
	public void TheResetFamilyRestoresWhatTheLastCheckPointSaved()
	{
		Host.Boot();
		VehicleStructure v = Level(out List<Death> died);
		GameObject door = new GameObject("Door");
		door.AddComponent<ResetActiveState>();
		Rigidbody box = door.AddComponent<ResetRigidbody>().rigidbody;
		box.useGravity = false;
		ResetComponentEnable lamp = Host.Make<ResetComponentEnable>("Lamp");
		lamp.componentToReset = lamp.gameObject.AddComponent<CameraState>();
		Engine.Step(2);
		CheckPoint first = CheckPoint(new Vector3(5, 0, 0)), second = CheckPoint(new Vector3(20, 0, 0));
		first.SendMessage("OnTriggerEnter", v._wheel1.collider);
		// Between the two checkpoints, the box gets an upward velocity and the lamp's component is
		// switched off; the second checkpoint saves these values.
		box.velocity = Vector3.up;
		lamp.componentToReset.enabled = false;
		second.SendMessage("OnTriggerEnter", v._wheel1.collider);
		// These changes come after the last save, so the respawn must undo them; debris made after
		// it is removed by ResetDestroy.
		door.SetActive(false);
		box.isKinematic = true;
		lamp.componentToReset.enabled = true;
		ResetDestroy debris = Host.Make<ResetDestroy>("Debris");
		// Passing the last checkpoint again saves nothing new.
		second.SendMessage("OnTriggerEnter", v._wheel1.collider);

		// ForceKill with no arguments gives the Immediate case.
		KillingZone.ForceKill();
		Engine.Step(45);
		Assert.Equal(new[] { Death.Immediate }, died);
		// Everything matches the second checkpoint and not the first: the door is active, the box
		// is not kinematic and moves up, and the component is off.
		Assert.Equal(new Vector3(20, 0, 0), VehicleStructure.Instance.transform.position);
		Assert.True(door.activeSelf && !box.isKinematic);
		Assert.Equal(Vector3.up, box.velocity);
		Assert.False(lamp.componentToReset.enabled);
		Assert.True(debris == null);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ARespawnerAndALifeCycleBringTheirObjectsBack()
	{
		Host.Boot();
		GameObject button = Kit.Solid("Button", Vector3.zero, Vector3.one).gameObject;
		Respawner rock = Host.Make<Respawner>("Rock", false);
		rock.triggers = new TriggerTR[] { button.AddComponent<TriggerEnterExit>() };
		rock.velocityToApply = Vector3.up;
		rock.rigidbody.useGravity = false;
		rock.gameObject.SetActive(true);
		LifeCycle cloud = Host.Make<LifeCycle>("Cloud", false);
		cloud._lifeCycle = 0.5f;
		cloud.gameObject.AddComponent<Rigidbody>().useGravity = false;
		cloud.rigidbody.velocity = Vector3.right;
		cloud.gameObject.SetActive(true);
		Engine.Step(20);
		// The chained assignment moves the rock to x -4 and gives both bodies a velocity of 4
		// units to the left.
		rock.transform.position = rock.rigidbody.velocity = cloud.rigidbody.velocity = Vector3.left * 4;

		// Any collider entering the button's trigger sets the Respawner going; here it is the
		// button's own.
		button.SendMessage("OnTriggerEnter", button.collider);
		Engine.Step(62);
		// 62 steps later the rock is back at its start, the origin, and the cloud's life cycle has
		// restarted it near its start, moving right again.
		Assert.Equal(Vector3.zero, rock.transform.position);
		Assert.Equal(Vector3.right, cloud.rigidbody.velocity);
		Assert.InRange(cloud.transform.position.x, 0f, 0.5f);
		Engine.Step(50);
		// After 50 more steps, the rock is visible and has been given velocityToApply.
		Assert.True(rock.renderer.enabled);
		Assert.Equal(Vector3.up, rock.rigidbody.velocity);
	}

	// A booted level's camera, surfaces and vehicle, whose deaths are listed.
	static VehicleStructure Level(out List<Death> died)
	{
		Kit.Surfaces();
		Kit.Camera().ChangeCameraState(Host.Make<CameraState>("Follow"), 0f);
		VehicleStructure v = Kit.Vehicle(Vector3.zero);
		// The same list is handed back through died and subscribed to VehicleDeath.
		List<Death> list = died = new List<Death>();
		v.GetComponent<VehicleDeath>()._deathListeners += list.Add;
		Engine.Step(30);
		return v;
	}

	static CheckPoint CheckPoint(Vector3 at)
	{
		// A solid at the given point with a CheckPoint on it; the tests trigger it by sending
		// OnTriggerEnter with a wheel collider.
		return Kit.Solid("CheckPoint", at, Vector3.one).gameObject.AddComponent<CheckPoint>();
	}
}
