/*
 * Turns the OnClick message on its object into a C# event. The null check skips the call when
 * there are no subscribers.
 */
using UnityEngine;

public class EventRaiserButton : MonoBehaviour {

	public delegate void OnClickHandler();

	public event OnClickHandler OnClickEvent;

	private void OnClick()
	{
		if(OnClickEvent != null)
			OnClickEvent.Invoke();
	}
}
