/*
 * Base for chapter widgets that can be locked behind a collected star. InitIndexAsterisk stores
 * the widget and, if no index is set, derives one from the page it sits on. Subclasses run
 * UpdateLockState on pauses, and it sets alpha and the optional collider by whether Savegame has
 * that star for this chapter.
 */
using UnityEngine;

public abstract class BookWidget : BookContent
{
    public bool isAsteriskActivable = true;
    public bool changeAtlasAtStart = true;
    public int _indexAsterisk = 0;
    public bool hiddenWhenUnlocked = false;
    protected float alphaLocked = 0.07f;
    protected float alphaUnlocked = 1.0f;
    protected UIWidget _widget;
    public Collider colliderToLock;

    protected void InitIndexAsterisk(UIWidget widget)
    {
        _widget = widget;

        // An index set in the inspector is kept; 0 means derive it.
        if (_indexAsterisk == 0)
        {
            int pageID = 0;
            Page parentPage = NGUITools.FindInParents<Page>(gameObject);
            for (int i = 0; i < _chapter.book.pages.Count; ++i)
            {
                if (parentPage == _chapter.book.pages[i])
                    pageID = i;
            }

            PageSide pageSide = NGUITools.FindInParents<PageSide>(gameObject);

            // A widget on the right side of page 3 gets 3, on the left side 2; page 0's left side
            // clamps to 0. A widget outside the listed pages also keeps pageID 0.
            _indexAsterisk = Mathf.Max(0, pageID - (pageSide.isLeftSide ? 1 : 0));
        }
    }

    protected void UpdateLockState(PauseAccessType pauseAccessType)
    {
        // Index 0 always counts as unlocked, as does debug mode.
        bool isUnlocked = DebugMode.state == DebugMode.State.On || _indexAsterisk == 0 || Savegame.Instance.IsCollectedStar(_chapter.chapter, _indexAsterisk);

        if (isUnlocked)
        {
            // hiddenWhenUnlocked inverts the display: unlocked widgets vanish (alpha 0), locked
            // ones show fully.
            _widget.alpha = hiddenWhenUnlocked ? 0.0f : alphaUnlocked;
        }
        else
        {
            _widget.alpha = hiddenWhenUnlocked ? 1.0f : alphaLocked;
        }

        if (colliderToLock != null)
            colliderToLock.enabled = isUnlocked;
    }
}
