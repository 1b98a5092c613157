/*
 * A singleton that owns the game state and broadcasts changes through static events. PauseGame
 * acts only from InGame: it sets timeScale to 0, renders the main camera into renderTexture (with
 * an optional liquid pass) as a still of the current frame, fires OnPause and then stores Pause.
 * UnPauseGame acts only from Pause and restores timeScale 1. The cinematic methods set the state
 * directly and fire OnCinematic. Instance uses a manager found in the scene, or else creates one.
 */
using UnityEngine;

public class GameStateManager : MonoBehaviour{

	static GameStateManager instance;

	public delegate void OnPauseHandler(PauseAccessType pauseAccessType);
	public delegate void OnUnPauseHandler(bool loadingLevel);
    public static event OnPauseHandler OnPause;
    public static event OnUnPauseHandler OnUnPause;
    public static event System.Action<bool> OnCinematic;

	GameState currentState;
	/// <summary>
	/// Built in Awake at the screen size of that moment, not resized later.
	/// </summary>
	RenderTexture renderTexture;

	#region accessors
	public GameState CurrentState{
		get{return currentState;}
	}

	public RenderTexture TextureRender{
		get{return renderTexture;}
	}

	public static GameStateManager Instance
	{
		get
		{ 
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(GameStateManager)) as GameStateManager;
				if(instance == null)
				{
					GameObject obj = new GameObject("GameStateManager");
					instance = obj.AddComponent<GameStateManager>();
				}
			}
			return instance;
		}
	}
	#endregion

	#region built-in Messages
	void Awake()
	{
		// Screen is not read while the component is constructed.
		renderTexture = new RenderTexture(Screen.width, Screen.height, 0);
	}

	void Start()
    {
		// Through the getter, so a manager placed in the scene finds itself when nothing read
		// Instance before.
		DontDestroyOnLoad (Instance);
    }

	void OnApplicationPause()
	{
		// When level statistics exist, the current death count is posted through LumosEvents.
		StatisticsManager.LevelStatistics stats = StatisticsManager.Instance.currentLevelStatistics;
		if(stats != null)
		{
			LumosEvents.Post("TR_Quit_NbDeaths", stats._deathCount);
		}
	}
	#endregion




    /// <summary>
    /// Repeated calls while paused do nothing. Handlers run before currentState changes, so
    /// CurrentState still reads InGame inside them.
    /// </summary>
    public void PauseGame(PauseAccessType pauseAccessType = PauseAccessType.PauseButton)
	{
		if(currentState == GameState.InGame){

			PauseSetting();
            if (OnPause != null)
			    OnPause(pauseAccessType);
            
			currentState = GameState.Pause;
		}
	}

	public void UnPauseGame(bool loadingLevel = false)
	{
		if(currentState == GameState.Pause){
			UnPauseSetting();
            // Unpause handlers likewise still see CurrentState as Pause.
            if (OnUnPause != null)
			    OnUnPause(loadingLevel);
            
			currentState = GameState.InGame;				
		}
	}

	void PauseSetting()
	{
		Time.timeScale = 0;
		GameObject cam = GameObject.FindWithTag("LiquidCamera");
		Camera mainCam = Camera.main;
		// The main camera is pointed at the texture before rendering. The LiquidCamera-tagged
		// camera and RenderLiquid run only when a camera with that tag exists.
		mainCam.targetTexture = renderTexture;
		if(cam != null)
		{
			cam.GetComponent<Camera>().Render();
            LiquidCamera script = mainCam.GetComponent<LiquidCamera>();
            if (script != null && script.enabled)
                script.RenderLiquid();
		}
		mainCam.Render();
        // Clearing the target lets the main camera draw to the screen again.
        mainCam.targetTexture = null;
	}

	void UnPauseSetting()
	{
		Time.timeScale = 1;
	}

    public void BeginCinematic()
    {
        // There is no state check here, so this replaces whatever state is current.
        currentState = GameState.InGameCinematic;
        if (OnCinematic != null)
            OnCinematic(true);
    }

    public void EndCinematic()
    {
        currentState = GameState.InGame;
        if (OnCinematic != null)
            OnCinematic(false);
    }
}
