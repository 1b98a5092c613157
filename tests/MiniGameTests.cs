/*
 * Tests for the mini-game parts: a bouncing ball, the breakout racket's deflection, a vehicle
 * driven by script, a ball that dies, respawns and finishes a puzzle, and a keypad code that shows
 * a label. Contacts and triggers are delivered with Send instead of waiting for real physics, and
 * the engine is stepped to let timed effects run. Balls and rackets are built inactive and enabled
 * only once their components and fields are set.
 */
using UnityEngine;
using Xunit;
using static TriggerTests;
using static LevelElementTests;

public class MiniGameTests
{
	/// <summary>
	/// Collider, renderer, a gravity-free rigidbody, its starting velocity and a Bouncing whose
	/// mask of -1 has every layer bit set are all in place before the object is enabled.
	/// </summary>
	static Rigidbody Ball(Vector3 velocity)
	{
		GameObject ball = new GameObject("Ball");
		ball.SetActive(false);
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<MeshRenderer>();
		ball.AddComponent<Rigidbody>().useGravity = false;
		ball.rigidbody.velocity = velocity;
		ball.AddComponent<Bouncing>().mask = -1;
		ball.SetActive(true);
		return ball.rigidbody;
	}

	static BreakoutRacket Racket()
	{
		// The racket's box is a trigger, so the ball reaches it through OnTriggerEnter, and its
		// mask of -1 accepts every layer.
		BreakoutRacket racket = Host.Make<BreakoutRacket>("Racket", false);
		racket.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		racket.layerMask = -1;
		racket.gameObject.SetActive(true);
		return racket;
	}

	[Fact]
	public void BreakoutBallBouncesOffTheRacketAndTheWalls()
	{
		Host.Fresh();
		BreakoutRacket racket = Racket();
		Rigidbody ball = Ball(new Vector3(0f, -10f, 0f));
		ball.transform.position = new Vector3(0.5f, 1f, 0f);
		BouncingBar wall = Host.Make<BouncingBar>("Wall");
		wall.gameObject.AddComponent<BoxCollider>();
		wall.transform.position = new Vector3(3f, 0f, 0f);

		Engine.Step(6);
		// The ball meets the racket at x 0.5, right of the racket's centre, so it leaves going up
		// and to the right at the same speed of 10.
		Send(racket, "OnTriggerEnter", ball.collider);
		Assert.True(ball.velocity.y > 9f && ball.velocity.x > 3f);
		Assert.Equal(10f, ball.velocity.magnitude, 3);
		Engine.Step(6);
		// The wall flips only the sideways part: x turns negative while the ball keeps climbing.
		Send(ball, "OnTriggerEnter", wall.collider);
		Assert.True(ball.velocity.x < -3f && ball.velocity.y > 9f);

		// A slowed ball is brought back to speed.
		ball.velocity = new Vector3(0f, 2f, 0f);
		// After 25 steps the velocity is exactly (0, 10, 0): the direction is unchanged and the
		// speed is back to 10.
		Engine.Step(25);
		Assert.Equal(new Vector3(0f, 10f, 0f), ball.velocity);
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(0f, 1f, 3f, 10f)]   // off a floor, back up
	[InlineData(-1f, 0f, -3f, -10f)] // off a wall, back to the side it came from
	public void BallBouncesBackOffWhatItCollidesWith(float normalX, float normalY, float x, float y)
	{
		Host.Fresh();
		Rigidbody ball = Ball(new Vector3(3f, -10f, 0f));
		// Reflection across the contact normal: (3, -10) on a normal of (0, 1) gives (3, 10), and
		// on a normal of (-1, 0) gives (-3, -10).
		ContactPoint[] contacts = { new ContactPoint { normal = new Vector3(normalX, normalY, 0f) } };

		Send(ball, "OnCollisionEnter", new Collision { collider = Body("Floor"), contacts = contacts });
		Assert.Equal(new Vector3(x, y, 0f), ball.velocity);
	}

	/// <summary>
	/// Offsets of 5 and -5 give the same sideways speed with opposite signs, while 0.5 gives less,
	/// so the deflection grows with the offset up to a cap; speed stays 10 in every case.
	/// </summary>
	[Theory]
	[InlineData(0.5f, 3.304f)]
	[InlineData(5f, 9.397f)]
	[InlineData(-5f, -9.397f)]
	public void RacketDeflectionStopsAtItsAngleLimit(float offset, float sideways)
	{
		Host.Fresh();
		BreakoutRacket racket = Racket();
		Rigidbody ball = Ball(new Vector3(0f, -10f, 0f));
		ball.transform.position = new Vector3(offset, 0.5f, 0f);

		Send(racket, "OnTriggerEnter", ball.collider);
		Assert.Equal(sideways, ball.velocity.x, 2);
		Assert.True(ball.velocity.y > 0f);
		Assert.Equal(10f, ball.velocity.magnitude, 2);
	}

	[Fact]
	public void TroisiemeDrivesAndJumpsByScript()
	{
		Host.Boot();
		VehicleStructure troisieme = Vehicle(Vector3.zero, false);
		troisieme.GetComponent<VehicleJumper>()._verticalWeight = 1f;
		TroisiemeController controller = troisieme.gameObject.AddComponent<TroisiemeController>();
		Collider floor = Body("Floor");
		// A floor contact with an upward normal reaches both wheels so the vehicle has ground
		// under it before the script takes over.
		Collision ground = new Collision { collider = floor, contacts = new[] { new ContactPoint { normal = Vector3.up, otherCollider = floor } } };
		Send(troisieme._wheel1.transform, "OnCollisionStay", ground);
		Send(troisieme._wheel2.transform, "OnCollisionStay", ground);
		Engine.Step();

		// With direction 1 and a half-second jump, after 12 steps the motor moves forward and
		// wheel1 rises faster than 5; 30 steps later the jump flag has been cleared.
		controller.direction = 1f;
		controller.JumpForSeconds(0.5f);
		Engine.Step(12);
		Assert.Equal(1f, troisieme.GetComponent<VehicleMotor>()._movingDirection);
		Assert.True(troisieme._wheel1.rigidbody.velocity.y > 5f);
		Engine.Step(30);
		Assert.False(controller.jump);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TroisiemeDiesRespawnsAtItsStartAndFinishesThePuzzle()
	{
		Host.Fresh();
		// The ball starts at the origin, and that is where the respawn assert later expects it.
		GameObject ball = new GameObject("Troisieme");
		ball.SetActive(false);
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<MeshRenderer>();
		ball.AddComponent<Rigidbody>().useGravity = false;
		TroisiemeDeath death = ball.AddComponent<TroisiemeDeath>();
		death._explosionParticles = new GameObject("Explosion");
		death._timeToDeath = 0.5f;
		death._timeToRespawn = 0.5f;
		TriggerEnterExit goal = Zone<TriggerEnterExit>("Goal");
		TroisiemeFinishPuzzle finish = ball.AddComponent<TroisiemeFinishPuzzle>();
		finish.triggers = new TriggerTR[] { goal };
		finish._explosion = death._explosionParticles;
		finish._light = new GameObject("Light");
		finish._light.SetActive(false);
		// The disappear tween scales to zero and does not play on its own, so it moves only when
		// the finish starts it.
		finish._troisiemeDesappear = ball.AddComponent<iTweenEvent>();
		finish._troisiemeDesappear.playAutomatically = false;
		finish._troisiemeDesappear.type = iTweenEvent.TweenType.ScaleTo;
		finish._troisiemeDesappear.Values["scale"] = Vector3.zero;
		ball.SetActive(true);
		KillingZone pit = Host.Make<KillingZone>("Pit", false);
		pit.triggers = new TriggerTR[] { Zone<TriggerEnterExit>("PitZone") };
		pit.gameObject.SetActive(true);
		Engine.Step();

		// Moving away from the start makes the respawn visible as a jump back to the origin.
		ball.transform.position = new Vector3(4f, -3f, 0f);
		// Entering the pit hides the renderer, freezes the body and spawns a clone of the
		// explosion object.
		Send(pit.triggers[0], "OnTriggerEnter", ball.collider);
		Assert.False(ball.GetComponent<Renderer>().enabled);
		Assert.True(ball.rigidbody.isKinematic);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		// After 32 steps the ball is back at its start; 31 steps later it is visible and simulated
		// again.
		Engine.Step(32);
		Assert.Equal(Vector3.zero, ball.transform.position);
		Engine.Step(31);
		Assert.True(ball.GetComponent<Renderer>().enabled && !ball.rigidbody.isKinematic);

		// Reaching the goal turns the ball into a kinematic trigger and lights the light, and
		// after 70 steps the tween has scaled it to zero.
		Send(goal, "OnTriggerEnter", ball.collider);
		Engine.Step(70);
		Assert.True(ball.collider.isTrigger && ball.rigidbody.isKinematic && finish._light.activeSelf);
		Assert.Equal(Vector3.zero, ball.transform.localScale);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void KeypadOneThenThreeZerosShowsTheThousandLabel()
	{
		Host.Fresh();
		Mille mille = Host.Make<Mille>("Mille", false);
		UILabel label = mille.gameObject.AddComponent<UILabel>();
		mille.gameObject.AddComponent<UIWidgetAlphaTweenable>();
		mille.gameObject.SetActive(true);
		Engine.Step();

		// A zero before the one does not count.
		foreach (KeyCode key in new[] { KeyCode.Keypad0, KeyCode.Keypad1, KeyCode.Keypad0, KeyCode.Keypad0 })
		{
			Input.SetKey(key, true);
			Engine.Step();
			Input.SetKey(key, false);
			Engine.Step();
		}
		// After one and two zeros the label is still off; the third zero enables it at once,
		// before any further step.
		Assert.False(label.enabled);
		Input.SetKey(KeyCode.Keypad0, true);
		Engine.Step();
		Input.SetKey(KeyCode.Keypad0, false);
		Assert.True(label.enabled);
		// Sixty steps in, the label is half faded; by 125 steps it is disabled again.
		Engine.Step(60);
		Assert.True(label.alpha > 0f && label.alpha < 1f);
		Engine.Step(65);
		Assert.False(label.enabled);
		Assert.Empty(Engine.exceptions);
	}
}
