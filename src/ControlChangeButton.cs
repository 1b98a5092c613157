/*
 * Pauses for a control change and centres the VALLEY book's chapter. Once the chapter is centred,
 * it turns to page 2 and switches the second page's return button to resume mode.
 */
using UnityEngine;

public class ControlChangeButton : MonoBehaviour 
{
	public static ControlChangeButton instance { get; private set; }

	Book _book;
	void Awake()
	{
		instance = this;
		_book = Book.GetBookForChapter("VALLEY");
	}

	public void OnClick()
	{
        GameStateManager.Instance.PauseGame(PauseAccessType.ChangeControl);
        _book._chapter.PutOnCenter(HandleMoveCompleteCallback, 1);
	}

    void HandleMoveCompleteCallback()
    {
        _book.GoToPage(2, 1);
        _book.pages[1].returnButton.SwitchToResume();
    }
}
