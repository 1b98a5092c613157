/*
 * Closes the open book and, in resume mode, also unpauses the game. Go-to-content events for this
 * button's chapter switch it to resume mode, with a play sprite and the Resume key. The next book
 * close, seen once through the static Book.OnBookClosed event, restores the return sprite and key
 * and unpauses.
 */
using UnityEngine;

public class CloseBookButton : MonoBehaviour {
    const string SPRITE_RESUME = "play";
    const string SPRITE_RETURN = "Croix";

    const string KEY_RESUME = "Resume";
    const string KEY_RETURN = "CLOSE_BOOK";
  
    public BookSetting _chapter;    
    public UISprite sprite;
	public UILabel label;
    
    bool resumeMode;
    UILocalize _localize;

    /// <summary>
    /// Static events keep a reference to this instance, which is why OnDestroy removes all three
    /// handlers. The label starts on the return key.
    /// </summary>
    void Awake()
    {  
        GoToContentButton.OnGoToContent += HandleGoToContentButtonOnGoToContent;
        OpenGUIButton.OnGoToContent += HandleOpenGUIButtonOnGoToContent;
        
		if(label != null)
		{
        	_localize = label.GetComponent<UILocalize>();
		}
        if (_localize != null) 
        {
            _localize.key = KEY_RETURN;    
        }
    }

	void OnDestroy()
	{
        GoToContentButton.OnGoToContent -= HandleGoToContentButtonOnGoToContent;
        OpenGUIButton.OnGoToContent -= HandleOpenGUIButtonOnGoToContent;
        Book.OnBookClosed -= HandleBookOnBookClosed;
	}

    /// <summary>
    /// Both go-to-content handlers ignore chapters other than the one named by this button's book
    /// setting.
    /// </summary>
    void HandleGoToContentButtonOnGoToContent (string chapter, int collected)
    {
        if(_chapter != null && chapter == _chapter.chapter)
        {
            SwitchToResume();
        }
    }

    void HandleOpenGUIButtonOnGoToContent (string chapter)
    {
        if(_chapter != null && chapter == _chapter.chapter)
        {
            SwitchToResume();
        }
    }

    public void SwitchToResume()
    {
        sprite.spriteName = SPRITE_RESUME;
        if (_localize != null)
        {
            _localize.key = KEY_RESUME;    
        }
        resumeMode = true;

        // Removed before it is added, so repeated calls leave one handler for the next close.
        Book.OnBookClosed -= HandleBookOnBookClosed;
        Book.OnBookClosed += HandleBookOnBookClosed;
    }

    /// <summary>
    /// Unsubscribes first, so later book closes do nothing here until SwitchToResume or a
    /// resume-mode click subscribes again.
    /// </summary>
    void HandleBookOnBookClosed (Book book)
    {
        Book.OnBookClosed -= HandleBookOnBookClosed;
        sprite.spriteName = SPRITE_RETURN;
        if (_localize != null)
        {
            _localize.key = KEY_RETURN;    
        }
        resumeMode = false;
        GameStateManager.Instance.UnPauseGame(false);
    }
    

	void OnClick()
    {
        if (resumeMode)
        {
            // Subscribes anew before closing, so the close unpauses the game once.
            Book.OnBookClosed -= HandleBookOnBookClosed;
            Book.OnBookClosed += HandleBookOnBookClosed;
            Book.openedBook.Close(true);
        }
        else
        {
            // Outside resume mode the click only closes the book and leaves the pause state
            // untouched.
            Book.openedBook.Close(true);
        }
	}

}
