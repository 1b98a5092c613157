/*
 * Copies a WWW request's download progress, from 0 to 1, onto the slider every frame.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class WWWProgressBar : MonoBehaviour {
	
	public WWW _request;
	
	private UISlider _slider;
	
	void Start () {
		_slider = GetComponent<UISlider>();
	}
	
	void Update () {
		
		if(_request != null) {
			_slider.sliderValue = _request.progress;
		}
		
	}
}
