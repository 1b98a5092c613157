/*
 * A level button in the chapter book. It dims itself when the previous level is not complete and
 * grows while its DisplayStateGroup selects its level. A click or the Validate button loads the
 * level after a short pulse, or after a confirmation popup when a chapter other than VALLEY is
 * running. Loading waits for the open book to finish closing; a locked button only shakes.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class PlayLevelButton : MonoBehaviour
{
    public delegate void OnChapterChangeAskedHandler();
    public static event OnChapterChangeAskedHandler OnChapterChangeAsked;
    
	public int level;
    public UISprite screenshot;
    public BookSetting _chapter;
    private string _chapterName;
    public DisplayStateGroup displayStateGroup;

    private float _alphaLocked = 0.3f;
    private float _alphaUnlocked = 1f;
    private bool _isUnlocked = true;

    void Awake()
    {
        _chapterName = _chapter.chapter;
        // Only buttons outside VALLEY refresh their lock state when the game pauses; VALLEY
        // buttons stay unlocked.
        if (_chapterName != "VALLEY")
            GameStateManager.OnPause += UpdateState;
        if (displayStateGroup != null)
        {
            displayStateGroup.DeclareIndex(level);
            displayStateGroup.OnStateChanged += HandleDisplayStateGroupOnStateChanged;
        }
    }

    /// <summary>
    /// The selected button grows to 1.1 and the others return to 1; the scale checks avoid
    /// restarting a tween that has already finished.
    /// </summary>
    void HandleDisplayStateGroupOnStateChanged(int newState)
    {
        if (level == newState)
        {
            if (transform.localScale != Vector3.one * 1.1f)
                iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", .1f, "ignoretimescale", true));
        }
        else
        {
            if (transform.localScale != Vector3.one)
                iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", .1f, "ignoretimescale", true));
        }
    }

    void OnDestroy()
    {
        GameStateManager.OnPause -= UpdateState;
    }

    private void UpdateState(PauseAccessType pauseAccessType)
    {
        // Level 0 is always open; level n opens once level n - 1 of this chapter is complete, so
        // level 3 needs level 2.
        if (level == 0 || Savegame.Instance.IsCompleteLevel(_chapter.chapterInfo, level - 1))
        {
            screenshot.alpha = _alphaUnlocked;
            _isUnlocked = true;
        }
        else
        {
            screenshot.alpha = _alphaLocked;
            _isUnlocked = false;
        }
    }

    private void OnClick()
    {
        if (_isUnlocked)
        {
            // If in first chapter, do not ask confirmation
            if (LevelsManager.Instance.CurrentChapter == null || 
                LevelsManager.Instance.CurrentChapter._name == "VALLEY")
            { 
                // Pulses to 1.2, settles back to 1.1 in OnClickAnimHalfComplete, and only then
                // changes chapter.
                iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 1.2f, "time", .1f, "ignoretimescale", true,
                    "oncomplete", "OnClickAnimHalfComplete"));
            }
            else
            {
                // Confirm it's ok to leave current level
                ConfirmationPopup.AskConfirmation("ChangeChapterPopupTitle", "ChangeChapterPopupContent", ConfirmChangeChapter,
                    null, false);
            }
        }
        else
        {
            iTween.ShakePosition(gameObject, iTween.Hash("y", 7f, "islocal", true, "time", .25f, "ignoretimescale", true));
        }
    }

    void OnClickAnimHalfComplete()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", .1f, "ignoretimescale", true,
            "oncomplete", "OnClickAnimComplete"));
    }

    void OnClickAnimComplete() { ConfirmChangeChapter(); }

    void OnHover(bool isOver)
    {
        if (displayStateGroup != null)
            displayStateGroup.state = level;
    }

    void ConfirmChangeChapter()
    {
        StaticCollecter.Clear();

		if (OnChapterChangeAsked != null)
		{
			OnChapterChangeAsked();
		}
        // Subscribes before closing so the close event reaches this button; the handler
        // unsubscribes itself.
        Book.OnBookClosed += HandleBookOnBookClosed;
        Book.openedBook.Close(false);

        //collect level statistics to give information that the player is aborting
        StatisticsManager.LevelStatistics levelStats = StatisticsManager.Instance.currentLevelStatistics;
        if (levelStats != null)
            LumosEvents.Post("TR_Abort_NbDeaths", levelStats._deathCount);
    }

    void HandleBookOnBookClosed(Book book)
    {
        Book.OnBookClosed -= HandleBookOnBookClosed;
        LevelsManager.Instance.LoadLevel(_chapterName, level);
    }

    void Update()
    {
        if (displayStateGroup != null)
        {
            // Ignores Validate while a tutorial or popup is showing, and only the selected button
            // reacts, so one press triggers one button.
            if (TutorialMenu.isTutorialActive || ConfirmationPopup.instance.gameObject.activeSelf)
                return;
            if (Input.GetButtonDown("Validate") && level == displayStateGroup.state)
            {
                OnClick();
            }
        }
    }
}
