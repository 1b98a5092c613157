/*
 * Boots the game, loads chapter 0 through LevelsManager and checks that the Valley scene, the
 * audio engine, the save data and the InGame state are ready, with no exceptions.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void BootLoadsChapterZeroThroughTheGamesLevelLoading()
	{
		Host.Boot();
		LevelsManager.Instance.LoadChapter(0);
		Engine.Step(10);

		Assert.Equal("Valley", Application.loadedLevelName);
		Assert.Equal("VALLEY", LevelsManager.Instance.CurrentChapter._name);
		Assert.NotNull(AG_AudioEngineSingleton.GetInstance());
		Assert.True(Savegame.Instance.saveDataReady);
		Assert.Equal(GameState.InGame, GameStateManager.Instance.CurrentState);
		Assert.Empty(Engine.exceptions);
	}
}
