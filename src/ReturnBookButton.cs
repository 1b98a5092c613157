/*
 * A book button with two modes. In return mode it turns to page 1. After SwitchToResume it shows
 * the resume sprite and label, closes the book when clicked and unpauses the game once closing
 * finishes. The first page change after switching puts it back in return mode.
 */
using UnityEngine;

public class ReturnBookButton : MonoBehaviour
{
    private const string SPRITE_RESUME = "play";
    private const string SPRITE_RETURN = "Return";
    private const string KEY_RESUME = "Resume";
    private const string KEY_RETURN = "Return_Book";

    public UISprite sprite;
    public UILabel label;

    private bool resumeMode;
    private UILocalize _localize;

    void Awake()
    {
        if (label != null)
            _localize = label.GetComponent<UILocalize>();
    }

    private void OnClick()
    {
        if (resumeMode)
        {
            Book.OnBookClosed += HandleBookOnBookClosed;
            Book.openedBook.Close(true);
        }
        else
        {
            Book.openedBook.GoToPage(1, 1f);
        }
    }

    void HandleBookOnBookClosed(Book book)
    {
        Book.OnBookClosed -= HandleBookOnBookClosed;
        GameStateManager.Instance.UnPauseGame(false);
    }

    public void SwitchToResume()
    {
        sprite.spriteName = SPRITE_RESUME;
        if (_localize != null)
            _localize.key = KEY_RESUME;
        resumeMode = true;
        // Subscribed once; the handler unsubscribes itself, so each later resume needs another
        // SwitchToResume.
        Book.OnPageChange += HandleBookOnPageChange;
    }

    void HandleBookOnPageChange(int page, int previousPage)
    {
        Book.OnPageChange -= HandleBookOnPageChange;
        sprite.spriteName = SPRITE_RETURN;
        if (_localize != null)
            _localize.key = KEY_RETURN;
        resumeMode = false;
    }
}
