using UnityEngine;

/**
 * DebugMode
 * Class to manage debug mode, need to be used by one DebugModeBehaviour
 */

public class DebugMode
{
	public enum State
	{
		On,
		Off
	}
	
	public delegate void OnDebugStateChangedHandler (State newState);
	public static OnDebugStateChangedHandler OnDebugStateChanged;
	
	static State _state = State.Off;
	public static State state
	{
		get{
			return _state;
		}
		set{
			// Setting the same state again raises no event.
			if (value != _state)
			{
				_state = value;
				if (OnDebugStateChanged != null)
				{
					OnDebugStateChanged(value);
				}
			}
		}
	}
	
	public static void Switch()
	{
		if (_state == State.Off)
		{
			state = State.On;
		}
		else
		{
			state = State.Off;
		}
	}
}
