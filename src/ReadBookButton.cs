/*
 * Turns the currently open book to page 2 when clicked.
 */
using UnityEngine;

public class ReadBookButton : MonoBehaviour
{
    private void OnClick()
    {
        Book.openedBook.GoToPage(2, 1f);
    }
}
