/*
 * Binds two sliders to AudioManager's music and sound levels. The sliders start at the stored
 * levels, each change is pushed at once, and settings are saved only when a slider is dropped.
 */
using UnityEngine;

public class AudioSettingsListener : MonoBehaviour 
{
	public UISlider	sliderMusic;
	public UISlider	sliderSound;

	void Awake()
	{
		sliderMusic.sliderValue = AudioManager.instance.musicLevel;
		sliderSound.sliderValue = AudioManager.instance.soundLevel;

		sliderMusic.onValueChange += OnMusicLevelChange;
		sliderSound.onValueChange += OnSoundLevelChange;
		sliderMusic.onSliderDrop += OnMusicLevelDrop;
		sliderSound.onSliderDrop += OnSoundLevelDrop;
	}
	
	void OnDestroy()
	{
		// Unsubscribing stops the sliders from calling this component after it is destroyed.
		sliderMusic.onValueChange -= OnMusicLevelChange;
		sliderSound.onValueChange -= OnSoundLevelChange;
		sliderMusic.onSliderDrop -= OnMusicLevelDrop;
		sliderSound.onSliderDrop -= OnSoundLevelDrop;
	}

	void OnSoundLevelChange(float value)
	{
		AudioManager.instance.soundLevel = value;
	}

	void OnMusicLevelChange(float value)
	{
		AudioManager.instance.musicLevel = value;
	}

	void OnSoundLevelDrop()
	{
		Settings.instance.Save();
	}
	
	void OnMusicLevelDrop()
	{
		Settings.instance.Save();
	}
}
