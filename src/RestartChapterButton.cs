/*
 * Reloads the current chapter by name when its EventRaiserButton is clicked.
 */
using UnityEngine;

[RequireComponent(typeof(EventRaiserButton))]
public class RestartChapterButton : MonoBehaviour
{
    void Start()
    {
        EventRaiserButton button = GetComponent<EventRaiserButton>();
        if (button != null)
        {
            button.OnClickEvent += new EventRaiserButton.OnClickHandler(OnButtonClick);
        }
    }

    void OnButtonClick()
    {
        // Requires LevelsManager to have a current chapter.
        LevelsManager.Instance.LoadChapter(LevelsManager.Instance.CurrentChapter._name);
    }
}
