/*
 * Shows a popup when an achievement is unlocked: it sets the sprite and localized title from the
 * id, plays the popup's tweens, emits particles after 0.4 s and slides the strip out after
 * _timeOnScreen seconds. Unlock events are heard only when no Steam interface exists. Both waits
 * use real time, so they keep running when the time scale is zero.
 */
using UnityEngine;
using System.Collections;

public class AchievementPopup : MonoBehaviour 
{	
	public UILocalize	_achievementTitle;
	public UISprite		_achievementSprite;
	public GameObject	_popup;
	public float		_timeOnScreen;
	
	public TweenPosition	_stripOut;
	
	public ParticleEmitter _particles;
	
	// Use this for initialization
	void Start () 
	{
		if(Steamworks.SteamInterface == null)
		{
			SocialManager.instance.AchievementUnlocked += OnAchievementUnlocked;
		}
		// The popup starts hidden. OpenPopup activates it and nothing here deactivates it again;
		// the strip-out tween only moves it.
		ClosePopup();
	}
	
	private void OnAchievementUnlocked(string id)
	{
		// The id needs at least two characters; "com.melvifen.ACHIEVEMENT_06" gives "06", so the
		// title key is "TROPHY_TITLE_06".
		string number = id.Remove(0, id.Length - 2);
		// Strips the prefix by length only, so "com.melvifen.ACHIEVEMENT_06" gives the sprite name
		// "ACHIEVEMENT_06".
		_achievementSprite.spriteName = id.Remove(0, "com.melvifen.".Length);
		_achievementSprite.MarkAsChanged();
		_achievementTitle.key = "TROPHY_TITLE_" + number;
		_achievementTitle.Localize();
		
		OpenPopup();
	}
	
	private void OpenPopup()
	{
		_popup.SetActive(true);
		StartCoroutine(WaitForParticles());
		// Puts the strip-out tween back at its start position and stops it. The loop below skips
		// it, and WaitForStripOut plays it later.
		_stripOut.transform.localPosition = _stripOut.from;
		_stripOut.enabled = false;
		
		foreach(UITweener tweener in _popup.GetComponentsInChildren<UITweener>())
		{
			if(_stripOut != tweener)
			{
				tweener.Reset();
				tweener.Play(true);
			}
		}
		
		StartCoroutine(WaitForStripOut());
	}
	
	private void ClosePopup()
	{
		_popup.SetActive(false);
	}
	
	private void StripOut()
	{
		_stripOut.Reset();
		_stripOut.Play(true);
	}
	
	private void EmitParticles()
	{
		_particles.Emit();
	}
	
	private IEnumerator WaitForParticles()
	{
		float waitForParticle = 0.4f;
		float startTime = Time.realtimeSinceStartup;
		while((Time.realtimeSinceStartup - startTime) < waitForParticle)
		{
			yield return new WaitForEndOfFrame();
		}
		EmitParticles();
	}
	
	// Action after the wait time
	private IEnumerator WaitForStripOut()
	{
		float waitTime = _timeOnScreen;
		float startTime = Time.realtimeSinceStartup;
		while((Time.realtimeSinceStartup - startTime) < waitTime)
		{
			yield return new WaitForEndOfFrame();
		}
		StripOut();
	}
}
