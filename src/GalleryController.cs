/*
 * Pages a MyUIGrid with left and right buttons. Each click tweens the grid's local x to
 * _originalPosition - cellWidth * _index over half a second, ignoring time scale. UpdateButtons
 * hides left at index 0 and right at nbObjects - 1, so _index stays between those bounds.
 */
using UnityEngine;

public class GalleryController : MonoBehaviour {

	public Collider buttonLeft;
	public Collider buttonRight;
	public MyUIGrid gallery;
	public int nbObjects;
	private int _index;

	private float _originalPosition;
	
	void Awake()
	{
		UIEventListener bLeftListener = UIEventListener.Get(buttonLeft.gameObject);
		bLeftListener.onClick += HandleClickLeft;

		UIEventListener bRightListener = UIEventListener.Get(buttonRight.gameObject);
		bRightListener.onClick += HandleClickRight;

		UpdateButtons();

		// For example, with an original x of 0 and cellWidth 200, index 2 puts the grid at x -400.
		_originalPosition = gallery.transform.localPosition.x;
	}

	void HandleClickLeft (GameObject go)
	{
		_index--;
		UpdateButtons();
		iTween.MoveTo(gallery.gameObject, iTween.Hash("time", 0.5f, "x", _originalPosition - gallery.cellWidth * _index, "islocal", true, "ignoretimescale", true));
	}

	void HandleClickRight (GameObject go)
	{
		_index++;
		UpdateButtons();
		iTween.MoveTo(gallery.gameObject, iTween.Hash("time", 0.5f, "x", _originalPosition - gallery.cellWidth * _index, "islocal", true, "ignoretimescale", true));
	}

	void UpdateButtons()
	{
		buttonLeft.gameObject.SetActive(_index > 0);
		buttonRight.gameObject.SetActive(_index < nbObjects-1);
	}
}
