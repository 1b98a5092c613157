/*
 * Fills the statistics labels when the VALLEY chapter's book opens: total play time as hours and
 * minutes, collected asterisks from the savegame, and unlocked achievements once the social
 * platform returns them.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class StatisticsView : MonoBehaviour 
{

	public UILabel achievements;
	public UILabel asterisks;
	public UILabel time;
	
	void Awake()
	{
		Book.OnBookOpen += HandleBookOnBookOpen;
	}

	void OnDestroy()
	{
		Book.OnBookOpen -= HandleBookOnBookOpen;
	}
	
	void HandleBookOnBookOpen (Book book)
	{
		if (book._chapter.chapter == "VALLEY")
		{
			Social.LoadAchievements(AchievementsLoaded);

			time.text = TimeToHoursMinutes(StatisticsManager.Instance._totalTime);
			time.MarkAsChanged();

			asterisks.text = Savegame.Instance.AsterisksCollectedCount() + "/" + 55;	
		}
	}
	
	void AchievementsLoaded (IAchievement[] achievementsLoaded)
	{
		int achievementsUnlocked = 0;
		foreach(IAchievement achievement in achievementsLoaded){
			if(achievement.completed)
				achievementsUnlocked ++;
		}
		
		achievements.text = string.Empty + achievementsUnlocked + "/" + 12;
		achievements.MarkAsChanged();	
	}

	string TimeToHoursMinutes(float time)
	{
		// Whole hours, then leftover minutes padded to two digits: 3725 s gives 1 and 2, shown as
		// "1 : 02".
		return ((int)(time / 3600)) + " : " + ((int)(time / 60 - (int)(time / 3600) * 60)).ToString("D2");
	}
}
