/*
 * Adds directional-input navigation to a menu of NGUI items in a book. Mouse hover, through each
 * item's UIEventListener, records the highlighted item in _mainIndex. In Update, input sends
 * OnHover to a neighbouring item, which feeds back through the same listener into OnItemOver to
 * move the index. Input is read only while this book is open on page index 1 and no confirmation
 * popup is showing.
 */
using UnityEngine;

public class ValleyBookGUI : MonoBehaviour
{
    public GameObject[] _mainMenuList;
    
    private int		_mainIndex;
    private Book    _book;
    
    private void Awake()
    {
        _book = NGUITools.FindInParents<Book>(gameObject);
        
        foreach(GameObject go in _mainMenuList)
        {
            UIEventListener listener = go.GetComponent<UIEventListener>();
            
            if (listener != null)
                listener.onHover += this.OnItemOver;
        }
    }

    void Update()
    {
        if(ConfirmationPopup.instance.gameObject.activeInHierarchy)
            return;
            
        if(_book == Book.openedBook && _book.currentIndex == 1)
        {
            if(MenuInputManager.Instance._downButtonDown && _mainIndex < _mainMenuList.Length - 1)
                _mainMenuList[_mainIndex + 1].SendMessage ("OnHover", true, SendMessageOptions.DontRequireReceiver);
            if(MenuInputManager.Instance._upButtonDown && _mainIndex > 0)
                _mainMenuList[_mainIndex - 1].SendMessage ("OnHover", true, SendMessageOptions.DontRequireReceiver);

            // Left jumps to the first item only from the last item, while right jumps to the last
            // item from any other.
            if(MenuInputManager.Instance._leftButtonDown && _mainIndex == _mainMenuList.Length - 1)
                _mainMenuList[0].SendMessage ("OnHover", true, SendMessageOptions.DontRequireReceiver);
            if(MenuInputManager.Instance._rightButtonDown && _mainIndex < _mainMenuList.Length - 1)
                _mainMenuList[_mainMenuList.Length - 1].SendMessage ("OnHover", true, SendMessageOptions.DontRequireReceiver);
        
            if(_mainIndex != -1 && Input.GetButtonDown("Validate"))
                _mainMenuList[_mainIndex].SendMessage ("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
    
    void OnItemOver(GameObject sender, bool state)
    {
        if(state)
        {
            // Clears the previous item's hover before recording the new one, so only one item
            // looks highlighted.
            if(_mainIndex != -1 && _mainMenuList[_mainIndex] != sender)
                _mainMenuList[_mainIndex].SendMessage ("OnHover", false, SendMessageOptions.DontRequireReceiver);
                
            // Senders not in the list leave _mainIndex unchanged.
            for(int i = 0; i < _mainMenuList.Length; i++)
            {
                if(_mainMenuList[i] == sender)
                {
                    _mainIndex = i;
                    break;
                }
            }
        }
    }
}
