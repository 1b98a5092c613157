/*
 * On click, centres the settings book's chapter and opens the book once the move completes.
 */
using UnityEngine;

public class ButtonSettings : MonoBehaviour
{
    public Book bookSettings;

    void OnClick()
    {
        bookSettings._chapter.PutOnCenter(OnComplete, 1);
    }

    void OnComplete()
    {
        bookSettings.Open();
    }
}
