/*
 * Represents one selectable screen resolution. Assigning resolution shows it as "width x height"
 * on the label and ticks the checkbox when it equals the current screen resolution. A click
 * applies it and keeps the current full-screen mode.
 */
using UnityEngine;

public class UIResolution : MonoBehaviour {
	public UILabel label;

	private Resolution _resolution;

	public Resolution resolution {
		get {
			return _resolution;
		}
		set{
			_resolution = value;
			if(label != null){
				label.text = resolution.width + " x " + resolution.height;
			}

			if(value.width == Screen.currentResolution.width){
				if(value.height == Screen.currentResolution.height){
					var checkbox = GetComponent<UICheckbox>();
					if(checkbox != null){
						checkbox.isChecked = true;
					}
				}
			}
		}
	}

	void Awake(){
		if(label == null){
			label = GetComponentInChildren<UILabel>();
		}
	}

	void OnClick(){
		Screen.SetResolution (resolution.width, resolution.height, Screen.fullScreen);
	}
}
