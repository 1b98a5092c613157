/*
 * Shows an achievement badge as unlocked or locked. Each time the object is enabled, it checks
 * whether _achievementID is in SocialManager's unlocked list and picks the matching sprite.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(UISprite))]
public class AchievementUI : MonoBehaviour 
{
	public string _achievementID;
	public string _imageUnlock;
	public string _imageDefault;
	
	private UISprite _sprite;
	
	// Use this for initialization
	void OnEnable () 
	{	
		_sprite = GetComponent<UISprite>();
		
		AchievementsLoaded(SocialManager.instance.UnlockedAchievement);
	}
	
	void OnAchievementsLoaded(UnityEngine.SocialPlatforms.IAchievement[] achievements)
	{
		bool found = false;

		foreach (UnityEngine.SocialPlatforms.IAchievement item in achievements)
		{
			// Only an entry that matches the id and is also completed counts.
			if (item.id == _achievementID && item.completed)
			{
				// Unlock
				found = true;
				break;
			}
		}
		
		if (found)
		{
			_sprite.spriteName = _imageUnlock;
		}
		else
		{
			_sprite.spriteName = _imageDefault;
		}
		_sprite.MarkAsChanged();
	}
	
	void AchievementsLoaded(List<string> achievements)
	{
		bool found = false;
		Debug.Log("All UNLOCKED achievements ");
		// An empty list leaves found false, so the default sprite is shown.
		foreach (string achievementId in achievements)
		{
			Debug.Log("UNLOCKED achievement " + achievementId);
			if (achievementId == _achievementID)
			{
				// Unlock
				found = true;
				break;
			}
		}
		
		if (found)
		{
			_sprite.spriteName = _imageUnlock;
		}
		else
		{
			_sprite.spriteName = _imageDefault;
		}
		_sprite.MarkAsChanged();
	}
}
