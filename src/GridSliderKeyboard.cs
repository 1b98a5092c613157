/*
 * Gives keyboard navigation over sliders: up and down move the highlight through OnHover and
 * OnItemHover, and left and right nudge the current slider's value.
 */
using UnityEngine;

public class GridSliderKeyboard : MonoBehaviour {
	public UISlider[] _itemsList;
	
	public float _hoverAlpha;
	public float _notHoverAlpha;
	
	private int _currentIndex;

	// Use this for initialization
	void Awake () 
	{
		foreach(UISlider item in _itemsList)
		{
			UIEventListener uiEvent = item.GetComponent<UIEventListener>();
			if(uiEvent != null)
			{
				uiEvent.onHover += OnItemHover;
			}
		}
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
		
		// Each press changes the value by 0.1, so ten presses cross a range from 0 to 1. There is
		// no Validate handling, so nothing is clicked from here.
		if(MenuInputManager.Instance._leftButtonDown)
		{
			_itemsList[_currentIndex].sliderValue -= 0.1f;
		}
		if(MenuInputManager.Instance._rightButtonDown)
		{
			_itemsList[_currentIndex].sliderValue += 0.1f;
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
					// Zero-alpha widgets stay hidden rather than being faded in.
					if(w.alpha != 0)
					{
						w.alpha = alpha;
					}
				}
			}
		}
	}
}
