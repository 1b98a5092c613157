/*
 * Implements Unity's ISocialPlatform locally and keeps achievement progress in the encrypted
 * "social" save file through SerializationUtils. Achievement descriptions come from
 * AchievementManager. Unlock state lives in _achievementData, which is loaded on the first
 * ReportProgress or by LoadAchievements and saved after each progress report. Leaderboards,
 * scores, users and the UI are stubs.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class TypeRiderSocial : ISocialPlatform {
	static readonly string SAVE_FILE = "social";

	private ILocalUser _localUser;
	/// <summary>
	/// Stays null until LoadAchievements runs, and Reset assumes it has already been loaded.
	/// </summary>
	private AchievementData _achievementData;

	public List<TypeRiderAchievementDescription> _achievements = new List<TypeRiderAchievementDescription> ();

	public ILocalUser localUser {
		get {
			return _localUser;
		}
		set {
			_localUser = value;
		}
	}

	public TypeRiderSocial (){
		localUser = new TypeRiderLocalUser();
	}

	public IAchievement CreateAchievement ()
	{
		return new TypeRiderAchievement ();
	}
	
	public ILeaderboard CreateLeaderboard ()
	{
		return null;
	}

	public void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback)
	{
		// Shares AchievementManager's list, which GetAchievementDescription then searches. Before
		// this call that search sees an empty list and returns null.
		_achievements = AchievementManager.Instance._achievements;
		if(callback != null){
			callback(_achievements.ToArray());
		}
		
	}

	public void ReportProgress (string achievementID, double progress, Action<bool> callback)
	{
		// Loads saved data on first use. The empty delegate is needed because LoadAchievements
		// calls its callback without a null check.
		if(_achievementData == null) LoadAchievements(delegate(IAchievement[] a) {});
		if(_achievementData != null){
			TypeRiderAchievement achievement = null;

			foreach(TypeRiderAchievement unlocked in _achievementData._achievementsUnlock){
				if(unlocked.id == achievementID){
					achievement = unlocked;
					break;
				}
			}

			// An achievement that was never reported before gets a new entry with this id.
			if(achievement == null){
				achievement = (CreateAchievement() as TypeRiderAchievement);
				achievement.id = achievementID;
				_achievementData._achievementsUnlock.Add(achievement);
			}

			if(achievement.completed == true){
				Debug.Log("Achievment Already Loaded");
				if(callback != null){
					callback(false);
				}
				return;
			}

			// Progress adds up, so reporting 25 twice gives 50. Saving is left to
			// OnReportProgress, which is passed to the achievement as its callback.
			achievement.percentCompleted += progress;
			achievement.ReportProgress(OnReportProgress);

			if(callback != null){
				callback(true);
			}
		} else {
			if(callback != null){
				callback(false);
			}
		}
	}

	void OnReportProgress(bool report){
		SaveAchievements ();
	}

	public TypeRiderAchievementDescription GetAchievementDescription(string id){
		foreach(TypeRiderAchievementDescription achievement in _achievements){
			if(achievement.id == id){
				return achievement;
			}
		}

		return null;
	}

    public void LoadAchievements(Action<IAchievement[]> callback){
		// Any failure, such as a missing file, a wrong key or bad XML, starts from empty data
		// instead of propagating.
		try {
			_achievementData = SerializationUtils.LoadXML<AchievementData> (SAVE_FILE);
		} catch (Exception e) {
			_achievementData = new AchievementData ();
		}

        callback(_achievementData._achievementsUnlock.ToArray());
    }
	
	public void ReportScore (long score, string board, Action<bool> callback)
	{
        // Leaderboards are not supported: score reports always fail and CreateLeaderboard returns
        // null.
        callback(false);
    }
	
	public void LoadScores (ILeaderboard board, Action<bool> callback)
	{
        callback(true);
    }
	
		public void LoadScores (string leaderboardId, Action<IScore[]> callback)
	{
        callback(null);
    }
	
	public void LoadUsers (string[] userIDs, Action<IUserProfile[]> callback)
	{
        callback(null);
    }
	
	public void ShowAchievementsUI ()
	{
       
    }
	
	public void ShowLeaderboardUI ()
	{
        
    }
	
	public void Authenticate (ILocalUser user, Action<bool> callback)
	{
       
    }
	
	public void LoadFriends (ILocalUser user, Action<bool> callback)
	{
        
    }
	
	public bool GetLoading (ILeaderboard board)
	{
		return false;
	}

	private void SaveAchievements(){
		SerializationUtils.SaveXML<AchievementData> (SAVE_FILE, _achievementData);
	}

	public void Reset(){
		_achievementData._achievementsUnlock.Clear ();
		SaveAchievements ();
	}
}
