/*
 * Shows an accent each time a star is collected: it hides hideObjects, slides down from 150 units
 * up, pops the book's star in at x 180 and moves it to x 80. After timeStay seconds it slides back
 * up and restores everything. Pausing ends the display at once, and the arrow shows only for the
 * first star of the 00_ORIGINS chapter.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the collected asterisk count accent on the book.
/// </summary>
public class ActivableOnAsteriskCollect : MonoBehaviour 
{
	public GameObject[] hideObjects;
	public UISpriteAnimation bookAnim;
	public UISprite bookAsterisk;
	public GameObject arrow;
	public float timeStay = 5.0f;

	bool _activateArrow;
	
	void Awake()
	{
		arrow.SetActive(false);
		// Subscribed in Awake and kept until destroy, because Start deactivates the object and
		// HandleCollect must still be reached to turn it back on.
		Collecter.OnCollect += HandleCollect;
	}

	void Start ()
	{
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		Collecter.OnCollect -= HandleCollect;
		GameStateManager.OnPause -= SwitchBack;
	}

	void HandleCollect (int collected)
	{
		// Activated first, because the tween and the coroutine below need an active object.
		gameObject.SetActive(true);

		// With no current chapter, _activateArrow keeps its earlier value.
		if (LevelsManager.Instance.CurrentChapter != null)
			_activateArrow = LevelsManager.Instance.CurrentChapter._name == "00_ORIGINS" && collected == 1;

		foreach (GameObject go in hideObjects)
			go.SetActive(false);
		
		Vector3 accentPosition = transform.localPosition;
		accentPosition.y = 0;
		transform.localPosition = accentPosition;
		
		bookAsterisk.gameObject.SetActive(false);
		
		// MoveFrom starts the accent 150 units up and brings it to y 0. ignoretimescale lets it
		// run at any time scale.
		iTween.MoveFrom(gameObject, iTween.Hash(
			"time", 1.0f,
			"y", 150.0f,
			"islocal", true,
			"ignoretimescale", true,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "TweenAppearComplete"));
		
		StartCoroutine(WaitAndDisappear());
	}

	void TweenAppearComplete()
	{
		bookAsterisk.gameObject.SetActive(true);

		arrow.SetActive(_activateArrow);
		
		Vector3 asteriskPosition = bookAsterisk.transform.localPosition;
		asteriskPosition.x = 180;
		bookAsterisk.transform.localPosition = asteriskPosition;
		
		// This tween runs on the book star, so oncompletetarget sends its callback back to this
		// object.
		iTween.ScaleFrom(bookAsterisk.gameObject, iTween.Hash(
			"time", 1.0f,
			"scale", Vector3.zero,
			"easetype", iTween.EaseType.easeInOutQuad,
			"oncomplete", "TweenAsteriskAppearComplete" ,
			"oncompletetarget", gameObject,
			"ignoretimescale", true));
	}
	
	void TweenAsteriskAppearComplete()
	{
		bookAnim.Reset(false);

		iTween.MoveTo(bookAsterisk.gameObject, iTween.Hash(
			"time", 1.0f,
			"x", 80.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutQuad,
			"oncomplete", "TweenAsteriskMovedComplete" ,
			"oncompletetarget", gameObject,
			"ignoretimescale", true));
	}
	
	void TweenAsteriskMovedComplete()
	{
		bookAnim.Reset(true);
	}
	
	
	IEnumerator WaitAndDisappear()
	{
		// Pausing hides the accent at once; SwitchBack removes this subscription. Removing it first
		// keeps a single one when another star comes before the rollback.
		GameStateManager.OnPause -= SwitchBack;
		GameStateManager.OnPause += SwitchBack;
		yield return new WaitForSeconds(timeStay);
		RollBack();
	}
	
	void RollBack()
	{
		iTween.MoveTo(gameObject, iTween.Hash(
			"time", 1.0f,
			"y", 150.0f,
			"islocal", true,
			"ignoretimescale", true,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "SwitchBack"));
	}

	/// <summary>
	/// This parameterless overload serves as the oncomplete callback of RollBack.
	/// </summary>
	void SwitchBack ()
	{
		SwitchBack(PauseAccessType.PauseButton);
	}
	
	void SwitchBack(PauseAccessType pauseAccessType)
	{
		GameStateManager.OnPause -= SwitchBack;
		StopCoroutine("WaitAndDisappear");
		// Deactivating the object also stops any running coroutine on it, including the pending
		// wait.
		gameObject.SetActive(false);
		arrow.SetActive(false);
		
		foreach (GameObject go in hideObjects)
			go.SetActive(true);
	}
}
