using UnityEngine;

/// <summary>
/// Receives the tween messages UpdateAlpha and UpdateColor and applies them to the widgets of its
/// object and of its children. The colour changes the tint only, so an alpha fade and a colour
/// fade can run together.
/// </summary>
public class UIWidgetAlphaTweenable : MonoBehaviour
{
	public void UpdateAlpha(float alpha)
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
		{
			widget.alpha = alpha;
		}
	}

	public void UpdateColor(Color color)
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
		{
			color.a = widget.color.a;
			widget.color = color;
		}
	}
}
