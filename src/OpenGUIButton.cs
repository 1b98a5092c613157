/*
 * On click, takes the book for the chapter current at Awake and raises OnGoToContent with its
 * chapter. It then pauses the game with EndScreen access and centers the book at once. When the
 * book camera transition completes, it turns to page 2 over 2.5 seconds.
 */
using UnityEngine;

public class OpenGUIButton : MonoBehaviour
{
	public delegate void GoToContentHandler(string chapter);
	public static event GoToContentHandler OnGoToContent;

	private Book _book;

	private void Awake()
	{
		// The chapter is read once; if none is current, _book stays null and clicks do nothing.
		LevelsManager.ChapterInfo chapter = LevelsManager.Instance.CurrentChapter;
		if(chapter != null)
		{
			_book = Book.GetBookForChapter(chapter._name);
		}
	}

	private void OnClick()
	{
		if(_book == null)
		{
			return;
		}
		if(OnGoToContent != null)
		{
			OnGoToContent(_book._chapter.chapter);
		}
		BookListCamera.OnBookCameraTransitionComplete += HandleTransitionComplete;

		GameStateManager.Instance.PauseGame(PauseAccessType.EndScreen);

		_book._chapter.PutOnCenter(null, 0.0f);
	}

	private void HandleTransitionComplete()
	{
		// Unsubscribing first makes the page turn happen once per click.
		BookListCamera.OnBookCameraTransitionComplete -= HandleTransitionComplete;
		_book.GoToPage(2, time:2.5f);
	}
}
