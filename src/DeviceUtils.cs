using UnityEngine;

public class DeviceUtils
{
	/// <summary>
	/// True on a retina iOS device (long screen side of 960 pixels or more); false on desktops.
	/// </summary>
	public static bool isRetina
	{
		get
		{
			return Application.platform == RuntimePlatform.IPhonePlayer && Mathf.Max(Screen.width, Screen.height) >= 960;
		}
	}
}
