/*
 * Implements Unity's social platform interface on Steam for achievements only; leaderboard, score,
 * user and friend calls give null, false or nothing. Achievement ids are built from an index 0 to
 * 11 formatted with two digits. Unlocking writes the achievement to Steam and stores stats, and
 * loading reports only achievements Steam confirms as achieved.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using static Steamworks;

public class SteamSocial :  ISocialPlatform
{
	private ILocalUser _localUser;
	public List<SteamAchievementDescription> _achievements = new List<SteamAchievementDescription>();
	private static readonly string SAVE_FILE = "Social";

	public SteamSocial () {
		// The local user, and its Steam queries, are created together with the platform.
		localUser = new SteamLocalUser();
	}

	public ILocalUser localUser
	{
		get {
			return _localUser;
		}
		set{
			_localUser = value;
		}
	}
	
	public  IAchievement CreateAchievement ()
	{
		return new SteamAchievement();
	}
	
	public ILeaderboard CreateLeaderboard ()
	{
		return null;
	}
	
	
	public void LoadAchievementDescriptions (System.Action<IAchievementDescription[]> callback)
	{
		// Create the Steam achievement descriptions
		
		IAchievementDescription[] achievements = new SteamAchievementDescription[12];
		
		// Indices 0 to 11 give id suffixes "00" through "11"; each description queries Steam as it
		// is built.
		for(int i = 0, max = 12; i < max; ++i){
			achievements[i] = GetAchievementDescription("com.melvifen.ACHIEVEMENT_" + i.ToString("D2"));		
		}
		
		if (callback != null)
			callback(achievements);
	}
	
	public void ReportProgress (string achievementID, double progress, Action<bool> callback)
	{
		// Unlock the achievement and store the stats when it succeeded
		bool completed = SteamInterface.Stats.SetAchievement(achievementID);

		if (completed) {
			SteamInterface.Stats.StoreStats();
		}
		callback(completed);
	}
	
	public SteamAchievementDescription GetAchievementDescription (string id)
	{
		return new SteamAchievementDescription(id);
	}
	
	public void LoadAchievements (Action<IAchievement[]> callback)
	{
		List<SteamAchievement> achievements = new List<SteamAchievement>();
		
		for(int i = 0, max = 12; i < max; ++i){
			
			bool achieved = false;
			string id = "com.melvifen.ACHIEVEMENT_" + i.ToString("D2");
			
			// Achievements Steam can't read, or that are still locked, are left out, so the array
			// passed on may hold fewer than 12 entries, each marked completed.
			bool retrieved = ManagedSteam.Steam.Instance.Stats.GetAchievement(id, out achieved);
			
			if(retrieved)
			{   
				if(achieved)
				{
					SteamAchievement achievement = new SteamAchievement();
					achievement.completed = true;
					achievement.id = id;
					
					achievements.Add(achievement);
				}
				
			}
		}	
		if (callback != null)
			callback(achievements.ToArray());
	}
	
	public void ReportScore (long score, string board, Action<bool> callback)
	{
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
		// Opens the Steam overlay on its achievements page.
		SteamInterface.Friends.ActivateGameOverlay( ManagedSteam.OverlayDialog.Achievements );
	}
	
	public void ShowLeaderboardUI ()
	{
	}
	
	public void Authenticate (ILocalUser user, Action<bool> callback)
	{
		// We are already authenticated
	}
	
	public void LoadFriends (ILocalUser user, Action<bool> callback)
	{
	}
	
	public bool GetLoading (ILeaderboard board)
	{
		return false;
	}
}
