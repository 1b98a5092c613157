using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

/// <summary>
/// Offline achievement kept in the "social" file: every property has a setter so XmlSerializer
/// writes and reads it back.
/// </summary>
public class TypeRiderAchievement : IAchievement {
	
	private string _id;
	private double _percentCompleted;
	private bool _completed;
	private bool _hidden;
	private DateTime _lastReportedDate;

	public string id {
		get {
			return _id;
		}
		set {
			_id = value;
		}
	}

	public double percentCompleted {
		get {
			return _percentCompleted;
		}
		set {
			_percentCompleted = value;
		}
	}

	public bool completed {
		get {
			return _completed;
		}
		set {
			_completed = value;
		}
	}

	public bool hidden {
		get {
			return _hidden;
		}
		set {
			_hidden = value;
		}
	}

	public DateTime lastReportedDate {
		get {
			return _lastReportedDate;
		}
		set {
			_lastReportedDate = value;
		}
	}

	/// <summary>
	/// Completes the achievement once progress reaches 100; the callback gets true while it was not
	/// completed before this report, false after.
	/// </summary>
	public void ReportProgress (Action<bool> callback)
	{
		if (!_completed) {
			_lastReportedDate = DateTime.Now;
			if (_percentCompleted >= 100) {
				_completed = true;
			}
			callback(true);
		} else {
			callback(false);
		}
	}
}
