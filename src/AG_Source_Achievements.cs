using UnityEngine;

/// <summary>
/// Plays acheivementEvent whenever SocialManager reports an unlocked achievement, whatever its id.
/// </summary>
public class AG_Source_Achievements : AG_Source {

	public string acheivementEvent;

	public string AcheivementProperties = "========================";
	
	// Use this for initialization
	public override void OnEnable()
	{
		base.OnEnable();

        // Subscribes on each enable and unsubscribes on each disable.
        SocialManager.instance.AchievementUnlocked += achievementUnlocked;
	}

    public override void OnDisable()
    {
        base.OnDisable();

        SocialManager.instance.AchievementUnlocked -= achievementUnlocked;
    }


	void achievementUnlocked (string id)
	{
        if (acheivementEvent != null)
        {
            play_audio_event(acheivementEvent);
        }
	}
}
