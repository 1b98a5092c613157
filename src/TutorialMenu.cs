/*
 * Shows a tutorial overlay once its start condition is met and the book next opens. The
 * FirstAsterisk type waits for a go-to-content event for one chapter with one item collected;
 * other types wait for a chapter-access pause while exactly one chapter is complete. Preparing
 * shortens a label and hides widgets. Activating fades the mask in and then shows each listed
 * element after its own delay. Validating reverses these steps, and the vanish callback clears
 * isTutorialActive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TutorialMenu : MonoBehaviour
{
	public enum Type
	{
		FirstAsterisk,
		FirstPiedestal
	}
	
	[System.Serializable]
	public class ElementAppearing
	{
		public GameObject element;
		public float appearingTime;
	}
	
	public Type type;	
	public UISprite mask;
	public ElementAppearing[] elementsAppearing;
	public UILabel textToShorten;
	public UIWidgetAlphaTweenable[] widgetsToHide;
	private float _textHeightOrig;
	public float textHeightToSet = 14f;

	public static bool isTutorialActive {get; private set;}

	void Awake()
	{
		// These events are static, so the subscriptions keep working after the object deactivates
		// itself below.
		if(type == Type.FirstAsterisk)
			GoToContentButton.OnGoToContent += HandleGoToContentButtonOnGoToContent;
		else
			GameStateManager.OnPause += HandleGameStateManagerOnPause;

		gameObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		// Removing a handler that was never added does nothing, so both can be removed whatever
		// the type.
		GoToContentButton.OnGoToContent -= HandleGoToContentButtonOnGoToContent;
		GameStateManager.OnPause -= HandleGameStateManagerOnPause;
	}
	
	void HandleGameStateManagerOnPause (PauseAccessType pauseAccessType)
	{
		if(pauseAccessType == PauseAccessType.AccessChapter)
		{
			int nbChapterComplete = 0;
			foreach(LevelsManager.ChapterInfo chapter in LevelsManager.Instance._chaptersList)
			{
				if ( Savegame.Instance.IsComplete(chapter._name) )
				{
					nbChapterComplete ++;
				}
			}
			
			if (nbChapterComplete == 1)
			{
				WaitForOpeningAndActivate();
			}
			
			// Unsubscribes after the first chapter-access pause, whether or not the tutorial
			// started.
			GameStateManager.OnPause -= HandleGameStateManagerOnPause;
		}
	}

	private void WaitForOpeningAndActivate()
	{
		isTutorialActive = true;
		//Shortening text size if needed
		if (textToShorten != null)
		{
			// Kept so validation can tween the label back to its original height.
			_textHeightOrig = textToShorten.labelHeight;
			textToShorten.labelHeight = textHeightToSet;
		}

		if(widgetsToHide != null && widgetsToHide.Length > 0)
		{
			foreach (var widget in widgetsToHide){
				if(widget!=null)
					widget.UpdateAlpha(0f);
			}
		}

		Book.OnBookOpened += HandleBookOnBookOpened;
	}

	void HandleBookOnBookOpened (Book book)
	{
		// Only the first book opening after preparation activates the menu.
		Book.OnBookOpened -= HandleBookOnBookOpened;
		Activate();
	}

	void HandleGoToContentButtonOnGoToContent (string chapter, int collected)
	{
		if (chapter == "00_ORIGINS" && collected ==1)
		{
			WaitForOpeningAndActivate();
		}
	}

	void Activate()
	{
		gameObject.SetActive(true);
		ValidateTutoMenu.OnValidate += HandleValidateTutoMenuOnValidate;
		
		foreach(ElementAppearing element in elementsAppearing)
		{
			if (element!=null && element.element!=null)
			{
				// Listed elements start hidden and appear one by one after the mask fade
				// completes.
				element.element.SetActive(false);
			}
		}
		
		if(mask)
		{
			// iTween sends each interpolated value by message to the update target, here the
			// mask's object.
			iTween.ValueTo(
				gameObject,
				iTween.Hash(
					"from", 0f,
					"to", 1f,
					"time", 2f,
					"onupdate", "UpdateAlpha",
					"onupdatetarget", mask.gameObject,
					"oncomplete", "OnAppearComplete",
					"ignoretimescale", true
				)
			);
		}
	}
	
	void HandleValidateTutoMenuOnValidate ()
	{
		ValidateTutoMenu.OnValidate -= HandleValidateTutoMenuOnValidate;
		
		if(mask)
		{
			iTween.ValueTo(
				gameObject,
				iTween.Hash(
					"from", 1f,
					"to", 0f,
					"time", 1f,
					"onupdate", "UpdateAlpha",
					"onupdatetarget", gameObject,
					"oncomplete", "OnVanishComplete",
					"ignoretimescale", true
				)
			);
		}
		else
		{
			gameObject.SetActive(false);
		}

		// Restore size
		if (textToShorten != null)
		{
			// No update target is given, so the values go to this object and reach
			// UpdateTextHeight.
			iTween.ValueTo(
				gameObject,
				iTween.Hash(
					"from", textToShorten.labelHeight,
					"to", _textHeightOrig,
					"time", 0.75f,
					"onupdate", "UpdateTextHeight",
					"ignoretimescale", true
				)
			);
		}

		if(widgetsToHide != null && widgetsToHide.Length > 0)
		{
			foreach (var widget in widgetsToHide)
			{
				if(widget!=null)
					iTween.ValueTo(
						widget.gameObject,
						iTween.Hash(
							 "from", 0f, 
							 "to", 1f,
							 "time", 1.5f,
							 "onupdate", "UpdateAlpha",
							 "ignoretimescale", true
						)
					);
			}
		}
	}

	void UpdateTextHeight(float value){
		textToShorten.labelHeight = value;
	}

	void OnVanishComplete()
	{
		gameObject.SetActive(false);
		isTutorialActive = false;
	}
	
	void OnAppearComplete()
	{
		foreach(ElementAppearing element in elementsAppearing)
		{
			if (element!=null && element.element!=null)
			{
				// These coroutines run in parallel, so each delay counts from the end of the mask
				// fade: delays of 0.5 and 1 show two elements half a second apart.
				StartCoroutine(WaitAndAppear(element));
			}
		}
	}
	
	IEnumerator WaitAndAppear(ElementAppearing element)
	{
		// Uses wall-clock time instead of WaitForSeconds, so the wait lasts real seconds even
		// while the time scale is zero.
		DateTime timeToShowNextElement = DateTime.Now.AddSeconds(element.appearingTime);
		while (DateTime.Now < timeToShowNextElement)
		{
			yield return new WaitForEndOfFrame();
		}
		
		element.element.SetActive(true);
		
		iTween.ValueTo(
			gameObject,
			iTween.Hash(
				"from", 0f, "to", 1f,
				"time",0.3f, "onupdate", "UpdateAlpha",
				"onupdatetarget", element.element,
				"ignoretimescale", true
			));
	}
}
