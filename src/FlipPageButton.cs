/*
 * On click, turns the currently open book one page forward or back, depending on type.
 */
using UnityEngine;

public class FlipPageButton : MonoBehaviour
{
    public enum Type
    {
        NextPage,
        PreviousPage
    }

    public Type type;
    void OnClick()
    {
        if (type == Type.NextPage)
        {
            Book.openedBook.NextPage();
        }
        else
        {
            Book.openedBook.PreviousPage();
        }
    }
}
