/*
 * Shows one page of the opened Book as a single panel in portrait orientation, driven by the
 * Book's static events. On a page change in landscape, the content switches at once. In portrait,
 * the panel slides off vertically, swaps its content in SwitchToPage, jumps to the opposite edge
 * and slides back. The arrows and dragging stay disabled and the static isMoving flag stays set
 * until OnMoveInComplete. A half flip nudges the panel part way and bounces it back.
 */
using UnityEngine;
using System.Collections;

public class PortraitPage : MonoBehaviour
{
    public UILabel title;
    public UISprite image;
    public GameObject lockImg;
    public UISprite soulignage;
    public UILabel text;
    public UISprite background;
    public GameObject leftArrow;
    public GameObject rightArrow;
    private UISprite _leftArrowSprite;
    private UISprite _rightArrowSprite;
    public Transform scaledObject;
    public float timePageChange = 1f;
    private static float OFFSET_FLIP = 700f;
    public static bool isMoving { get; private set; }
    public int margin = 85; // x2 car 2panels
    private UILocalize _titleLocalize;
    private UILabel _titleLabel;
    private UILocalize _textLocalize;
    private UIPanel _panel;
    private UIDraggablePanel _draggablePanel;

    void Awake()
    {
        isMoving = false;
        _leftArrowSprite = leftArrow.GetComponentInChildren<UISprite>();
        _rightArrowSprite = rightArrow.GetComponentInChildren<UISprite>();
        _draggablePanel = GetComponent<UIDraggablePanel>();
        _panel = GetComponent<UIPanel>();

        Book.OnPageChange += HandleBookOnPageChange;
        Book.OnLastPageHalfFlip += HandleBookOnLastPageHalfFlip;
        Book.OnFirstPageHalfFlip += HandleBookOnFirstPageHalfFlip;
        int screenMinSize = Mathf.Min(Screen.height, Screen.width);
        // The slide distance is the smaller screen dimension, kept in a static field that is
        // shared by every instance.
        OFFSET_FLIP = screenMinSize;
        // With margin 85 on a non-retina 768-pixel-wide screen, the total margin is 170, so each
        // label's line width is (768 - 170) divided by the x scale of scaledObject. On retina the
        // total margin is 680.
        int totalMargin = margin * 2 * (DeviceUtils.isRetina ? 4 : 1);

        _titleLocalize = title.GetComponent<UILocalize>();
        _titleLabel = title.GetComponent<UILabel>();
        _textLocalize = text.GetComponent<UILocalize>();
        title.lineWidth = (int)((screenMinSize - totalMargin) / scaledObject.localScale.x);
        text.lineWidth = (int)((screenMinSize - totalMargin) / scaledObject.localScale.x);
    }

    void OnDestroy() {
        Book.OnPageChange -= HandleBookOnPageChange;
        Book.OnLastPageHalfFlip -= HandleBookOnLastPageHalfFlip;
        Book.OnFirstPageHalfFlip -= HandleBookOnFirstPageHalfFlip;                
    }

    void OnHalfFlipHalfComplete()
    {        
        iTween.MoveTo(gameObject, iTween.Hash("y", 0f, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));
    }

    void HandleBookOnLastPageHalfFlip()
    {
        if (MenuInputManager.Instance.orientation == MenuInputManager.Orientation.Landscape)
        {
            return;
        }

        Hashtable hashMoveIn = new Hashtable();
        // Moves up by 30 percent of the slide distance, then bounces back to 0. The first-page
        // handler moves down instead.
        hashMoveIn.Add("y", OFFSET_FLIP * .3f);
        hashMoveIn.Add("time", .5f);
        hashMoveIn.Add("islocal", true);
        hashMoveIn.Add("oncomplete", "OnHalfFlipHalfComplete");
        hashMoveIn.Add("easetype", iTween.EaseType.easeInOutQuad);
        hashMoveIn.Add("ignoretimescale", true);
        iTween.MoveTo(gameObject, hashMoveIn);
    }

    void HandleBookOnFirstPageHalfFlip()
    {
        if (MenuInputManager.Instance.orientation == MenuInputManager.Orientation.Landscape)
        {
            return;
        }

        Hashtable hashMoveIn = new Hashtable();
        hashMoveIn.Add("y", -OFFSET_FLIP * .3f);
        hashMoveIn.Add("time", .5f);
        hashMoveIn.Add("islocal", true);
        hashMoveIn.Add("oncomplete", "OnHalfFlipHalfComplete");
        hashMoveIn.Add("easetype", iTween.EaseType.easeInOutQuad);
        hashMoveIn.Add("ignoretimescale", true);
        iTween.MoveTo(gameObject, hashMoveIn);
    }

    // Book + Page sont déjà à jour
    void HandleBookOnPageChange(int page, int previousPage)
    {
        if (MenuInputManager.Instance.orientation == MenuInputManager.Orientation.Landscape)
        {
            SwitchToPage(page);
        }
        else
        {
            isMoving = true;
            rightArrow.collider.enabled = false;
            leftArrow.collider.enabled = false;
            _rightArrowSprite.alpha = .3f;
            _leftArrowSprite.alpha = .3f;

            // A higher page number slides the panel up and out, then brings it in from below. A
            // lower number does the reverse.
            bool flipRight = page > previousPage;

            _draggablePanel.enabled = false;
            Hashtable hashMoveOutY = new Hashtable();
            hashMoveOutY.Add("y", OFFSET_FLIP * (flipRight ? 1 : -1));
            hashMoveOutY.Add("time", timePageChange / 2f);
            hashMoveOutY.Add("islocal", true);
            hashMoveOutY.Add("oncomplete", flipRight ? "OnMoveOutCompleteRight" : "OnMoveOutCompleteLeft");
            // The target page and, later, the unlock flag travel through oncompleteparams into the
            // next completion handler.
            hashMoveOutY.Add("oncompleteparams", page);
            hashMoveOutY.Add("easetype", iTween.EaseType.easeInQuad);
            hashMoveOutY.Add("ignoretimescale", true);
            iTween.MoveTo(gameObject, hashMoveOutY);
        }
    }


    void OnMoveOutCompleteLeft(int page)
    {
        OnMoveOutComplete(page, false);
    }

    void OnMoveOutCompleteRight(int page)
    {
        OnMoveOutComplete(page, true);
    }

    void OnMoveOutComplete(int page, bool flipRight)
    {
        bool unlocked = SwitchToPage(page);

        // Jumps to the edge opposite the exit, so the new content enters from the other side.
        transform.localPosition = new Vector3(0f, OFFSET_FLIP * (flipRight ? -1 : 1), 0);

        Hashtable hashMoveInY = new Hashtable();
        hashMoveInY.Add("y", 0f);
        hashMoveInY.Add("time", timePageChange / 2f);
        hashMoveInY.Add("easetype", iTween.EaseType.easeOutQuad);
        hashMoveInY.Add("ignoretimescale", true);
        hashMoveInY.Add("islocal", true);
        hashMoveInY.Add("oncomplete", "OnMoveInComplete");
        hashMoveInY.Add("oncompleteparams", unlocked);
        iTween.MoveTo(gameObject, hashMoveInY);

    }

    bool SwitchToPage(int page) {
        if (Book.openedBook == null) {
            return false;
        }
        
        // Content keys use page - 1, so page 3 uses Page2_image and the Page2_Title and
        // Page2_Content keys. Resetting clipRange.x scrolls the text back to the start.
        image.spriteName = "Page" + (page - 1) + "_image";
        Vector4 newRange = _panel.clipRange;
        newRange.x = 0;
        _panel.clipRange = newRange;        

        _titleLocalize.key = Book.openedBook._chapter.chapter + "_Page" + (page - 1) + "_Title";
        _titleLocalize.Localize();
        _titleLabel.font = Book.openedBook._chapter.fontTitle;
        // The right arrow shows on every page but the last; the left arrow shows only above page
        // 2.
        rightArrow.SetActive(page < Book.openedBook.pages.Count - 1);
        leftArrow.SetActive(page > 2);

        _textLocalize.key = Book.openedBook._chapter.chapter + "_Page" + (page - 1) + "_Content";
        _textLocalize.Localize();
        NGUITools.AddWidgetCollider(gameObject);
        string chapter = Book.openedBook._chapter.chapter;
        // The star index is page - 1, except for one chapter key that always checks star 1. A
        // locked page shows its content at alpha 0.1 under the lock image.
        bool unlocked = Savegame.Instance.IsCollectedStar(chapter, chapter == "11_COMICSANS" ? 1 : page - 1);

        if (unlocked) {
            title.alpha = 1f;
            image.alpha = 1f;
            text.alpha = 1f;
            soulignage.alpha = 1f;
            lockImg.SetActive(false);
        } else {
            title.alpha = 0.1f;
            image.alpha = 0.1f;
            text.alpha = 0.1f;
            soulignage.alpha = 0.1f;
            lockImg.SetActive(true);
        }
        return unlocked;
    }

    void OnMoveInComplete(bool unlocked)
    {
        // Dragging comes back only on an unlocked page; the arrows come back in every case.
        _draggablePanel.enabled = unlocked;
        isMoving = false;
        rightArrow.collider.enabled = true;
        leftArrow.collider.enabled = true;
        _rightArrowSprite.alpha = 1;
        _leftArrowSprite.alpha = 1;
    }
}
