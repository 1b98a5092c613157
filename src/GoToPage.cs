/*
 * Sends the open book to the configured page when this object is clicked.
 */
using UnityEngine;

public class GoToPage : MonoBehaviour {
	public int page;

	private void OnClick()
	{
		Book.openedBook.GoToPage(page, 1);
	}
}
