/*
 * Rebuilds the list every frame: it clears it, adds a header, then adds each Debugger log line
 * with the oldest first.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (UITextList))]
public class LogsView : MonoBehaviour {

	UITextList _list;
	
	// Use this for initialization
	void Start () {
		_list = GetComponent<UITextList>();
	}
	
	// Update is called once per frame
	void Update () {		
		_list.Clear();
		_list.Add("Debug Logs : \n--------------------------------------------------------------------------------------------------------------\n");
		List<string> logs = Debugger.Logs;
		for (int i = 0; i < logs.Count; i++)
		{
			_list.Add(logs[i]);
		}
	}
}
