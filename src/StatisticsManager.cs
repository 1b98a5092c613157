/*
 * Tracks play statistics in one persistent component: total real play time and per-level records
 * keyed by level name. Start subscribes to collect, death, level-complete and catch events, and
 * each handler creates the current level's record on demand and updates one field. Total time is
 * loaded from the savegame once its data is ready, then grows in Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;

public class StatisticsManager : MonoBehaviour 
{
	/********/
	/** LevelStatistics Class  **/
	/********/
	[System.Serializable]
	public class LevelStatistics
	{
		public float _time;
		public int _deathCount;
		public int _asteriskCount;
		public int _letterCount;
		
		/// <summary>
		/// Time starts at infinity so Best keeps any real completion time; counts start at zero.
		/// </summary>
		public LevelStatistics()
		{
			_time = Mathf.Infinity;
			_deathCount = 0;
			_asteriskCount = 0;
			_letterCount = 0;
		}
		
		/// <summary>
		/// Keys must match those written in GetObjectData.
		/// </summary>
		public LevelStatistics(SerializationInfo info, StreamingContext ctxt)
		{
			
			_time = (float)info.GetValue("time", typeof(float));
			_deathCount = (int)info.GetValue("deathCount", typeof(int));
			_asteriskCount = (int)info.GetValue("asteriskCount", typeof(int));
			_letterCount = (int)info.GetValue("letterCount", typeof(int));	
		}
		
		public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			info.AddValue("time", _time);
			info.AddValue("deathCount", _deathCount);
			info.AddValue("asteriskCount", _asteriskCount);
			info.AddValue("letterCount", _letterCount);				
		}
		
		/// <summary>
		/// Combines two records field by field, keeping the lower time and deaths and the higher
		/// asterisk and letter counts: (time 40, 3 deaths) with (time 35, 5 deaths) gives (35, 3).
		/// Neither argument is changed.
		/// </summary>
		public static LevelStatistics Best(LevelStatistics l1, LevelStatistics l2){
			
			return new LevelStatistics(){
				_time = Mathf.Min(l1._time, l2._time),
				_deathCount = Mathf.Min(l1._deathCount, l2._deathCount),
				_asteriskCount = Mathf.Max(l1._asteriskCount, l2._asteriskCount),
				_letterCount = Mathf.Max(l1._letterCount, l2._letterCount),	
			};
		}
	}
	
	
	private static StatisticsManager _instance;
	public static StatisticsManager Instance
	{
		get
		{
			// Reuses an instance already in the scene and creates a new persistent GameObject only
			// when none is found.
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(StatisticsManager)) as StatisticsManager;	
				
				if (_instance == null)
				{
					var go = new GameObject("StatisticsManager");
					
					_instance = go.AddComponent<StatisticsManager>();
					
					DontDestroyOnLoad(go);
				}
			}
		
			return _instance;
		}
	}
	
	
	
	[System.NonSerialized]
	public float _totalTime = 0f;
	
	// Level stats per level name
	public Dictionary<string, LevelStatistics> _levelsStatistics = new Dictionary<string, LevelStatistics>();
	
	/// <summary>
	/// Frame gaps of 10 s or more are not counted toward total time.
	/// </summary>
	private float _escapeThreshold = 10f; 		// To prevent timebugs
	private float _lastTime = 0;
	
	void Start()
	{
		// Listening to gameplay events
		Collecter.OnCollect += OnCollectAsterisk;
		VehicleStructure.Died += OnDeath;
		LevelsManager.Instance.LevelComplete += OnLevelComplete;
		Collectible.Catch += OnCatchCollectible;
		
		// If the savegame is already loaded, total time is read now; otherwise OnSaveReady runs
		// once it is.
		if (Savegame.Instance.saveDataReady)
		{
			OnSaveReady();
		}
		else
		{
			Savegame.OnSaveDataReady += OnSaveReady;
		}
		
		_lastTime = 0;
	}
	
	void Update () 
	{
		// Adds only gaps between 0 and 10 s: with last 100.0 and now 100.016, 0.016 s is added,
		// while a 15 s gap is dropped. On the first frame _lastTime is 0, so the gap is the whole
		// time since startup.
		float deltaTime = Time.realtimeSinceStartup - _lastTime;
		if (deltaTime < _escapeThreshold && deltaTime > 0)
		{
			_totalTime += deltaTime;
		}
		
		_lastTime = Time.realtimeSinceStartup;

		Debugger.Inspect("Total Time:", _totalTime);
	}
	
	void OnDestroy()
	{
		// Stop listening events
		Collecter.OnCollect -= OnCollectAsterisk;
		VehicleStructure.Died -= OnDeath;
		Collectible.Catch -= OnCatchCollectible;
		Savegame.OnSaveDataReady -= OnSaveReady;
	}
	
	void Clear()
	{
		_levelsStatistics.Clear();			
	}	
	
	void OnSaveReady()
	{
		// Replaces whatever was counted before the save was ready with the saved total.
		_totalTime = Savegame.Instance.data.totalTime;
	}
	
	void OnCollectAsterisk (int i)
	{
		if (LevelsManager.Instance.CurrentLevel != null)
		{
			AddStatisticsIfEmpty(LevelsManager.Instance.CurrentLevel._name);
			
			_levelsStatistics[LevelsManager.Instance.CurrentLevel._name]._asteriskCount++;
		}
	}
	
	void OnCatchCollectible (int i)
	{
		if (LevelsManager.Instance.CurrentLevel != null)
		{		
			AddStatisticsIfEmpty(LevelsManager.Instance.CurrentLevel._name);
			
			_levelsStatistics[LevelsManager.Instance.CurrentLevel._name]._letterCount++;
		}
	}
	
	void OnDeath (KillingZone.DeathCase type)
	{
		if (LevelsManager.Instance.CurrentLevel != null)
		{
			AddStatisticsIfEmpty(LevelsManager.Instance.CurrentLevel._name);		
			
			_levelsStatistics[LevelsManager.Instance.CurrentLevel._name]._deathCount++;
		}
	}	
	
	void OnLevelComplete (string level, string tab)
	{
		if (LevelsManager.Instance.CurrentLevel != null)
		{
			AddStatisticsIfEmpty(LevelsManager.Instance.CurrentLevel._name);
			
			// Stores the time since the level loaded, overwriting any earlier value instead of
			// keeping the best.
			_levelsStatistics[LevelsManager.Instance.CurrentLevel._name]._time = Time.timeSinceLevelLoad;
		}
	}
	
	public void AddStatisticsIfEmpty(string level)
	{
		if (!_levelsStatistics.ContainsKey(level))
		{
			_levelsStatistics.Add(level, new LevelStatistics());
		}
	}
	
	public LevelStatistics currentLevelStatistics
	{
		get
		{
			LevelStatistics res = null;
			LevelsManager.LevelInfo level = LevelsManager.Instance.CurrentLevel;
			
			// Gives null when there is no current level or no record exists yet for it.
			if (level != null) // Reserved for editor
			{
				if (!_levelsStatistics.TryGetValue(level._name, out res))
				{
					return null;
				}
			}
			
			return res;
		}
	}
}
