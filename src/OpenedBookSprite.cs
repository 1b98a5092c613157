/*
 * Gives the required UISprite the opened book's inside atlas when a book opens and clears the
 * atlas when it closes. Books of the VALLEY chapter are skipped both times, leaving the atlas as
 * it was. Both static handlers are removed on destroy.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class OpenedBookSprite : MonoBehaviour
{
	private UISprite sprite;

	// Use this for initialization
	void Awake ()
	{
		sprite = GetComponent<UISprite>();
		Book.OnBookOpen += HandleBookOnBookOpen;
		Book.OnBookClosed += HandleBookOnBookClosed;
	}

	private void OnDestroy()
	{
		Book.OnBookOpen -= HandleBookOnBookOpen;
		Book.OnBookClosed -= HandleBookOnBookClosed;
	}

	private void HandleBookOnBookClosed (Book book)
	{
		if(book._chapter.chapter != "VALLEY") sprite.atlas = null;
	}

	private void HandleBookOnBookOpen (Book book)
	{
		if(book._chapter.chapter != "VALLEY") sprite.atlas = book._chapter.atlasInside;
	}
}
