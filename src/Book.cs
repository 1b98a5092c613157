/*
 * Runs one page-flipping book per chapter. A static registry maps chapter names to books, and a
 * shared opened book plus static events let other components react to opening, closing and page
 * turns. Open, Close, NextPage, PreviousPage and swipes all go through GoToPage, which calls
 * OpeningMove when leaving index 0 and ClosingMove when returning to it. Those moves tween the
 * book's x with iTween and end in OnBookOpenComplete or OnBookCloseComplete, which raise the
 * past-tense events. The first Start marks the registry ready and runs any lookups queued before
 * then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Book : MonoBehaviour
{

    public bool centerBookWhenClosed = true;
    public List<Page> pages;
    public float flipDelay = 1.0f;
    /// <summary>
    /// 0 means the book is closed (only the cover shows); GoToPage is the only writer.
    /// </summary>
    private int _currentIndex = 0;
    public int currentIndex { get { return _currentIndex; } }
    public float bookWidth;
    public float bookHeight;
    public bool _generateBookOpener = true;
    private BoxCollider _openingCollider;


    public BookSetting _chapter;
    private bool _closingWithoutUnloading;

    public static Action BookLoaded;
    /// <summary>
    /// Keyed by BookSetting.chapter and filled with Dictionary.Add in Awake, so two books with the
    /// same chapter name throw on the second.
    /// </summary>
    private static Dictionary<string, Book> _books = new Dictionary<string, Book>();
    private static bool _isReady;
    public static bool IsReady { get { return _isReady; } }

    /// <summary>
    /// Returns null for a chapter name that has no registered book.
    /// </summary>
    public static Book GetBookForChapter(string chapterName)
    {
        if (_books.ContainsKey(chapterName))
            return _books[chapterName];

        return null;
    }

    /// <summary>
    /// Before the first Start, the callback is queued on BookLoaded and runs when that Start fires
    /// it; afterwards it runs at once, possibly with null.
    /// </summary>
    public static void GetBookForChapter(string chapterName, Action<Book> callback)
    {
        if (_isReady)
        {
            callback(GetBookForChapter(chapterName));
        }
        else
        {
            BookLoaded += () =>
            {
                callback(GetBookForChapter(chapterName));
            };
        }
    }

    private static Book _openedBook;
    public static Book openedBook { get { return _openedBook; } }

    #region Delegates
    public delegate void BookOpeningHandler(Book book);
    public delegate void BookOpenedHandler(Book book);
    public delegate void BookClosingHandler(Book book);
    public delegate void BookClosedHandler(Book book);
    public delegate void OnPageChangeHandler(int page, int previousPage);
    public delegate void OnPageChangedHandler();
    public delegate void OnLastPageHalfFlipHandler();
    public delegate void OnFirstPageHalfFlipHandler();

    public static event BookOpeningHandler OnBookOpen;
    public static event BookOpenedHandler OnBookOpened;
    public static event BookClosingHandler OnBookClose;
    public static event BookClosedHandler OnBookClosed;
    public static event OnPageChangeHandler OnPageChange;
    public static event OnPageChangedHandler OnPageChanged;
    public static event OnLastPageHalfFlipHandler OnLastPageHalfFlip;
    public static event OnFirstPageHalfFlipHandler OnFirstPageHalfFlip;
    #endregion

    #region DepthManager
    private int _leftDepthIndex = 0;
    private int _rightDepthIndex = 0;

    /// <summary>
    /// Each read post-increments: three reads return 0, 1, 2 and leave the counter at 3;
    /// decLeftDepthIndex steps it back but never below 0.
    /// </summary>
    public int leftDepthIndex
    {
        get
        {
            return _leftDepthIndex++;
        }
    }
    public void decLeftDepthIndex()
    {
        if (_leftDepthIndex > 0)
            _leftDepthIndex--;
    }

    public int rightDepthIndex
    {
        get
        {
            return _rightDepthIndex++;
        }
    }
    public void decRightDepthIndex()
    {
        if (_rightDepthIndex > 0)
            _rightDepthIndex--;
    }
    #endregion


    /// <summary>
    /// With centering on, the closed book sits half a width left so the cover looks centred, e.g.
    /// bookWidth 400 gives x = -200; OpeningMove tweens it back to 0.
    /// </summary>
    void Awake()
    {
        _books.Add(_chapter.chapter, this);

        if (centerBookWhenClosed)
            transform.localPosition = Vector3.left * bookWidth / 2;

        RebootButton.OnReboot += HandleReboot;
    }

    /// <summary>
    /// Clears the static registry, queued lookups, ready flag and opened book so the next set of
    /// books starts from scratch.
    /// </summary>
    private void HandleReboot()
    {
        if (_books != null && _books.Count > 0)
            _books = new Dictionary<string, Book>();

        BookLoaded = null;
        _isReady = false;
        _openedBook = null;
    }

    /// <summary>
    /// Only the first Start sets _isReady and fires BookLoaded; Unity runs Awake on the objects
    /// present at load before their Start, so those books are already registered.
    /// </summary>
    void Start()
    {
        if (!_isReady)
        {
            _isReady = true;
            if (BookLoaded != null)
                BookLoaded();
        }

        // Hides every page but pages[0], the cover.
        ShowPages(false);

        if (_generateBookOpener)
        {
            _openingCollider = gameObject.AddComponent<BoxCollider>();
            _openingCollider.isTrigger = true;
            // The trigger is 50 units larger than the book in both directions, e.g. 400 × 300
            // gives 450 × 350, centred half a width right of the pivot.
            _openingCollider.center = new Vector3(bookWidth / 2, 0.0f, -8.0f);
            _openingCollider.size = new Vector3(bookWidth + 50, bookHeight + 50, 0.0f);
        }

        // Subscribed in Start; a book with _generateBookOpener off has no collider, which the
        // handlers and the open and close moves leave alone.
        OnBookOpen += HandleOnBookOpen;
        OnBookClosed += HandleOnBookClose;
    }

    void OnDestroy()
    {
        OnBookOpen -= HandleOnBookOpen;
        OnBookClosed -= HandleOnBookClose;

        RebootButton.OnReboot -= HandleReboot;
  
        FingerGestures.OnSwipe -= OnSwipe;
    }

    /// <summary>
    /// Hooked to OnBookClosed, so another book's opener comes back only after its close tween ends,
    /// while HandleOnBookOpen disables it as opening starts.
    /// </summary>
    void HandleOnBookClose(Book book)
    {
        if (this != book && _openingCollider != null)
        {
            _openingCollider.enabled = true;
        }
    }

    void HandleOnBookOpen(Book book)
    {
        if (this != book && _openingCollider != null)
        {
            _openingCollider.enabled = false;
        }
    }

    /// <summary>
    /// Starts at 1 so the cover page is never hidden.
    /// </summary>
    void ShowPages(bool value)
    {
        for (int i = 1; i < pages.Count; ++i)
        {
            pages[i].gameObject.SetActive(value);
        }
    }

    #region Opening book methods
    public void Open()
    {
        if (_currentIndex == 0)
            GoToPage(1);
        else
            Debug.LogWarning("Trying to open an already opened book");
    }

    public void Close(bool unload = true)
    {
        // The flag is read and reset in OnBookCloseComplete to skip unloading the inside atlas for
        // this one close.
        if (!unload)
            _closingWithoutUnloading = true;

        if (_currentIndex != 0)
            GoToPage(0);
        else
            Debug.LogWarning("Trying to close an already closed book");
    }

    void OpeningMove()
    {
        // Stops the chapter list from scrolling while the book is open; OnBookCloseComplete
        // re-enables it.
        _chapter.draggablePanelBase.enabled = false;
        // A book that is not centred keeps its place, yet the tween still reports the opening.
        iTween.MoveTo(gameObject, iTween.Hash("x", centerBookWhenClosed ? 0.0f : transform.localPosition.x, "time", 1.0f, "islocal", true, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "OnBookOpenComplete"));

        ShowPages(true);

        for (int i = pages.Count - 1; i >= 0; --i)
        {
            pages[i].SetSideTop(true, true);
        }

        // Swipes only turn pages while open; ClosingMove and OnDestroy remove the handler.
        FingerGestures.OnSwipe += OnSwipe;
        _openedBook = this;

        // Loads this chapter's inside atlas texture before pages are seen; it does nothing if
        // already loaded.
        _chapter.LoadAtlasInside();

        if (OnBookOpen != null)
            OnBookOpen(this);
    }

    void OnBookOpenComplete()
    {
        if (_openingCollider != null)
            _openingCollider.enabled = false;

        if (OnBookOpened != null)
            OnBookOpened(this);
    }

    void OnSwipe(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
        // Swipes are ignored while the tutorial runs or the confirmation popup is showing.
        if (TutorialMenu.isTutorialActive)
            return;

        if (ConfirmationPopup.instance.gameObject.activeSelf)
            return;

        // In portrait mode vertical swipes turn pages, mapped by device rotation.
        bool portrait = MenuInputManager.Instance.orientation == MenuInputManager.Orientation.Portrait;
        bool left = false, right = false, top = false, bottom = false;

        switch (direction)
        {
            case FingerGestures.SwipeDirection.Left:
                left = true;
                break;
            case FingerGestures.SwipeDirection.Up:
                top = true;
                break;
            case FingerGestures.SwipeDirection.Right:
                right = true;
                break;
            case FingerGestures.SwipeDirection.Down:
                bottom = true;
                break;
            default:
                break;
        }

        // Portrait mapping by screen orientation: LandscapeLeft makes down next and up previous,
        // LandscapeRight reverses that, and any other orientation leaves portrait swipes with no
        // effect. In landscape, left is next and right is previous.
        bool portraitGoNext = false;
        bool portraitGoPrev = false;

        switch (Screen.orientation)
        {
            case ScreenOrientation.LandscapeLeft:
                portraitGoNext = true;
                break;
            case ScreenOrientation.LandscapeRight:
                portraitGoPrev = true;
                break;
            default:
                break;
        }

        if (portrait && (portraitGoNext && bottom || portraitGoPrev && top))
            NextPage();
        else if (portrait && (portraitGoNext && top || portraitGoPrev && bottom))
            PreviousPage();
        else if (!portrait && left)
            NextPage();
        else if (!portrait && right)
            PreviousPage();
    }
    #endregion

    /// <summary>
    /// Unlike opening, the collider, swipe handler and opened book are reset at once and
    /// OnBookClose fires at the start of the tween, not at its end.
    /// </summary>
    void ClosingMove()
    {
        iTween.MoveTo(gameObject, iTween.Hash("x", centerBookWhenClosed ? -bookWidth / 2 : transform.localPosition.x, "time", 1.0f, "islocal", true, "ignoretimescale", true, "oncomplete", "OnBookCloseComplete", "easetype", iTween.EaseType.easeInOutQuad));

        if (_openingCollider != null)
            _openingCollider.enabled = true;
        FingerGestures.OnSwipe -= OnSwipe;
        _openedBook = null;

        if (OnBookClose != null)
            OnBookClose(this);
    }

    /// <summary>
    /// Runs when the close tween ends: shows only the cover, raises OnBookClosed, then unloads the
    /// inside atlas unless Close(false) was used, no chapter is current, or this book's chapter is
    /// the current one.
    /// </summary>
    void OnBookCloseComplete()
    {
        _chapter.draggablePanelBase.enabled = true;
        ShowPages(false);

        if (OnBookClosed != null)
            OnBookClosed(this);

        if (!_closingWithoutUnloading && LevelsManager.Instance.CurrentChapter != null && _chapter.chapter != LevelsManager.Instance.CurrentChapter._name)
            _chapter.UnloadAtlasInside();

        _closingWithoutUnloading = false;
    }

    public void NextPage()
    {
        GoToPage(_currentIndex + 1);
    }

    public void PreviousPage()
    {
        GoToPage(_currentIndex - 1);
    }

    /// <summary>
    /// Accepts 0 through pages.Count. Asking for pages.Count while on the last page only half-flips
    /// that page and raises OnLastPageHalfFlip without moving the index; in portrait, going from 2
    /// to 1 is refused with OnFirstPageHalfFlip. Otherwise each page in [min, max) flips with a
    /// staggered delay.
    /// </summary>
    public void GoToPage(int index, float time = 1.0f)
    {
        if (index == _currentIndex)
            return;

        if (index > pages.Count || index < 0)
        {
            Debug.LogWarning("Going to page index out of bound.");
            return;
        }

        if (_currentIndex == pages.Count - 1 && index == pages.Count)
        {
            pages[_currentIndex].HalfFlip(time);
            if (OnLastPageHalfFlip != null)
                OnLastPageHalfFlip();

            return;
        }

        if (_currentIndex == 2 && index == 1 && MenuInputManager.Instance.orientation == MenuInputManager.Orientation.Portrait)
        {
            if (OnFirstPageHalfFlip != null)
                OnFirstPageHalfFlip();

            return;
        }


        bool forward = index > _currentIndex;
        int minIndex = Mathf.Min(index, _currentIndex);
        int maxIndex = Mathf.Max(index, _currentIndex);

        // Si on ouvre le livre
        if (_currentIndex == 0)
            OpeningMove();
        else if (index == 0)
            ClosingMove();

        for (int i = minIndex; i < maxIndex; ++i)
        {
            // Staggers flips in order of travel: with flipDelay 1, going 1→4 flips pages 1, 2, 3
            // at delays 0, 1, 2; going 4→1 flips pages 3, 2, 1 at delays 0, 1, 2.
            float delay = (forward ? i - minIndex : maxIndex - 1 - i) * flipDelay;

            // Only pages[maxIndex - 1] receives the OnPageChangeComplete callback.
            if (i == maxIndex - 1)
            {
                pages[i].Flip(forward, delay, time, OnPageChangeComplete);
            }
            else
            {
                pages[i].Flip(forward, delay, time, null);
            }
        }

        // Listeners get the new index and the old one, since _currentIndex is updated only
        // afterwards.
        if (OnPageChange != null)
            OnPageChange(index, _currentIndex);

        _currentIndex = index;
    }

    void OnPageChangeComplete()
    {
        if (OnPageChanged != null)
            OnPageChanged();
    }

    /// <summary>
    /// Does nothing while any book is open. A click on an off-centre book centres it; a click on
    /// the centred book opens it once enough chapters are complete.
    /// </summary>
    public void OnClick()
    {
        if (openedBook != null)
            return;

        if (_chapter.IsOnCenter())
        {
            int needed = _chapter.chapterInfo._nbNeededToUnlock;
            int totalComplete = 0;

            foreach (LevelsManager.ChapterInfo c in LevelsManager.Instance._chaptersList)
            {
                if (Savegame.Instance.IsComplete(c._name))
                    totalComplete++;
            }

            // Same unlock rule as BookSetting.UpdateLockState, plus a debug override: with 2
            // needed and 2 complete it opens only if no new chapter was just completed; 3 complete
            // always opens.
            if (totalComplete > needed || (!LevelsManager.Instance.NewChapterComplete && totalComplete == needed) || DebugMode.state == DebugMode.State.On)
            {
                Open();
            }
        }
        else
        {
            _chapter.PutOnCenter();
        }
    }
}
