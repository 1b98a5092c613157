/*
 * Raises a static event with this button's configured Type on each click, so a single subscriber
 * hears clicks from every such button.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ButtonSounded : MonoBehaviour
{
	public enum Type
	{
		None, Select, Validate
	}
	public Type type;

	void OnClick()
	{
        if (OnButtonClicked != null)
        {
            OnButtonClicked(type);
        }
	}

	public delegate void OnButtonClickedHandler(Type type);
	public static event OnButtonClickedHandler OnButtonClicked;
}
