/*
 * Unlocks a fixed achievement whenever a chapter-complete event names the chapter held in
 * _chapter.
 */
using UnityEngine;

public class LevelCompleteAchievement : MonoBehaviour {
	
	public string _chapter="11_COMICSANS";
	
	void Start () {
		LevelsManager.OnChapterComplete+=OnChapterComplete;
	}
	
	void OnChapterComplete (string chapter){
		if(_chapter==chapter)
		{
            SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_11");
            
        }
	}
}
