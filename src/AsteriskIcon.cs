/*
 * Star icon for one chapter star. On every pause it shows the enabled or disabled sprite from the
 * save, and a click opens the book page after its index.
 */
using UnityEngine;

[RequireComponent (typeof (UISprite))]
public class AsteriskIcon : MonoBehaviour 
{
	public int _index;
	public Book book;
	public BookSetting _chapter;
	private string _chapterName;
	
	void Awake()
	{
		_chapterName = _chapter.chapter;
		GameStateManager.OnPause += UpdateState;
	}

	void OnDestroy()
	{
		GameStateManager.OnPause -= UpdateState;
	}

	private void UpdateState (PauseAccessType pauseAccessType)
	{
		UISprite sprite = GetComponent<UISprite>();
		if (Savegame.Instance.IsCollectedStar(_chapterName, _index))
			sprite.spriteName = "Asterisk_enabled";
		else 
			sprite.spriteName = "Asterisk_disabled";
		
		sprite.MakePixelPerfect();
	}

	void OnClick()
	{
		if (book != null) 
		{
			book.GoToPage(_index + 1, 1.0f);
		}
	}
}
