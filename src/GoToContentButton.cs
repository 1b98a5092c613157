/*
 * Shows the title of the content page most recently unlocked in the current chapter and, on click,
 * opens that chapter's book at that page. Each collect refreshes the book, count, font,
 * localization key and title scale. A click raises OnGoToContent, pauses, centres the book and
 * turns the page only once the book camera transition completes.
 */
using UnityEngine;

public class GoToContentButton : MonoBehaviour
{
    public delegate void GoToContentHandler(string chapter, int collected);
    public static event GoToContentHandler OnGoToContent;

    public static GoToContentButton instance{ get; private set; }
 
    int _collected;
    Book _book;
    public UILabel title;
    float _initSize;

	void Awake()
	{
		instance = this;

        _initSize = title.transform.localScale.x;
        
        Collecter.OnCollect += HandleCollect;

        // Leaves 400 pixels of width free, then halves the result on retina screens. Example: a
        // 1024-wide screen gives 624, or 312 on retina.
        title.lineWidth = Screen.width-400;

        if(DeviceUtils.isRetina)
        {
            title.lineWidth = title.lineWidth /2;
        }
    }

    void OnDestroy()
    {
        Collecter.OnCollect -= HandleCollect;
    }

    void HandleCollect(int collected)
    {
        if (LevelsManager.Instance.CurrentChapter == null)
        {
            return;
        }
        _collected = collected;

        _book= Book.GetBookForChapter(LevelsManager.Instance.CurrentChapter._name);

        UILocalize loca = title.GetComponent<UILocalize>();
        title.font = _book._chapter.fontTitle;
        // Example: chapter X with 3 collected gives the key X_Page3_Title.
        loca.key = _book._chapter.chapter + "_Page" + _collected + "_Title";
        
        title.transform.localScale= Vector3.one * _initSize * _book._chapter.fontTitleSize;
    }

	public void OnClick()
    {
        if(_book == null)
        {
            return;
        }

        if (OnGoToContent != null)
        {
            OnGoToContent(_book._chapter.chapter, _collected);
        }

        BookListCamera.OnBookCameraTransitionComplete += HandleTransitionComplete;

        GameStateManager.Instance.PauseGame(PauseAccessType.ContentUnlocked);

        _book._chapter.PutOnCenter(null, 0);
	}

    void HandleTransitionComplete()
    {
        BookListCamera.OnBookCameraTransitionComplete -= HandleTransitionComplete;
        // The page index is one past the count, so a third collect opens page 4.
        _book.GoToPage(_collected + 1, 2);
    }

}
