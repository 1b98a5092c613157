/*
 * Fills a menu of pre-made items with the screen's supported resolutions and drives it with hover,
 * up/down and validate input. Start trims surplus items, gives each kept item a Resolution,
 * listens for hover and highlights the first item. _currentIndex changes only in OnItemHover.
 * Update moves it indirectly by sending OnHover to a neighbouring item and sends OnClick to the
 * current one on Validate.
 */
using UnityEngine;

public class ResolutionManager : MonoBehaviour
{
    public GameObject[] _items;

    public float _notHoverAlpha = 0.55f;
    public float _hoverAlpha = 1.0f;

    private int _currentIndex = 0;
    private UIGrid _grid;

    void Start()
    {
        _grid = GetComponent<UIGrid>();

        Resolution[] resolutions = Screen.resolutions;

        // On détruit les items en trop (pour les résolutions basses :ne garder que celles disponibles)
        for (int i = 0; i < _items.Length - resolutions.Length; i++)
        {
            // Removes items from the end: with 8 items and 5 resolutions it destroys items 7, 6
            // and 5. Their array slots remain and compare equal to null, hence the null check
            // below.
            DestroyImmediate(_items[_items.Length - 1 - i]);
        }

        // On affecte les résolutions aux items qui en ont besoin
        for (int i = 0; i < resolutions.Length && i < _items.Length; i++)
        {
            // Assumes each kept item has a UIResolution among its children.
            UIResolution res = _items[i].GetComponentInChildren<UIResolution>();
            res.resolution = resolutions[i];
        }

        // On assigne les events
        foreach (GameObject go in _items)
        {
            if (go != null)
            {
                UIEventListener listener = go.GetComponent<UIEventListener>();
                if (listener != null)
                {
                    listener.onHover += new UIEventListener.BoolDelegate(OnItemHover);
                }
            }
        }

        // Activer le premier item
        _items[0].SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
    }

    void Update()
    {
        if (MenuInputManager.Instance._upButtonDown)
        {
            if (_currentIndex > 0)
            {
                // This does not set _currentIndex itself; the item's UIEventListener calls
                // OnItemHover, which does.
                _items[_currentIndex - 1].SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (MenuInputManager.Instance._downButtonDown)
        {
            // Bounded by both counts so it never steps onto a destroyed or unassigned item.
            if (_currentIndex < Screen.resolutions.Length - 1 && _currentIndex < _items.Length - 1)
            {
                _items[_currentIndex + 1].SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (Input.GetButtonDown("Validate"))
        {
            _items[_currentIndex].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnItemHover(GameObject sender, bool state)
    {
        if (state)
        {
            for (int i = 0; i < Screen.resolutions.Length && i < _items.Length; i++)
            {
                Transform item = _items[i].transform;
                float alpha = _notHoverAlpha;
                if (item.gameObject == sender)
                {
                    alpha = _hoverAlpha;
                    _currentIndex = i;
                }

                foreach (UIWidget widget in item.transform.GetComponentsInChildren<UIWidget>(false))
                {
                    // Widgets at alpha 0 are left alone so hidden parts of an item stay hidden.
                    if (widget.alpha != 0)
                    {
                        widget.alpha = alpha;
                    }
                }
            }
        }
    }
}
