/*
 * At Start, scales this object uniformly by the entry matching the current language. If several
 * entries match, the last one wins; if none do, the scale is left unchanged.
 */
using UnityEngine;

public class LanguageDependantScale : MonoBehaviour {
	[System.Serializable]
	public class LanguageScale
	{
		public LanguageManager.Language language;
		public float scale;
	}
	
	public LanguageDependantScale.LanguageScale[] languageScales;
	
	// Use this for initialization
	void Start () {
		foreach(LanguageScale ls in languageScales)
		{
			if(LanguageManager.instance.language == ls.language)
			{
				transform.localScale = Vector3.one*ls.scale;
			}
		}
	}
}
