/*
 * Toggles pause from one button. Pausing, after a half-second fade when the chapter is VALLEY,
 * centres the chapter's book, saves the time scale and position, pauses through GameStateManager,
 * shows fog and the resume sprite, and raises OnGamePaused. Unpausing, by a click or by
 * GameStateManager.OnUnPause, undoes these steps. Pause requests are ignored while a fade runs.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    const string SPRITE_PAUSE = "pause";
    const string SPRITE_PLAY = "resume";
    public delegate void OnGamePausedHandler();
    public delegate void OnGameUnpausedHandler();
    public static event OnGamePausedHandler OnGamePaused;
    public static event OnGameUnpausedHandler OnGameUnpaused;
    
    public UISprite sprite;
    public UIAnchor anchor;

    public GameObject BGFog;

    bool _isPaused = false;
    /// <summary>
    /// The time scale before the pause, restored on unpause.
    /// </summary>
    float _prevTimeScale;

    Vector3 _origPos;
    Transform _transform;

    public static PauseButton instance { get; private set; }

    void Awake()
    {
        instance = this;
        _transform = transform;
        TriggerablePauseButton.OnChangeState += HandleTriggerablePauseButtonOnChangeState;
        GameStateManager.OnUnPause += HandleGameStateManagerOnUnPause;
    }

    void OnDestroy()
    {
        TriggerablePauseButton.OnChangeState -= HandleTriggerablePauseButtonOnChangeState;
        GameStateManager.OnUnPause -= HandleGameStateManagerOnUnPause;
    }

    /// <summary>
    /// Any game-wide unpause resets this button, but DisablePause does nothing unless this button
    /// did the pausing.
    /// </summary>
    void HandleGameStateManagerOnUnPause(bool loadingLevel)
    {
        DisablePause();
    }

    void HandleTriggerablePauseButtonOnChangeState(bool show)
    {
        gameObject.SetActive(show);
    }

    void Start()
    {
        BGFog.SetActive(false);
    }

    public void OnClick()
    {
        if (_isPaused)
        {
            DisablePause();
        }
        else
        {
            if (!FadeUtils.instance.isFading)
            {
                LevelsManager.ChapterInfo currentChap = LevelsManager.Instance.CurrentChapter;
                if (currentChap != null && currentChap._name == "VALLEY")
                {
                    // The fade runs on unscaled time and calls SetOnPause on this object by name
                    // when it completes, so the pause begins only after the fade.
                    FadeUtils.instance.FadeTo(iTween.Hash("amount", 1f, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.linear, "oncomplete", "SetOnPause", "oncompletetarget", gameObject));
                }
                else
                {
                    SetOnPause();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when not paused, so a second call or an unrelated unpause changes nothing.
    /// Listeners hear OnGameUnpaused before the state is restored.
    /// </summary>
    public void DisablePause()
    {
        if (_isPaused)
        {
            if (OnGameUnpaused != null)
            {
                OnGameUnpaused();
            }
            sprite.spriteName = SPRITE_PAUSE;

            // Returns the button to the position saved in SetOnPause before re-anchoring it top
            // left.
            _transform.localPosition = _origPos;
            anchor.side = UIAnchor.Side.TopLeft;
            anchor.UpdatePosition();

            BGFog.SetActive(false);
            _isPaused = false;
            
            // Applies the time scale saved at pause, for example 1 for normal speed, in place of
            // the value held during the pause.
            Time.timeScale = _prevTimeScale;
        }
	}
    
    private void SetOnPause()
    {
        LevelsManager.ChapterInfo currentChap = LevelsManager.Instance.CurrentChapter; 
        if (currentChap != null)
        {
            Book book = Book.GetBookForChapter(currentChap._name);
            book._chapter.PutOnCenter(null, 0);
        }

        // Saved before PauseGame runs, so the value kept is the one from active play.
        _prevTimeScale = Time.timeScale;
        _origPos = _transform.localPosition;
        GameStateManager.Instance.PauseGame(PauseAccessType.PauseButton);
        _isPaused = true;
        sprite.spriteName = SPRITE_PLAY;
        BGFog.SetActive(true);
        if (OnGamePaused != null)
        {
            OnGamePaused();
        }
	}
}
