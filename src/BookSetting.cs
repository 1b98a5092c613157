/*
 * Holds one chapter's assets (atlases, fonts, cover sprites) and keeps them in step with the game.
 * It loads or unloads the inside atlas texture when a level starts, swaps the medallion for a live
 * render texture when pausing in its own chapter, dims its cover while another book is open, and
 * shows the title only when enough chapters are complete. It also centres its book in the
 * draggable panel, either directly or through the static PutOnCenter(string) request, which every
 * BookSetting hears and only the matching one answers.
 */
using UnityEngine;

public class BookSetting : MonoBehaviour
{

    public string chapter;
    public UIDraggablePanel panel;

    private bool isCurrent = false;
    public UpdateTextureToRender renderTexture;
    public UISprite medallion;
    public UISprite title;
    public UISprite coverSprite;
    public UIWidgetAlphaTweenable cover;
    private GameObject _coverGO;
    public UIAtlas atlasCover;
    public UIAtlas atlasInside;
    public string atlasInsidePath;
    public UIFont font;
    public UIFont fontTitle;
    public UIFont fontHand;
    public Color tint;
    public float fontTitleSize = 1.0f;
    public Book book;

    private readonly Color COLOR_COVER_NORMAL = Color.white;
    private readonly Color COLOR_COVER_DARK = new Color(0.4f, 0.4f, 0.4f);

    /// <summary>
    /// The first BookSetting to wake claims this shared panel; HandleReboot clears it so the next
    /// scene's first one claims it again.
    /// </summary>
    public static MyDraggablePanel bookDraggablePanel { get; private set; }
    public UIDraggablePanel draggablePanelBase { get; private set; }
    public LevelsManager.ChapterInfo chapterInfo { get; private set; }

    private PageSide _cover;
    private MyDraggablePanel _draggablePanel;
    private Transform _transform;
    private Transform _panelTransform;
    public float distFromCenterToOpen = 15.0f;

    #region PutOnCenterEvent

    public delegate void OnAskPutOnCenterHandler(string chapter, MyDraggablePanel.MoveCompleteHandler callback);

    public static event OnAskPutOnCenterHandler OnAskPutOnCenter;
    #endregion

    void Awake()
    {
        _coverGO = cover.gameObject;
        

        
        _transform = transform;
        _panelTransform = panel.transform;
        _draggablePanel = panel.GetComponent<MyDraggablePanel>();

        if (bookDraggablePanel == null)
            bookDraggablePanel = _draggablePanel;

        draggablePanelBase = panel.GetComponent<UIDraggablePanel>();

        // Needed by UpdateLockState and by Book.OnClick for the number of completed chapters
        // required to unlock.
        chapterInfo = LevelsManager.Instance.GetChapterInfo(chapter);

        GameStateManager.OnPause += HandleOnPause;
        OnAskPutOnCenter += HandleOnAskPutOnCenter;

        LevelsManager.Instance.LevelStart += HandleLevelStart;
        LevelsManager.OnChapterComplete += HandleChapterComplete;

        Book.OnBookOpen += HandleBookOnBookOpen;
        Book.OnBookClose += HandleBookOnBookClose;
        RebootButton.OnReboot += HandleReboot;

        _cover = book.pages[0].leftSide;
        #region Debug
        // Warns when the inside atlas already has a texture at wake.
        Texture t = atlasInside.texture;
        if (t != null)
            Debug.LogWarning("The texture for atlas : " + chapter + " is not None");
        #endregion


        // Si le chapitre est activé dès le début
        LevelsManager.ChapterInfo current = LevelsManager.Instance.CurrentChapter;
        if (current != null)
        {
            // Runs the level-start handler by hand, with no level name, so the atlas state matches
            // a chapter that was already running.
            HandleLevelStart(LevelsManager.Instance.CurrentChapter._name, null);
        }
        
    }

    void HandleReboot()
    {
        bookDraggablePanel = null;
    }

    /// <summary>
    /// Only other books dim this cover: white to 0.4 grey over 0.7 s, reversed when closing starts.
    /// </summary>
    void HandleBookOnBookOpen(Book book)
    {
        if (book != this.book)
        {
            iTween.ValueTo(_coverGO, iTween.Hash("from", COLOR_COVER_NORMAL, "to", COLOR_COVER_DARK, "time", 0.7f, "ignoretimescale", true, "onupdate", "UpdateColor"));
        }
    }

    void HandleBookOnBookClose(Book book)
    {
        if (book != this.book)
        {
            iTween.ValueTo(_coverGO, iTween.Hash("from", COLOR_COVER_DARK, "to", COLOR_COVER_NORMAL, "time", 0.7f, "ignoretimescale", true, "onupdate", "UpdateColor"));
        }
    }

    // Update lock state for the first time
    void Start()
    {
        UpdateLockState();
    }

    void HandleOnAskPutOnCenter(string chapter, MyDraggablePanel.MoveCompleteHandler callback)
    {
        if (chapter == this.chapter)
            this.PutOnCenter(callback);
    }

    void OnDestroy()
    {
        GameStateManager.OnPause -= HandleOnPause;
        OnAskPutOnCenter -= HandleOnAskPutOnCenter;

        LevelsManager.OnChapterComplete -= HandleChapterComplete;

        Book.OnBookOpen -= HandleBookOnBookOpen;
        Book.OnBookClose -= HandleBookOnBookClose;
        RebootButton.OnReboot -= HandleReboot;
    }

    void HandleOnPause(PauseAccessType pauseAccessType)
    {
        // Recomputed on every pause because the current chapter changes between levels.
        isCurrent = LevelsManager.Instance.CurrentChapter != null && LevelsManager.Instance.CurrentChapter._name == chapter;


        // Pausing in this chapter, except on the end screen, shows the render texture in place of
        // the medallion and fades coverSprite in from 0 to 1 over 0.4 s through
        // OnCoverTweenUpdate.
        if (isCurrent && pauseAccessType != PauseAccessType.EndScreen)
        {
            renderTexture.gameObject.SetActive(true);
            renderTexture.UpdateTexture();
            medallion.gameObject.SetActive(false);
            coverSprite.alpha = 0.0f;
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.4f, "ignoretimescale", true, "onupdate", "OnCoverTweenUpdate"));
        }
        else
        {
            renderTexture.gameObject.SetActive(false);
            medallion.gameObject.SetActive(true);
        }
    }

    void OnCoverTweenUpdate(float value)
    {
        coverSprite.alpha = value;
    }

    /// <summary>
    /// Exactly one BookSetting, the one whose chapter matches, keeps its inside atlas; all the
    /// others release theirs.
    /// </summary>
    void HandleLevelStart(string chapterLoaded, string levelLoaded)
    {
        if (chapterLoaded == chapter)
        {
            LoadAtlasInside();
        }
        else
        {
            UnloadAtlasInside();
        }
    }

    void HandleChapterComplete(string chapter)
    {
        UpdateLockState();
    }

    /// <summary>
    /// Returns false and does nothing when a texture is already set, so repeated calls from level
    /// start and book opening load it once; otherwise it loads atlasInsidePath from Resources and
    /// returns true.
    /// </summary>
    public bool LoadAtlasInside()
    {
        if (atlasInside.spriteMaterial.mainTexture != null)
            return false;


        Object o = Resources.Load(atlasInsidePath);
        atlasInside.spriteMaterial.mainTexture = o as Texture;
        return true;
    }

    public void UnloadAtlasInside()
    {

        // The texture is read before the material is cleared so it can still be passed to
        // Resources.UnloadAsset.
        Texture t = atlasInside.texture;
        atlasInside.spriteMaterial.mainTexture = null;

        Resources.UnloadAsset(t);
    }

    /// <summary>
    /// Counts completed chapters across the whole list: with 3 needed, 4 complete unlocks; exactly
    /// 3 unlocks only when no new chapter was just completed. There is no debug override here,
    /// unlike Book.OnClick.
    /// </summary>
    private void UpdateLockState()
    {
        int needed = chapterInfo._nbNeededToUnlock;
        int totalComplete = 0;

        foreach (LevelsManager.ChapterInfo c in LevelsManager.Instance._chaptersList)
        {
            if (Savegame.Instance.IsComplete(c._name))
                totalComplete++;
        }


        if (totalComplete > needed || (!LevelsManager.Instance.NewChapterComplete && totalComplete == needed))
        {
            medallion.spriteName = "Medallion";
            title.gameObject.SetActive(true);
        }
        else
        {
            medallion.spriteName = "Medallion_lock";
            title.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The book's x plus the panel's x is its offset from centre: a book at 300 in a panel at -290
    /// is 10 off, under 15, so it counts as centred unless the panel is still moving.
    /// </summary>
    public bool IsOnCenter()
    {
        return !_draggablePanel.isMoving && Mathf.Abs(_transform.localPosition.x + _panelTransform.localPosition.x) < distFromCenterToOpen;
    }
    /// <summary>
    /// Passes this book's local x and the callback to the panel's MoveTo with easeInOutQuad.
    /// </summary>
    public void PutOnCenter(MyDraggablePanel.MoveCompleteHandler callback = null, float speed = 1.0f)
    {
        _draggablePanel.MoveTo(_transform.localPosition.x, callback, true, speed, iTween.EaseType.easeInOutQuad);
    }
    /// <summary>
    /// Broadcasts to every BookSetting; with no listeners nothing happens and the callback never
    /// runs.
    /// </summary>
    public static void PutOnCenter(string chapter, MyDraggablePanel.MoveCompleteHandler callback = null)
    {
        if (OnAskPutOnCenter != null)
            OnAskPutOnCenter(chapter, callback);
    }
}
