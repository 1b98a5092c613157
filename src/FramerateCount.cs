/*
 * A persistent singleton that measures average frame rate over recorded periods. Update counts
 * frames while recording is on. Elapsed real time is added up over each start and stop pair. Both
 * PauseButton and GameStateManager pause events stop recording, and their unpause events start it
 * again. GetFramerate divides the counted frames by the recorded time, including the segment still
 * running.
 */
using UnityEngine;

public class FramerateCount : MonoBehaviour {

	static FramerateCount _instance;

	static public FramerateCount instance
	{
		get
		{
			// _instance is set only here, so the first access creates the object and Awake then
			// makes it persistent.
			if(_instance == null)
			{
				GameObject obj = new GameObject("FramerateCount");
				_instance = obj.AddComponent<FramerateCount>();
			}
			return _instance;
		}
	}

	private int _count;
	private float _timeStart;

	float _timeRecorded;
	bool _record;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		PauseButton.OnGamePaused += HandleGamePaused;
		PauseButton.OnGameUnpaused += HandleGameUnpaused;

		GameStateManager.OnPause += HandleOnPause;
		GameStateManager.OnUnPause += HandleOnUnpaused;
	}

	void HandleGamePaused ()
	{
		StopRec();
	}

	void HandleGameUnpaused ()
	{
		StartRec();
	}

	void HandleOnUnpaused (bool loadingLevel)
	{
		StartRec();
	}

	void HandleOnPause (PauseAccessType pauseAccessType)
	{
		StopRec();
	}

	void Update()
	{
		if(_record == true)
			_count++;
	}

	public void StartRec()
	{
		_timeStart = Time.realtimeSinceStartup;
		_record = true;
	}

	public void StopRec()
	{
		// The guard stops a second StopRec from adding the same interval twice.
		if(_record == true)
		{
			_record = false;
			_timeRecorded += Time.realtimeSinceStartup - _timeStart;
		}
	}

	public void ResetRec()
	{
		// Does not touch _record, so an active run keeps counting from now.
		_count = 0;
		_timeRecorded = 0;
		_timeStart = Time.realtimeSinceStartup;
	}

	public float GetFramerate()
	{
		// For example, 2 seconds already recorded, plus 1 second running, with 180 frames gives
		// 60.
		float time = _timeRecorded + (_record == true ? (Time.realtimeSinceStartup - _timeStart) : 0f);

		return _count / time;
	}

	public float GetTime()
	{
		return _timeRecorded + (_record == true ? (Time.realtimeSinceStartup - _timeStart) : 0f);
	}
}
