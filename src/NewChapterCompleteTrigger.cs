/*
 * Fires On with no collider when the level manager reports a new chapter completion and the number
 * of completed chapters equals the unlock count of this object's chapter.
 */
using UnityEngine;

[RequireComponent(typeof(ChapterComponent))]
public class NewChapterCompleteTrigger : TriggerTR
{
	public float _time4Transition = 3f;
	
	void Start()
	{
		if ( Savegame.Instance.saveDataReady )
		{
			CheckLevel();
		}
		else
		{
			// Save data is not loaded yet, so the check waits for the ready event.
			Savegame.OnSaveDataReady += CheckLevel;
		}
	}

	void CheckLevel()
	{
		if ( LevelsManager.Instance.NewChapterComplete )
		{
			string chapterName = GetComponent<ChapterComponent>().chapter;
			int completedNeeded = LevelsManager.Instance.GetChapterInfo( chapterName )._nbNeededToUnlock;
			
			int nbChapterComplete = 0;
			foreach(LevelsManager.ChapterInfo chapter in LevelsManager.Instance._chaptersList)
			{
				if ( Savegame.Instance.IsComplete(chapter._name) )
				{
					nbChapterComplete ++;
				}
			}
			
			if ( nbChapterComplete == completedNeeded )
			{
				TriggerOn(null);
			}
		}
	}
}
