/*
 * While this widget is pressed, the FingerGestures object is switched off so gestures don't fire;
 * releasing switches it back on.
 */
using UnityEngine;

public class DisableGestures : MonoBehaviour {
	void OnPress(bool isDown)
    {
		FingerGestures.Instance.gameObject.SetActive(!isDown);
    }
}
