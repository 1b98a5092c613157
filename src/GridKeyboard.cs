/*
 * Lets the up and down inputs and the Validate button drive a list of hoverable items. Moving
 * sends OnHover to the neighbouring item, and that item's UIEventListener calls OnItemHover.
 * OnItemHover records the new _currentIndex and dims every other item, so the index changes only
 * through this hover path.
 */
using UnityEngine;

public class GridKeyboard : MonoBehaviour {
	public GameObject[] _itemsList;
	
	public float _hoverAlpha;
	public float _notHoverAlpha;
	
	private int _currentIndex;

	// Use this for initialization
	void Awake () 
	{
		foreach(GameObject item in _itemsList)
		{
			UIEventListener uiEvent = item.GetComponent<UIEventListener>();
			if(uiEvent != null)
			{
				uiEvent.onHover += OnItemHover;
			}
		}
		// Highlights the first item at startup, so the list must not be empty.
		_itemsList[0].SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(MenuInputManager.Instance._upButtonDown && _currentIndex > 0)
		{
			_itemsList[_currentIndex - 1].SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		}
		if(MenuInputManager.Instance._downButtonDown && _currentIndex < _itemsList.Length - 1)
		{
			_itemsList[_currentIndex + 1].SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		}
		
		if(Input.GetButtonDown("Validate"))
		{
			_itemsList[_currentIndex].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnItemHover(GameObject sender, bool state)
	{
		if(state)
		{
			for(int i = 0; i < _itemsList.Length; ++i)
			{
				Transform item = _itemsList[i].transform;
				
				float alpha = _notHoverAlpha;
				if(item.gameObject == sender)
				{
					alpha = _hoverAlpha;
					_currentIndex = i;
				}
				
				foreach(UIWidget w in item.transform.GetComponentsInChildren<UIWidget>(false))
				{
					// Widgets at alpha 0 stay hidden instead of being faded in.
					if(w.alpha != 0)
					{
						w.alpha = alpha;
					}
				}
			}
		}
	}
}
