/*
 * Sets the required UILabel's font to the chapter font of whichever book raises Book.OnBookOpen,
 * unsubscribing on destroy because the event is static.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class OpenedBookLabel : MonoBehaviour
{
	private UILabel label;

	// Use this for initialization
	void Awake ()
	{
		label = GetComponent<UILabel>();
		Book.OnBookOpen += HandleBookOnBookOpen;
	}

	private void OnDestroy()
	{
		Book.OnBookOpen -= HandleBookOnBookOpen;
	}

	private void HandleBookOnBookOpen (Book book)
	{
		label.font = book._chapter.font;	
	}
}
