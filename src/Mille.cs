/*
 * Keeps a label hidden until a keypad sequence is entered, then shows it. Display tweens a value
 * from 1 to 0 over 2 seconds of real time, sending each step to UpdateAlpha, and hides the label
 * again when the tween completes.
 */
using UnityEngine;


public class Mille : MonoBehaviour 
{

	private UILabel _uiLabel;
	private int _count;

	void Awake ()
	{
		_uiLabel = GetComponent<UILabel>();
	}

	void Start()
	{
		_uiLabel.enabled = false;
	}

	public void Display()
	{
		_count = 0;
		_uiLabel.enabled = true;
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 2f, "onupdate", "UpdateAlpha", "oncomplete", "OnDisplayComplete", "ignoretimescale", true));
	}

	private void Update () 
	{
		// Keypad1 brings the count from 0 to 1, then three Keypad0 presses bring it to 2, 3 and 4;
		// at 4 Display runs and resets the count to 0.
		if (Input.GetKeyDown(KeyCode.Keypad1) && _count == 0
		    || Input.GetKeyDown(KeyCode.Keypad0) && _count > 0)
		{
			_count ++;
			if(_count > 3)
			{
				Display();
			}
		}
	}
	
	private void OnDisplayComplete()
	{
		_uiLabel.enabled = false;
	}


}
