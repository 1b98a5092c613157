/*
 * Unlocks a time-attack achievement when chapter _chapter completes with summed level times below
 * _timeToUnlock. Every level start must also follow a level completion.
 */
using UnityEngine;
using System.Xml.Serialization;

public class TimeAttackAchievement : MonoBehaviour {

	private float _time;
	public float _timeToUnlock = 180;
	
	public string _chapter;
	
	private bool _canChangeLevel;
	private bool _canUnlock = true;
	
	// Use this for initialization
	void Start () {
		LevelsManager.Instance.StartChapter += OnChapterLoaded;
		LevelsManager.OnChapterComplete += OnChapterComplete;
		
		LevelsManager.Instance.LevelStart += OnLevelStart;
		LevelsManager.Instance.LevelComplete += OnLevelComplete;	
	}
	
	private void OnLevelComplete(string chapter, string level){
		_canChangeLevel = true;
		// Level times add up: levels of 50, 60 and 65 seconds give 175, which is under the default
		// of 180.
		_time += Time.timeSinceLevelLoad;
	}
	
	private void OnLevelStart(string chapter, string level){
		if(!_canChangeLevel){
			// A start not preceded by a completion disqualifies the run until the chapter is
			// loaded again.
			_canUnlock = false;
		}
		else{
			_canChangeLevel = false;
		}
	}
	
	private void OnChapterLoaded(string chapter){
		if(_chapter == chapter){
			_canUnlock = true;
			_time = 0;
		}
		_canChangeLevel = false;
	}
	
	private void OnChapterComplete(string chapter){
		if(_chapter == chapter && _canUnlock && _time < _timeToUnlock){
			SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_11");
		}
	}
}
