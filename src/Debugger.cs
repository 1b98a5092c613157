using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A static store of recent log lines and named watched values, read each frame by the logs and
/// inspector views.
/// </summary>
public static class Debugger {
	

	
	public enum LogLevel
	{
		Log,
		Warning,
		Error
	}
	
	static LogLevel _debugLevel = LogLevel.Log;
	/// <summary>
	/// The starting capacity of 10 doubles as the cap on stored lines.
	/// </summary>
	static List<string> _logs = new List<string>(10);
	static Dictionary<string,object> _inspector = new Dictionary<string, object>();
	
	public static LogLevel DebugLevel {
		set {
			_debugLevel = value;
		}
	}
	
	public static List<string> Logs{
		get {
			return _logs;
		}
	}
	
	public static Dictionary<string,object> Inspector {
		get {
			return _inspector;
		}
	}
	
	public static void Log(object message, LogLevel level = LogLevel.Log)
	{	
		// Messages below the current level are dropped. With DebugLevel set to Warning, Log
		// entries are skipped while Warning and Error are kept.
		if (level >= _debugLevel)
		{
			// When the buffer is full, the oldest line is removed first. The count stays below
			// capacity, so the list never grows past 10.
			if (_logs.Count >= _logs.Capacity)
			{
				_logs.RemoveAt(0);
			}
			_logs.Add (level+" : "+message);
		}
	}
	
	public static void Inspect(string variableName, object val)
	{		
		// A name is inserted the first time and overwritten after that, so each name has one
		// entry.
		if (_inspector.ContainsKey(variableName))
		{
			_inspector[variableName] = val;
		}
		else
		{
			_inspector.Add(variableName, val);
		}
	}
}
