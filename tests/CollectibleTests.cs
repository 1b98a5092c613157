/*
 * Checks how stars and letters in the 00_ORIGINS level react to the vehicle, and how collected
 * stars are shown afterward. Stars are Asterisk objects built by Star and touched with
 * OnTriggerEnter messages: a held star reports its number through the static Collecter.OnCollect
 * event only after a wait, and a restart drops it back. Letters are caught through ProgressScene
 * helpers and recorded in StaticCollecter.caughtObjects. The HUD accent, the chapter material, the
 * star list and the valley stars all read the collected state, so they are checked only after a
 * star is caught and some steps have run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CollectibleTests
{
	[Fact]
	public void AStarFollowsTheCollecterAndIsReleasedWithItsNumberAndALetterIsCaught()
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		Collider car = ProgressScene.Car();
		List<int> collected = new List<int>();
		// OnCollect is static, so the handler is kept in a variable and removed in the finally
		// block; otherwise it would stay attached while later tests collect.
		Collecter.CollectHandler record = collected.Add;
		Collecter.OnCollect += record;
		try
		{
			Asterisk star = Star(4);
			star.SendMessage("OnTriggerEnter", car);
			Engine.Step(60);
			// Once touched, the star stops colliding and moves below its start height of 5, but
			// its number is not reported yet.
			Assert.False(star.collider.enabled);
			Assert.InRange(star.transform.position.y, 0f, 4.5f);
			Assert.Empty(collected);
			// The number arrives only after this longer wait, and the star object is gone some
			// steps later.
			Engine.Step(150);
			Assert.Equal(new[] { 4 }, collected);
			Engine.Step(70);
			// Unity's overloaded == reports a destroyed object as equal to null.
			Assert.True(star == null);
		}
		finally
		{
			Collecter.OnCollect -= record;
		}

		Collectible letter = ProgressScene.CatchLetter(car, 27);
		// A caught letter is hidden at once and its number kept in the static list.
		Assert.False(letter.gameObject.activeSelf);
		Assert.Equal(new[] { 27 }, StaticCollecter.caughtObjects);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void OnlyTheVehicleCatchesAndADeathDropsAHeldStarBack()
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		Collider car = ProgressScene.Car();
		Collider rock = Host.Make<SphereCollider>("Rock");
		Asterisk star = Star(2);
		Collectible letter = ProgressScene.Letter(3);
		// A collider that is not the vehicle's leaves both the star and the letter untouched.
		star.SendMessage("OnTriggerEnter", rock);
		letter.SendMessage("OnTriggerEnter", rock);
		Engine.Step();
		Assert.True(star.collider.enabled);
		Assert.True(letter.gameObject.activeSelf);

		star.SendMessage("OnTriggerEnter", car);
		Engine.Step(30);
		// Restarting while the star is held puts it back at its start height of 5 with its
		// collider on, and neither the star nor any caught object is kept.
		Host.Make<RestartButton>("Restart").SendMessage("OnClick");
		Engine.Step(240);
		Assert.True(star.collider.enabled);
		Assert.Equal(5f, star.transform.position.y, 2);
		Assert.False(Savegame.Instance.IsCollectedStar("00_ORIGINS", 2));
		Assert.Empty(StaticCollecter.caughtObjects);
	}

	[Fact]
	public void TheCollectedStarsShowOnTheHudTheListAndTheValley()
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		GameObject hud = new GameObject("Hud");
		ActivableOnAsteriskCollect accent = Accent(hud);
		// Once started, the accent hides itself until a star is caught.
		Assert.False(accent.gameObject.activeSelf);

		ProgressScene.CatchStar(ProgressScene.Car(), 1);
		// Catching a star shows the accent and its arrow and hides the HUD; after the longer wait,
		// the accent hides again and the HUD returns.
		Engine.Step(60);
		Assert.True(accent.gameObject.activeSelf);
		Assert.True(accent.arrow.activeSelf);
		Assert.False(hud.activeSelf);
		Engine.Step(400);
		Assert.False(accent.gameObject.activeSelf);
		Assert.True(hud.activeSelf);

		Material starMaterial = new Material((Shader)null);
		// AsteriskMaterial applies the chapter's star material to the renderer on its object.
		LevelsManager.Instance.CurrentChapter._asteriskMaterial = starMaterial;
		MeshRenderer chapterStar = Host.Make<MeshRenderer>("Star", false);
		chapterStar.gameObject.AddComponent<AsteriskMaterial>();
		chapterStar.gameObject.SetActive(true);
		AsteriskList list = Host.Make<AsteriskList>("List", false);
		// There is one icon each for stars 1 and 2. Since star 1 was caught above, the first icon
		// gets the enabled texture and the second the disabled one.
		list._asterisks = new[] { Host.Make<UITexture>("Icon1"), Host.Make<UITexture>("Icon2") };
		list._asteriskEnable = new Texture2D(1, 1);
		list._asteriskDisable = new Texture2D(1, 1);
		list.gameObject.SetActive(true);
		// The valley follows the same rule: index 1 gets materialEnabled and its RandomMoving is
		// unlocked, while index 2 stays disabled and locked.
		AsteriskValley[] valley = { ValleyStar(1), ValleyStar(2) };
		Engine.Step(2);

		Assert.Same(starMaterial, chapterStar.material);
		Assert.Same(list._asteriskEnable, list._asterisks[0].mainTexture);
		Assert.Same(list._asteriskDisable, list._asterisks[1].mainTexture);
		Assert.Same(valley[0].materialEnabled, valley[0].renderer.material);
		Assert.True(valley[0].GetComponent<RandomMoving>().unlocked);
		Assert.Same(valley[1].materialDisabled, valley[1].renderer.material);
		Assert.False(valley[1].GetComponent<RandomMoving>().unlocked);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AnAccentDestroyedWhileShowingNoLongerReactsToAPause()
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		GameObject hud = new GameObject("Hud");
		ActivableOnAsteriskCollect accent = Accent(hud);

		ProgressScene.CatchStar(ProgressScene.Car(), 1);
		Assert.True(accent.gameObject.activeSelf);
		// The accent is destroyed while the HUD is still hidden by it.
		Object.Destroy(accent.gameObject);
		Engine.Step();
		GameStateManager.Instance.PauseGame();
		Engine.Step();
		Assert.Equal(GameState.Pause, GameStateManager.Instance.CurrentState);
		// No handler of the destroyed accent shows what it hid.
		Assert.False(hud.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	// The star accent that hides the HUD while it shows, set going for one frame.
	static ActivableOnAsteriskCollect Accent(GameObject hud)
	{
		// Built inactive so its fields are filled in before it starts.
		ActivableOnAsteriskCollect accent = Host.Make<ActivableOnAsteriskCollect>("Accent", false);
		accent.hideObjects = new[] { hud };
		accent.arrow = new GameObject("Arrow");
		accent.bookAsterisk = Host.Make<UISprite>("BookAsterisk");
		accent.bookAnim = accent.bookAsterisk.gameObject.AddComponent<UISpriteAnimation>();
		accent.gameObject.SetActive(true);
		Engine.Step();
		return accent;
	}

	static Asterisk Star(int number)
	{
		// Stays inactive until its number, position and collider are set; the step after
		// activation lets it start at y 5.
		Asterisk star = Host.Make<Asterisk>("Asterisk", false);
		star.number = number;
		star.transform.position = new Vector3(0, 5, 0);
		star.gameObject.AddComponent<SphereCollider>();
		star.gameObject.SetActive(true);
		Engine.Step();
		return star;
	}

	static AsteriskValley ValleyStar(int index)
	{
		GameObject go = new GameObject("ValleyStar" + index);
		// The object is kept inactive while components are added, so AsteriskValley does not start
		// before its chapter, index and materials are set.
		go.SetActive(false);
		go.AddComponent<MeshRenderer>();
		AsteriskValley star = go.AddComponent<AsteriskValley>();
		star.GetComponent<ChapterComponent>().chapter = "00_ORIGINS";
		star._index = index;
		star.materialEnabled = new Material((Shader)null);
		star.materialDisabled = new Material((Shader)null);
		go.SetActive(true);
		return star;
	}
}
