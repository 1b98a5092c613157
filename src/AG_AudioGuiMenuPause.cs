/*
 * Plays menu sound events on one AG_Source in response to book open and close, sounded button
 * clicks and page changes. Handlers are attached to the static events in OnEnable and detached in
 * OnDisable, so sounds fire only while the component is enabled. Each handler does nothing when
 * its event-name field is null or empty.
 */
using UnityEngine;

public class AG_AudioGuiMenuPause : MonoBehaviour {

	#region Attributes

	public AG_Source		menuAudioSource;

	public string			onBookOpenAudio;
	public string			onBookCloseAudio;
	public string			onBookSelect;
	public string			onBookValidate;
	public string			onBookTurn1_2_3_Pages;
	public string			onBookTurn4_5_Pages;
	public string			onBookTurn6Pages;

	#endregion

	#region Events

	/// <summary>
	/// Each subscription here needs its matching removal in OnDisable, or the static events keep
	/// calling this component after it is disabled.
	/// </summary>
	private void OnEnable() {

		// Add listener
		Book.OnBookOpen += OnBookOpenAudio;
		Book.OnBookClose += OnBookCloseAudio;
		ButtonSounded.OnButtonClicked += OnButtonClicked;
		Book.OnPageChange += OnBookPageChanged;
	
	}

	// Called when disabling this component
	public void OnDisable() {

		// Clean up
		Book.OnBookOpen -= OnBookOpenAudio;
		Book.OnBookClose -= OnBookCloseAudio;
		ButtonSounded.OnButtonClicked -= OnButtonClicked;
		Book.OnPageChange -= OnBookPageChanged;
	}

	public void OnBookOpenAudio(Book book) {
		if(!string.IsNullOrEmpty(onBookOpenAudio))
			menuAudioSource.play_audio_event(onBookOpenAudio);
	}

	public void OnBookCloseAudio(Book book) {
		if(!string.IsNullOrEmpty(onBookCloseAudio))
			menuAudioSource.play_audio_event(onBookCloseAudio);
	}

	public void OnButtonClicked(ButtonSounded.Type type) {

		switch (type) {
			case ButtonSounded.Type.Select:
				if(!string.IsNullOrEmpty(onBookSelect))
				menuAudioSource.play_audio_event(onBookSelect);
				break;
			
			case ButtonSounded.Type.Validate:
				if(!string.IsNullOrEmpty(onBookValidate))
				menuAudioSource.play_audio_event(onBookValidate);
				break;
	
			// Button types other than Select and Validate play nothing.
			default:
				break;
		}
	}

	/// <summary>
	/// The page distance is absolute, so turning backward picks the same sound as turning forward:
	/// 3 to 0 is 3 pages and plays the first event, 2 to 7 is 5 and plays the second, 10 to 4 is 6
	/// and plays the third; staying on the same page (0) also plays the first.
	/// </summary>
	public void OnBookPageChanged(int newPage, int previousPage) {

		if(Mathf.Abs(newPage - previousPage) < 4) {
			if(!string.IsNullOrEmpty(onBookTurn1_2_3_Pages))
				menuAudioSource.play_audio_event(onBookTurn1_2_3_Pages);
		}
		else if(Mathf.Abs(newPage - previousPage) < 6) {
			if(!string.IsNullOrEmpty(onBookTurn4_5_Pages))
				menuAudioSource.play_audio_event(onBookTurn4_5_Pages);
		}
		else {
			if(!string.IsNullOrEmpty(onBookTurn6Pages))
				menuAudioSource.play_audio_event(onBookTurn6Pages);
		}
	}

	#endregion 

}
