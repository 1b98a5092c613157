/*
 * Shows or hides this object on menu events. It hides while the social menu is centered, when a
 * chapter change is asked for, and on any non-toggle pause until the next book closes. It shows
 * again on a toggle pause.
 */
using UnityEngine;

public class InterfaceDisableOnShortcuts : MonoBehaviour
{

    private GameObject _gameObject;

    void Awake()
    {
        _gameObject = gameObject;
        GameStateManager.OnPause += HandleGameStateManagerOnPause;
        PlayLevelButton.OnChapterChangeAsked += HandlePlayLevelButtonOnChapterChangeAsked;
        SocialMenuKeyboard.OnCenter += HandleSocialOnCenter;
        _gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        GameStateManager.OnPause -= HandleGameStateManagerOnPause;
        PlayLevelButton.OnChapterChangeAsked -= HandlePlayLevelButtonOnChapterChangeAsked;
        SocialMenuKeyboard.OnCenter -= HandleSocialOnCenter;
        Book.OnBookClosed -= HandleBookOnBookClosed;
    }

    void HandleSocialOnCenter(bool center)
    {
        _gameObject.SetActive(!center);
    }

    void HandleGameStateManagerOnPause(PauseAccessType pauseAccessType)
    {
        if (pauseAccessType == PauseAccessType.TOGGLE)
        {
            _gameObject.SetActive(true);
        }
        else
        {
            _gameObject.SetActive(false);
            // Removing the handler before adding it keeps a single subscription across repeated
            // pauses. The handler then removes itself, so it reacts to one book close only.
            Book.OnBookClosed -= HandleBookOnBookClosed;
            Book.OnBookClosed += HandleBookOnBookClosed;
        }
    }

    void HandleBookOnBookClosed(Book book)
    {
        Book.OnBookClosed -= HandleBookOnBookClosed;
        _gameObject.SetActive(true);
    }

    void HandlePlayLevelButtonOnChapterChangeAsked()
    {
        _gameObject.SetActive(false);
    }
}
