/*
 * Runs the loading scene between levels. LevelToLoad and ChapterToLoad store the target level,
 * quality and mode in static fields and then load a loader scene. The new scene's LevelLoader
 * applies the quality in Start and runs LoadAsync, which waits for GameStream's required bundles,
 * requests the level's bundle and gives its WWW request to the progress bars. Once the bundle is
 * ready, LoadLevelAsync starts the scene load. A plain load activates as soon as it finishes,
 * while a chapter load is held until the play button's fade ends and OnFaded releases it. With no
 * level queued, the scene is the boot screen and runs the first-time setup instead.
 */
using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour
{
	private static LevelsManager.ChapterInfo _lastBundleChapter = null;
	private static AssetBundle _lastBundle = null;

    /// <summary>
    /// These are static so the queued level and mode survive the scene change into the loader
    /// scene, where the new LevelLoader reads them in Awake and Start.
    /// </summary>
    private static string _levelToLoad = string.Empty;
    /// <summary>
    /// Holds the current quality unless LevelToLoad was asked to change it, so Start's comparison
    /// then changes nothing.
    /// </summary>
    private static QualityManager.Quality _targetQuality;
    public static LevelLoader instance
    {
        get;
        private set;
    }

    public UIAtlas _chatperAtlas = null;
    public UIFont _chapterFont = null;
    public UIFont _collectibleFont = null;

    public UILabel _title;
    public UILabel _collectibles;
    public UISprite[] _asterisks;
    public UILabel _dateText;
    public int _dateValue;

    /// <summary>
    /// Every bar is given the same WWW request, the one found in LoadAsync.
    /// </summary>
    public WWWProgressBar[] _progressBars;
    private WWW _request;

	public TweenAlpha _alphaFade;
	public EventRaiserButton _playButton;

    /// <summary>
    /// Set by LoadLevelAsync; OnFaded and OnDestroy use it to release scene activation, so OnFaded
    /// depends on the fade only starting after this is set.
    /// </summary>
    private AsyncOperation _operation;
    private static bool _loadChapter = false;

    public GameObject _firstTime;
    public GameObject _notFirstTime;
    private static bool _isFirstTime;

    public GameObject _typeRiderLogo;
    void Awake()
    {
        instance = this;

        if(_typeRiderLogo != null)
        {
            // Shown on the boot screen, where nothing is queued, and when the queued level is
            // "Valley".
            _typeRiderLogo.SetActive(string.IsNullOrEmpty(_levelToLoad) || _levelToLoad == "Valley");
        }
    }

	void Start()
	{
        RebootButton.OnReboot += HandleReboot;
        

        // Chapter loads show the chapter's display name in the chapter's font; this is skipped
        // when no chapter is current.
        if (_loadChapter && LevelsManager.Instance.CurrentChapter != null)
        {
            _title.text = LevelsManager.Instance.CurrentChapter._displayName;

            _title.font = LevelsManager.Instance.CurrentChapter._font;
        }

	    // An empty name means the boot screen, which has nothing to stream.
	    if (!string.IsNullOrEmpty(_levelToLoad))
	    {
            if (_targetQuality != QualityManager.instance.quality)
            {
                QualityManager.instance.quality = _targetQuality;
            }

            StartCoroutine(LoadAsync());
	    }

		if (_playButton != null)
		{
			_playButton.OnClickEvent += OnPlayClick;
		}

		if (string.IsNullOrEmpty(_levelToLoad) && _firstTime != null)
		{
			// The boot's loading screen: the first-run quality and control choices come first (each
			// passes at once after a first run), then the first chapter loads.
			FirstTimeSettings firstTimeSettings = _firstTime.GetComponentInChildren<FirstTimeSettings>();
			firstTimeSettings.SettingsReady += _firstTime.GetComponentInChildren<FirstTimeControl>().OpenControlPanel;
			// HandleControlSelected unsubscribes itself, so each subscription triggers only one
			// load of chapter 0.
			FirstTimeControl.ControlSelected += HandleControlSelected;
			firstTimeSettings.CheckSettings();
		}
	}

    void HandleControlSelected()
    {
        FirstTimeControl.ControlSelected -= HandleControlSelected;
        LevelsManager.Instance.LoadChapter(0);
    }

    void HandleReboot()
    {
        // OnReboot is static, so the handler must be removed here. The statics are cleared so that
        // the next loader scene takes the boot path.
        RebootButton.OnReboot -= HandleReboot;
        _levelToLoad = string.Empty;
		_lastBundleChapter = null;
		_lastBundle = null;
        _loadChapter = false;
    }

    void OnPlayClick()
	{
		// The button is only activated by LoadLevelAsync once loading reaches 0.9, so _operation
		// already exists when this fade can start.
		if (_playButton != null && _playButton.gameObject.activeInHierarchy && _alphaFade != null)
		{
			_alphaFade.Reset();
			_alphaFade.from = 0f;
			_alphaFade.to = 1f;
			_alphaFade.onFinished += OnFaded;
			_alphaFade.Play(true);
		}
	}

	void OnFaded(UITweener tweener)
	{
        if(PauseButton.instance != null)
        {
            PauseButton.instance.DisablePause();
        }


        // Lets the held chapter scene activate; it is a non-additive load, so it replaces this
        // loader scene.
        _operation.allowSceneActivation = true;
	}

    IEnumerator LoadAsync()
    {
        yield return null;

        // The needed bundles come first; then the queued level's own bundle is asked for.
        while (!GameStream.Instance.RequirementReady)
        {
            yield return null;
        }
        GameStream.Instance.DownloadScene(_levelToLoad, OnBundleReady);

        // The request is looked up under the bundle name for this level. If none is found,
        // TryGetValue leaves _request null and the bars receive null.
        GameStream.Instance.LoadingBundle.TryGetValue(GameStream.Instance.GetBundle(_levelToLoad), out _request);
        foreach (WWWProgressBar progressBar in _progressBars)
        {
            progressBar._request = _request;
        }
    }

    void OnBundleReady(string bundle, bool success)
    {
        // On failure nothing further is started, so the loader scene stays as it is.
        if (success) {
            StartCoroutine(LoadLevelAsync());
        } 
    }

    IEnumerator LoadLevelAsync()
	{
        if(string.IsNullOrEmpty(_levelToLoad))
        {
            _operation = Application.LoadLevelAsync("Valley");
        }
        else
        {
            _operation = Application.LoadLevelAsync(_levelToLoad);
        }
        
        GameStateManager.Instance.UnPauseGame();
        // don't load level instantaneously  in case of chapter, load it only after we play btn gets pressed 
        if (!_loadChapter)
        {
            yield return _operation;
        }
        else
        {
            // Unity's async load stops at 0.9 progress while activation is disallowed, so the loop
            // below ends there rather than at 1.
            _operation.allowSceneActivation = false;
            
            while (_operation.progress < 0.9f)
            {
                yield return new WaitForEndOfFrame();

            }

            // activate btn to trigger loading the level afterwards
            if(_playButton != null)
            {
                _playButton.gameObject.SetActive(true);
            }
            else if (_alphaFade != null)
            {
                // Without a play button, the fade starts at once and OnFaded activates the scene
                // when the fade ends.
                _alphaFade.Reset();
                _alphaFade.from = 0f;
                _alphaFade.to = 1f;
                _alphaFade.onFinished += OnFaded;
                _alphaFade.Play(true);
            }
        }
	}

    void OnDestroy()
    {
        // Releases a held activation so the pending load is not left waiting when this loader is
        // destroyed.
        if (_operation != null)
            _operation.allowSceneActivation = true;
        FirstTimeControl.ControlSelected -= HandleControlSelected;
    }

	public static void LevelToLoad(string name, bool isFirstTime = false, bool changeQuality = false, QualityManager.Quality targetQuality = QualityManager.Quality.Good)
	{
        _levelToLoad = name;
        _isFirstTime = isFirstTime;
        // For example, LevelToLoad("Valley") keeps the current quality, while changeQuality true
        // with Quality.Good makes the loader scene's Start switch to Good.
        _targetQuality = changeQuality ? targetQuality : QualityManager.instance.quality;
        _loadChapter = false;
        GameStateManager.Instance.UnPauseGame();
        // Loads the generic loader scene by name; its LevelLoader reads the statics set above.
        Application.LoadLevel("LevelLoader");
	}

    /// <summary>
    /// Queues the level on the chapter's own loading scene, which waits for the play button.
    /// </summary>
    public static void ChapterToLoad(string chapter, string level)
    {
        _loadChapter = true;
        _levelToLoad = level;
        _targetQuality = QualityManager.instance.quality;
        // The chapter must exist, because GetChapterInfo returns null for an unknown name and
        // reading _chapterLoader from null would throw.
        Application.LoadLevel(LevelsManager.Instance.GetChapterInfo(chapter)._chapterLoader);
    }

	private IEnumerator ColorAsterisk(UISprite sprite, Color from, Color to, float startDelay, float time)
	{
		// Uses real time, so the delay and the fade are unaffected by Time.timeScale. The do-while
		// loop draws at least one frame.
		float startTime = Time.realtimeSinceStartup;
		float currentTime = startTime;
		
		while (currentTime - startTime < startDelay)
		{
			yield return new WaitForEndOfFrame();
			currentTime = Time.realtimeSinceStartup;
		}
		
		startTime = Time.realtimeSinceStartup;
		currentTime = startTime;
		do
		{
			sprite.color = Color.Lerp(from, to, (currentTime - startTime) / time);
			sprite.MarkAsChanged();
			yield return new WaitForEndOfFrame();
			currentTime = Time.realtimeSinceStartup;
		} while (currentTime - startTime < time);
		
		// The last lerp fraction is always below 1, so the end colour is set explicitly. For
		// example, with time 0.5 and frames at 0, 0.2 and 0.4 seconds, the fractions are 0, 0.4
		// and 0.8, followed by this assignment.
		sprite.color = to;
		sprite.MarkAsChanged();
	}
}
