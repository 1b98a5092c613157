/*
 * Tints the required UIWidget with the chapter tint of whichever book raises Book.OnBookOpen,
 * unsubscribing on destroy because the event is static.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class OpenedBookColor : MonoBehaviour
{
	private UIWidget _widget;

	private void Awake()
	{
		_widget = GetComponent<UIWidget>();
		Book.OnBookOpen += HandleBookOnBookOpen;
	}

	private void OnDestroy()
	{
		Book.OnBookOpen -= HandleBookOnBookOpen;
	}

	private void HandleBookOnBookOpen (Book book)
	{
		_widget.color = book._chapter.tint;
	}
}
