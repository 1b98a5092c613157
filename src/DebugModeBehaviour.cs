/*
 * Shows the object only while DebugMode.state equals activeWhenDebug. It subscribes in Awake, so
 * hidden objects still receive changes.
 */
using UnityEngine;

public class DebugModeBehaviour : MonoBehaviour {
	
	public DebugMode.State activeWhenDebug;
	
	private void Awake()
	{
		// Init events
		DebugMode.OnDebugStateChanged += HandleOnDebugStateChanged;
	}
	
	/// <summary>
	/// Start sets visibility as if debug mode were off, whatever the state is at that time: objects
	/// for On are hidden and objects for Off are shown.
	/// </summary>
	private void Start () 
	{
		if (activeWhenDebug == DebugMode.State.On)
		{
			gameObject.SetActive(false);
		}
		else if (activeWhenDebug == DebugMode.State.Off)
		{
			gameObject.SetActive(true);
		}
	}
	
	private void OnDestroy()
	{
		DebugMode.OnDebugStateChanged -= HandleOnDebugStateChanged;
	}
	
	private void HandleOnDebugStateChanged (DebugMode.State newState)
	{
		gameObject.SetActive(newState == activeWhenDebug);
	}
}
