/*
 * Runs a menu group whose integer state is moved with up/down inside the range of declared
 * indexes. Validate selects and Back unselects, and events tell listeners about each change. A
 * page change or a book close resets the state to 0 and unselects. Input is ignored while the
 * confirmation popup is open or the child group is selected.
 */
using UnityEngine;

public class DisplayStateGroup : MonoBehaviour {
	
	public delegate void OnStateChangedHandler(int newState);
	public event OnStateChangedHandler OnStateChanged;
	public event System.Action SelectState;
	public event System.Action UnselectState;
	public bool loopSelection;
	
	int _state;
	bool _isSelected = false;
	
	public bool hideWhenSelected;
	public DisplayStateGroup childGroup;
	public float alphaChecked = 1;
	public float alphaUnchecked = 0.7f;
	
	/// <summary>
	/// The bounds start inverted, so the first DeclareIndex call sets both. Each item registers its
	/// own index to widen the range.
	/// </summary>
	int minIndex = int.MaxValue;
	int maxIndex = int.MinValue;
	public bool _canLockBook = true;
	
	public int state {
		get {
			return _state;
		}
		set {
			// Listeners are told only on a real change, so setting the same state again raises
			// nothing.
			if (value != state)
			{
				_state = value;
				if (OnStateChanged != null)
				{
					OnStateChanged(_state);
				}
			}
		}
	}
	
	public void DeclareIndex(int index)
	{
		minIndex = Mathf.Min(minIndex, index);
		maxIndex = Mathf.Max(maxIndex, index);
	}

	void Start () {
		Book.OnPageChanged += HandleBookOnPageChanged;
		Book.OnBookClosed += HandleBookOnBookClosed;
		state = 0;
	}

	void HandleBookOnBookClosed (Book book)
	{
		state = 0;
		Unselect();
	}
	
	private void OnDestroy()
	{
		Book.OnPageChanged -= HandleBookOnPageChanged;
		Book.OnBookClosed -= HandleBookOnBookClosed;
	}
	
	void HandleBookOnPageChanged ()
	{
		state = 0;
		Unselect();
	}

	void Update () {
		if (ConfirmationPopup.instance.gameObject.activeInHierarchy)
		{
			return;
		}
		if (childGroup != null && childGroup._isSelected)
		{
			return;
		}
		if (_isSelected)
		{
			//Check if back button pressed
			if (Input.GetButtonDown("Back"))
			{
				Unselect();
			}
		}
		else
		{
			//check up/down inputs
			int nextState = state;
			// If up and down are both pressed in the same frame, down wins.
			if (MenuInputManager.Instance._upButtonDown)
			{
				nextState = state - 1;
			}
			if (MenuInputManager.Instance._downButtonDown)
			{
				nextState = state + 1;
			}
			if (nextState != state)
			{
				// With indexes 0 to 3 and state 3, pressing down gives 4. With loopSelection that
				// becomes 0; without it, it clamps back to 3, which equals the state, so no event
				// fires.
				if (nextState > maxIndex)
				{
					if (loopSelection)
					{
						nextState = minIndex;
					}
					else
					{
						nextState = maxIndex;
					}
				}
				else if (nextState < minIndex)
				{
					if (loopSelection)
					{
						nextState = maxIndex;
					}
					else
					{
						nextState = minIndex;
					}
				}
				state = nextState;
			}
			if (Input.GetButtonDown("Validate"))
			{
				Select();
			}
		}
	}
	
	public void Select()
	{
		// Reselecting an already selected group raises UnselectState before SelectState and
		// unselects the child group first.
		if (_isSelected)
		{
			if (UnselectState != null)
			{
				UnselectState();
			}
			if (childGroup != null)
			{
				childGroup.Unselect();
			}
		}
		if (SelectState != null)
		{
			SelectState();
		}
		_isSelected = true;
		if (_canLockBook)
		{
			// While any group with _canLockBook is selected, book page navigation is locked.
			// Unselect releases the lock.
			KeyboardManager._lockBookNavigation = true;
		}
		if (hideWhenSelected)
		{
			foreach(Transform c in transform)
			{
				c.gameObject.SetActive(false);
			}
		}
	}
	
	public void Unselect()
	{
		// UnselectState fires only if the group was selected, so a page-change reset on an idle
		// group raises nothing.
		if (_isSelected && UnselectState != null)
		{
			UnselectState();
		}
		_isSelected = false;
		if (_canLockBook)
		{
			KeyboardManager._lockBookNavigation = false;
		}
		if (hideWhenSelected)
		{
			foreach(Transform c in transform)
			{
				c.gameObject.SetActive(true);
			}
		}
	}
}
