/*
 * Drags a label automatically while the valley book is open on this label's page, starting 1.2
 * real seconds after any page change.
 */
using UnityEngine;

[RequireComponent(typeof(DraggableLabel))]
public class AutoDragLabel : MonoBehaviour {

	public int page;
	
	private DraggableLabel _draggableLabel;
	private float _dragAtTime;
	private Book _bookValley;
	private float _lastTime;
	void Awake()
	{
		// The book may register after this label wakes, so it is taken once the books are loaded.
		Book.GetBookForChapter("VALLEY", book => _bookValley = book);
		_draggableLabel = GetComponent<DraggableLabel>();
		Book.OnPageChange += HandleBookOnPageChange;
		_lastTime = Time.realtimeSinceStartup;
	}

	void OnDestroy()
	{
		Book.OnPageChange -= HandleBookOnPageChange;
	}

	void HandleBookOnPageChange (int page, int previousPage)
	{
		if(page == this.page)
		{
			// Reaching this label's page resets the label before the delayed drag resumes.
			_draggableLabel.Reinit();
		}
		_dragAtTime = Time.realtimeSinceStartup + 1.2f;
	}

	void Update()
	{
		float currentTime = Time.realtimeSinceStartup;
		// Real time keeps the drag moving when the time scale is zero; at 60 fps each frame moves
		// the label by about 0.13.
		float deltaTime = currentTime - _lastTime;

		if(Book.openedBook == _bookValley && Book.openedBook.currentIndex == page && currentTime >= _dragAtTime)
			_draggableLabel.MoveLabel(8*deltaTime);

		_lastTime = currentTime;
	}
}
