/*
 * Holds the ordered list of chapters and levels and drives progression through it as a persistent
 * singleton. Every load path resolves names to indexes and ends in LoadLevel(int, int). That
 * method records the previous position, raises LevelStart and StartChapter, and starts a coroutine
 * that fades out (after the first load) and hands the scene name to LevelLoader, either directly
 * or through the chapter's own loader scene. LoadNextLevel advances within the current chapter.
 * After a chapter's last level, it raises OnChapterComplete and shows the end screen or returns to
 * chapter 0. Depending on the method, unknown chapter names are either ignored or fall back to
 * chapter 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelsManager : MonoBehaviour
{
    public delegate void OnChapterCompleteHandler(string name);
	public static event OnChapterCompleteHandler OnChapterComplete;

	/// <summary>
	/// Both are set together in LoadLevel(int, int) and stay null until the first load.
	/// </summary>
	private LevelInfo _currentLevel = null;
	private ChapterInfo _currentChapter = null;
	
	/// <summary>
	/// The position held before the most recent LoadLevel(int, int) call; both are null after the
	/// first call.
	/// </summary>
	private LevelInfo _lastLevel = null;
	private ChapterInfo _lastChapter = null;

	public LevelInfo CurrentLevel
	{
		get
		{
			return _currentLevel;
		}
	}

	public ChapterInfo CurrentChapter
	{
		get
		{
			return _currentChapter;
		}
	}

	public LevelInfo LastLevel
	{
		get
		{
			return _lastLevel;
		}
	}
	
	public ChapterInfo LastChapter
	{
		get
		{
			return _lastChapter;
		}
	}

    /// <summary>
    /// LevelStart, StartChapter and LevelComplete are each null-checked before they are called.
    /// </summary>
    public System.Action<string> ChapterChange;
    public System.Action<string> StartChapter;
    public System.Action<string, string> LevelComplete; //(chapter_name, level_name)
    public System.Action<string, string> LevelStart; //(chapter_name, level_name)

    [SerializeField]
	private string _levelsRepositories = "Scenes/Levels/";
    /// <summary>
    /// Order matters: index 0 is the Valley chapter that every fallback loads, and levels play in
    /// list order. The arguments are the chapter name, display name, the value stored in
    /// _nbNeededToUnlock, the levels and _spacesCollectibles. Level names are the scene names
    /// handed to LevelLoader, and the LevelInfo flag fills _isPuzzle.
    /// </summary>
    public List<ChapterInfo> _chaptersList = new List<ChapterInfo>
    {
        #region VALLEY
		new ChapterInfo("VALLEY", "Valley", 0, new List<LevelInfo>
		{
			new LevelInfo("Valley", false)
		}, 1),
        #endregion // VALLEY
        #region 00_ORIGINS
		new ChapterInfo("00_ORIGINS", "Origins", 0, new List<LevelInfo>
		{
            new LevelInfo("00_ORIGINS_1_TAB1", false),
            new LevelInfo("00_ORIGINS_2_TAB2", false),
            new LevelInfo("00_ORIGINS_3_TAB3", false),
            new LevelInfo("00_ORIGINS_4_TAB4", false),
			new LevelInfo("00_ORIGINS_5_TAB5", false),
			new LevelInfo("00_ORIGINS_6_PUZZLE1", true),
		}, 1),
        #endregion // 00_ORIGINS
        #region 01_GOTHIC
        new ChapterInfo("01_GOTHIC", "Gothic", 1, new List<LevelInfo>
        {
			new LevelInfo("01_GOTHIC_1_TAB1", false),
			new LevelInfo("01_GOTHIC_2_PUZZLE1", true),
			new LevelInfo("01_GOTHIC_3_TAB2", false),
			new LevelInfo("01_GOTHIC_4_PUZZLE2", true)
        }, 1),
        #endregion // 01_GOTHIC
        #region 02_GARAMOND
		new ChapterInfo("02_GARAMOND", "Garamond", 2, new List<LevelInfo>
		{
			new LevelInfo("02_GARAMOND_1_TAB1", false),
			new LevelInfo("02_GARAMOND_2_PUZZLE1", true),
			new LevelInfo("02_GARAMOND_3_TAB2", false),
			new LevelInfo("02_GARAMOND_4_PUZZLE2", true)
		}, 3),
        #endregion // 02_GARAMOND
        #region 03_DIDOT
		new ChapterInfo("03_DIDOT", "Didot", 3, new List<LevelInfo>
		{
			new LevelInfo("03_DIDOT_1_TAB1", false),
			new LevelInfo("03_DIDOT_2_PUZZLE1", true),
			new LevelInfo("03_DIDOT_3_TAB2", false),
			new LevelInfo("03_DIDOT_4_PUZZLE2", true)
		}, 2),

        #endregion // 03_DIDOT
        #region 05_CLARENDON
		new ChapterInfo("05_CLARENDON", "Clarendon", 4, new List<LevelInfo>
		{
			new LevelInfo("05_CLARENDON_1_TAB1", false),
			new LevelInfo("05_CLARENDON_2_PUZZLE1", true),
			new LevelInfo("05_CLARENDON_3_TAB2", false),
			new LevelInfo("05_CLARENDON_4_PUZZLE2", true)
		}, 1),
        #endregion // 05_CLARENDON
        #region 06_FUTURA
		new ChapterInfo("06_FUTURA", "Futura", 5, new List<LevelInfo>
		{
			new LevelInfo("06_FUTURA_1_TAB1", false),
			new LevelInfo("06_FUTURA_2_PUZZLE1", true),
			new LevelInfo("06_FUTURA_3_TAB2", false),
			new LevelInfo("06_FUTURA_4_PUZZLE2", true)
		}, 2),
        #endregion // 06_FUTURA
        #region 07_TIMES
		new ChapterInfo("07_TIMES", "Times", 6, new List<LevelInfo>
		{
			new LevelInfo("07_TIMES_1_TAB1", false),
			new LevelInfo("07_TIMES_2_PUZZLE1",  true),
			new LevelInfo("07_TIMES_3_TAB2", false),
			new LevelInfo("07_TIMES_4_PUZZLE2", true)
		}, 2),
		#endregion // 07_TIMES
		#region 08_HELVETICA
		new ChapterInfo("08_HELVETICA", "Helvetica", 7, new List<LevelInfo>
		{
			new LevelInfo("08_HELVETICA_1_TAB1", false),
			new LevelInfo("08_HELVETICA_2_PUZZLE1", true),
			new LevelInfo("08_HELVETICA_3_TAB2", false),
			new LevelInfo("08_HELVETICA_4_PUZZLE2", true)
		}, 2),
		#endregion // 08_HELVETICA
		#region 09_PIXEL
		new ChapterInfo("09_PIXEL", "Pixel", 8, new List<LevelInfo>
		{
			new LevelInfo("09_PIXEL_1_TAB1", false),
			new LevelInfo("09_PIXEL_2_PUZZLE1", true),
			new LevelInfo("09_PIXEL_3_TAB2", false),
			new LevelInfo("09_PIXEL_4_PUZZLE2", true)
		}, 1),
        #endregion // 09_PIXEL
        #region 10_COMICSANS
        new ChapterInfo("10_COMICSANS", "Comic sans", 9, new List<LevelInfo>
        {
            new LevelInfo("10_COMICSANS_1_TAB1", false),
            new LevelInfo("10_COMICSANS_2_PUZZLE1", true),
            new LevelInfo("10_COMICSANS_3_TAB2", false),
            new LevelInfo("10_COMICSANS_4_PUZZLE2", true)
        }, 1),
        #endregion // 10_COMICSANS
        #region 11_COMICSANS
        new ChapterInfo("11_COMICSANS", "Comic sans", 10, new List<LevelInfo>
        {
            new LevelInfo("10_COMICSANS_1_TAB1", false),
            new LevelInfo("10_COMICSANS_2_PUZZLE1", true),
            new LevelInfo("10_COMICSANS_3_TAB2", false),
            new LevelInfo("10_COMICSANS_4_PUZZLE2", true)
        }, 1),
        #endregion // 11_COMICSANS
    };

    private static LevelsManager instance;
    /// <summary>
    /// True until the first LoadLevel coroutine runs; that first load skips the fade and the
    /// one-second wait.
    /// </summary>
    private bool _firstTime = true;
    public bool NewChapterComplete { get { return _newChapterComplete; } }
    /// <summary>
    /// Set when LoadNextLevel finishes a chapter that the savegame did not yet mark complete. It is
    /// cleared by the next load that starts while chapter 0 is current.
    /// </summary>
    private bool _newChapterComplete = false;

    public static LevelsManager Instance
    {
        get
        {
            // Lazy lookup: finds an existing manager in the scene or creates a GameObject carrying
            // one, so this getter always returns an instance.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LevelsManager)) as LevelsManager;

                if (instance == null)
                {
                    GameObject go = new GameObject("LevelsManager");
                    instance = go.AddComponent<LevelsManager>();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance != null)
        {
            Destroy(this);
        }

        // Keeps the manager alive across the scene loads it triggers.
        DontDestroyOnLoad(this);
    }

    public void LoadNextLevel()
    {
        print("LoadNextLevel");
        AG_AudioEngineSingleton.GetInstance().loadNextLevelTriggered();

        if (_currentChapter != null && _currentLevel != null)
        {
            int currentChapterIndex, currentLevelIndex;
            // Only the chapter index is used below; the level's position is recomputed with
            // IndexOf.
            GetChapterAndLevelIndex(_currentChapter._name, _currentLevel._name, out currentChapterIndex, out currentLevelIndex);
            if(LevelComplete != null)
            {
                LevelComplete(_currentChapter._name, _currentLevel._name);
            }

            StatisticsManager.LevelStatistics levelStats = StatisticsManager.Instance.currentLevelStatistics;
            if (levelStats != null)
            {
                LumosEvents.Post("TR_Complete_NbDeaths", levelStats._deathCount);
                LumosEvents.Post("TR_Complete_Time", levelStats._time);
            }


            int currentIndex = _currentChapter._levelsList.IndexOf(_currentLevel);
            // just in case next level doesn't exist, don't try to load it
            if (currentIndex >= 0 && currentIndex < _currentChapter._levelsList.Count - 1)
            {
                // For example, Gothic has four levels: from index 2 the next load is index 3, and
                // from index 3 the chapter-complete branch runs instead.
                LoadLevel(currentChapterIndex, currentIndex + 1);
            }
            else
            {
                // Read before OnChapterComplete is raised, so it reflects the savegame as it was
                // before any handler runs.
                bool newlyCompleted = !Savegame.Instance.IsComplete(_currentChapter._name);
                if (OnChapterComplete != null)
                {
                    OnChapterComplete(_currentChapter._name);
                }

                if (!string.IsNullOrEmpty(_currentChapter._chapterEndScreen))
                {
                    // show end screen
                    StartCoroutine(LoadEndLevel(_currentChapter._chapterEndScreen));
                }
                else
                {
                    // go to chapter select level
                    LoadChapter(0);
                }

                // Set after the load call, whose synchronous part has already run with this
                // chapter current. OR keeps an earlier true value until LoadLevel clears it.
                _newChapterComplete |= newlyCompleted;
               
            }
        }
        else
        {
            LoadChapter(0);
        }
    }


    public ChapterInfo GetChapterInfo(string name)
    {
        // Linear search by _name; returns the first match, or null if there is none.
        for (int i = 0; i < _chaptersList.Count; ++i)
        {
            if (_chaptersList[i]._name == name)
            {
                return _chaptersList[i];
            }
        }

        return null;
    }


    public void LoadChapter(string name)
    {
        int chapterIndex = 0;
        while (chapterIndex < _chaptersList.Count)
        {
            if (_chaptersList[chapterIndex]._name == name)
            {
                break;
            }

            ++chapterIndex;
        }

        // Unknown names fall back to chapter 0.
        if (chapterIndex == _chaptersList.Count)
        {
            LoadChapter(0);
        }
        else
        {
            LoadChapter(chapterIndex);
        }
    }

    private int GetChapterIndex(string chapter)
    {
        for (int i = 0; i < _chaptersList.Count; ++i)
        {
            if (_chaptersList[i]._name == chapter)
            {
                return i;
            }
        }
        return -1;
    }

    private int GetLevelIndex(int chapter, string level)
    {
        // The uint cast also rejects negative values. GetChapterIndex's -1 becomes 4294967295,
        // which is never below Count, so an unknown chapter also yields -1 here.
        if ((uint)chapter >= _chaptersList.Count)
        {
            return -1;
        }

        for (int i = 0; i < _chaptersList[chapter]._levelsList.Count; ++i)
        {
            if (_chaptersList[chapter]._levelsList[i]._name == level)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Either index is -1 when its name is not found.
    /// </summary>
    private void GetChapterAndLevelIndex(string chapter, string level, out int chapterIndex, out int levelIndex)
    {
        chapterIndex = GetChapterIndex(chapter);
        levelIndex = GetLevelIndex(chapterIndex, level);
    }

	public void LoadLevel(string chapter, string level)
	{
        int chapterIndex = 0;
        while (chapterIndex < _chaptersList.Count)
        {
            if (_chaptersList[chapterIndex]._name == chapter)
            {
                break;
            }
            
            ++chapterIndex;
        }

        // An unknown chapter or level name makes this a silent no-op.
        if(chapterIndex == _chaptersList.Count)
        {
            return;
        }

        int levelIndex = 0;
        while (levelIndex < _chaptersList[chapterIndex]._levelsList.Count)
        {
            if (_chaptersList[chapterIndex]._levelsList[levelIndex]._name == level)
            {
                break;
            }

            ++levelIndex;
            
        }

        if (levelIndex == _chaptersList[chapterIndex]._levelsList.Count)
        {
            return;
        }
        LoadLevel(chapterIndex, levelIndex);
	}

    public void LoadLevel(string chapter, int level)
    {
        int chapterIndex = 0;
        while (chapterIndex < _chaptersList.Count)
        {
            if (_chaptersList[chapterIndex]._name == chapter)
            {
                break;
            }

            ++chapterIndex;
        }

        if (chapterIndex == _chaptersList.Count)
        {
            return;
        }

        LoadLevel(chapterIndex, level);
    }

	public void LoadChapter(int chapter)
	{
		// clear local to chapter collectibles
		StaticCollecter.Clear();

		// Every chapter starts at its first level.
		LoadLevel(chapter, 0);
	}

    public void LoadLevel(int chapter, int level)
    {
        // For example, finishing Gothic calls LoadChapter(0) while Gothic is still current, so
        // nothing is cleared here and LoadNextLevel then sets the flag. The next load made from
        // chapter 0 clears it.
        if (_currentChapter == _chaptersList[0])
        {
            _newChapterComplete = false;
        }
        _lastChapter = _currentChapter;
        _lastLevel = _currentLevel;

        // There is no bounds check: both indexes must be valid, or the List indexer throws
        // ArgumentOutOfRangeException.
        _currentChapter = _chaptersList[chapter];
        _currentLevel = _chaptersList[chapter]._levelsList[level];

        if (LevelStart != null)
        {
            LevelStart(_currentChapter._name, _currentLevel._name);
        }
        // StartChapter fires only for a chapter's first level.
        if (level == 0 && StartChapter != null)
        {
            StartChapter(_currentChapter._name);
        }


        LumosEvents.Post("TR_Started");

        StartCoroutine(LoadLevel(_chaptersList[chapter]._levelsList[level]._name));
    }

	private IEnumerator LoadLevel(string name)
	{
        // After the first load, this fades the camera to white, sets relative factors on two audio
        // buses and waits one real-time second, so the fade plays before the scene changes.
        if (!_firstTime)
        {
			if (CameraDirector.Instance != null)
			{
				CameraDirector.Instance.FadeOut(Color.white, 1f);
			}

            AudioManager.instance.SetBusVolumeFactorRelative("sfx3D_bus", AGp_Bus.GainType.FXGain, 0.25f, 0f, true);
            AudioManager.instance.SetBusVolumeFactorRelative("music_ingame_bus", AGp_Bus.GainType.FXGain, 0.25f, 0f, true);

            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - start < 1f)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            // The first load waits only one frame and skips the fade.
            yield return null;
            _firstTime = false;
        }
        // A chapter with its own loading scene waits there for the play button.
        if (string.IsNullOrEmpty(_currentChapter._chapterLoader))
        {
            // Passing false for changeQuality keeps the current quality.
            LevelLoader.LevelToLoad(name, false, false, QualityManager.Quality.Good);
        }
        else
        {
            LevelLoader.ChapterToLoad(_currentChapter._name, name);
        }
	}

    /// <summary>
    /// Uses the same fade, bus change and one-second wait as LoadLevel, but loads the end screen
    /// scene directly instead of going through LevelLoader.
    /// </summary>
    private IEnumerator LoadEndLevel(string name)
    {
        if (CameraDirector.Instance != null)
        {
            CameraDirector.Instance.FadeOut(Color.white, 1f);
        }

        AudioManager.instance.SetBusVolumeFactorRelative("ambiance_bus", AGp_Bus.GainType.FXGain, 0.25f, 0f, true);
        AudioManager.instance.SetBusVolumeFactorRelative("music_ingame_bus", AGp_Bus.GainType.FXGain, 0.25f, 0f, true);
        

        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - start < 1f)
        {
            yield return new WaitForEndOfFrame();
        }

        Application.LoadLevel(_currentChapter._chapterEndScreen);

    }

	/// <summary>
	/// Serializable so that LevelInfo and ChapterInfo entries in the public chapter list can be
	/// shown and edited in the Inspector.
	/// </summary>
	[System.Serializable]
    public class LevelInfo
    {
        public string _name;
        public bool _isPuzzle;

        public LevelInfo(string name,  bool isPuzzle)
        {
			_name = name;
            _isPuzzle = isPuzzle;
        }
    }

	[System.Serializable]
    public class ChapterInfo
    {
        public string _name;
        public string _displayName;
		/// <summary>
		/// LoadNextLevel plays these in list order.
		/// </summary>
		public List<LevelInfo> _levelsList;
		public int _nbNeededToUnlock;
		public UIFont _font;
		public Material _asteriskMaterial = null;
        public string _collectibleText = " abcdefghijklmnopqrstuvwxyz";
        public Color _collectibleColor = Color.black;
        public int _spacesCollectibles = 1;
        /// <summary>
        /// Scene name of the chapter's own loading scene; when empty or null, the chapter goes
        /// through the generic LevelLoader scene.
        /// </summary>
        public string _chapterLoader;
        /// <summary>
        /// Scene shown after the chapter's last level; when empty or null, play returns to chapter
        /// 0.
        /// </summary>
        public string _chapterEndScreen;

        /// <summary>
        /// The font is not assigned here, so _font stays at its default.
        /// </summary>
        public ChapterInfo(string name, string displayName, int nbNeededToUnlock, List<LevelInfo> levelsList, int spacesCollectibles = 1)
        {
			_name = name;
            _displayName = displayName;
            _levelsList = levelsList;
			_nbNeededToUnlock = nbNeededToUnlock;
            _spacesCollectibles = spacesCollectibles;
        }
    }
}
