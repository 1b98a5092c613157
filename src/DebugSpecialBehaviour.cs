/*
 * While enabled, each tap and each release of the N key loads the next level.
 */
using UnityEngine;

public class DebugSpecialBehaviour : MonoBehaviour {
	
	/// <summary>
	/// The tap subscription lives only between enable and disable, so a disabled object ignores
	/// taps.
	/// </summary>
	void OnEnable()
	{
		FingerGestures.OnTap += HandleFingerGesturesOnTap;
	}
	
	void OnDisable()
	{
		FingerGestures.OnTap -= HandleFingerGesturesOnTap;
	}
	
	void HandleFingerGesturesOnTap (Vector2 fingerPos)
	{
		LevelsManager.Instance.LoadNextLevel();
	}
	
	void Update () {
		
		if (Input.GetKeyUp(KeyCode.N))
		{
			LevelsManager.Instance.LoadNextLevel();
		}
	}
}
