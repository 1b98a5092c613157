/*
 * Gives this label the current chapter's font at Start. When there is no current chapter, the
 * label keeps its own font.
 */
using UnityEngine;

[RequireComponent (typeof (UILabel))]
public class CurrentChapterFont : MonoBehaviour
{
	void Start () 
	{
		LevelsManager.ChapterInfo chapter = LevelsManager.Instance.CurrentChapter;
		if (chapter != null)
			GetComponent<UILabel>().font = chapter._font;
	}
}
