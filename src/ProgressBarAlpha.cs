/*
 * On each slider change, sets alpha to the slider value mapped between _minValue and _maxValue.
 * With min 0.2, max 1 and value 0.5, alpha becomes 0.6. The result goes to the material color, by
 * default _Color, and to a UITexture when present.
 */
using UnityEngine;

public class ProgressBarAlpha : MonoBehaviour {
	public UISlider _slider;
	public float _minValue;
	public float _maxValue = 1f;
	public string _colorName;
	
	private UITexture _texture;

	void Start () {
		_slider.onValueChange += OnValueChange;
		if (string.IsNullOrEmpty(_colorName)) {
			_colorName = "_Color";
		}
		_texture = GetComponent<UITexture>();
	}
	
	void OnValueChange (float val) {
		if (renderer != null) {
			Color col = renderer.material.GetColor(_colorName);
			col.a = Mathf.Lerp(_minValue, _maxValue, val);
			renderer.material.SetColor(_colorName, col);
		}
		if (_texture != null) {
			_texture.alpha = Mathf.Lerp(_minValue, _maxValue, val);
		}
	}
}
