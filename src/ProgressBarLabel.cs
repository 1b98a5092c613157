/*
 * Shows the slider value as a truncated percentage, so 0.456 shows 45, and moves this label along
 * x to follow it.
 */
using UnityEngine;

public class ProgressBarLabel : MonoBehaviour {
	public UISlider _slider;
	public UILabel _label;
	
	void Start () {
		_slider.onValueChange += OnSliderChange;
	}
	
	void OnSliderChange (float val) {
		_label.text = string.Empty + (int)(val * 100f);
		transform.localPosition = new Vector3(_slider.fullSize.x * val, transform.localPosition.y, transform.localPosition.z);
	}
}
