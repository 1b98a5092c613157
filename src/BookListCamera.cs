/*
 * Moves the book-list camera with iTween. On each pause it jumps to a start position chosen by the
 * reason for the pause, tweens to positionOnPause and then raises OnBookCameraTransitionComplete.
 * While enabled, it also follows books opening and closing, tweening between positionOnPause and
 * positionOnBookOpen. The pause handler lives as long as the object, the book handlers only while
 * it is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class BookListCamera : MonoBehaviour
{
    public delegate void BookCameraTransitionCompleteHandler();
    public static event BookCameraTransitionCompleteHandler OnBookCameraTransitionComplete;

    public Vector3 positionOnAccessChapterBegin;
    public Vector3 positionInGame = new Vector3(30, 130, -350);
    public Vector3 positionOnPause = new Vector3(0, 0, -850);
    public Vector3 positionOnBookOpen = new Vector3(0, 0, -740);

    void Awake()
    {
        GameStateManager.OnPause += HandleGameOnPause;
    }

    void OnDestroy()
    {
        GameStateManager.OnPause -= HandleGameOnPause;
    }

    void OnEnable()
    {
        Book.OnBookOpen += HandleBookOnBookOpen;
        Book.OnBookClose += HandleBookOnBookClose;
    }

    void OnDisable()
    {
        Book.OnBookOpen -= HandleBookOnBookOpen;
        Book.OnBookClose -= HandleBookOnBookClose;
    }

    void HandleGameOnPause(PauseAccessType pauseAccessType)
    {
        // Removes any tween still running on the camera so the new transition starts from the
        // position set below.
        iTween.Stop(gameObject);
        LevelsManager.ChapterInfo currentChapter = LevelsManager.Instance.CurrentChapter;

        if (pauseAccessType == PauseAccessType.AccessChapter) // Début d'un chapitre
        {
            // Only this branch and the next fade, both to amount 0, over 1.5 s and 0.4 s
            // respectively.
            FadeUtils.instance.FadeTo(iTween.Hash("amount", 0.0f, "time", 1.5f, "ignoretimescale", true, "easetype", iTween.EaseType.linear));
            transform.localPosition = positionOnAccessChapterBegin;
            iTween.MoveTo(gameObject, iTween.Hash("position", positionOnPause, "time", 1.5f, "islocal", true, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "OnTransitionComplete"));
        }
        else if (currentChapter != null && currentChapter._name == "VALLEY") // Fin du premier chapitre où le livre est déjà ouvert
        {
            FadeUtils.instance.FadeTo(iTween.Hash("amount", 0.0f, "time", 0.4f, "ignoretimescale", true, "easetype", iTween.EaseType.linear));
            transform.localPosition = positionOnBookOpen;
            iTween.MoveTo(gameObject, iTween.Hash("position", positionOnPause, "time", 0.8f, "islocal", true, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "OnTransitionComplete"));
        }
        else if (pauseAccessType == PauseAccessType.ContentUnlocked)
        {
            transform.localPosition = positionInGame;
            // Same start position as the final branch; the two differ only in delay, 0.6 s here
            // against 0.3 s.
            iTween.MoveTo(gameObject, iTween.Hash("position", positionOnPause, "delay", 0.6f, "time", 1.0f, "islocal", true, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "OnTransitionComplete"));
        }
        else if (pauseAccessType == PauseAccessType.ChangeControl) // Changer de controls
        {
            transform.localPosition = positionOnBookOpen;
            iTween.MoveTo(gameObject, iTween.Hash("position", positionOnPause, "time", 0.8f, "islocal", true, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "OnTransitionComplete"));
        }
        else // Sortie d'un niveau
        {
            transform.localPosition = positionInGame;
            iTween.MoveTo(gameObject, iTween.Hash("position", positionOnPause, "delay", 0.3f, "time", 1.0f, "islocal", true, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "OnTransitionComplete"));
        }
    }

    /// <summary>
    /// Called by the pause tweens only; the open and close follows below set no oncomplete, so they
    /// never raise this event.
    /// </summary>
    void OnTransitionComplete()
    {
        if (OnBookCameraTransitionComplete != null)
            OnBookCameraTransitionComplete();
    }

    void HandleBookOnBookClose(Book book)
    {
        // Sets no easetype, so iTween's default curve applies, unlike the opening tween.
        iTween.MoveTo(gameObject, iTween.Hash("position", positionOnPause, "time", 1.0f, "islocal", true, "ignoretimescale", true));
    }

    void HandleBookOnBookOpen(Book book)
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", positionOnBookOpen, "time", 1.0f, "islocal", true, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutQuad));
    }

    void OnFogFadeOutComplete()
    {

    }

}
