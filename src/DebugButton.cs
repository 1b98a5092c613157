/*
 * On click, sets the static debug state to toState.
 */
using UnityEngine;

public class DebugButton : MonoBehaviour
{
	public DebugMode.State toState;
	void OnClick()
	{
		DebugMode.state = toState;
	}
}
