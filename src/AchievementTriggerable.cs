/*
 * Unlocks one fixed achievement through SocialManager when something enters the trigger, then lets
 * the base handler run. Exits are not subscribed.
 */
using UnityEngine;

public class AchievementTriggerable : Triggerable {
	
	private string achievementId = "com.melvifen.ACHIEVEMENT_00";

    protected void Awake() {
        subscribeOn = true;
    }
	
    protected override void OnTriggerOn(Collider collider) {
		SocialManager.instance.UnlockAchievement(achievementId);
        base.OnTriggerOn(collider);
    }
}
