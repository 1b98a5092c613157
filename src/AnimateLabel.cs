/*
 * Types a label's text out one character at a time, every 1/_speed real-time seconds, from a
 * coroutine that Start launches after moving the text aside and clearing the label. When typing
 * finishes, the label is cleared, and if _loop is set the typing starts again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UILabel))]
public class AnimateLabel : MonoBehaviour {
	
	private UILabel _label;
	public bool _loop;
	public float _speed = 12.0f;
	
	private string _currentString = string.Empty;
	private string _nextString = string.Empty;
	
	void Start () {
		_label = GetComponent<UILabel>();
		_nextString = _label.text;
		_label.text = _currentString;
		
		StartCoroutine("Animate");
		
		// A zero speed becomes 1 so that 1/_speed stays finite. The coroutine's first pass has
		// zero elapsed time and only yields, so it never uses the old value.
		if(_speed == 0.0f) {
			_speed = 1.0f;
		}
	}
	
	IEnumerator Animate() {
		
		float lastTime = Time.realtimeSinceStartup;
		float currentTime = lastTime;
		
		while(true) {
			
			if(currentTime - lastTime > 1.0f/_speed) {
				
				// Once every character is typed, the full text goes back into the pending string
				// and the label is cleared.
				if(string.IsNullOrEmpty(_nextString)) {
					_nextString = _currentString;
					_currentString = string.Empty;
				
					if(!_loop) {
						break;
					}
				}
				else {
					_currentString += _nextString[0];
					_nextString = _nextString.Remove(0, 1);
				}
			
				lastTime = currentTime;
				
				_label.text = _currentString;
				
			}
			
			yield return new WaitForEndOfFrame();
			currentTime = Time.realtimeSinceStartup;
		}
	}
}
