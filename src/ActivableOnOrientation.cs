/*
 * Shows its object only while the menu orientation matches activeOnOrientation, and can turn it
 * 180 degrees in LandscapeLeft. The subscription lasts from Awake until destroy, so hidden objects
 * still receive changes.
 */
using UnityEngine;

public class ActivableOnOrientation : MonoBehaviour
{
	public MenuInputManager.Orientation activeOnOrientation;
	public bool rotateWithDevice;

	void Awake()
	{
		MenuInputManager.OnOrientationChanged += HandleMenuInputManagerOnOrientationChanged;
	}

	void OnDestroy()
	{
		MenuInputManager.OnOrientationChanged -= HandleMenuInputManagerOnOrientationChanged;
	}

	void HandleMenuInputManagerOnOrientationChanged (MenuInputManager.Orientation orientation)
	{
		this.gameObject.SetActive(activeOnOrientation == orientation);

		if (rotateWithDevice)
			transform.localRotation = Quaternion.Euler(Vector3.forward * (Screen.orientation == ScreenOrientation.LandscapeLeft ? 180.0f : 0.0f));
	}

	// Use this for initialization
	void Start () 
	{
		// Until a change arrives, landscape is assumed.
		gameObject.SetActive(activeOnOrientation == MenuInputManager.Orientation.Landscape);
	}
}
