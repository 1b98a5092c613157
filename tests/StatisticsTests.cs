/*
 * Plays the first level of chapter 00_ORIGINS with deaths, stars and letters, then checks the
 * statistics saved for it and the book view that shows them. A level's numbers reach the save when
 * LevelsManager.LoadNextLevel ends it, stored under the chapter and then the level key. Over
 * repeated runs the save keeps the best value of each number, and the totals survive a new start.
 */
using UnityEngine;
using Xunit;

public class StatisticsTests
{
	[Fact]
	public void DeathsStarsLettersAndTimeAreCountedPerLevelAndSaved()
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		Collider car = ProgressScene.Car();
		Engine.Step();
		// Each call catches one item, as the counts of 1 below show.
		ProgressScene.CatchStar(car, 3);
		ProgressScene.CatchLetter(car, 4);
		// The restart button counts one death.
		Host.Make<RestartButton>("Restart").SendMessage("OnClick");
		Engine.Step(120);
		// LoadNextLevel ends and saves the level, and the log of that call holds the analytics it
		// posts.
		string[] posted = ProgressScene.Log(LevelsManager.Instance.LoadNextLevel);
		Engine.Step(5);

		StatisticsManager.LevelStatistics saved = Savegame.Instance.data.levelInfos["00_ORIGINS"]._statistics["00_ORIGINS_1_TAB1"];
		Assert.Equal(1, saved._deathCount);
		Assert.Equal(1, saved._asteriskCount);
		Assert.Equal(1, saved._letterCount);
		Assert.InRange(saved._time, 5f, 7f);
		Assert.InRange(Savegame.Instance.data.totalTime, 5f, 7f);
		// The completion analytics carry this run's numbers.
		Assert.Contains("Lumos event: TR_Complete_NbDeaths = 1", posted);
		Assert.Contains("Lumos event: TR_Complete_Time = " + saved._time, posted);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TheSaveKeepsTheBestOfEachStatisticPerLevel()
	{
		Host.Boot();
		LevelsManager.Instance.LoadChapter("00_ORIGINS");
		Engine.Step(300);
		LevelsManager.Instance.LoadNextLevel();          // 5 s, no death, no star
		Engine.Step(5);
		// A second run of the same level: one star, then two restarts.
		LevelsManager.Instance.LoadLevel("00_ORIGINS", 0);
		Engine.Step(70);
		ProgressScene.CatchStar(ProgressScene.Car(), 1);
		for (int i = 0; i < 2; i++)
		{
			Host.Make<RestartButton>("Restart").SendMessage("OnClick");
			Engine.Step(300);
		}
		LevelsManager.Instance.LoadNextLevel();          // slower, two deaths, one star
		Engine.Step(5);

		StatisticsManager.LevelStatistics best = Savegame.Instance.data.levelInfos["00_ORIGINS"]._statistics["00_ORIGINS_1_TAB1"];
		// The fewest deaths and the shortest time come from the first run and the star from the
		// second, so each number is kept on its own.
		Assert.Equal(0, best._deathCount);
		Assert.Equal(1, best._asteriskCount);
		Assert.InRange(best._time, 4f, 6f);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TheValleyBookShowsAchievementsStarsAndThePlayTimeKeptAcrossStarts()
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		Collider car = ProgressScene.Car();
		ProgressScene.CatchStar(car, 1);
		ProgressScene.CatchLetter(car, 27);              // the bonus letter unlocks an achievement
		Engine.Step(3600);
		LevelsManager.Instance.LoadNextLevel();
		Engine.Step(5);
		// A fresh start on the same save, so the view's numbers can only come from what was
		// stored.
		ProgressScene.NewStart();
		StatisticsView view = Host.Make<StatisticsView>("Statistics", false);
		view.achievements = Host.Make<UILabel>("Achievements");
		view.asterisks = Host.Make<UILabel>("Asterisks");
		view.time = Host.Make<UILabel>("Time");
		view.gameObject.SetActive(true);
		ProgressScene.Book("VALLEY").Open();

		// Each count is shown against its total: one achievement, from the bonus letter, and one
		// star.
		Assert.Equal("1/12", view.achievements.text);
		Assert.Equal("1/55", view.asterisks.text);
		Assert.Equal("0 : 01", view.time.text);
		Assert.Empty(Engine.exceptions);
	}
}
