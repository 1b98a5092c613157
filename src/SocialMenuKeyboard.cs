using UnityEngine;

/// <summary>
/// The social menu's place on the shelf of books. Tells when it comes to the centre of the shelf
/// and when it leaves it: the keyboard then scrolls the shelf from it and the interface hides.
/// </summary>
public class SocialMenuKeyboard : MonoBehaviour
{
	public static event System.Action<bool> OnCenter;

	public UIDraggablePanel panel;
	public float distFromCenter = 15.0f;

	private MyDraggablePanel _draggablePanel;
	private Transform _transform;
	private Transform _panelTransform;
	private bool _isOnCenter = false;

	void Awake()
	{
		_transform = transform;
		_panelTransform = panel.transform;
		_draggablePanel = panel.GetComponent<MyDraggablePanel>();
	}

	void Update()
	{
		// Same rule as BookSetting.IsOnCenter: the shelf is still and this lies within
		// distFromCenter of its centre.
		SetOnCenter(!_draggablePanel.isMoving && Mathf.Abs(_transform.localPosition.x + _panelTransform.localPosition.x) < distFromCenter);
	}

	void OnDisable()
	{
		SetOnCenter(false);
	}

	void SetOnCenter(bool center)
	{
		// Raised on change only.
		if (center != _isOnCenter)
		{
			_isOnCenter = center;
			if (OnCenter != null)
			{
				OnCenter(center);
			}
		}
	}
}
