/*
 * Toggles fullscreen on click and raises the static ResolutionChanged event whenever the screen
 * mode or size changes. Start stores the resolution at launch. That resolution is both the
 * windowed size to return to and the floor when choosing the fullscreen size.
 */
using UnityEngine;

public class FullScreenScript : MonoBehaviour {

	Resolution startResolution;

    public static event System.Action ResolutionChanged;

	bool _lastFullScreen;
	int _lastWidth, _lastHeight;

	void Start () {
		startResolution = Screen.currentResolution;
		_lastFullScreen = Screen.fullScreen;
		_lastWidth = Screen.width;
		_lastHeight = Screen.height;
	}

	void OnClick()
	{
		GoFullScreen();
	}

	void Update()
	{
        // Fires once when the mode or the size changes from any source, not only from this button.
        if ((_lastFullScreen != Screen.fullScreen || _lastWidth != Screen.width || _lastHeight != Screen.height) && ResolutionChanged != null)
            ResolutionChanged();

		// The last-seen values are refreshed every frame, so each change raises the event once.
		_lastFullScreen = Screen.fullScreen;
		_lastWidth = Screen.width;
		_lastHeight = Screen.height;
	}

	public void GoFullScreen()
	{
		if(Screen.fullScreen == false)
		{
			Resolution bestResolution = BestResolution();
			Screen.SetResolution(bestResolution.width,bestResolution.height,true);
		}
		else
		{
			Screen.SetResolution(startResolution.width,startResolution.height,false);
		}
	}

	Resolution BestResolution()
	{
		Resolution bestResolution = startResolution;
		foreach(Resolution resolution in Screen.resolutions)
		{
			// A mode replaces the best only if it is larger in both dimensions, so the result
			// depends on list order. From 1280x720 with 1920x1080 then 1600x1200, the result is
			// 1920x1080.
			if(resolution.width > bestResolution.width && resolution.height > bestResolution.height)
				bestResolution = resolution;
		}
		return bestResolution;
	}
}
