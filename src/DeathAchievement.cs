/*
 * This class is used to manage the random deaths achievement
 */
using UnityEngine;

public class DeathAchievement : MonoBehaviour {
	
	public string _chapter;
	/// <summary>
	/// This flag is set by LevelComplete. A LevelStart without it counts as a restart and loses the
	/// achievement.
	/// </summary>
	private bool _canChangeLevel = false;
	private bool _canUnlock = true;
	void Start () {
	
		// Add every events
		LevelsManager.Instance.StartChapter +=OnChapterLoaded;
		LevelsManager.OnChapterComplete +=OnChapterComplete;
		LevelsManager.Instance.LevelStart +=OnLevelStart; 
		LevelsManager.Instance.LevelComplete += OnLevelComplete;
		VehicleStructure.Died +=OnVehicleDeath;
	}
	
	// If Death occcurs when not in levelmanager it means that there is no-challenge
	void OnVehicleDeath (KillingZone.DeathCase type)
	{
		// Any vehicle death fails the challenge until the target chapter is started again.
		_canUnlock = false;
	}
	
	void OnLevelComplete (string chapter, string level)
	{
		_canChangeLevel = true;
	}
	
	void OnLevelStart (string chapter, string level)
	{
		if (!_canChangeLevel) // means that level is loaded but doesn't come from level complete or chapter start
		{
			_canUnlock = false;
		}
		else
		{
			_canChangeLevel = false;
		}
	}
	
	void OnChapterLoaded (string chapter)
	{
		if (_chapter == chapter)
		{
			_canUnlock = true;
		}
		// This is reset for every chapter, so its first LevelStart, without a level complete
		// before it, clears _canUnlock.
		_canChangeLevel = false;
	}
	
	void OnChapterComplete (string chapter)
	{
		if (_chapter == chapter && _canUnlock) // To unlock "achievement", chapter must be the targeted chapter, no death occurred and that chapter is current
		{
			SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_10");
		}
	}
}
