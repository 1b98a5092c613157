/*
 * On click, opens the Book on the sibling child named book.
 */
using UnityEngine;

public class ButtonOpenBook : MonoBehaviour
{
    void OnClick()
    {
        transform.parent.FindChild("book").GetComponent<Book>().Open();
    }
}
