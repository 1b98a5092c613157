/*
 * Opens a chapter's book when its trigger fires. Start asks Book for the book of the chapter named
 * by ChapterComponent and stores it when the callback arrives; until then, triggers are ignored. A
 * trigger centres the chapter and starts a one-second fade. The fade's completion calls
 * OnFadeOutComplete, which pauses the game and, after 1.5 seconds by the system clock, turns the
 * book to page 1.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ChapterComponent))]
public class LoadChapterTriggerable : Triggerable
{
    private Book _book;
    private float _timeToFadeOut;

    void Awake()
    {
        subscribeOn = true;
        subscribeOff = false;
    }

    void Start()
    {
        string chapter = GetComponent<ChapterComponent>().chapter;

        Book.GetBookForChapter(chapter, OnBookLoaded);
    }

    void OnBookLoaded(Book book)
    {
        _book = book;
    }

    protected override void OnTriggerOn(Collider collider)
    {
        if (_book == null)   return;
        

        _book._chapter.PutOnCenter(null, 1000f);

        // The "oncomplete" entry names a method that iTween calls on the oncompletetarget object
        // when the fade ends, so renaming OnFadeOutComplete would break this chain.
        FadeUtils.instance.FadeTo(iTween.Hash("amount", 1.0f, "time", 1.0f, "ignoretimescale", true, "easetype", iTween.EaseType.linear, "oncomplete", "OnFadeOutComplete", "oncompletetarget", gameObject));
    }
 
    void OnFadeOutComplete()
    {
        GameStateManager.Instance.PauseGame(PauseAccessType.AccessChapter);
        StartCoroutine(WaitAndOpen(1.5f));
    }

    IEnumerator WaitAndOpen(float delay)
    {
        System.DateTime timeToShowNextElement = System.DateTime.Now.AddSeconds(delay);

		// DateTime.Now is wall-clock time, so this wait does not depend on Time.timeScale during
		// the pause.
		while (System.DateTime.Now < timeToShowNextElement)
		{
			yield return new WaitForEndOfFrame();
		}

        _book.GoToPage(1, 2.5f);     
    }
}
