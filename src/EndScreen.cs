/*
 * Drives an end-screen menu by keyboard as well as by pointer. Awake hooks each item's
 * UIEventListener hover, and OnItemOver stores the hovered item's index in _currentIndex, which is
 * -1 until something is hovered. In the InGame state, the direction inputs send OnHover(true) to a
 * target item, and the item's listener reports that back through OnItemOver, which updates the
 * index. Validate sends OnClick to the current item.
 */
using UnityEngine;

public class EndScreen : MonoBehaviour
{
	public GameObject[] _menuList;
	public int _currentIndex = -1;

	void Awake()
	{
		foreach(GameObject item in _menuList)
		{
			UIEventListener evtListener = item.GetComponent<UIEventListener>();
			if(evtListener != null)
                evtListener.onHover += OnItemOver;
		}
	}
	
	void Update()
	{
		if(GameStateManager.Instance.CurrentState == GameState.InGame)
		{
			// From -1, down goes to item 0. With three items at index 1, down goes to item 2 and
			// up goes to item 0.
			if(InputManager.Instance._downButtonDown && _currentIndex < _menuList.Length-1)
			{
				_menuList[_currentIndex+1].SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			}

			if(InputManager.Instance._upButtonDown && _currentIndex > 0)
			{
				_menuList[_currentIndex-1].SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			}

            // Left acts only from the last item and jumps to the first. Right jumps to the last
            // item from any other index, including -1.
            if (InputManager.Instance._leftButtonDown && _currentIndex == _menuList.Length - 1)
			{
                _menuList[0].SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			}

            if (InputManager.Instance._rightButtonDown && _currentIndex < _menuList.Length - 1)
			{
                _menuList[_menuList.Length - 1].SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			}

			// Validate does nothing until an item has been hovered at least once.
			if(_currentIndex != -1 && Input.GetButtonDown("Validate"))
			{
				_menuList[_currentIndex].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void OnItemOver(GameObject sender, bool state)
	{
		if(state == true)
		{
			// Keyboard moves produce no hover-out, so the previous item is told here that it is no
			// longer hovered.
			if(_currentIndex != -1 && _menuList[_currentIndex] != sender)
			{
				_menuList[_currentIndex].SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
			}

			// A sender that is not in _menuList leaves the index unchanged.
			for(int i = 0; i < _menuList.Length; i++)
			{
				if(_menuList[i] == sender)
				{
					_currentIndex = i;
					break;
				}
			}
		}
	}
}
