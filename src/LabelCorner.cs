/*
 * On every enable, waits until the end of the frame and moves this object to the top of _label.
 * With a Bottom pivot, the label's size moves it up by the height and left by half the width, onto
 * the top-left corner. Otherwise it moves straight up from the pivot.
 */
using UnityEngine;
using System.Collections;

public class LabelCorner : MonoBehaviour {
	
	public UILabel _label;
	
	void OnEnable () {
		StartCoroutine(PositionLabel());
	}
	
	IEnumerator PositionLabel()
	{
		yield return new WaitForEndOfFrame();
		
		if(_label.pivot == UIWidget.Pivot.Bottom)
		{
			transform.position = _label.transform.position + _label.transform.localToWorldMatrix.MultiplyVector(_label.relativeSize.y*Vector3.up - _label.relativeSize.x*0.5f*Vector3.right);
		}
		else
		{
            transform.position = _label.transform.position + _label.transform.localToWorldMatrix.MultiplyVector(_label.relativeSize.y*Vector3.up);
        }
        _label.MarkAsChanged();
    }
}
