/*
 * Prefixes the UILocalize key with the chapter name, e.g. chapter "A" and key "_title" give
 * "A_title"; an empty key leaves the component untouched.
 */
using UnityEngine;

[RequireComponent(typeof(UILocalize))]
public class BookLocalize : BookContent
{
    public string l12nKey;

    void Awake()
    {
        if (!string.IsNullOrEmpty(l12nKey))
            GetComponent<UILocalize>().key = _chapter.chapter + l12nKey;
    }
}
