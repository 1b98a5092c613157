/*
 * Base for book components that take per-chapter assets and names from the BookSetting in
 * _chapter.
 */
using UnityEngine;

public abstract class BookContent : MonoBehaviour
{
    public BookSetting _chapter;
}
