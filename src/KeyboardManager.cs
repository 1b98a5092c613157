/*
 * Maps keyboard and controller buttons to menu actions. Escape and Back click the visible pause or
 * resume button or close the open book. Left and right scroll the book panel or turn pages while
 * paused. Validate opens the centered book or presses the level loader's play button. Two more
 * buttons open the content view or validate a tutorial. All of this waits while the confirmation
 * popup is shown. The mouse cursor is shown on movement and hidden after three seconds idle.
 */
using UnityEngine;

public class KeyboardManager : MonoBehaviour
{
    /// <summary>
    /// Static, so any script can block book closing and panel or page navigation from these keys.
    /// Escape's button clicks and tutorial validation ignore it.
    /// </summary>
    public static bool _lockBookNavigation = false;

    private float _mouseLastMove;
    private Vector3 _mouseLastPosition;

    void Start()
    {
        _mouseLastMove = Time.realtimeSinceStartup;
        _mouseLastPosition = Input.mousePosition;

        SocialMenuKeyboard.OnCenter += HandleSocialOnCenter;
    }

    void OnDestroy()
    {
        SocialMenuKeyboard.OnCenter -= HandleSocialOnCenter;
    }

    bool _left;
    bool _right;

    void Update()
    {
        if (!ConfirmationPopup.instance.gameObject.activeSelf)
        {
            // The order sets priority: a visible pause button first, then the resume button, then
            // closing the open book unless a tutorial is active.
            if (Input.GetButtonDown("Escape"))
            {
                if (PauseButton.instance != null && PauseButton.instance.gameObject.activeInHierarchy)
                {
                    PauseButton.instance.OnClick();
                }
                else if (ResumeButton.instance != null && ResumeButton.instance.gameObject.activeInHierarchy)
                {
                    ResumeButton.instance.OnClick();
                    return;
                }
                else if (Book.openedBook != null && !TutorialMenu.isTutorialActive && !_lockBookNavigation)
                {
                    Book.openedBook.Close();
                    return;
                }
            }

            // Back only closes a book, and only when neither the pause nor the resume button is
            // visible. Because the left and right checks are chained with else, a frame with Back
            // pressed skips navigation.
            if (Input.GetButtonDown("Back") && !_lockBookNavigation)
            {
                if (!(PauseButton.instance != null && PauseButton.instance.gameObject.activeInHierarchy))
                {
                    if (!(ResumeButton.instance != null && ResumeButton.instance.gameObject.activeInHierarchy))
                    {
                        if (Book.openedBook != null && !TutorialMenu.isTutorialActive)
                        {
                            Book.openedBook.Close();
                            return;
                        }
                    }
                }
            }
            else if (MenuInputManager.Instance._leftButtonDown)
            {
                if (GameStateManager.Instance.CurrentState == GameState.Pause)
                {
                    // With no book open, or with the social menu centered, left scrolls the book
                    // panel. This needs the resume button to be visible or social to be centered.
                    // With a book open, left turns back a page.
                    if (Book.openedBook == null || _social)
                    {
                        if ((ResumeButton.instance != null && ResumeButton.instance.gameObject.activeInHierarchy) || _social)
                        {
                            if (!_lockBookNavigation)
                            {
                                BookSetting.bookDraggablePanel.MovePrevious();
                            }
                        }
                    }
                    else if (!TutorialMenu.isTutorialActive && !_lockBookNavigation)
                    {
                        Book.openedBook.PreviousPage();
                    }
                }
            }
            else if (MenuInputManager.Instance._rightButtonDown)
            {
                // Mirror of the left case, moving forward.
                if (GameStateManager.Instance.CurrentState == GameState.Pause)
                {
                    if (Book.openedBook == null || _social)
                    {
                        if ((ResumeButton.instance != null && ResumeButton.instance.gameObject.activeInHierarchy) || _social)
                        {
                            if (!_lockBookNavigation)
                            {
                                BookSetting.bookDraggablePanel.MoveNext();
                            }
                        }
                    }
                    else if (!TutorialMenu.isTutorialActive && !_lockBookNavigation)
                    {
                        Book.openedBook.NextPage();
                    }
                }
            }

            if (Input.GetButtonDown("Validate"))
            {
                if (GameStateManager.Instance.CurrentState == GameState.Pause)
                {
                    // Opens a book only when the closest panel item has a BookSetting that reports
                    // being centered. If either is missing, nothing happens.
                    if (Book.openedBook == null && ResumeButton.instance != null && ResumeButton.instance.gameObject.activeInHierarchy && !_lockBookNavigation)
                    {
                        Transform closest = BookSetting.bookDraggablePanel.GetClosest(MyDraggablePanel.KindOfClosest.ClosestAbsolute);
                        if (closest != null)
                        {
                            BookSetting bookSetting = closest.GetComponent<BookSetting>();
                            if (bookSetting != null)
                            {
                                if (bookSetting.IsOnCenter())
                                {
                                    bookSetting.book.OnClick();
                                }
                            }
                        }
                    }
                    else if (TutorialMenu.isTutorialActive)
                    {
                        ValidateTutoMenu.ValidateTuto();
                    }
                }
                else
                {
                    // Outside pause, Validate clicks the level loader's play button by message.
                    if (LevelLoader.instance != null && LevelLoader.instance.gameObject.activeInHierarchy)
                    {
                        LevelLoader.instance._playButton.SendMessage("OnClick");
                    }
                }
            }

            if (Input.GetButtonDown("OpenDoc") && GameStateManager.Instance.CurrentState != GameState.Pause &&GoToContentButton.instance != null && GoToContentButton.instance.gameObject.activeInHierarchy)
            {
                GoToContentButton.instance.OnClick();
            }

            if (Input.GetButtonDown("ValidateTuto") && GameStateManager.Instance.CurrentState == GameState.Pause && Book.openedBook != null && TutorialMenu.isTutorialActive)
            {
                ValidateTutoMenu.ValidateTuto();
            }



            _left = Input.GetAxis("Horizontal") < -0.2f;
            _right = Input.GetAxis("Horizontal") > 0.2f;
        }

        CheckMouseLastMove();
    }

    void CheckMouseLastMove()
    {
        // A squared distance above 1 means the mouse moved more than one pixel since the last
        // frame.
        if ((Input.mousePosition - _mouseLastPosition).sqrMagnitude > 1f)
        {
            if (!Screen.showCursor)
            {
                Screen.showCursor = true;
            }
            _mouseLastMove = Time.realtimeSinceStartup;
        }

        // realtimeSinceStartup ignores time scale, so three idle seconds hide the cursor even when
        // game time is stopped.
        if (Time.realtimeSinceStartup - _mouseLastMove > 3f)
        {
            if (Screen.showCursor)
            {
                Screen.showCursor = false;
            }
        }

        _mouseLastPosition = Input.mousePosition;
    }

    void HandleSocialOnCenter(bool center)
    {
        _social = center;
    }

    /// <summary>
    /// True while the social menu reports itself centered. It lets left and right scroll the panel
    /// even with a book open.
    /// </summary>
    bool _social = false;
}
