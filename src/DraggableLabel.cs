/*
 * Scrolls a UILabel vertically by moving its transform and recording the distance travelled in
 * label.dragOffset. The offset is clamped between 0 and a limit computed from the label's size.
 * Input comes from pointer drag, the Vertical axis, the mouse wheel and optional up and down
 * button colliders. Update moves the label only while the open book's current index matches the
 * page number read in Awake. Reinit returns the offset to zero; it runs on page change and when
 * DisplayStateUser calls it.
 */
using UnityEngine;
 
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UILabel))]
public class DraggableLabel : MonoBehaviour
{
	public float buttonDragSpeed = 0.5f;
	public bool  reinitOnPageChange = true;
 
	private UILabel _label;
	private Transform _transform;
	public Collider buttonDown;
	public Collider buttonUp;
	private float _velocityAsked;
	private float _lastUpdateTime;
	private bool _wheelScrolling;
	private int _page;

	bool _up;
	bool _down;
	 
	UILabel label
	{
		get 
		{
			if (_label == null)
				_label = GetComponent<UILabel>();
			return _label;
		}
	}
	 
	Transform mTransform
	{
		get
		{
			if (_transform == null)
				_transform = transform;
			return _transform;
		}
	}
 
//--- Unity event functions.
 
	void Awake()	
	{
		// The page number is read once here and decides on which page Update responds.
		_page = NGUITools.FindInParents<Page>(gameObject).numberPage;
	}

	void Start() 
    {
		if(buttonDown != null) 
		{
			UIEventListener listenerDownButton = UIEventListener.Get(buttonDown.gameObject);
			listenerDownButton.onPress += HandleListenerDownOnPress;
		}
		if(buttonUp != null) 
		{
			UIEventListener listenerUpButton = UIEventListener.Get(buttonUp.gameObject);
			listenerUpButton.onPress += HandleListenerUpOnPress;
		}

        // Seeding the timestamp makes the first Update's deltaTime the time since Start, not the
        // time since startup.
        _lastUpdateTime = Time.realtimeSinceStartup;

        if (reinitOnPageChange)
        {
            Book.OnPageChanged += HandleBookOnPageChange;
        }
    }

    void OnDestroy()
    {
        // Removing a handler that was never added leaves the event unchanged, so this is fine when
        // reinitOnPageChange was false.
        Book.OnPageChanged -= HandleBookOnPageChange;
    }

    void HandleBookOnPageChange()
    {
        Reinit();
    }

    public void Reinit()
    {
        MoveLabel(-label.dragOffset);
    }
 
    void Update() 
    {
		if(Book.openedBook == null || Book.openedBook.currentIndex != _page)
			return;

		float vertVal = Input.GetAxisRaw("Vertical");
		// There is a 0.1 dead zone and the sign is flipped: an axis value of 1 with speed 0.5
		// gives -0.5 units per second.
		if (Mathf.Abs(vertVal) > 0.1f)
		{
			_velocityAsked = -buttonDragSpeed * vertVal;
		}
		else 
		{
			// Without axis input, a held down button wins over a held up button. The velocity is
			// rebuilt from these flags every frame.
			_velocityAsked = _down ? buttonDragSpeed : _up ? -buttonDragSpeed : 0f;
		}

		// The wheel is read only when no axis or button input asked for movement.
		if(_velocityAsked == 0f)
		{
			float wheel = Input.GetAxis("Mouse ScrollWheel");
			if(wheel != 0)
			{
				_wheelScrolling = true;
	            // A wheel value of 0.1 gives -300 units per second for that frame.
	            _velocityAsked = wheel * -3000;
			}
			else if(_wheelScrolling == true)
			{
				// Velocity is already zero in this branch, so only the flag is cleared.
				_wheelScrolling = false;
				_velocityAsked = 0;
			}
		}

        // Real time is used, so scrolling keeps working while Time.timeScale is 0 during pause.
        float deltaTime = Time.realtimeSinceStartup - _lastUpdateTime;
        if (_velocityAsked != 0f)
		{
            MoveLabel(_velocityAsked * deltaTime);
		}

        _lastUpdateTime = Time.realtimeSinceStartup;
	}
 
	void HandleListenerDownOnPress (GameObject go, bool state)
	{
		_down = state;
		if(state == true) 
		{
			// Update overwrites this value from _down on its next run, so the flag is what lasts.
			_velocityAsked = buttonDragSpeed;
		}
		else
		{
			_velocityAsked = 0f;
		}
	}

	void HandleListenerUpOnPress (GameObject go, bool state)
	{
		_up = state;
        if (state == true)
        {
			_velocityAsked = -buttonDragSpeed;
        }
        else
        {
			_velocityAsked = 0f;
        }
	}
 
	void OnDrag (Vector2 delta)
	{
		// A drag's y delta is applied directly and goes through the same clamp.
		MoveLabel(delta.y);
	}
 
    public void MoveLabel(float dy)
	{
        // For example, relativeSize.y 10, labelHeight 4 and scale y 20 give (10 - 4 + 1.5) * 20 =
        // 150.
        float threshold = (label.relativeSize.y - label.labelHeight + 1.5f) * mTransform.localScale.y;

        // With offset 140, dy 30 and threshold 150, dy becomes 10 and the offset ends at 150. With
        // offset 5 and dy -8, dy becomes -5 and the offset ends at 0.
        if (label.dragOffset + dy < 0f)
            dy = -label.dragOffset;
        else if (label.dragOffset + dy > threshold)
            dy = threshold - label.dragOffset;

        mTransform.localPosition = mTransform.localPosition + Vector3.up * dy;
        // Position and offset change by the same dy, so the offset always equals the distance
        // moved from the start.
        label.dragOffset += dy;
	}
}
