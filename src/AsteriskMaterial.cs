/*
 * Gives this renderer the current chapter's asterisk material when both the chapter and the
 * material exist; otherwise the renderer keeps its own material.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class AsteriskMaterial : MonoBehaviour 
{	
	// Use this for initialization
	void Start () 
	{
		LevelsManager.ChapterInfo chapter = LevelsManager.Instance.CurrentChapter;
		if (chapter != null)
		{
			if (chapter._asteriskMaterial != null)
				GetComponent<Renderer>().material = chapter._asteriskMaterial; 
		}
	}
}
