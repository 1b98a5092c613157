/*
 * Ties a UI element to one state index of a shared DisplayStateGroup. Hovering or clicking it sets
 * the group's state to setToState, and the group's events then drive hover visuals and widget
 * alpha on every setter. When the state changes, each setter sends OnHover to its own object, true
 * only for the setter that matches the new state, so one item looks hovered at a time. On select,
 * the chosen item's widgets get alphaChecked and the others get alphaUnchecked. Unselect sets
 * alphaChecked on all of them.
 */
using UnityEngine;

public class DisplayStateSetter : MonoBehaviour {

	public DisplayStateGroup displayStateGroup;
	public int setToState;

	private UIWidget[] _widgets;

	private void Awake()
	{
		// The true argument also collects widgets on inactive children, so they get the alpha
		// changes as well.
		_widgets = GetComponentsInChildren<UIWidget>(true);

		//if there's no UIWidget in this prefab, don't care about state...
		if(_widgets != null && _widgets.Length > 0)
		{
			displayStateGroup.OnStateChanged += HandleDisplayStateGroupOnStateChanged;
		}
		displayStateGroup.SelectState += OnSelect;
		displayStateGroup.UnselectState += OnUnselect;
	}

	private void OnDestroy()
	{
		if(_widgets != null && _widgets.Length > 0)
		{
			displayStateGroup.OnStateChanged -= HandleDisplayStateGroupOnStateChanged;
		}
	}

	private void OnHover(bool state)
	{
		if(state == true)
			displayStateGroup.state = setToState;
	}

	void HandleDisplayStateGroupOnStateChanged (int newState)
	{
		// SendMessage reaches every component on this object that has an OnHover method, this one
		// included. DontRequireReceiver keeps it silent when there is none.
		SendMessage("OnHover", (newState == setToState), SendMessageOptions.DontRequireReceiver);
	}

	private void OnSelect()
	{
		// An empty _widgets array makes both loops do nothing.
		if(displayStateGroup.state == setToState)
		{
			foreach(UIWidget widget in _widgets)
			{
				widget.alpha = displayStateGroup.alphaChecked;
			}
		}
		else
		{
			foreach(UIWidget widget in _widgets)
			{
				widget.alpha = displayStateGroup.alphaUnchecked;
			}
		}
	}

	private void OnUnselect()
	{
		foreach(UIWidget widget in _widgets)
		{
			widget.alpha = displayStateGroup.alphaChecked;
		}
	}

	private void OnClick()
	{
		// The state is set before Select so that every listener's OnSelect compares against the
		// new index.
		displayStateGroup.state = setToState;
		displayStateGroup.Select();
	}
}
