/*
 * Shows or hides its GameObject by book state: Awake sets the starting state from whether a book
 * is open, then book events toggle it. It hides as soon as opening starts but reappears only after
 * the close tween ends, since it listens to OnBookClosed. The handlers are added in Awake, so they
 * keep running while the object is inactive, which is how it is turned back on.
 */
using UnityEngine;

public class BookStateBehaviour : MonoBehaviour
{
    public enum Type
    {
        ActiveWhenBookOpen,
        ActiveWhenBookClose
    }

    public Type type;

    void Awake()
    {
        Book.OnBookOpen += HandleBookOnBookOpen;
        Book.OnBookClosed += HandleBookOnBookClose;

        if (type == Type.ActiveWhenBookClose)
            gameObject.SetActive(Book.openedBook == null);
        else if (type == Type.ActiveWhenBookOpen)
            gameObject.SetActive(Book.openedBook != null);
    }

    void OnDestroy()
    {
        Book.OnBookOpen -= HandleBookOnBookOpen;
        Book.OnBookClosed -= HandleBookOnBookClose;
    }

    void HandleBookOnBookClose(Book book)
    {
        if (type == Type.ActiveWhenBookClose)
            gameObject.SetActive(true);
        else if (type == Type.ActiveWhenBookOpen)
            gameObject.SetActive(false);
    }

    void HandleBookOnBookOpen(Book book)
    {
        if (type == Type.ActiveWhenBookClose)
            gameObject.SetActive(false);
        else if (type == Type.ActiveWhenBookOpen)
            gameObject.SetActive(true);
    }
}
