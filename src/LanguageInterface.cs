/*
 * Mirrors the current language into five checkboxes and writes a language back when its box
 * becomes checked. Unchecking a box does nothing, so the language only changes when a box is
 * checked.
 */
using UnityEngine;

public class LanguageInterface : MonoBehaviour {
		
	public UICheckbox french;
	public UICheckbox english;
	public UICheckbox german;
	public UICheckbox italian;
	public UICheckbox spanish;

	void Awake () {
		LanguageManager.Language language = LanguageManager.instance.language;
		
		french.isChecked = (language == LanguageManager.Language.French);
		english.isChecked = (language == LanguageManager.Language.English);
		german.isChecked = (language == LanguageManager.Language.German);
		italian.isChecked = (language == LanguageManager.Language.Italian);
		spanish.isChecked = (language == LanguageManager.Language.Spanish);
		
		// The boxes are set before these handlers are added, so the initial states do not write
		// the language back.
		french.onStateChange += OnFrenchChange;
		english.onStateChange += OnEnglishChange;
		german.onStateChange += OnGermanChange;
		italian.onStateChange += OnItalianChange;
		spanish.onStateChange += OnSpanishChange;
	}
	
	void OnFrenchChange(bool state)
	{
		if(state)
		{
			LanguageManager.instance.language = LanguageManager.Language.French;
		}
	}
	
	void OnEnglishChange(bool state)
	{
		if(state)
		{
			LanguageManager.instance.language = LanguageManager.Language.English;
		}
	}
	
	void OnGermanChange(bool state)
	{
		if(state)
		{
			LanguageManager.instance.language = LanguageManager.Language.German;
		}
	}
	
	void OnItalianChange(bool state)
	{
		if(state)
		{
			LanguageManager.instance.language = LanguageManager.Language.Italian;
		}
	}
	
	void OnSpanishChange(bool state)
	{
		if(state)
		{
			LanguageManager.instance.language = LanguageManager.Language.Spanish;
		}
	}
}
