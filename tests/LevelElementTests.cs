/*
 * Exercises the level's moving and reacting elements against a vehicle built the way a level holds
 * it. The elements are a mine cart, a gun, a teleporter, a programmable rail, a pipe, a fluid
 * emitter, force elements, spawners, pixel movers, a slot strip, typewriter text and triggered
 * effects. Vehicle and Wheel assemble the tagged vehicle on a surface manager. The other builders
 * make one element inactive, fill its fields and activate it, so Awake sees them. Tests drive the
 * elements by sending trigger and collision messages through Send, shooting GunTriggers and
 * stepping frames, then check velocities, positions, activation and copy counts. Each test that
 * adds a static GunManager.OnShoot handler removes it in a finally block.
 */
using UnityEngine;
using Xunit;
using static TriggerTests;

public class LevelElementTests
{
	// The vehicle as a level holds it: the tagged root with its parts and two wheels, on the
	// surfaces' manager.
	internal static VehicleStructure Vehicle(Vector3 at, bool player = true)
	{
		// Built inactive and given one default surface before its Awake.
		SurfaceManager surfaces = Host.Make<SurfaceManager>("Surfaces", false);
		surfaces._surfaces = new[] { new Surface() };
		surfaces.gameObject.SetActive(true);
		GameObject root = new GameObject("Vehicle");
		root.SetActive(false);
		// The Vehicle layer is what the carrier's and the gun's masks select, and Wheel copies it
		// to both wheels.
		root.layer = LayerMask.NameToLayer("Vehicle");
		root.transform.position = at;
		// No gravity, so the vehicle stays where it is put unless an element moves it.
		root.AddComponent<Rigidbody>().useGravity = false;
		VehicleStructure structure = root.AddComponent<VehicleStructure>();
		structure._wheel1 = Wheel("Wheel1", root.transform, new Vector3(-1f, 0f, 0f));
		structure._wheel2 = Wheel("Wheel2", root.transform, new Vector3(1f, 0f, 0f));
		root.AddComponent<VehicleMotor>();
		root.AddComponent<VehicleJumper>();
		root.AddComponent<VehicleBalance>();
		// Only a player vehicle gets the tag, the controller and the aspect; the teleporter test
		// reads the aspect's colour.
		if (player)
		{
			root.tag = "Player";
			root.AddComponent<VehicleController>();
			root.AddComponent<VehicleAspect>();
		}
		// Activated last, so every component wakes with both wheels already set.
		root.SetActive(true);
		return structure;
	}

	internal static GameObject Wheel(string name, Transform parent, Vector3 at)
	{
		GameObject wheel = new GameObject(name);
		wheel.layer = parent.gameObject.layer;
		wheel.transform.parent = parent;
		wheel.transform.localPosition = at;
		wheel.AddComponent<SphereCollider>();
		wheel.AddComponent<Rigidbody>().useGravity = false;
		// The cart tests send collision messages to this component to mark a wheel as touching
		// ground.
		wheel.AddComponent<ContactInformation>();
		return wheel;
	}

	static MineCart Cart(out TriggerEnterExit start, out TriggerEnterExit end)
	{
		// The start zone is the cart's own trigger and the end zone is its _triggerEnd; the cart
		// stays kinematic until a ride starts.
		TriggerEnterExit startZone = Zone<TriggerEnterExit>("CartStart");
		start = startZone;
		end = Zone<TriggerEnterExit>("CartEnd");
		GameObject cart = new GameObject("MineCart");
		cart.SetActive(false);
		cart.AddComponent<Rigidbody>().isKinematic = true;
		MineCart mineCart = cart.AddComponent<MineCart>();
		mineCart.triggers = new TriggerTR[] { startZone };
		mineCart._triggerEnd = end;
		// Wheels one unit left and right, fetched as ContactInformation because that is the type
		// the cart's wheel fields hold.
		mineCart._wheel1 = Wheel("CartWheel1", cart.transform, Vector3.left).GetComponent<ContactInformation>();
		mineCart._wheel2 = Wheel("CartWheel2", cart.transform, Vector3.right).GetComponent<ContactInformation>();
		cart.SetActive(true);
		return mineCart;
	}

	[Fact]
	public void MineCartCarriesTheVehicleToItsEnd()
	{
		Host.Boot();
		VehicleStructure vehicle = Vehicle(Vector3.zero);
		MineCart cart = Cart(out TriggerEnterExit start, out TriggerEnterExit end);
		Engine.Step();

		// A vehicle wheel entering the start begins the ride. The cart leaves kinematic mode and
		// its first wheel spins at -25 about z.
		Send(start, "OnTriggerEnter", vehicle._wheel1.collider);
		Engine.Step(2);
		Assert.False(cart.rigidbody.isKinematic);
		Assert.Equal(-25f, cart._wheel1.rigidbody.angularVelocity.z, 3);

		// A jump from the ground while riding.
		Send(cart._wheel1, "OnCollisionStay", new Collision { contacts = new[] { new ContactPoint { normal = Vector3.up } } });
		// The contact's normal points up, so the wheel counts as grounded. Two frames of Jump then
		// lift the cart faster than 5 upward.
		Input.SetButton("Jump", true);
		Engine.Step(2);
		Input.SetButton("Jump", false);
		Assert.True(cart.rigidbody.velocity.y > 5f);

		// Reaching the end throws the vehicle up and forward at more than 50 on both axes and
		// stops the cart's wheel.
		Send(end, "OnTriggerEnter", vehicle._wheel1.collider);
		Engine.Step();
		Assert.True(vehicle.rigidbody.velocity.x > 50f && vehicle.rigidbody.velocity.y > 50f);
		Assert.Equal(Vector3.zero, cart._wheel1.rigidbody.angularVelocity);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void MineCartKeepsItsAirSpinCapFromTheJumpToTheLanding()
	{
		Host.Boot();
		VehicleStructure vehicle = Vehicle(Vector3.zero);
		MineCart cart = Cart(out TriggerEnterExit start, out TriggerEnterExit end);
		Engine.Step();
		Send(start, "OnTriggerEnter", vehicle._wheel1.collider);
		Collision ground = new Collision { contacts = new[] { new ContactPoint { normal = Vector3.up } } };
		Send(cart._wheel1, "OnCollisionStay", ground);

		Input.SetButton("Jump", true);
		Engine.Step(2);
		Input.SetButton("Jump", false);
		Engine.Step();
		Assert.True(cart.rigidbody.velocity.y > 5f);
		// In the air the spin is capped by the air limit; the second wheel's ground contact below
		// restores the ground limit.
		Assert.Equal(cart._maxAngularVelocityOnAir, cart.rigidbody.maxAngularVelocity);
		Send(cart._wheel2, "OnCollisionStay", ground);
		Engine.Step();
		Assert.Equal(cart._maxAngularVelocityOnGround, cart.rigidbody.maxAngularVelocity);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void MineCartRidesOnceFromItsStartAndTheCheckpointUndoesTheRide()
	{
		Host.Boot();
		VehicleStructure vehicle = Vehicle(Vector3.zero);
		MineCart cart = Cart(out TriggerEnterExit start, out TriggerEnterExit end);
		Collider wheel = vehicle._wheel1.collider, sensor = Body("Sensor");
		sensor.isTrigger = true;
		Engine.Step();

		// The end counts only during a ride, and only for solid bodies.
		Send(end, "OnTriggerEnter", wheel);
		Send(end, "OnTriggerExit", wheel);
		// The snapshot is taken before the ride, so ResetAll below returns the cart to kinematic.
		ResetState.SaveAll();
		Send(start, "OnTriggerEnter", wheel);
		// The sensor is a trigger collider, so the end ignores it. The vehicle keeps zero velocity
		// and the cart's wheel keeps spinning.
		Send(end, "OnTriggerEnter", sensor);
		Engine.Step(2);
		Assert.Equal(Vector3.zero, vehicle.rigidbody.velocity);
		Assert.Equal(-25f, cart._wheel1.rigidbody.angularVelocity.z, 3);

		ResetState.ResetAll();
		Assert.True(cart.rigidbody.isKinematic);
		// Leaving and entering the start again begins a new ride after the reset.
		Send(start, "OnTriggerExit", wheel);
		Send(start, "OnTriggerEnter", wheel);
		Assert.False(cart.rigidbody.isKinematic);
		Assert.Empty(Engine.exceptions);
	}

	static GameObject MainCamera()
	{
		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// At z -10; the teleporter test expects the camera to keep that depth when it follows the
		// vehicle.
		camera.transform.position = new Vector3(0f, 0f, -10f);
		return camera;
	}

	// A gun that reloads for 0.5 s, aims for 1 s and focuses for 0.5 s before it shoots.
	static GunManager Gun()
	{
		GunManager gun = Host.Make<GunManager>("Gun", false);
		gun._aim = new GameObject("Aim");
		gun._aimCenter = new GameObject("AimCenter");
		gun._aimCenter.AddComponent<iTweenEvent>().tweenName = "ToShoot";
		gun._aim.SetActive(false);
		gun._aimCenter.SetActive(false);
		gun._bulletHole = new GameObject("BulletHole");
		// Only bodies on the Vehicle layer are targets.
		gun._targets = 1 << LayerMask.NameToLayer("Vehicle");
		// Thirty frames of reload, sixty of aiming and thirty of focusing put the shot about 120
		// frames after activation.
		gun._timeToReload = 0.5f;
		gun._timeToFocus = 1f;
		gun._timeToShoot = 0.5f;
		gun.gameObject.SetActive(true);
		return gun;
	}

	[Fact]
	public void GunReloadsAimsFocusesAndShootsTheVehicle()
	{
		Host.Boot();
		MainCamera();
		VehicleStructure vehicle = Vehicle(Vector3.zero);
		GunTrigger target = vehicle._wheel1.AddComponent<GunTrigger>();
		int hits = 0, shots = 0;
		target.listenersOn += c => hits++;
		// A hit adds 1 and a miss 100, so a total of exactly 1 means one shot and that it hit.
		GunManager.OnShootHandler onShoot = ok => shots += ok ? 1 : 100;
		GunManager.OnShoot += onShoot;
		try
		{
			GunManager gun = Gun();

			// Traced: the aim is still hidden at frame 29 and shown by frame 32 without its
			// centre. The centre shows by frame 92, and by frame 122 the shot has fired, hiding
			// both and leaving a bullet-hole copy.
			Engine.Step(29);
			Assert.False(gun._aim.activeSelf);
			Engine.Step(3);
			Assert.True(gun._aim.activeSelf && !gun._aimCenter.activeSelf);
			Engine.Step(60);
			Assert.True(gun._aimCenter.activeSelf);
			Engine.Step(30);
			Assert.False(gun._aim.activeSelf || gun._aimCenter.activeSelf);
			Assert.Equal(1, hits);
			Assert.Equal(1, shots);
			Assert.NotNull(GameObject.Find("BulletHole(Clone)"));

			// Back to aiming after the reload; a disabled gun lets its timers pass.
			Engine.Step(32);
			Assert.True(gun._aim.activeSelf);
			// Disabled once aiming has started, the gun fires no shot and never reaches focus in
			// the next 90 frames.
			gun.enabled = false;
			Engine.Step(90);
			Assert.Equal(1, shots);
			Assert.False(gun._aimCenter.activeSelf);
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			GunManager.OnShoot -= onShoot;
		}
	}

	[Fact]
	public void TeleporterFadesTheVehicleOutMovesItToTheExitAndFadesItIn()
	{
		Host.Boot();
		GameObject camera = MainCamera();
		VehicleStructure vehicle = Vehicle(Vector3.zero);
		TriggerEnterExit zone = Zone<TriggerEnterExit>("TeleportZone", t => t._useCount = false);
		Teleporter teleporter = Host.Make<Teleporter>("Teleporter", false);
		teleporter.triggers = new TriggerTR[] { zone };
		teleporter._exit = new GameObject("Exit").transform;
		teleporter._exit.position = new Vector3(20f, 5f, 0f);
		teleporter._timeBeforeTeleportation = 0.5f;
		teleporter._timeAfterTeleporation = 0.5f;
		teleporter.gameObject.SetActive(true);
		Collider crate = Body("Crate");
		Engine.Step();

		// Any part of the vehicle teleports the whole vehicle, once.
		Send(zone, "OnTriggerEnter", vehicle._wheel1.collider);
		Send(zone, "OnTriggerEnter", vehicle._wheel2.collider);
		Send(zone, "OnTriggerEnter", crate);
		// Fifteen frames into the 0.5 s fade, the vehicle is partly transparent and has not moved
		// yet.
		Engine.Step(15);
		Assert.True(vehicle.aspect.VehicleColor.a < 1f);
		Assert.Equal(Vector3.zero, vehicle.transform.position);
		// Leaving before the fade ends cancels the teleport.
		Send(zone, "OnTriggerExit", crate);
		// The crate's exit does not stop the teleport. By 35 frames, past 0.5 s, the vehicle is at
		// the exit and the camera has followed it at z -10, while the crate stays where it was.
		Engine.Step(20);
		Assert.Equal(new Vector3(20f, 5f, 0f), vehicle.transform.position);
		Assert.Equal(new Vector3(20f, 5f, -10f), camera.transform.position);
		Assert.Equal(Vector3.zero, crate.transform.position);
		// Thirty-five more frames cover the 0.5 s after the teleport, which fades the vehicle
		// fully back in.
		Engine.Step(35);
		Assert.Equal(1f, vehicle.aspect.VehicleColor.a);
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(ParamOut.X, false, 5f, 50f)]
	[InlineData(ParamOut.X, false, -5f, 0f)]
	[InlineData(ParamOut.X, true, -5f, 50f)]
	[InlineData(ParamOut.Size, false, 2.5f, 25f)]
	[InlineData(ParamOut.Alpha, false, 2.5f, 25f)]
	public void RailMapsItsInputRangeOntoItsOutput(ParamOut output, bool symetric, float input, float expected)
	{
		Host.Fresh();
		Transform handle = new GameObject("Handle").transform;
		ProgrammableRail rail = Host.Make<ProgrammableRail>("Rail", false);
		// Given a material so the alpha case has a colour to write and read.
		rail.gameObject.AddComponent<MeshRenderer>().material = new Material((Shader)null);
		rail.targetIn = handle;
		rail.paramIn = ParamIn.Y;
		rail.paramOut = output;
		rail.symetric = symetric;
		rail.endIn = 10f;
		rail.endOut = 100f;
		rail.gameObject.SetActive(true);
		Engine.Step();

		// The input moves only after the first frame, so the output read next comes from the
		// rail's update.
		handle.localPosition = new Vector3(0f, input, 0f);
		Engine.Step();
		float actual = output == ParamOut.X ? rail.transform.localPosition.x
			: output == ParamOut.Size ? rail.transform.localScale.y : rail.renderer.material.color.a;
		Assert.Equal(expected, actual, 3);
	}

	[Fact]
	public void RailSetsItsOutputOnItsFirstFrameWhenTheInputStartsAtZero()
	{
		Host.Fresh();
		ProgrammableRail rail = Host.Make<ProgrammableRail>("Rail", false);
		rail.targetIn = new GameObject("Handle").transform;
		rail.paramOut = ParamOut.Size;
		rail.endIn = 10f;
		// begOut is the output at the start of the input range; with the handle at 0, the first
		// frame must already apply it.
		rail.begOut = 0.5f;
		rail.endOut = 2f;
		rail.gameObject.SetActive(true);
		Engine.Step();
		Assert.Equal(0.5f, rail.transform.localScale.x, 3);
	}

	[Theory]
	[InlineData(true, 3)]
	[InlineData(false, 0)]
	public void PipeCarriesTheVehicleThroughItsCornersFromEitherEnd(bool wayIn, int lastCorner)
	{
		Host.Boot();
		VehicleStructure vehicle = Vehicle(new Vector3(10f, 0f, 0f));
		Pipe pipe = Host.Make<Pipe>("Pipe", false);
		pipe.triggerIn = Zone<TriggerEnterExit>("In");
		pipe.triggerOut = Zone<TriggerEnterExit>("Out");
		pipe._corners = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			pipe._corners[i] = new GameObject("Corner" + i).transform;
			// Corners at (0,0), (2,1), (4,0) and (6,1).
			pipe._corners[i].position = new Vector3(i * 2f, i % 2, 0f);
		}
		pipe.speed = 10f;
		pipe.gameObject.SetActive(true);
		Engine.Step();

		// Gravity is turned on before the entry so the test can see the pipe turn it off and then
		// back on.
		foreach (Rigidbody body in vehicle.GetComponentsInChildren<Rigidbody>())
			body.useGravity = true;
		// Entering by triggerIn runs corners 0 to 3 and leaves at x 6; entering by triggerOut runs
		// them backwards and leaves at x 0.
		Send(wayIn ? pipe.triggerIn : pipe.triggerOut, "OnTriggerEnter", vehicle._wheel1.collider);
		Engine.Step(10);
		Assert.False(vehicle._wheel1.rigidbody.useGravity);
		Engine.Step(120);
		// Out of the last corner, under gravity again.
		Assert.Equal(pipe._corners[lastCorner].position.x, vehicle.transform.position.x, 3);
		Assert.True(vehicle.rigidbody.useGravity && vehicle._wheel2.rigidbody.useGravity);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void FluidPushesABodyAtThePointItsNearestRayHits()
	{
		// A particle just right of the body flowing up: the ray turned a quarter turn hits the
		// body's right side, so the push turns it anticlockwise.
		Rigidbody rigidbody = FluidPush(new Vector3(0.6f, 5f, 0f), Vector3.up);
		Assert.True(rigidbody.velocity.y > 0f);
		Assert.True(rigidbody.angularVelocity.z > 0.1f);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void FluidPushesABodyAtTheParticleWhenNoRayHits()
	{
		// A particle off the body's top right corner flowing right, too far for any ray: the push
		// above the centre turns the body clockwise.
		Rigidbody rigidbody = FluidPush(new Vector3(0.6f, 5.6f, 0f), Vector3.right);
		Assert.True(rigidbody.velocity.x > 0f);
		Assert.True(rigidbody.angularVelocity.z < 0f);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AGunDisabledAndEnabledDuringItsReloadRunsOneCycle()
	{
		Host.Boot();
		MainCamera();
		Vehicle(Vector3.zero);
		int shots = 0;
		GunManager.OnShootHandler onShoot = ok => shots++;
		GunManager.OnShoot += onShoot;
		try
		{
			GunManager gun = Gun();
			// Ten frames into the 30-frame reload, the gun is disabled and enabled again. The next
			// 130 frames cover one full 120-frame cycle from the re-enable but not two, so exactly
			// one shot is expected.
			Engine.Step(10);
			gun.enabled = false;
			gun.enabled = true;
			Engine.Step(130);
			Assert.Equal(1, shots);
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			GunManager.OnShoot -= onShoot;
		}
	}

	// A fluid with one particle at the given place and velocity, touching a still body at (0, 5).
	static Rigidbody FluidPush(Vector3 position, Vector3 velocity)
	{
		// Builds the fluid inactive so its particle collider radius is set before Awake, and stops
		// the particle system from playing on its own.
		Host.Boot();
		MainCamera();
		TRFluidEmitter fluid = Host.Make<TRFluidEmitter>("Fluid", false);
		ParticleSystem particles = fluid.gameObject.AddComponent<ParticleSystem>();
		particles.playOnAwake = false;
		fluid._particleColliderRadius = 0.2f;
		fluid.gameObject.SetActive(true);
		Collider body = Body("Body");
		body.transform.position = new Vector3(0f, 5f, 0f);
		Rigidbody rigidbody = body.gameObject.AddComponent<Rigidbody>();
		rigidbody.useGravity = false;
		Engine.Step();

		// One particle placed by hand with a ten-second lifetime, so it is still there during the
		// two frames that follow.
		particles.SetParticles(new[] { new ParticleSystem.Particle { position = position, velocity = velocity, lifetime = 10f } }, 1);
		// The body enters the fluid's trigger; two frames later its velocity and spin show where
		// the push was applied.
		Send(fluid, "OnTriggerEnter", body);
		Engine.Step(2);
		return rigidbody;
	}

	static Rigidbody Crate(string name, Vector3 at)
	{
		// Body's collider given a rigidbody with no gravity, so only the element under test moves
		// it.
		Rigidbody body = Body(name).gameObject.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.transform.position = at;
		return body;
	}

	static GameObject Prefab<T>(string name) where T : Component
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		prefab.AddComponent<T>();
		// Registered as an asset before activation so spawners can copy it; the copies carry the
		// "(Clone)" name that Copies counts.
		Engine.AddAsset(prefab);
		prefab.SetActive(true);
		return prefab;
	}

	[Fact]
	public void ForceElementsPushTheBodiesTheyTouch()
	{
		Host.Fresh();
		Rigidbody crate = Crate("Crate", Vector3.zero), link = Crate("Link", Vector3.up);
		crate.gameObject.AddComponent<ConfigurableJoint>().connectedBody = link;
		ContactPoint[] up = { new ContactPoint { normal = Vector3.up } };

		// The bouncer reflects the body and what is jointed to it.
		Send(Host.Make<Bouncy>("Bouncy"), "OnCollisionEnter", new Collision { collider = crate.collider, relativeVelocity = new Vector3(2f, -5f, 0f), contacts = up });
		Assert.Equal(new Vector3(2f, 5f, 0f), crate.velocity);
		Assert.Equal(new Vector3(2f, 5f, 0f), link.velocity);

		ConveyorBelt belt = Host.Make<ConveyorBelt>("Belt");
		belt._speed = 2f;
		belt._conveyorBeltForce = 5f;
		crate.velocity = Vector3.zero;
		// One contact on the belt gives the crate a speed of 0.2 to the right.
		Send(belt, "OnCollisionStay", new Collision { collider = crate.collider, contacts = up });
		Assert.Equal(0.2f, crate.velocity.x, 4);

		// The dynamite blows its fragments away on the physics step after its trigger.
		Dynamite dynamite = Host.Make<Dynamite>("Dynamite", false);
		GunTrigger fuse = Zone<GunTrigger>("Fuse");
		dynamite.triggers = new TriggerTR[] { fuse };
		dynamite._fragments = new[] { link };
		dynamite._force = 100f;
		dynamite._radius = 10f;
		dynamite.gameObject.SetActive(true);
		link.velocity = Vector3.zero;
		// The shot does not move the fragment at once; after three frames the fragment, one unit
		// above the dynamite, has been blown upward.
		fuse.Shoot(crate.collider);
		Assert.Equal(Vector3.zero, link.velocity);
		Engine.Step(3);
		Assert.True(link.velocity.y > 1f);

		// A rolling prop turns only while active.
		Prop prop = crate.gameObject.AddComponent<Prop>();
		// While the prop is inactive, three frames of Rolling leave the crate unturned; once it is
		// active, they give the crate a positive spin about z.
		prop.activeProp = false;
		crate.gameObject.AddComponent<Rolling>().moveForce = 10f;
		crate.angularVelocity = Vector3.zero;
		Engine.Step(3);
		Assert.Equal(Vector3.zero, crate.angularVelocity);
		prop.activeProp = true;
		Engine.Step(3);
		Assert.True(crate.angularVelocity.z > 0f);
		Assert.Empty(Engine.exceptions);
	}

	static int Copies(string name)
	{
		int count = 0;
		// Counts the copies, by their "(Clone)" name, among the transforms the engine finds.
		foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
			if (t.name == name + "(Clone)")
				count++;
		return count;
	}

	[Fact]
	public void SpawnersBuildCopiesAndLimitedThingsGo()
	{
		Host.Fresh();
		Builder builder = Host.Make<Builder>("Builder", false);
		builder.objectToBuild = Prefab<Rigidbody>("Rock");
		builder.delay = 0.5f;
		builder.velocityToApply = Vector3.right;
		builder.gameObject.SetActive(true);
		PathFollower follower = Host.Make<PathFollower>("Follower", false);
		follower._follower = Prefab<LifeTimeLimited>("Cart");
		follower._path = follower.gameObject.AddComponent<iTweenPath>();
		follower._path.nodes.Add(Vector3.zero);
		follower._path.nodes.Add(new Vector3(10f, 0f, 0f));
		follower._time = 1f;
		// With both ends of the random range at 0.6, the draw leaves nothing random.
		follower._randomSpawnFrom = follower._randomSpawnTo = 0.6f;
		follower.gameObject.SetActive(true);

		// The builder builds on its first frame and again after 0.5 s, thirty frames later, so 31
		// frames give two rocks, each moving at velocityToApply.
		Engine.Step(31);
		Assert.Equal(2, Copies("Rock"));
		Assert.Equal(1f, GameObject.Find("Rock(Clone)").rigidbody.velocity.x);
		// Disabled, the builder adds no rock in the next thirty frames; meanwhile the first cart
		// has passed x 3 on its 1 s run over 10 units.
		builder.enabled = false;
		Engine.Step(30);
		Assert.Equal(2, Copies("Rock"));
		Assert.True(GameObject.Find("Cart(Clone)").transform.position.x > 3f);
		// Each cart lives as long as its run along the path.
		Engine.Step(40);
		Assert.Equal(1, Copies("Cart"));

		// A destroyable goes after its delay plus its destroyer's, and only for a destroyer.
		Destroyable cactus = Host.Make<Destroyable>("Cactus");
		cactus.delay = 0.2f;
		Destroyer destroyer = Body("Destroyer").gameObject.AddComponent<Destroyer>();
		destroyer.delay = 0.3f;
		// The stone has no Destroyer, so only the destroyer's entry counts. 0.2 s plus 0.3 s is
		// thirty frames, so the cactus is still there at 28 and gone by 32.
		Send(cactus, "OnTriggerEnter", Body("Stone"));
		Send(cactus, "OnTriggerEnter", destroyer.collider);
		Engine.Step(28);
		Assert.True(cactus != null);
		Engine.Step(4);
		Assert.True(cactus == null);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ABuilderAtRandomIntervalsStopsWhenDisabled()
	{
		Host.Fresh();
		Builder builder = Host.Make<Builder>("Builder", false);
		builder.objectToBuild = Prefab<Rigidbody>("Rock");
		builder.delay = 0.5f;
		builder.randomness = 0.1f;
		builder.gameObject.SetActive(true);
		// The first rock is built on the first frame.
		Engine.Step();
		Assert.Equal(1, Copies("Rock"));

		builder.enabled = false;
		Engine.Step(60);
		Assert.Equal(1, Copies("Rock"));
		// Enabled again, it builds at once and then waits at least 0.4 s.
		builder.enabled = true;
		// Twenty frames are a third of a second, under the 0.4 s shortest wait, so only the rock
		// built at once on re-enabling is added.
		Engine.Step(20);
		Assert.Equal(2, Copies("Rock"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PixelMoversStepByWholeCells()
	{
		Host.Fresh();
		FollowingPixels follower = Host.Make<FollowingPixels>("Follower", false);
		follower.targetVehicle = false;
		follower.target = new GameObject("Target").transform;
		follower.target.position = new Vector3(10f, 0f, 0f);
		follower.limitRight = 3f;
		follower.speed = 2f;
		follower.gameObject.SetActive(true);
		MovingPixels mover = Host.Make<MovingPixels>("Mover", false);
		// Three cells right, then two up.
		mover.moves = new[] { new MovingPixels.Move { number = 3, direction = MovingPixels.Move.Direction.Right }, new MovingPixels.Move { number = 2, direction = MovingPixels.Move.Direction.Up } };
		mover.speed = 10f;
		mover.loopType = iTween.LoopType.none;
		mover.gameObject.SetActive(true);

		// Partway through the move x is still a whole number, since the mover jumps by cells. Two
		// hundred more frames reach (3, 2).
		Engine.Step(10);
		Assert.Equal(Mathf.Round(mover.transform.position.x), mover.transform.position.x);
		Engine.Step(200);
		Assert.Equal(new Vector3(3f, 2f, 0f), mover.transform.position);
		// One cell a tick toward the target; the limit is checked before the step.
		Assert.Equal(4f, follower.transform.position.x);
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(0, true)]
	[InlineData(1, false)]
	public void SlotStripWinsOnlyOnItsSprite(int index, bool wins)
	{
		Host.Fresh();
		GunTrigger stop = Zone<GunTrigger>("Stop");
		Defilement strip = Host.Make<Defilement>("Strip", false);
		strip.renderer.material = new Material((Shader)null);
		strip.triggerStop = stop;
		strip.speed = 0.01f;
		strip.indexSucceed = index;
		strip.gameObject.SetActive(true);
		bool[] result = new bool[2];
		// A win calls the On listeners and a loss the Off ones; exactly one of the two is
		// expected.
		strip.listenersOn += c => result[0] = true;
		strip.listenersOff += c => result[1] = true;
		Engine.Step();

		// Four sprites of inertia from the start: it stops on sprite 0.
		stop.Shoot(null);
		// Sixty-five frames let the strip slow down and stop after the shot.
		Engine.Step(65);
		Assert.Equal(new[] { wins, !wins }, result);
		Assert.Empty(Engine.exceptions);
	}

	static ProgressiveText Line(string text, TriggerTR cue)
	{
		ProgressiveText line = Host.Make<ProgressiveText>(text, false);
		line.GetComponent<TextMesh>().text = text;
		// The second line is given a null trigger, so only the first line's nextLine can start it.
		line.triggers = new[] { cue };
		line.gameObject.SetActive(true);
		return line;
	}

	[Fact]
	public void TypewriterTypesItsLinesInTurnToItsSound()
	{
		Host.Boot();
		AG_AudioEventPool pool = AG_AudioEngineSingleton.GetInstance().audioevent_pool;
		foreach (string name in new[] { "TypeStart", "TypeStop" })
		{
			// Each event has one 1 s clip on the 3D effects bus, and init runs only after both
			// events are in the pool.
			AGp_AudioEvent sound = new AGp_AudioEvent { name = name, bus = new AGp_Bus(AG_Mixer.SFX3D_BUS), audio_clips_count = 1, pitch = 1f };
			sound.audio_clips[0] = new AudioClip(name, 1f);
			pool.audio_events.Add(sound);
		}
		pool.init();
		// The test finds the played sounds as objects named after their events.
		NewBehaviourScript voice = Host.Make<NewBehaviourScript>("Voice", false);
		voice.template_audiosource = Prefab<AudioSource>("VoiceSource");
		voice.startEvent = "TypeStart";
		voice.stopEvent = "TypeStop";
		voice.gameObject.SetActive(true);
		GunTrigger cue = Zone<GunTrigger>("Cue");
		ProgressiveText first = Line("Hi", cue), second = Line("Yo", null);
		first.nextLine = second;
		Engine.Step();

		// Both lines start inactive and wait for their cue.
		Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf);
		cue.Shoot(null);
		// After six frames one letter of the first line is typed and the start sound is playing,
		// and no stop sound has been made yet.
		Engine.Step(6);
		Assert.Equal("H", first.GetComponent<TextMesh>().text);
		Assert.True(GameObject.Find("TypeStart").audio.isPlaying);
		Assert.Null(GameObject.Find("TypeStop"));
		// Forty more frames type both lines in turn, after which the stop sound exists.
		Engine.Step(40);
		Assert.Equal("Hi", first.GetComponent<TextMesh>().text);
		Assert.Equal("Yo", second.GetComponent<TextMesh>().text);
		Assert.NotNull(GameObject.Find("TypeStop"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void EffectsFollowTheirTriggerOrTheirLinkAndComeBackOnReset()
	{
		Host.Fresh();
		GunTrigger cue = Zone<GunTrigger>("Cue");
		ParticlesTriggerable smoke = Host.Make<ParticlesTriggerable>("Smoke", false);
		smoke.triggers = new TriggerTR[] { cue };
		// With playOnEnter off, the trigger stops the particles, and the reset below restarts
		// them.
		smoke.playOnEnter = false;
		smoke.gameObject.SetActive(true);
		OpenLightTriggerable lamp = Host.Make<OpenLightTriggerable>("Lamp", false);
		lamp.triggers = smoke.triggers;
		// Once triggered, the lamp's radius grows to 5 over 1 s.
		lamp._endRadius = 5f;
		lamp._time = 1f;
		lamp.gameObject.SetActive(true);
		Transform gear = new GameObject("Gear").transform;
		gear.localRotation = Quaternion.Euler(0f, 0f, 350f);
		RotationLink linked = Host.Make<RotationLink>("Linked", false);
		linked.linkedObject = gear;
		linked.ratio = 0.5f;
		linked.gameObject.SetActive(true);
		Engine.Step();

		// Saved before the trigger, so ResetAll returns the smoke to playing.
		ResetState.SaveAll();
		cue.Shoot(null);
		// The gear turns 20 degrees across 0: the linked one follows by half, the short way.
		gear.localRotation = Quaternion.Euler(0f, 0f, 10f);
		// Sixty-five frames cover the lamp's 1 s, and the linked object, starting at 0, ends at
		// 10.
		Engine.Step(65);
		Assert.False(smoke.particleSystem.isPlaying);
		Assert.Equal(5f, lamp.GetComponent<Light2D>().lightRadius);
		Assert.Equal(10f, linked.transform.eulerAngles.z, 2);
		ResetState.ResetAll();
		Assert.True(smoke.particleSystem.isPlaying);
		Assert.Empty(Engine.exceptions);
	}
}
