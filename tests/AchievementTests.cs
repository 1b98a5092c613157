/*
 * Xunit tests that drive a booted game scene through the Host, Engine and ProgressScene helpers
 * and check which achievement ids reach SocialManager.instance.UnlockedAchievement. Each test sets
 * up or loads the state it needs and feeds input such as caught letters and stars, trigger
 * entries, chapter runs or faked wheel contacts. It then advances frames with Engine.Step and
 * asserts the unlock result and an empty Engine.exceptions. Touch, Spread and Popup build wheel
 * contacts, saved progress and the popup's widgets, and tests that change process-wide state
 * restore it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class AchievementTests
{
	/// <summary>
	/// Prefix of every achievement id; tests append a two-digit number, as in Id + "01".
	/// </summary>
	const string Id = "com.melvifen.ACHIEVEMENT_";
	/// <summary>
	/// Chapter keys Spread fills in order, one chapter per batch of values; 00_ORIGINS is not among
	/// them, so saved progress never lands in the chapter being played.
	/// </summary>
	static readonly string[] Others = { "01_GOTHIC", "02_GARAMOND", "03_DIDOT", "05_CLARENDON", "06_FUTURA", "07_TIMES", "08_HELVETICA", "09_PIXEL", "10_COMICSANS", "11_COMICSANS" };

	[Fact]
	public void AnUnlockIsToldOnceShownHeardAndKeptInTheSocialFileAcrossStarts()
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		GameObject template = ProgressScene.AudioEvents("trophy");
		AchievementPopup popup = Popup();
		// Built inactive, filled in, then activated, so code that runs on enabling already sees
		// the event name and audio template.
		AG_Source_Achievements sound = Host.Make<AG_Source_Achievements>("TrophySound", false);
		sound.acheivementEvent = "trophy";
		sound.template_audiosource = template;
		sound.gameObject.SetActive(true);
		AchievementUI icon = Host.Make<AchievementUI>("Icon", false);
		icon._achievementID = Id + "01";
		icon._imageUnlock = "on";
		icon._imageDefault = "off";
		icon.gameObject.SetActive(true);
		Host.Make<SocialButton>("Social").SendMessage("OnClick");
		Engine.Step();
		List<string> told = new List<string>();
		SocialManager.instance.AchievementUnlocked += told.Add;
		Collider car = ProgressScene.Car();
		ProgressScene.CatchLetter(car, 27);             // the bonus letter
		// A second catch of the same letter must not announce again: told must hold the id just
		// once.
		ProgressScene.CatchLetter(car, 27);
		Engine.Step(30);

		Assert.True(Social.localUser.authenticated);
		Assert.Equal(new[] { Id + "01" }, told);
		Assert.True(popup._popup.activeSelf);
		Assert.Equal("A bonus letter", popup._achievementTitle.GetComponent<UILabel>().text);
		Assert.Equal("ACHIEVEMENT_01", popup._achievementSprite.spriteName);
		Assert.True(popup._particles.particleCount > 0);
		Assert.Equal(new[] { "trophy" }, UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name));
		// Toggling the icon reruns its enable-time code, which must now show the unlocked sprite.
		icon.gameObject.SetActive(false);
		icon.gameObject.SetActive(true);
		Assert.Equal("on", icon.GetComponent<UISprite>().spriteName);
		Assert.Empty(Engine.exceptions);

		ProgressScene.NewStart();
		// Joined again after the restart so a repeated announcement would show in told; the id
		// must still appear once and stay unlocked.
		SocialManager.instance.AchievementUnlocked += told.Add;
		Host.Play("00_ORIGINS");
		ProgressScene.CatchLetter(ProgressScene.Car(), 27);
		Assert.Equal(new[] { Id + "01" }, told);
		Assert.Contains(Id + "01", SocialManager.instance.UnlockedAchievement);
	}

	[Fact]
	public void WithSteamRunningUnlocksGoToSteamWithTwoDigitIdsAndNoPopupShows()
	{
		ISocialPlatform platform = Social.Active;
		string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
		try
		{
			Host.Fresh();
			// Steam's save folder is under the local application data: keep it in the test's folder.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Application.persistentDataPath);
			Steamworks.StartSteam();
			Program.BootScene();
			Host.Play("00_ORIGINS");
			AchievementPopup popup = Popup();
			Engine.Step();
			TriggerEnterExit zone = Host.Make<TriggerEnterExit>("Zone", false);
			zone.gameObject.AddComponent<BoxCollider>();
			zone.gameObject.SetActive(true);
			AchievementTriggerable rule = Host.Make<AchievementTriggerable>("Rule", false);
			rule.triggers = new TriggerTR[] { zone };
			rule.gameObject.SetActive(true);
			zone.SendMessage("OnTriggerEnter", ProgressScene.Car());
			string[] log = ProgressScene.Log(delegate { Host.Make<SocialButton>("Social").SendMessage("OnClick"); });
			IAchievementDescription[] descriptions = null;
			Social.Active.LoadAchievementDescriptions(delegate(IAchievementDescription[] d) { descriptions = d; });

			// Entering the zone unlocked 00, which must reach both Steam's stored stats and the
			// local list while the popup stays hidden.
			Assert.Contains(Id + "00", ManagedSteam.Steam.Instance.Stats.stored);
			Assert.Contains(Id + "00", SocialManager.instance.UnlockedAchievement);
			Assert.False(popup._popup.activeSelf);
			// The Social click, captured by ProgressScene.Log, must open the Steam overlay.
			Assert.Contains("Steam overlay: Achievements", log);
			// The active platform must describe twelve ids, 00 through 11, in order.
			Assert.Equal(Enumerable.Range(0, 12).Select(i => Id + i.ToString("00")), descriptions.Select(d => d.id));
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			// Restored even when an assert fails, so later tests run without Steam and with the
			// earlier platform and data folder.
			Steamworks.StopSteam();
			Social.Active = platform;
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
		}
	}

	/// <summary>
	/// Each pair of rows sits either side of a threshold: saved progress plus one more gained in
	/// play. For stars, 54 saved fill nine chapters of six, and one caught star unlocks 03; 53 plus
	/// one does not. The last rows complete a chapter instead, and only 10_COMICSANS unlocks 05.
	/// </summary>
	[Theory]
	[InlineData("stars", 54, "03", true)]
	[InlineData("stars", 53, "03", false)]
	[InlineData("letters", 233, "02", true)]
	[InlineData("letters", 232, "02", false)]
	[InlineData("bonus", 8, "04", true)]
	[InlineData("bonus", 7, "04", false)]
	[InlineData("pages", 53, "09", true)]
	[InlineData("pages", 52, "09", false)]
	[InlineData("six", 5, "00", true)]
	[InlineData("six", 4, "00", false)]
	[InlineData("10_COMICSANS", 0, "05", true)]
	[InlineData("09_PIXEL", 0, "05", false)]
	public void SavedProgressUnlocksAtItsThreshold(string rule, int saved, string id, bool unlocked)
	{
		Host.Fresh();
		SaveData data = new SaveData();
		LevelData origins = new LevelData();
		data.levelInfos.Add("00_ORIGINS", origins);
		switch (rule)
		{
			case "stars": Spread(data, saved, d => d._stars, 1, 2, 3, 4, 5, 6); break;
			case "letters": Spread(data, saved, d => d._coins, Enumerable.Range(1, 26).ToArray()); break;
			case "bonus": Spread(data, saved, d => d._coins, 27); break;
			case "pages": Spread(data, saved, d => d._readenDoc, 1, 2, 3, 4, 5, 6); origins._stars.Add(1); break;
			// Stars 1..saved go into 00_ORIGINS itself; catching star 6 completes all six when
			// saved is 5, but leaves five of six when saved is 4.
			case "six": origins._stars.AddRange(Enumerable.Range(1, saved)); break;
		}
		SerializationUtils.SaveXML(SaveData.SAVE_FILE, data, "SAVE_KEY_PLACEHOLDER");
		Program.BootScene();
		Host.Play("00_ORIGINS");
		Collider car = ProgressScene.Car();
		switch (rule)
		{
			case "stars": case "six": ProgressScene.CatchStar(car, 6); break;
			case "letters": ProgressScene.CatchLetter(car, 1); break;
			case "bonus": ProgressScene.CatchLetter(car, 27); break;
			case "pages": ProgressScene.Book("00_ORIGINS").Open(); break;
			default: ProgressScene.CompleteChapter(rule); break;
		}

		Assert.Equal(unlocked, SocialManager.instance.UnlockedAchievement.Contains(Id + id));
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData("DeathAchievement", false, 0f, "10", true)]
	[InlineData("DeathAchievement", true, 0f, "10", false)]
	[InlineData("TimeAttackAchievement", false, 60f, "11", true)]
	[InlineData("TimeAttackAchievement", false, 3f, "11", false)]
	[InlineData("LevelCompleteAchievement", true, 0f, "11", true)]
	public void PlayingAChapterThroughUnlocksByItsRule(string rule, bool die, float limit, string id, bool unlocked)
	{
		Host.Boot();
		GameObject rules = new GameObject("Achievements");
		rules.SetActive(false);
		rules.AddComponent<DontDestroyOnLoad>();
		// The rule type is found by name in the game's assembly, added while inactive and given
		// its chapter by reflection before activation.
		Component component = rules.AddComponent(typeof(Savegame).Assembly.GetType(rule));
		component.GetType().GetField("_chapter").SetValue(component, "00_ORIGINS");
		if (component is TimeAttackAchievement timeAttack)
		{
			timeAttack._timeToUnlock = limit;
		}
		rules.SetActive(true);
		Engine.Step();
		try
		{
			LevelsManager.Instance.LoadChapter("00_ORIGINS");
			// Six levels of 130 frames each; with die set, the run restarts once at index 2 and
			// waits 90 frames before going on.
			for (int level = 0; level < 6; level++)
			{
				Engine.Step(130);
				if (die && level == 2)
				{
					ProgressScene.Car();
					Engine.Step();
					Host.Make<RestartButton>("Restart").SendMessage("OnClick");
					Engine.Step(90);
				}
				LevelsManager.Instance.LoadNextLevel();
			}
			Engine.Step(70);

			Assert.Equal(unlocked, SocialManager.instance.UnlockedAchievement.Contains(Id + id));
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			// These rules never leave the static events they join: the handlers go with the scene.
			typeof(LevelsManager).GetField("OnChapterComplete", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(VehicleStructure).GetField("Died", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
	}

	/// <summary>
	/// Each character is one jump: w from a wall (normal right), g from the ground (normal up).
	/// Four wall jumps unlock 07, but not with a ground jump among them; one ground jump with 90
	/// turning frames unlocks 06, with 40 it does not.
	/// </summary>
	[Theory]
	[InlineData("wwww", 0, "07", true)]
	[InlineData("wwgww", 0, "07", false)]
	[InlineData("g", 90, "06", true)]
	[InlineData("g", 40, "06", false)]
	public void JumpsOffWallsAndAFullTurnInTheAirUnlock(string jumps, int turningFrames, string id, bool unlocked)
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		VehicleStructure car = ProgressScene.Car().transform.parent.GetComponent<VehicleStructure>();
		VehicleJumper jumper = car.gameObject.AddComponent<VehicleJumper>();
		car.gameObject.AddComponent<WallJumperAchievement>();
		car.gameObject.AddComponent<Achievement360Checker>();
		Rigidbody body = car.gameObject.AddComponent<Rigidbody>();
		// Without gravity, only the set angular velocity moves the body between faked contacts.
		body.useGravity = false;
		Collider ground = Host.Make<BoxCollider>("Ground");
		foreach (char jump in jumps)
		{
			Touch(car, ground, jump == 'w' ? Vector3.right : Vector3.up);
			Engine.Step(2);
			jumper.Jump();
			Engine.Step(2);
			Touch(car, ground, Vector3.zero);
			body.angularVelocity = new Vector3(0, 0, 2 * Mathf.PI);  // a turn a second
			Engine.Step(turningFrames + 2);
			body.angularVelocity = Vector3.zero;
		}
		Touch(car, ground, Vector3.up);
		Engine.Step(2);

		Assert.Equal(unlocked, SocialManager.instance.UnlockedAchievement.Contains(Id + id));
		Assert.Empty(Engine.exceptions);
	}

	/// <summary>
	/// The wheels touch the ground along the normal, or leave it when the normal is zero.
	/// </summary>
	static void Touch(VehicleStructure car, Collider ground, Vector3 normal)
	{
		foreach (GameObject wheel in new[] { car._wheel1, car._wheel2 })
		{
			// One contact per wheel at the wheel's own position, with the wheel as thisCollider
			// and the ground as the other collider.
			Collision contact = new Collision { collider = ground, contacts = new[] { new ContactPoint { point = wheel.transform.position, normal = normal, thisCollider = wheel.collider, otherCollider = ground } } };
			wheel.SendMessage(normal == Vector3.zero ? "OnCollisionExit" : "OnCollisionStay", contact);
		}
	}

	static void Spread(SaveData data, int count, Func<LevelData, List<int>> list, params int[] values)
	{
		// Each pass fills one chapter with up to values.Length entries and lowers count by that
		// much: letters with 233 fill eight chapters with 26 and a ninth with 25.
		for (int i = 0; count > 0; i++, count -= values.Length)
		{
			LevelData chapter = new LevelData();
			list(chapter).AddRange(values.Take(count));
			data.levelInfos.Add(Others[i], chapter);
		}
	}

	static AchievementPopup Popup()
	{
		// The strip child holds the title, icon and slide-out tween, while the emitter sits on the
		// popup itself, all wired before activation.
		AchievementPopup popup = Host.Make<AchievementPopup>("AchievementPopup", false);
		popup._popup = new GameObject("Strip");
		popup._popup.transform.parent = popup.transform;
		popup._achievementTitle = ProgressScene.Child<UILabel>(popup._popup, "Title").gameObject.AddComponent<UILocalize>();
		popup._achievementSprite = ProgressScene.Child<UISprite>(popup._popup, "Icon");
		popup._stripOut = ProgressScene.Child<TweenPosition>(popup._popup, "StripOut");
		popup._particles = popup.gameObject.AddComponent<ParticleEmitter>();
		popup._timeOnScreen = 3;
		popup.gameObject.SetActive(true);
		return popup;
	}
}
