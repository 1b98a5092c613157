/*
 * Shows its GameObject only while the DisplayStateGroup is selected at displayOnState. On every
 * select or unselect it scrolls each child DraggableLabel back to the top. Awake subscribes first,
 * then hides the object, then declares its index to the group.
 */
using UnityEngine;

public class DisplayStateUser : MonoBehaviour {

	public DisplayStateGroup displayStateGroup;
	public int displayOnState;
	private DraggableLabel[] _labels;

	private void Awake()
	{
		_labels = GetComponentsInChildren<DraggableLabel>();

		displayStateGroup.OnStateChanged += HandleDisplayStateGroupOnStateChanged;
		displayStateGroup.SelectState += OnSelectState;
		displayStateGroup.UnselectState += OnUnselectState;

		// The handlers are subscribed to C# events, so they still run after the object is
		// deactivated here and can reactivate it.
		gameObject.SetActive(false);

		displayStateGroup.DeclareIndex(displayOnState);
	}

	private void OnDestroy()
	{
		displayStateGroup.OnStateChanged -= HandleDisplayStateGroupOnStateChanged;
		displayStateGroup.SelectState -= OnSelectState;
		displayStateGroup.UnselectState -= OnUnselectState;
	}

	void HandleDisplayStateGroupOnStateChanged (int newState)
	{
	}

	void OnUnselectState ()
	{
		gameObject.SetActive(false);
		foreach(DraggableLabel label in _labels)
		{
			// Reinit moves the label by minus its drag offset, which returns the offset to zero.
			label.Reinit();
		}
	}

	void OnSelectState ()
	{
		// For example, with displayOnState 2 the object shows only when the group's state is 2.
		gameObject.SetActive(displayOnState == displayStateGroup.state);
		foreach(DraggableLabel label in _labels)
		{
			label.Reinit();
		}
	}
}
