using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;

/// <summary>
/// Lazy singleton in front of Social: picks Steam when it runs, else the offline TypeRiderSocial,
/// loads what is unlocked, and unlocks achievements, telling AchievementUnlocked once per id.
/// </summary>
public class SocialManager : MonoBehaviour
{
	private static SocialManager _instance;

	public event Action<string> AchievementUnlocked;

	private List<string> _unlockedAchievement = new List<string>();
	private bool _platformReady;

	public static SocialManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(SocialManager)) as SocialManager;
				if (_instance == null)
				{
					GameObject go = new GameObject("SocialManager");
					_instance = go.AddComponent<SocialManager>();
				}
			}
			return _instance;
		}
	}

	public List<string> UnlockedAchievement
	{
		get
		{
			InitPlatform();
			return _unlockedAchievement;
		}
	}

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		InitPlatform();
	}

	/// <summary>
	/// Chosen on first need, so a Steamworks object started in the same scene is seen.
	/// </summary>
	private void InitPlatform()
	{
		if (_platformReady)
			return;

		_platformReady = true;
		if (Steamworks.SteamInterface != null)
			Social.Active = new SteamSocial();
		else
			Social.Active = new TypeRiderSocial();

		Social.LoadAchievements(OnAchievementsLoaded);
	}

	private void OnAchievementsLoaded(IAchievement[] achievements)
	{
		if (achievements == null)
			return;

		foreach (IAchievement achievement in achievements)
		{
			if (achievement.completed && !_unlockedAchievement.Contains(achievement.id))
				_unlockedAchievement.Add(achievement.id);
		}
	}

	public void Authentication()
	{
		InitPlatform();
		Social.localUser.Authenticate(OnAuthenticated);
	}

	private void OnAuthenticated(bool success)
	{
		if (success)
			Social.LoadAchievements(OnAchievementsLoaded);
	}

	/// <summary>
	/// An id already unlocked is not reported again.
	/// </summary>
	public void UnlockAchievement(string id)
	{
		InitPlatform();
		if (_unlockedAchievement.Contains(id))
			return;

		Social.ReportProgress(id, 100.0, delegate(bool success) { OnReported(id, success); });
	}

	private void OnReported(string id, bool success)
	{
		if (!success || _unlockedAchievement.Contains(id))
			return;

		_unlockedAchievement.Add(id);
		if (AchievementUnlocked != null)
			AchievementUnlocked(id);
	}
}
